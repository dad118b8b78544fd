using UnityEngine;
using EvvaVo2;

public class Geodude : Enemy {
	public Geodude() { 
		
	}

	public override void SetupClass() {
		base.Speed *= SpeedMultiplier;
		enemyTraits.Add(EnemyTraits.GROUNDED);
		base.SetupClass();
	}
}
