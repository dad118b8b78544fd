/*
 * Serializable pair of a tower identifier and its upgrade count, with empty defaults.
 */
using UnityEngine;

[System.Serializable]
public class Achievement_Tower {
    public string towerID   = string.Empty;
    public int upgradeTimes = 0;
}
