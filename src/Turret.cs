/*
 * Tower variant that turns its Base toward the target each frame after the firing step, starts a
 * shot by playing the turret_fire animation instead of calling Fire directly, and lights a Glow
 * child while selected.
 */
using UnityEngine;

public class Turret : Tower
{
    public override void SetupClass()
    {
        base.SetupClass();
    }

    public override void UpdateClass()
    {
        base.UpdateClass();

        // Rotate turret
        base.UpdateRotation();
    }

    public override void UpdateRotation()
    {
        base.UpdateRotation();
    }

    public override void PlayFireAnim()
    {
        GetComponent<Animator>().Play("turret_fire");
    }

    protected override void Fire()
    {
        base.Fire();
    }

    public override void Select()
    {
        base.Select();
        ToggleHighlight(true);
    }

    public override void Deselect()
    {
        base.Deselect();
        ToggleHighlight(false);
    }

    public override void ToggleHighlight(bool doHighlight)
    {
        transform.FindChild("Glow").gameObject.SetActive(doHighlight);
    }
}
