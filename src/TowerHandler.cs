/*
 * Owns the live tower list: it builds towers from save data or a shop item, runs their per-frame
 * update, and handles selection, upgrading, selling and lookup by cell. Each new tower gets its
 * enemy handler, cell, click callback, prefab ID, tile size and gameplay reference before
 * SetupClass, and LoadTower after it when save data is given. AwakeClass must run before other
 * calls, since map and gameplay come from it. Selection is exclusive: SelectTower deselects the
 * current tower first, and the edit screen hears of each change.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerHandler
{
    private Map map;
    private Gameplay gameplay;
    public PlacementTile selectedPlacementTile;
    public Tower selectedTower;
    public List<Tower> towerArray = new List<Tower>();

    public void AwakeClass(Gameplay gameplay)
    {
        this.gameplay = gameplay;
        this.map = gameplay.map;
    }

    public void StartClass()
    {

    }

    /// <summary>
    /// Save data takes precedence over the shop item; with neither it returns null and creates
    /// nothing. The prefab path is Game/Towers/ plus the ID, so the ID must name a prefab under
    /// Resources there.
    /// </summary>
    public Tower CreateTower(TowerSaveData data = null, ShopItem shopItem = null)
    {
        string towerID = string.Empty;
        Vector2 towerGridPos = new Vector2();

        // Ensuring there's no missing data
        if (data != null)
        {
            towerID = data.towerID;
            towerGridPos = new Vector2(data.gridX, data.gridY);
        }
        else
        {
            if (shopItem == null)
            {
                return null;
            }

            towerID = shopItem.itemName;
            towerGridPos = shopItem.gridPos;
        }

        // The grid position also serves as the spawn point; SetupClass re-snaps it through
        // ResetTowerPosition.
        GameObject createdTower = Object.Instantiate(Resources.Load("Game/Towers/" + towerID), towerGridPos, Quaternion.identity) as GameObject;
        createdTower.GetComponent<Tower>().enemyHandler = map.GetComponent<EnemyHandler>();
        createdTower.GetComponent<Tower>().gridPos = towerGridPos;
        createdTower.GetComponent<Tower>().OnClick = SelectTower;
        createdTower.GetComponent<Tower>().towerID = towerID;
        createdTower.GetComponent<Tower>().tileSize = map.tileSize;
        createdTower.GetComponent<Tower>().gameplay = gameplay;
        createdTower.transform.SetParent(map.transform.FindChild("Container").transform.FindChild("Map"));
        // SetupClass runs before LoadTower, so saved level and priority replace its defaults and
        // not the reverse.
        createdTower.GetComponent<Tower>().SetupClass();

        // Load tower
        if (data != null)
        {
            createdTower.GetComponent<Tower>().LoadTower(data);
        }

        towerArray.Add(createdTower.GetComponent<Tower>());
        return createdTower.GetComponent<Tower>();
    }

    public void UpdateClass()
    {
        for (int i = 0; i < towerArray.Count; i++)
        {
            towerArray[i].UpdateClass();
        }
    }

    /// <summary>
    /// Charges the price of the level about to be reached: a level 2 tower pays
    /// CalculateTowerUpgradeCost for level 3. The coin balance isn't checked here.
    /// </summary>
    public void UpgradeTower(Tower tower)
    {
        gameplay.coinAmount -= CalculationUtils.CalculateTowerUpgradeCost(tower.towerData, tower.towerLevel + 1);
        tower.UpgradeTower();
    }

    /// <summary>
    /// Ignored outside the edit screen; otherwise the previous selection is cleared before the new
    /// tower is stored, sent to the edit screen and selected.
    /// </summary>
    public void SelectTower(Tower tower)
    {
        if (gameplay.screenManager.screenState != gameplay.screenManager.SCREENSTATE_EDIT)
        {
            return;
        }

        DeselectTower(selectedTower);
        selectedTower = tower;
        gameplay.screenManager.editScreen.OnTowerInteraction(selectedTower);
        selectedTower.Select();
    }

    /// <summary>
    /// With no argument it clears the current selection. selectedTower becomes null whenever any
    /// tower is deselected, even one that wasn't selected, and the edit screen is then given null.
    /// </summary>
    public void DeselectTower(Tower tower = null, bool force = false)
    {
        if (tower == null)
        {
            tower = selectedTower;
        }

        if (tower != null)
        {
            tower.Deselect();
            tower = null;
            selectedTower = null;
        }

        gameplay.screenManager.editScreen.OnTowerInteraction(selectedTower);
    }

    /// <summary>
    /// Removes the tower from the list before destroying it, so UpdateClass no longer reaches it.
    /// </summary>
    public void SellTower(Tower tower, int sellPrice = 0)
    {
        gameplay.DropCoins(sellPrice, tower.transform.position);
        towerArray.Remove(tower);
        DeselectTower(tower);
        RemoveTower(tower);
    }

    /// <summary>
    /// Build cost plus each upgrade paid: upgrades begin at level 2, so a level 3 tower adds the
    /// costs for 2 and 3, matching what UpgradeTower charged.
    /// </summary>
    public int GetTowerValue(Tower tower)
    {
        int buildCost = tower.towerCost;
        int upgradeCost = 0;

        for(int i = 2; i <= tower.towerLevel; i++)
        {
            upgradeCost += CalculationUtils.CalculateTowerUpgradeCost(tower.towerData, i);
        }

        return buildCost + upgradeCost;
    }

    public void RemoveTower(Tower tower)
    {
        tower.Remove();
    }

    /// <summary>
    /// Null when no tower matches; if two share a cell, the later one in the list wins.
    /// </summary>
    public Tower GetTowerAtPosition(Vector2 gridPos)
    {
        Tower targetTower = null;

        for (int i = 0; i < towerArray.Count; i++)
        {
            if (towerArray[i].gridPos.x == gridPos.x && towerArray[i].gridPos.y == gridPos.y)
            {
                targetTower = towerArray[i];
            }
        }

        return targetTower;
    }

    // Create a sorted list of towers based on damage (ie. least powerful to most powerful)
    public List<Tower> SortTowerListByDPS(float DPS)
    {
        // Each pass appends the strongest tower not yet listed, ties going to the later index, and
        // Reverse then puts the weakest first. For damages 3, 5, 5 the passes pick the second 5,
        // the first 5, then 3.
        List<Tower> sortedList = new List<Tower>();
        float currentTowerDamage = -1f;
        Tower checkTower = null;
        Tower addTower = null;

        while(sortedList.Count < towerArray.Count)
        {
            currentTowerDamage = -1f;

            for (int i = 0; i < towerArray.Count; i++)
            {
                checkTower = towerArray[i];

                // Skip tower that has already been added
                if (checkTower)
                {
                    if (sortedList.IndexOf(checkTower) > -1)
                    {
                        continue;
                    }

                    if (checkTower.towerDamage >= currentTowerDamage)
                    {
                        addTower = checkTower;
                        currentTowerDamage = addTower.towerDamage;
                    }
                }
            }

            // Add most powerful tower to sortedList
            sortedList.Add(addTower);
        }

        sortedList.Reverse();
        return sortedList;
    }

    public TowerSaveData[] SaveTowers()
    {
        TowerSaveData[] towerSaveDataArray = new TowerSaveData[towerArray.Count];

        for(int i = 0; i < towerArray.Count; i++)
        {
            towerSaveDataArray[i] = towerArray[i].SaveTower();
        }

        return towerSaveDataArray;
    }

    /// <summary>
    /// A null array loads nothing; CreateTower also adds each tower to towerArray.
    /// </summary>
    public void LoadTowers(TowerSaveData[] towerSaveData)
    {
        if (towerSaveData != null)
        {
            foreach (TowerSaveData data in towerSaveData)
            {
                CreateTower(data);
            }
        }
    }
}
