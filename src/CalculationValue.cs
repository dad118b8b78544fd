/*
 * Inspector-editable base value, increment and multiplier, each defaulting to 1.
 */
using UnityEngine;

[System.Serializable]
public class CalculationValue
{
	public float BASE_VALUE = 1;
	public float BASE_INCREMENT = 1;
	public float BASE_MULTIPLIER = 1;
}
