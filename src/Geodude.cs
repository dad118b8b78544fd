/*
 * Grounded enemy whose setup scales Speed by SpeedMultiplier, then adds the GROUNDED trait before
 * base setup.
 */
using UnityEngine;
using EvvaVo2;
using EnemyExtensions;

public class Geodude : Enemy {
	public Geodude() { 
		
	}

	public override void SetupClass() {
		base.Speed *= SpeedMultiplier;
		enemyTraits.Add(EnemyTraits.GROUNDED);
		base.SetupClass();
	}
}
