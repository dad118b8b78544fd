/*
 * Per-tower settings: damage, range and cooldown curves plus shop data, which TowerValues reads
 * from each tower prefab.
 */
using UnityEngine;

[System.Serializable]
public class TowerData
{	
	[Header("Tower Data")]
	public CalculationValue Damage = new CalculationValue();
	public CalculationValue Range = new CalculationValue();
	public CalculationValue Cooldown = new CalculationValue();

	[Header("Shop")]
	public ShopItemData shopItemData = new ShopItemData();
}
