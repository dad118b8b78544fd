/*
 * Grounded enemy: setup multiplies Speed by SpeedMultiplier and adds the GROUNDED trait before
 * base setup.
 */
using UnityEngine;
using EvvaVo2;
using EnemyExtensions;

public class Turtle : Enemy {
	public Turtle() { 
		
	}

	public override void SetupClass() {
		base.Speed *= SpeedMultiplier;
		enemyTraits.Add(EnemyTraits.GROUNDED);
		base.SetupClass();
	}
}
