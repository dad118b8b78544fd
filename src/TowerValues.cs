/*
 * Inside AwakeClass, caches the TowerData of six tower prefabs loaded from Resources, registers
 * itself as GameplayStats.towerValues and copies the generic upgrade-cost curve into
 * CalculationUtils. GetTowerData returns whatever the six fields hold, so it should only be called
 * after AwakeClass.
 */
using UnityEngine;

public class TowerValues : MonoBehaviour {
	[HideInInspector] public TowerData TurretData;
	[HideInInspector] public TowerData CrossbowData;
	[HideInInspector] public TowerData MiniTurretData;
	[HideInInspector] public TowerData WatchtowerData;
	[HideInInspector] public TowerData IceTowerData;
	[HideInInspector] public TowerData CannonTowerData;


	[Header("Generic Data")]
	public CalculationValue Upgrade = new CalculationValue();

	public void AwakeClass() {
		//Fetch tower data
		TurretData = GetData("Turret");
		CrossbowData = GetData("Crossbow");
		MiniTurretData = GetData("Mini Turret");
		WatchtowerData= GetData("Watch Tower");
		IceTowerData= GetData("Ice Tower");
		CannonTowerData= GetData("Cannon");

		GameplayStats.towerValues = this;

		CalculationUtils.tower_upgrade_cost_START = (int)Upgrade.BASE_VALUE;
		CalculationUtils.tower_upgrade_cost_INCREMENT = Upgrade.BASE_INCREMENT;
		CalculationUtils.tower_upgrade_cost_MULTIPLIER = Upgrade.BASE_MULTIPLIER;
	}

	TowerData GetData(string towerName) {
		// Loads from "Game/Towers/<name>"; a missing prefab makes Resources.Load return null and
		// the GetComponent call throw.
		return Resources.Load<GameObject> ("Game/Towers/" + towerName).GetComponent<Tower>().towerData;
	}

	public TowerData GetTowerData(string towerName) {
		// Names must match the load names exactly, since == on strings is case-sensitive; any
		// other name logs an error and returns null.
		if (towerName == "Turret") {
			return TurretData;
		} else if (towerName == "Crossbow") {
			return CrossbowData;
		} else if (towerName == "Mini Turret") {
			return MiniTurretData;
		} else if (towerName == "Watch Tower") {
			return WatchtowerData;
		} else if (towerName == "Ice Tower") {
			return IceTowerData;
		} else if (towerName == "Cannon") {
			return CannonTowerData;
		} else {
			Debug.Log ("[ERROR] Tower ID does not have data set " + towerName);
		}
		return null;
	}

}
