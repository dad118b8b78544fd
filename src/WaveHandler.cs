/*
 * Runs the enemy wave cycle. AwakeClass links the gameplay objects, schedules SpawnEnemy every
 * spawnTime seconds and places the treasure chest, and StartClass then starts the current wave.
 * TickClass watches kills on the furthest wave reached, raising waveReached and finishing the
 * wave. The player can replay earlier waves but can't go past waveReached. Waves whose number is a
 * multiple of wavesPerBoss are boss waves of one enemy.
 */
using UnityEngine;

[HideInInspector]
public class WaveHandler : MonoBehaviour {
    
    #region Variables

    EnemyHandler enemyHandler;
    Gameplay gameplay;
    public bool spawningDisabled;
    
    public string[] enemyIDs;
    
    [HideInInspector] public int enemiesCreated;
    
    public int waveID = -1;
    
    public bool waveComplete;
    public bool isBoss;
    private bool waveFinished;
    public int wavesPerBoss = 10;
    public int waveReached = 1;
    
    public float spawnTime = 1.5f;
    /// <summary>
    /// -1 means no spawn cap; boss waves set it to 1.
    /// </summary>
    int maxEnemies = -1;

    public int enemiesThisWave = 10;
    public int enemiesPerWave_START = 10;
    public int enemiesPerWave_INCREMENT = 5;
    public int enemiesPerWave_RESET = 5;
    
    [HideInInspector] public TreasureChest chest;
    private GameObject chestPrefab;
    
    #endregion

    public void AwakeClass(Gameplay gameplay) {
        this.gameplay = gameplay;
        enemyHandler = gameplay.enemyHandler;

        // InvokeRepeating reads spawnTime only here, so changing it later doesn't change the spawn
        // rate.
        InvokeRepeating("SpawnEnemy", 0, spawnTime);
        AddTreasureChest();
    }

    public void StartClass() {
        StartWave();
    }

    #region Spawning

    void SpawnEnemy() {
        if (spawningDisabled == true) { return; }
        if (gameplay.screenManager.screenState != gameplay.screenManager.SCREENSTATE_BATTLE) { return; }
        // A new enemy waits until the last one has moved at least 100 units (x plus y distance, in
        // local space) from its path's first node, which spaces enemies along the path.
        if (enemyHandler.lastPlacedEnemy != null) {
            Node enemyStartNode = enemyHandler.lastPlacedEnemy.GetComponent<Enemy>().path.GetPathNodes()[0];
            Vector2 enemyStartPos = new Vector2(enemyStartNode.gridX, enemyStartNode.gridY);
            enemyStartPos = enemyHandler.lastPlacedEnemy.GetComponent<Enemy>().ApplyScale(enemyStartPos.x, enemyStartPos.y);

            float xDiff = enemyStartPos.x - enemyHandler.lastPlacedEnemy.transform.localPosition.x;
            float yDiff = enemyStartPos.y - enemyHandler.lastPlacedEnemy.transform.localPosition.y;

            float dist = Mathf.Abs(xDiff) + Mathf.Abs(yDiff);

            if (dist < 100) {
                return;
            }
        }

        if (maxEnemies != -1) { 
             if (enemiesCreated == maxEnemies) { return; }
        }
        
        if (isBoss == false) {
            enemyHandler.CreateEnemy();
        }
        else {
            enemyHandler.CreateBoss();
        }
        
        enemiesCreated++;
        GameplayStats.achievementStats.enemiesSpawned++;
    }

    public void SetWave(int targetWaveID) {
        waveID = targetWaveID;
        StartWave();
    }

    public void DecreaseWave() {
        if (waveID == 1) { return; }
        waveID--;
        RestartWave();
    }

    public void IncreaseWave() {
        gameplay.screenManager.battleScreen.notification_incrementWave.HideNotification();

        // Once the frontier wave is finished, advancing jumps to waveReached through ProgressWave;
        // otherwise it steps by one but never past waveReached.
        if (waveFinished == true) {
            ProgressWave();
            return;
        }
        if (waveID == waveReached) { return; }
        waveID++;
        RestartWave();
    }

    public void RestartWave() {
        enemyHandler.ClearWave();
        StartWave();
    }

    public void ProgressWave() {
        GameplayStats.achievementStats.wavesReached = waveID;
        waveID = waveReached;
        enemyHandler.ClearWave(true);
        StartWave();
    }

    public void ResetWave() {
        gameplay.screenManager.editScreen.screenButton.EnableButton();

        waveFinished = false;
        waveComplete = false;
        maxEnemies = -1;
        enemiesThisWave = GetEnemiesThisWave();
        enemiesCreated = 0;
        chest.Reset();

        isBoss = false;
        enemyHandler.waveEnemyID = null;

        // With wavesPerBoss 10, waves 10, 20 and 30 are boss waves, capped at one spawn of the
        // boss GetBossID picks.
        if ((waveID % wavesPerBoss) == 0) {
            enemiesThisWave = 1;
            maxEnemies = 1;
            enemyHandler.waveEnemyID = GetBossID();
            isBoss = true;
        }
    }

