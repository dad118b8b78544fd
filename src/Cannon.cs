/*
 * Tower that calls the base rotation update after each class update and, on firing, hands its
 * in-range enemy list to the new projectile so the hit can damage every enemy in that list;
 * selecting and deselecting toggle a direct child named Glow.
 */
using UnityEngine;

using EnemyExtensions;

public class Cannon : Tower
{
    public override void SetupClass()
    {
        base.SetupClass();
    }

    public override void UpdateClass()
    {
        base.UpdateClass();
        base.UpdateRotation();
    }

    public override void PlayFireAnim()
    {
        GetComponent<Animator>().Play("cannon_fire");
    }

    protected override void Fire()
    {
        base.Fire();
        currentProjectile.enemiesInRange    = enemiesInRange;
    }

    public override void Select()
    {
        base.Select();
        ToggleHighlight (true);
    }

    public override void Deselect()
    {
        base.Deselect();
        ToggleHighlight (false);
    }

    public override void ToggleHighlight(bool doHighlight)
    {
        transform.FindChild("Glow").gameObject.SetActive(doHighlight);
    }
}
