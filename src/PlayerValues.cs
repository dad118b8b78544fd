/*
 * When AwakeClass is called, copies the tap damage and tap coin curves into CalculationUtils,
 * truncating start values to int; the TapCoin base value becomes the tap upgrade cost start.
 */
using UnityEngine;

public class PlayerValues : MonoBehaviour {

	[Header("Player Data")]
	public CalculationValue TapDamage = new CalculationValue();
	public CalculationValue TapCoin = new CalculationValue();

	public void AwakeClass() {
		CalculationUtils.tap_damage_START = (int)TapDamage.BASE_VALUE;
		CalculationUtils.tapDamage_INCREMENT = TapDamage.BASE_INCREMENT;
		CalculationUtils.tapDamage_MULTIPLIER = TapDamage.BASE_MULTIPLIER;

		CalculationUtils.tap_upgradeCost_START = (int)TapCoin.BASE_VALUE;
		CalculationUtils.tapCoin_INCREMENT = TapCoin.BASE_INCREMENT;
		CalculationUtils.tapCoin_MULTIPLIER = TapCoin.BASE_MULTIPLIER;
	}
}