    private void StartWave() {
        // A wave ahead of waveReached is clamped by calling SetWave, which starts the wave itself.
        if (waveReached != -1) {
            if (waveID > waveReached) {
                SetWave(waveReached);
                return;
            }
        }
        gameplay.SaveGameplay();
        ResetWave();
        enemyHandler.NewWave();

        if (isBoss == true) {
            gameplay.screenManager.editScreen.screenButton.DisableButton();
        }

        // A replayed earlier wave starts already complete: the kill count is filled, the chest
        // opened and the spawn cap lifted.
        if (waveID < waveReached) {
            waveComplete = true;
            enemyHandler.enemiesKilled = enemiesThisWave;
            enemyHandler.UpdateEnemiesToKill();
            chest.chestOpen = true;
            chest.OpenChest();
            maxEnemies = -1;
        }
        chest.UpdateChest();
    }
    
    private string GetBossID() {
        int bossIndex = -1;
        int tempWaveID = waveID;
        // bossIndex ends at the number of wavesPerBoss steps needed to reach waveID, minus one,
        // wrapping to 0 at the enemy ID count; wave 20 with wavesPerBoss 10 takes two steps,
        // giving index 1.
        while (tempWaveID > 0) {
            tempWaveID -= wavesPerBoss;
            bossIndex++;

            if (bossIndex == gameplay.waveValues.enemyIDs.Length) {
                bossIndex = 0;
            }
        }

        string[] enemyUnlockOrder = gameplay.waveValues.GetEnemyUnlockOrder();
        return enemyUnlockOrder[bossIndex];
    }

    public int GetEnemiesThisWave(int localWaveID = -1) {
        if (localWaveID == -1) {
            localWaveID = waveID;
        }

        // The count is START plus INCREMENT times the wrapped wave number, e.g. wave 3 with the
        // defaults gives 10+5*3=25.
        int enemyAmt = enemiesPerWave_START;
        int compareResetID = localWaveID;

        int resetEnemyCountWave = GetResetEnemyCountWave();
        // Wave numbers wrap every resetEnemyCountWave waves. With START 10, INCREMENT 5 and RESET
        // 5 the divisor is 1-2 = -1, and a divisor under 1 never wraps.
        while (resetEnemyCountWave > 0 && compareResetID > resetEnemyCountWave) {
            compareResetID -= resetEnemyCountWave;
        }

        enemyAmt += enemiesPerWave_INCREMENT * compareResetID;

        return enemyAmt;
    }

    private int GetResetEnemyCountWave() {
        // Integer division truncates each term, so RESET 50 with START 10 and INCREMENT 5 gives
        // 10-2=8, and wave 11 then counts as wave 3.
        return ((enemiesPerWave_RESET / enemiesPerWave_INCREMENT) - (enemiesPerWave_START / enemiesPerWave_INCREMENT));
    }
	
    #endregion
    
    public void AddTreasureChest() {
        // The chest is created only once; later calls do nothing.
        if (chest == null) {
            chestPrefab = Resources.Load("Game/UI/Chest") as GameObject;

            // Picks one generated path at random and places the chest half a cell into its last
            // node, so the map's paths must already exist.
            Pathfinding_Path chestPath = gameplay.map.GetPathsGenerated()[Random.Range(0, gameplay.map.GetPathsGenerated().Count)];
            chest = ((GameObject)Instantiate(chestPrefab, Vector3.zero, Quaternion.identity)).GetComponent<TreasureChest>();
            chest.transform.SetParent(GameObject.Find("Canvas/Gameplay/Map").transform);
            chest.GetComponent<TreasureChest>().gameplay = gameplay;
            chest.GetComponent<TreasureChest>().waveHandler = this;

            Node finalPathNode = chestPath.GetPathNodes()[chestPath.GetPathNodes().Count-1];
            chest.transform.localPosition = GridUtils.GridPosToPos(new Vector2(finalPathNode.gridX + 0.5f, finalPathNode.gridY + 0.5f));
        }
    }

    public void FinishWave() {
        waveComplete = true;
        waveFinished = true;
        // A finished boss wave advances at once: waveFinished was just set, so IncreaseWave goes
        // through ProgressWave.
        if (isBoss == true) {
            GameplayStats.achievementStats.bossesKilled++;
            isBoss = false;
            IncreaseWave();
        }
    }
    
    public void TickClass() {
		if (waveComplete == false) {
			// Only the frontier wave can finish; e.g. on wave 5 with the defaults, the 35th kill
			// raises waveReached to 6, and a later IncreaseWave moves to wave 6.
			if (waveReached == waveID) {
				if (enemyHandler.enemiesKilled >= enemiesThisWave) {
					waveReached++;
					FinishWave();
				}
			}
		}
        chest.UpdateChest();

        // Keeps the highest kill count seen in any single wave for the achievement stats.
        if (enemyHandler.enemiesKilled >= GameplayStats.achievementStats.enemiesKilledInSingleWave) {
             GameplayStats.achievementStats.enemiesKilledInSingleWave = enemyHandler.enemiesKilled;
        }
    }
}
