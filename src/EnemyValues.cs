/*
 * Copies the inspector-set health and coin curves for enemies and bosses into static fields on
 * CalculationUtils; speed is not copied. AwakeClass is a plain method, so the values reach
 * CalculationUtils only when other code calls it.
 */
using UnityEngine;

public class EnemyValues : MonoBehaviour {

	public EnemyData enemyData = new EnemyData();

	public EnemyData bossData = new EnemyData();

	public void AwakeClass() {
		// The cast truncates, so a BASE_VALUE of 2.9 starts at 2.
		CalculationUtils.enemyHP_START = (int)enemyData.Health.BASE_VALUE;
		CalculationUtils.enemyHP_INCREMENT = enemyData.Health.BASE_INCREMENT;
		CalculationUtils.enemyHP_MULTIPLIER = enemyData.Health.BASE_MULTIPLIER;

		CalculationUtils.enemyCoin_START = (int)enemyData.Coin.BASE_VALUE;
		CalculationUtils.enemyCoin_INCREMENT = enemyData.Coin.BASE_INCREMENT;
		CalculationUtils.enemyCoin_MULTIPLIER = enemyData.Coin.BASE_MULTIPLIER;

		CalculationUtils.bossHP_START = (int)bossData.Health.BASE_VALUE;
		CalculationUtils.bossHP_INCREMENT = bossData.Health.BASE_INCREMENT;
		CalculationUtils.bossHP_MULTIPLIER = bossData.Health.BASE_MULTIPLIER;

		CalculationUtils.bossCoin_START = (int)bossData.Coin.BASE_VALUE;
		CalculationUtils.bossCoin_INCREMENT = bossData.Coin.BASE_INCREMENT;
		CalculationUtils.bossCoin_MULTIPLIER = bossData.Coin.BASE_MULTIPLIER;
	}
}
