using UnityEngine;

/// <summary>
/// Designer formulas. Every value follows one curve: (START + INCREMENT * (n - 1)) * MULTIPLIER^(n - 1),
/// so level or wave 1 gives START.
/// </summary>
public static class CalculationUtils {
	public static int enemyHP_START;
	public static float enemyHP_INCREMENT;
	public static float enemyHP_MULTIPLIER;

	public static int enemyCoin_START;
	public static float enemyCoin_INCREMENT;
	public static float enemyCoin_MULTIPLIER;

	public static int bossHP_START;
	public static float bossHP_INCREMENT;
	public static float bossHP_MULTIPLIER;

	public static int bossCoin_START;
	public static float bossCoin_INCREMENT;
	public static float bossCoin_MULTIPLIER;

	public static int tower_upgrade_cost_START;
	public static float tower_upgrade_cost_INCREMENT;
	public static float tower_upgrade_cost_MULTIPLIER;

	public static int tap_damage_START;
	public static float tapDamage_INCREMENT;
	public static float tapDamage_MULTIPLIER;

	public static int tap_upgradeCost_START;
	public static float tapCoin_INCREMENT;
	public static float tapCoin_MULTIPLIER;

	static float CalculateValue(float start, float increment, float multiplier, int n) {
		return (start + increment * (n - 1)) * Mathf.Pow(multiplier, n - 1);
	}

	public static float CalculateEnemyHealth(int wave) {
		return CalculateValue(enemyHP_START, enemyHP_INCREMENT, enemyHP_MULTIPLIER, wave);
	}

	public static int CalculateEnemyCoins(int wave) {
		return (int)CalculateValue(enemyCoin_START, enemyCoin_INCREMENT, enemyCoin_MULTIPLIER, wave);
	}

	public static int CalculateTapDamage(int level) {
		return (int)CalculateValue(tap_damage_START, tapDamage_INCREMENT, tapDamage_MULTIPLIER, level);
	}

	/// <summary>
	/// The cost of reaching this level.
	/// </summary>
	public static int CalculateUpgradeCost_TapDamage(int level) {
		return (int)CalculateValue(tap_upgradeCost_START, tapCoin_INCREMENT, tapCoin_MULTIPLIER, level);
	}

	public static int CalculateTowerDamage(TowerData data, int level) {
		return (int)CalculateValue(data.Damage.BASE_VALUE, data.Damage.BASE_INCREMENT, data.Damage.BASE_MULTIPLIER, level);
	}

	/// <summary>
	/// The cost of reaching this level; the same curve for every tower.
	/// </summary>
	public static int CalculateTowerUpgradeCost(TowerData data, int level) {
		return (int)CalculateValue(tower_upgrade_cost_START, tower_upgrade_cost_INCREMENT, tower_upgrade_cost_MULTIPLIER, level);
	}

	/// <summary>
	/// The damage of all towers together; CollectCoins splits coins by each tower's share of it.
	/// </summary>
	public static float CalculateTowerDPS(TowerHandler towerHandler) {
		float dps = 0;
		for (int i = 0; i < towerHandler.towerArray.Count; i++) {
			dps += towerHandler.towerArray[i].towerDamage;
		}
		return dps;
	}
}
