/*
 * Tower that adds a highlight: selecting it turns on its child Glow object and deselecting turns
 * it off, while setup, update and firing keep the base Tower behaviour.
 */
using UnityEngine;

public class Watchtower : Tower {
  public override void SetupClass () {
    base.SetupClass();
  }

  public override void UpdateClass () {
    base.UpdateClass();
  }

  protected override void Fire () {
    base.Fire();
  }

  public override void Select () {
    base.Select();
    ToggleHighlight(true);
  }

  public override void Deselect () {
    base.Deselect();
    ToggleHighlight(false);
  }

  public override void ToggleHighlight (bool doHighlight) {
    transform.FindChild("Glow").gameObject.SetActive(doHighlight);
  }
}
