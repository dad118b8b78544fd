/*
 * Static state shared across classes: tap damage level starting at 1, mute and mouse flags, and
 * shared stats references.
 */
using UnityEngine;
using EvvaVo2;

public class GameplayStats {
	public static int tap_damage_LEVEL = 1;

	public static bool soundMuted;
	public static TowerValues towerValues;
	public static AchievementStats achievementStats;

	public static bool mouseDisabled;
}
