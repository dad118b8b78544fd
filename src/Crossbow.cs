/*
 * Tower that can fire only while reloaded: playing the fire animation clears the flag, and the
 * flag is set again once the cooldown counter reaches the tower's cooldown.
 */
using UnityEngine;

using EnemyExtensions;

public class Crossbow : Tower {

    bool isReloaded;

    public override void SetupClass()
    {
        isReloaded = true;
        base.SetupClass();
    }

    public override void UpdateClass()
    {
        base.UpdateClass();
        base.UpdateRotation();

        // Runs after base.UpdateClass; with a towerCooldown of 1.5, any currentCooldown of 1.5 or
        // more re-arms the tower.
        if(currentCooldown >= towerCooldown)
        {
            ReloadTower();
        }
    }

    void ReloadTower()
    {
        if(isReloaded){
            return;
        }
        else{
            isReloaded = true;
        }
    }

    protected override bool CanFire()
    {
        if(!isReloaded){
            return false;
        }

        return true;
    }

    public override void PlayFireAnim()
    {
        // Cleared here rather than in Fire, so CanFire blocks further shots until ReloadTower
        // runs.
        isReloaded = false;
        gameObject.GetComponent<Animator>().Play("crossbow_fire");
    }

    protected override void Fire()
    {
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
        transform.FindChild("Base/Crossbow Art/Glow").gameObject.SetActive(doHighlight);
    }
}
