/*
 * Pairs an enemy identifier with a kill count in a serializable record.
 */
using System;
using UnityEngine;

[Serializable]
public class Achievement_Enemy
{
	/// <summary>
	/// Starts as an empty string rather than null.
	/// </summary>
	public string enemyID = string.Empty;
	public int killAmount;
}
