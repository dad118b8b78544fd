/*
 * Serializable snapshot that Gameplay writes with binary serialization, holding progress, logout
 * time, button cooldowns, achievements and tower state.
 */
using System;

[Serializable]
public class SaveData {
	public int tapLevel = 1;

	public float coins;

	public int waveID = 1;
	public int logoutWaveID = 1;
	public DateTime logoutTime;

	public AchievementStats achievementStats;
	public AchievementData[] achievementData;

	public NotificationData notificationData;

	public TowerSaveData[] towerData;

	public float adButtonCooldown;
	public float freeUpgradeButtonCooldown;
	public float adUpgradeButtonCooldown;

	public bool soundMuted;

	/// <summary>
	/// Replaces a zero or negative logoutWaveID with 1.
	/// </summary>
	public void CheckData() {
		if (logoutWaveID <= 0) {
			logoutWaveID = 1;
		}
	}
}
