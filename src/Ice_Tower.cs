/*
 * Slowing tower: every update it applies the movementReduction speed modifier (0.75 by default) to
 * each enemy in range, and each shot applies movementReductionHit (0.50 by default) to the current
 * target before the base fire logic runs.
 */
using UnityEngine;
using EnemyExtensions;

public class Ice_Tower : Tower {

    public float    movementReduction       = 0.75f;
    public float    movementReductionHit    = 0.50f;

    public override void SetupClass()
    {
        base.SetupClass();
    }

    public override void UpdateClass()
    {
        base.UpdateClass();
        UpdateEffect();
    }

    void UpdateEffect()
    {
        // Reapplied on every update for each enemy currently in the range list.
        foreach (Enemy enemy in enemiesInRange)
        {
            enemy.SetSpeedModifier (movementReduction);
        }
    }

    public override void ResetTowerPosition()
    {
        SetGridPosition (gridPos);
    }

    public override void PlayFireAnim()
    {
        GetComponent<Animator>().Play("icetower_fire");
    }

    protected override void Fire()
    {
        // With no target the extra slow is skipped, but base.Fire still runs.
        if(target != null)
        {
            target.SetSpeedModifier (movementReductionHit);
        }

        base.Fire();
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
