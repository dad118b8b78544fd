/*
 * Pairs an enemy ID with the wave in which that enemy first appears.
 */
using UnityEngine;
using EvvaVo2;

using System;

[Serializable]
public class SpawnData_Enemy {
	public int introductionWave;
	public string enemyID = string.Empty;
}
