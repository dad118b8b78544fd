/*
 * Serializable wave tuning that Gameplay copies into the wave handler at setup. It also holds
 * enemy spawn entries that can be ordered by the wave in which each enemy is introduced.
 */
using UnityEngine;
using EvvaVo2;

using System;
using System.Collections.Generic;

[Serializable]
public class WaveValues {
	public SpawnData_Enemy[] enemyIDs;

	public float spawnTime = 1.5f;
	public int waveID = -1;
	public int wavesPerBoss = 10;

	public int enemiesPerWave_START = 10;
	public int enemiesPerWave_INCREMENT = 5;
	public int enemiesPerWave_RESET = 5;

	public float enemySpawnData_pickChance_Start = 10f;
	public float enemySpawnData_pickChance_Increment = 10f;

	/// <summary>
	/// Repeated selection: each pass finds the not-yet-listed entry with the lowest
	/// introductionWave and appends its ID. On ties the first entry found wins, so the IDs come out
	/// in ascending wave order. Example: waves 5, 1 and 3 yield the IDs ordered 1, 3, 5.
	/// </summary>
	public string[] GetEnemyUnlockOrder() {
		List<string> entries = new List<string>();

		while (entries.Count < enemyIDs.Length) {
			int lowestWave = 9999999;
			SpawnData_Enemy lowestData = null;

			for (int i=0; i<enemyIDs.Length; i++) {
				
				if (entries.IndexOf(enemyIDs[i].enemyID) == -1) 
				if (enemyIDs[i].introductionWave < lowestWave) {
					lowestData = enemyIDs[i];
					lowestWave = lowestData.introductionWave;
				}
			}

			entries.Add(lowestData.enemyID);
		}

		return entries.ToArray();
	}
}
