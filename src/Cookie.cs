/*
 * Sets up a grounded enemy: Speed is scaled by SpeedMultiplier and GROUNDED is added before base
 * setup.
 */
using UnityEngine;
using EvvaVo2;
using EnemyExtensions;

public class Cookie : Enemy {
	public Cookie() { 
		
	}

	public override void SetupClass() {
		base.Speed *= SpeedMultiplier;
		enemyTraits.Add(EnemyTraits.GROUNDED);
		base.SetupClass();
	}
}
