using UnityEngine;
using System.Reflection;

/// <summary>
/// One achievement per counter of AchievementStats, named after it. Goals grow tenfold a level:
/// 10, 100, 1000, ...
/// </summary>
public class AchievementManager
{
	public AchievementData[] loadedAchievementData;

	FieldInfo[] counters = typeof(AchievementStats).GetFields();
	AchievementData[] achievements;

	public AchievementManager() {
		achievements = new AchievementData[counters.Length];
		for (int i = 0; i < counters.Length; i++) {
			achievements[i] = new AchievementData() { achievementID = counters[i].Name };
		}
	}

	/// <summary>
	/// Takes the levels of loadedAchievementData, if a save gave any.
	/// </summary>
	public void LoadData() {
		if (loadedAchievementData == null)
			return;

		foreach (AchievementData loadedData in loadedAchievementData) {
			foreach (AchievementData data in achievements) {
				if (data.achievementID == loadedData.achievementID)
					data.level = loadedData.level;
			}
		}
	}

	public float GetCount(int index) {
		return (float)counters[index].GetValue(GameplayStats.achievementStats);
	}

	public float GetGoal(int index) {
		return Mathf.Pow(10, achievements[index].level + 1);
	}

	/// <summary>
	/// Raises the level of every achievement whose goal is reached; true when any rose.
	/// </summary>
	public bool CheckAchievements() {
		bool levelReached = false;

		for (int i = 0; i < achievements.Length; i++) {
			while (GetCount(i) >= GetGoal(i)) {
				achievements[i].level++;
				levelReached = true;
			}
		}

		return levelReached;
	}

	/// <summary>
	/// One line an achievement: "name: count / goal (level N)".
	/// </summary>
	public string GetText() {
		string text = string.Empty;

		for (int i = 0; i < achievements.Length; i++) {
			text += achievements[i].achievementID + ": " + GetCount(i).ToString("0") + " / " + GetGoal(i).ToString("0") + " (level " + achievements[i].level + ")\n";
		}

		return text;
	}

	public AchievementData[] GetAchievementData() {
		return achievements;
	}
}
