/*
 * Holds per-player activity figures, one public float field per tracked statistic, with no logic
 * of its own, so any counting or comparison happens in the code that reads and writes these
 * fields.
 */
using System;
using UnityEngine;

/// <summary>
/// Marking the class Serializable lets Unity's serializer store it as a nested field of another
/// object.
/// </summary>
[Serializable]
public class AchievementStats
{
	public float enemyKills;
	public float batKills;
	public float tapsMade;
	public float damageUpgradeTimes;
	public float towerUpgrades;
	public float mostSingleTowerLevel;
	public float wavesReached;
	public float towersBuilt;
	public float chestsOpened;
	public float bossesKilled;
	public float coinsEarned;
	public float enemiesSpawned;
	public float idleRewardCollected;
	public float damageDealtByTowers;
	public float lastTileCreepKill;
	public float creepsReachedChest;
	public float enemiesKilledInSingleWave;
	public float adsWatched;
	public float leftoverCoinPickups;
}
