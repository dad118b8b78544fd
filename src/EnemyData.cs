/*
 * Groups the health, coin and speed curves for one kind of enemy.
 */
using UnityEngine;

[System.Serializable]
public class EnemyData
{	
	public CalculationValue Health = new CalculationValue();
	public CalculationValue Coin = new CalculationValue();
	public CalculationValue Speed = new CalculationValue();
}
