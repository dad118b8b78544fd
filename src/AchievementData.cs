using System;

/// <summary>
/// Saved progress of one achievement: how many of its goals have been reached.
/// </summary>
[Serializable]
public class AchievementData
{
	public string achievementID = string.Empty;
	public int level;
}
