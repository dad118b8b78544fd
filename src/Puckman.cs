/*
 * Grounded enemy: its Speed is multiplied by SpeedMultiplier and it gains GROUNDED before base
 * setup.
 */
using UnityEngine;
using EvvaVo2;
using EnemyExtensions;

public class Puckman : Enemy {
	public Puckman() { 
		
	}

	public override void SetupClass() {
		base.Speed *= SpeedMultiplier;
		enemyTraits.Add(EnemyTraits.GROUNDED);
		base.SetupClass();
	}
}
