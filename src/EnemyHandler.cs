using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[HideInInspector]
public class EnemyHandler : MonoBehaviour
{
    /// <summary>
    /// Receives the Enemy component, used for the main enemy health bar.
    /// </summary>
    public delegate void Callback(Enemy enemy);
    public delegate void ClearEnemyCallback();

    Gameplay gameplay;
    Map map;
    WaveHandler waveHandler;

    /// <summary>
    /// The enemies array. used for checking if there's been a completed wave & spawned enemies each frame
    /// </summary>
    [HideInInspector]
    public List<Enemy> enemiesArray = new List<Enemy>();

    /// <summary>
    /// The amount of enemies to kill. this number decreases every time an enemy is killed
    /// </summary>
    public int enemiesLeftToKill = -1;

    /// <summary>
    /// The number enemies that have reached the end of a path (not necessarily the chest)
    /// </summary>
    [HideInInspector]
    public int enemiesReachedEnd;

    /// <summary>
    /// The enemies killed. used for logic, and is reset for every major wave
    /// </summary>
    public int enemiesKilled;

    /// <summary>
    /// The spawn data array. stores the spawn data we need to calculate level difference, when a monster will spawn, etc
    /// </summary>
    private List<EnemySpawnData> enemySpawnDataArray = new List<EnemySpawnData>();

    /// <summary>
    /// An array of coins. used for storing all active coins in the scene at any given time
    /// </summary>
    public List<GameObject> coinArray = new List<GameObject>();

    /// <summary>
    /// The last placed enemy. used for setting the enemy health view text within the settings panel
    /// </summary>
    public GameObject lastPlacedEnemy;

    /// <summary>
    /// An ingame mechanic for spawning certain monsters might be temporarily removed from the game for beta.
    /// </summary>
    public string waveEnemyID;
				
				/// <summary>
				/// Optional; OnEnemyDamaged checks it for null.
				/// </summary>
				public EnemyHandler.Callback updateMainEnemyHealthBar;

    /// <summary>
    /// The creates the scene.
    /// </summary>
    /// <param name="gameplay">Gameplay.</param>
    public void AwakeClass(Gameplay gameplay)
    {
        this.gameplay = gameplay;
        map = gameplay.map;
        waveHandler = gameplay.waveHandler;

        // One spawn-data entry per enemy ID in the wave values.
        SetupSpawnData();
    }

    public void StartClass() { }

    #region ENEMY FUNCTIONS

    /// <summary>
    /// Setups the spawn data. this happens on Awake, and grabs all of the data for new enemies
    /// </summary>
    private void SetupSpawnData()
    {
        /* loop through all of the spawndata's we have , and create a spawn data object for each instance */
        for (int i = 0; i < gameplay.waveValues.enemyIDs.Length; i++)
        {
            EnemySpawnData data = new EnemySpawnData(gameplay.waveValues.enemyIDs[i], gameplay.waveValues);
            enemySpawnDataArray.Add(data);
        }
    }

    /// <summary>
    /// Gets all of the spawn data and returns the one that matches our enemy ID
    /// </summary>
    /// <returns>The spawn data.</returns>
    /// <param name="enemyID">Enemy I.</param>
    private EnemySpawnData GetSpawnData(string enemyID)
    {
        // If IDs repeat, the last match wins. Returns null when no entry matches.
        EnemySpawnData spawnData = null;

        for (int i = 0; i < enemySpawnDataArray.Count; i++)
        {
            if (enemySpawnDataArray[i].enemyID == enemyID)
            {
                spawnData = enemySpawnDataArray[i];
            }
        }

        return spawnData;
    }

    /// <summary>
    /// Increments all of the spawn data.
    /// </summary>
    public void IncrementSpawnData()
    {
        for (int i = 0; i < enemySpawnDataArray.Count; i++)
        {
            enemySpawnDataArray[i].Increment();
        }
    }

    /// <summary>
    /// Gets the possible enemies for this specific wave
    /// </summary>
    /// <returns>The possible enemies.</returns>
    /// <param name="localWaveID">Local wave I.</param>
    public List<string> GetPossibleEnemies(int localWaveID = 1)
    {
        List<string> possibleEnemies = new List<string>();

        for (int i = 0; i < enemySpawnDataArray.Count; i++)
        {
            // Each entry decides for itself whether it can spawn on the given local wave.
            if (enemySpawnDataArray[i].canSpawn(localWaveID))
            {
                possibleEnemies.Add(enemySpawnDataArray[i].enemyID);
            }
        }

        return possibleEnemies;
    }

    /// <summary>
    /// Gets the enemy from within the Resources folder. this is just used to get a certain enemy used for testing
    /// </summary>
    /// <returns>The enemy.</returns>
    /// <param name="enemyID">Enemy I.</param>
    public GameObject GetEnemyData(string enemyID)
    {
        // The position is a placeholder; SetupClass moves the enemy to its path start.
        GameObject _enemy = (GameObject) Instantiate(Resources.Load("Game/Enemies/" + enemyID), new Vector2(1f, 6f), Quaternion.identity);
        return _enemy;
    }

    /* this function creates the current enemy that we want to spawn. this is on a spawn data factor and we can create very complex orders of enemy spawning without worrying about "hard coding" things every few levels  */
    private GameObject GetEnemy()
    {
        string _ID = waveEnemyID;

        // A null waveEnemyID means the enemy is picked at random from spawn data. Any other value
        // forces that enemy.
        if (_ID == null)
        {
            EnemySpawnData spawnData = null;
            int loops = 0;
            int randIndex;

            // At most 100 attempts. A rejected entry is incremented and a picked entry is reset.
            while (spawnData == null && loops < 100)
            {
                randIndex = UnityEngine.Random.Range(0, enemySpawnDataArray.Count);

                if (enemySpawnDataArray[randIndex].AttemptPick(waveHandler.waveID))
                {
                    spawnData = enemySpawnDataArray[randIndex];
                    spawnData.Reset();
                    _ID = spawnData.enemyID;
                }
                else
                {
                    enemySpawnDataArray[randIndex].Increment();
                }

                loops++;
            }
        }

        GameObject _enemy = (GameObject)Instantiate(Resources.Load("Game/Enemies/" + _ID),
                                                    new Vector2(1f, 6f), Quaternion.identity);
        _enemy.GetComponent<Enemy>().enemyID = _ID;
        // Enemy level follows the current wave number.
        _enemy.GetComponent<Enemy>().enemyLevel = waveHandler.waveID;

        return _enemy;
    }

    /* this creates the enemy */
    public GameObject CreateEnemy()
    {
        GameObject _enemy = GetEnemy();

        /* set the enemy object to nest under our Map */
        _enemy.transform.SetParent(gameplay.transform.FindChild("Container").FindChild("Map"));

        /* grab the first path, this is used to calculate where the enemy should spawn at */
        Pathfinding_Path path = map.GetPathsGenerated () [UnityEngine.Random.Range (0, map.GetPathsGenerated ().Count)];

        /* assign the path object to this enemy */
        _enemy.GetComponent<Enemy>().path = path;

        /* add the enemy object to the list of enemies, so we can then loop it through the enemy array every frame */
        enemiesArray.Add(_enemy.GetComponent<Enemy>());

        /* assign callbacks, used for when this enemy reached the end of it's path, and the chest */
        _enemy.GetComponent<Enemy>().OnReachedEnd = OnEnemyReachEnd;
        // These callbacks must be set before damage or path end; Enemy invokes them without null
        // checks.
        _enemy.GetComponent<Enemy>().OnEnemyDamage = OnEnemyDamaged;

        /* create an index, we need to do this so we calculate certain values like the health and coins depending on the wave */
        int index = waveHandler.waveID;

        /* assign the starting health of this enemy. we calculate it like so so we can assign a custom health if desired */
        _enemy.GetComponent<Enemy>().SetHealth(CalculationUtils.CalculateEnemyHealth (index));
        // Coin value is per enemy. Enemy splits it across maxCoins health thresholds.
        _enemy.GetComponent<Enemy>().coinDrop = CalculationUtils.CalculateEnemyCoins (waveHandler.waveID);

        /* get the tile size in the map. this is used to place the enemy at it's proper spawning location */
        _enemy.GetComponent<Enemy>().tileSize = map.tileSize;

        /* assign the gameplay object, just to prevent constant finds */
        _enemy.GetComponent<Enemy>().gameplay = gameplay;

        // Must come after path, tileSize and health are set. SetupClass multiplies the health set
        // above by healthMultiplier.
        _enemy.GetComponent<Enemy>().SetupClass();

        /* store the last placed enemy for the settings screen */
        lastPlacedEnemy = _enemy;

        return _enemy;
    }

    /// <summary>
    /// Builds a normal enemy, then overrides its values from bossData.
    /// </summary>
    public void CreateBoss()
    {
        GameObject enemy = CreateEnemy();
        enemy.GetComponent<Enemy>().SPEED = gameplay.enemyValues.bossData.Speed.BASE_VALUE;

        float baseHealth = CalculationUtils.CalculateEnemyHealth(waveHandler.waveID);
        float baseCoins = CalculationUtils.CalculateEnemyCoins(waveHandler.waveID);

        // Boss values scale the wave's base values. Example: a health BASE_VALUE of 10 with base
        // health 100 gives 1000.
        float bossHealth = gameplay.enemyValues.bossData.Health.BASE_VALUE * baseHealth;
								float bossCoins = gameplay.enemyValues.bossData.Coin.BASE_VALUE * baseCoins;

        // Set after SetupClass, so healthMultiplier does not apply to bosses. SetHealth also
        // rebuilds the coin thresholds for the new total.
        enemy.GetComponent<Enemy>().SetHealth(bossHealth);
        enemy.GetComponent<Enemy>().coinDrop = bossCoins;
        enemy.GetComponent<Enemy>().isBoss = true;

        // Bosses are drawn at 1.5 times size.
        enemy.transform.FindChild("Art").localScale = new Vector3(1.5f, 1.5f, 1.5f);
    }

    /// <summary>
    /// Callback for when this enemy reaches the end of it's path and damages the Chest
    /// </summary>
    /// <param name="enemy">Enemy.</param>
    private void OnEnemyReachEnd(GameObject enemy)
    {
        GameplayStats.achievementStats.creepsReachedChest ++;

        /* if this enemy is a boss boss, subtract some wave, not a very effective punishment but it's the only thing we can punish since you are losing coins by not fighting the monster */
        bool bossCheck = enemy.GetComponent<Enemy>().isBoss;

        // A boss reaching the chest drops the wave back instead of restarting it.
        if (bossCheck)
        {
            waveHandler.DecreaseWave();
        }
        else
        {
            if (waveHandler.waveComplete)
            {
                // Zero health makes UpdateClass remove the enemy. forcedKill keeps it out of the
                // kill count and kill stats.
                enemy.GetComponent<Enemy>().forcedKill = true;
                enemy.GetComponent<Enemy>().currentHealth = 0;
            }
            else
            {
                waveHandler.RestartWave();
            }
        }

        /* make the chest jerk and make it look like it's sad */
        waveHandler.chest.JerkChest();
    }

    #endregion

    #region ENEMY WAVE FUNCTIONS

    /// <summary>
    /// Changes the wave. called when a wave has been completed, and all of the monsters have been killed
    /// </summary>
    public void NewWave()
    {
        // Counters restart for the new wave before the kill target is recomputed.
        enemiesKilled = 0;
        enemiesReachedEnd = 0;
        UpdateEnemiesToKill();
        IncrementSpawnData();
    }

    /// <summary>
    /// Updates the enemies to kill.
    /// </summary>
    public void UpdateEnemiesToKill()
    {
        // Floored at 0, so extra kills never make this negative.
        enemiesLeftToKill = waveHandler.enemiesThisWave - enemiesKilled;

        if (enemiesLeftToKill < 0)
        {
            enemiesLeftToKill = 0;
        }
    }

    /// <summary>
    /// Kills every live enemy, staggered over about one second and nearest-to-chest first. Does
    /// nothing with no enemies.
    /// </summary>
    public void ClearWave(bool giveCoins = true)
    {
        int enemyNum = enemiesArray.Count;
        if (enemyNum == 0)
        {
            return;
        }

        // Spawning stops while clearing; ClearEnemy turns it back on with the last enemy cleared.
        waveHandler.spawningDisabled = true;

        float totalClearTime = 1f;
        
        // Example: 5 enemies give 0.2 s between clears. The first goes at once, so the last goes
        // at 0.8 s.
        float delayPerEnemy = totalClearTime / enemyNum;

        List<Enemy> newList = new List<Enemy>(enemiesArray);
        // empty enemies array to prevent waveHandler from spawning a new wave;
        enemiesArray = new List<Enemy>();

        // The enemy nearest the end is cleared at once; the rest go through BeginClearing.
        Enemy firstEnemyish = GetClosestEnemyToEndNode(newList);
        ClearEnemy(firstEnemyish, giveCoins, newList.Count == 1);
        newList.Remove(firstEnemyish);

        // don't do anything when there are no enemies
        if (newList.Count <= 0)
        {
            return;
        }

        BeginClearing(newList, delayPerEnemy, giveCoins);
    }

    /// <summary>
    /// Clears one enemy per delay through chained coroutines, re-picking the nearest each time,
    /// until the list is empty.
    /// </summary>
    private void BeginClearing(List<Enemy> enemies, float delayPerEnemy, bool giveCoins)
    {
        Wait(delayPerEnemy, () =>
        {
            Enemy enemy = GetClosestEnemyToEndNode(enemies);

            ClearEnemy(enemy, giveCoins, enemies.Count == 1);

            enemies.Remove(enemy);
            if (enemies.Count > 0)
            {
                BeginClearing(enemies, delayPerEnemy, giveCoins);
            }
        });
    }

    /// <summary>
    /// Clears the enemy from the screen and arguably cheats in coins by dropping the reward in a pinata style manor.
    /// It assumes no coins have been dropped by damaging the monster so the coin value dropped will be 1/10th of the full reward.
    /// </summary>
    /// <param name="enemy">Enemy.</param>
    /// <param name="giveCoins">If set to <c>true</c> give coins.</param>
    /// <param name="last">True for the last enemy of the cleared wave.</param>
    private void ClearEnemy(Enemy enemy, bool giveCoins, bool last)
    {
        // Calls Enemy.KillEnemy directly, so enemiesKilled and the kill target are not changed.
        enemy.forcedKill = true;
        enemy.currentHealth = 0;
        enemy.KillEnemy();
        if (giveCoins)
        {
            var coinAmount = enemy.coinDrop;
            // One leftover coin worth 10% of the enemy's coin value. Example: 50 gives a single
            // coin of 5.
            var amount = coinAmount * 0.10f;
            var coins = DropCoins(1, amount, enemy.transform.position);
            foreach (var item in coins)
            {
                // casino style all coins dropped by this one countdown
                item.isLeftoverCoin = true;
            }
        }
        // Spawning resumes once the last enemy of the cleared wave is gone.
        if (last)
        {
            waveHandler.spawningDisabled = false;
        }
    }

    private void Wait(float delayPerEnemy, ClearEnemyCallback callback)
    {
        StartCoroutine(WaitEnum(delayPerEnemy, callback));
    }

    private IEnumerator WaitEnum(float delayPerEnemy, ClearEnemyCallback callback)
    {
        yield return new WaitForSeconds(delayPerEnemy);
        callback();
    }
    #endregion


    #region ENEMY UPDATE FUNCTIONS

    /// <summary>
    /// Walks the list backward so a kill that removes the current entry does not skip the others.
    /// </summary>
    public void UpdateClass() {
        /* Loop through all of the enemy objects */
        for (int i = enemiesArray.Count - 1; i >= 0; i--) {
            // make sure this object isn't null
            if (enemiesArray [i] == null) {
                // A null entry is dropped and the pass goes on with the rest.
                enemiesArray.RemoveAt (i);
                continue;
            }

            // UpdateClass can invoke callbacks that change this list, hence the bounds check
            // below. A forced kill from OnEnemyReachEnd is picked up in the same pass.
            enemiesArray [i].UpdateClass ();

            // Better safe than sorry? This check might be causing the "live" bug. Enemies are null because they are being destroyed, created and in the middle of the list without properly calling destroy on the actual enemy
            if (i >= enemiesArray.Count) {
                break;
            }

            if (enemiesArray [i] != null) {
                if (enemiesArray [i].currentHealth <= 0) {

                    KillEnemy (enemiesArray [i].gameObject);

                }
            }
        }
    }
    #endregion

    #region COIN FUNCTIONS
    /// <summary>
    /// Splits totalValue evenly across the coins. Example: 8 coins for 40 are 5 each. An amount of
    /// 0 creates nothing.
    /// </summary>
    public List<Coin> DropCoins(int amount, float totalValue, Vector2 pos, float autoCollectTime = 5f)
    {
        List<Coin> coins = new List<Coin>();

        /* drop the amount of coins within a radius of the enemy and auto collect them after 5 seconds */
        for (int i = 0; i < amount; i++)
        {
            GameObject coinObject =
                (GameObject)Instantiate(Resources.Load("Game/Generic/Coin Drop"), pos, Quaternion.identity);
            coinObject.GetComponent<Coin>().OnCollect = CollectCoin;
            // Each coin carries a share of the total; CollectCoin adds it to the player's coins.
            coinObject.GetComponent<Coin>().coinAmount = totalValue / amount;
            coinObject.transform.SetParent(GameObject.Find("Canvas/Screens").transform);
            coinArray.Add(coinObject);
            coins.Add(coinObject.GetComponent<Coin>());
        }
        return coins;
    }

    public void CollectCoin(Coin coin)
    {
        // Coins from a wave clear are also tallied in the leftover-pickup stat.
        if (coin.isLeftoverCoin)
        {
            GameplayStats.achievementStats.leftoverCoinPickups += coin.coinAmount;
        }
        gameplay.AddCoins(coin.coinAmount);
        coinArray.Remove(coin.gameObject);
    }
    #endregion

    #region TARGET & ENEMY STATUS FUNCTIONS
    /// <summary>
    /// Callback for when this enemy gets damaged.
    /// </summary>
    /// <param name="enemy">Enemy.</param>
    /// <param name="dmg">Dmg.</param>
    private void OnEnemyDamaged(GameObject enemy, int dmg)
    {
        // check to see if this enemy has dropped a coin or not
        float coinCheck = enemy.GetComponent<Enemy>().GetEnemyCoin();

        // A normal enemy drops the threshold coin as one object.
        int amount = 1;

        if (enemy.GetComponent<Enemy>().isBoss)
        {
            // Bosses split the same value into 8 coins; the total stays the same.
            amount = 8;
        }

        if (coinCheck > 0)
        {
            // Runs before Enemy clamps health, but a negative value still crosses the last
            // threshold of 0.
            DropCoins(amount, coinCheck, enemy.transform.position, 5);
        }

				if (updateMainEnemyHealthBar != null) {
						updateMainEnemyHealthBar (enemy.GetComponent<Enemy> ());
				}
    }

    /// <summary>
    /// Kills this enemy.
    /// </summary>
    /// <param name="enemy">Enemy.</param>
    private void KillEnemy(GameObject enemy, bool escaped = false)
    {
        // The isDead check stops a second kill once Enemy.KillEnemy has run.
        if (enemy == null || enemy.GetComponent<Enemy>().isDead)
        {
            return;
        }

        enemy.GetComponent<Enemy>().KillEnemy();

        /* remove from list */
        enemiesArray.Remove(enemy.GetComponent<Enemy>());

        /* increment our killed enemies or reduce if reaching the end tile */
        if (!escaped)
        {
            // Forced kills from wave clears or chest hits do not count toward the wave.
            if (!enemy.GetComponent<Enemy>().forcedKill)
            {
                enemiesKilled++;
            }
        }
        else
        {
            // An escaped enemy takes back one kill, floored at 0, and counts as reaching the end.
            enemiesKilled--;
            if (enemiesKilled < 0)
            {
                enemiesKilled = 0;
            }
            enemiesReachedEnd ++;
        }

        // The kill target is recomputed before the wave handler ticks, so it sees current counts.
        UpdateEnemiesToKill();
        waveHandler.TickClass();
    }

    /* functions to return certain specific enemies based on what we send it */
    public Enemy GetFirstEnemy()
    {
        // Returns the enemy with the fewest nodes left, or null for an empty list. Ties keep the
        // earlier enemy.
        int maxDist = 99999;
        Enemy enemy = null;
        Enemy activeEnemy = null;
        int dist = 0;
        int targetNodeDistance = -1;

        for (int i = 0; i < enemiesArray.Count; i++)
        {
            enemy = enemiesArray[i];
            targetNodeDistance = enemy.path.GetPathNodes().Count - 1;

            // Node counts are whole numbers; the cast to int only drops a fraction.
            dist = GetFloatDistance(enemy.pathID, targetNodeDistance);

            if (dist < maxDist)
            {
                maxDist = dist;
                activeEnemy = enemy;
            }
        }

        return activeEnemy;
    }

    /// <summary>
    /// Manhattan distance from each enemy to its path's end node, using raw grid positions without
    /// ApplyScale's centring or lane shift. Returns null for an empty list.
    /// </summary>
    public Enemy GetClosestEnemyToEndNode(List<Enemy> enemiesInRange)
    {
        float maxDist = 99999;
        Enemy enemy = null;
        Enemy activeEnemy = null;
        float _dis = 0;
        int targetPath = 0;

        for (int i = 0; i < enemiesInRange.Count; i++)
        {
            enemy = enemiesInRange[i];

            Vector2 enemyPos = enemy.transform.localPosition;
            Vector2 pathEndNode;
            Node pathNode = enemy.path.GetEndNode();
            pathEndNode = GridUtils.GridPosToPos(new Vector2(pathNode.gridX, pathNode.gridY));

            _dis = GetVectorDistance(enemyPos, pathEndNode);

            // A candidate must be at least as far along as the best so far and nearer the end. The
            // result can depend on list order.
            if (enemy.pathID >= targetPath && _dis < maxDist)
            {
                targetPath = enemy.pathID;
                maxDist = _dis;
                activeEnemy = enemy;
            }
        }

        return activeEnemy;
    }

    /// <summary>
    /// Repeatedly extracts the nearest enemy, so the cost grows with the square of the enemy count.
    /// The live list is copied, not changed.
    /// </summary>
    public List<Enemy> GetEnemiesSortedByDistance()
    {
        List<Enemy> newEnemiesArray = new List<Enemy>();
        List<Enemy> _enemiesArray = new List<Enemy>(enemiesArray);

        while(_enemiesArray.Count > 0)
        {
            Enemy target = GetClosestEnemyToEndNode(_enemiesArray);
            _enemiesArray.Remove(target);
            newEnemiesArray.Add(target);
        }

        return newEnemiesArray;
    }

    /// <summary>
    /// The mirror of GetClosestEnemyToEndNode, measured from the start node. Enemies past node 99
    /// are never chosen first.
    /// </summary>
    public Enemy GetFarthestEnemyToEndNode(List<Enemy> enemiesInRange)
    {
        Enemy enemy = null;
        Enemy activeEnemy = null;
        float _dis = 0;
        int targetPath = 99;
        float maxDist = 9999;

        for (int i = 0; i < enemiesInRange.Count; i++)
        {
            enemy = enemiesInRange[i];

            Vector2 enemyPos = enemy.transform.localPosition;
            Vector2 startNodePos;
            Node startNode = enemy.path.GetStartNode();
            startNodePos = GridUtils.GridPosToPos(new Vector2(startNode.gridX, startNode.gridY));

            _dis = GetVectorDistance(enemyPos, startNodePos);

            if (enemy.pathID <= targetPath && _dis < maxDist)
            {
                targetPath = enemy.pathID;
                maxDist = _dis;

                activeEnemy = enemy;
            }
        }

        return activeEnemy;
    }

    public Enemy GetEnemyLeastHP(List<Enemy> enemiesInRange)
    {
        float maxHP = 99999;
        Enemy enemy = null;
        Enemy activeEnemy = null;

        for (int i = 0; i < enemiesInRange.Count; i++)
        {
            enemy = enemiesInRange[i];

            // With <=, the later enemy wins ties.
            if (enemy.currentHealth <= maxHP)
            {
                maxHP = enemy.currentHealth;
                activeEnemy = enemy;
            }
        }

        return activeEnemy;
    }

    public Enemy GetEnemyMostHP(List<Enemy> enemiesInRange)
    {
        float maxHP = 0;
        Enemy enemy = null;
        Enemy activeEnemy = null;

        for (int i = 0; i < enemiesInRange.Count; i++)
        {
            enemy = enemiesInRange[i];

            // Health is never below 0 here, so any non-empty list returns an enemy. The later
            // enemy wins ties.
            if (enemy.currentHealth >= maxHP)
            {
                maxHP = enemy.currentHealth;
                activeEnemy = enemy;
            }
        }

        return activeEnemy;
    }

    public void EnableTaps()
    {
        for (int i = 0; i < enemiesArray.Count; i++)
        {
        }
    }

    public void DisableTaps()
    {
        for (int i = 0; i < enemiesArray.Count; i++)
        {
        }
    }


    /// <summary>
    /// Gets the closest enemy to a vector2 point with an optional range check
    /// </summary>
    /// <returns>The closest enemy to position.</returns>
    /// <param name="pos">Position.</param>
    public Enemy GetClosestEnemyToPoint(Vector2 pos, float range = -1f)
    {
        // A range of -1 means no limit. Distance is Manhattan in local space; with a range, a
        // nearest enemy beyond it gives null.
        float maxDist = 99999;
        Enemy enemy = null;
        Enemy activeEnemy = null;

        float _dis = 0;

        for (int i = 0; i < enemiesArray.Count; i++)
        {
            enemy = enemiesArray[i];

            Vector2 enemyPos = enemy.transform.localPosition;

            _dis = GetVectorDistance(enemyPos, pos);

            if (_dis < maxDist)
            {
                maxDist = _dis;
                activeEnemy = enemy;
            }
        }

        if (range != -1)
        {
            /* if our range is assigned and we're past our range, return null */
            if (maxDist > range)
            {
                activeEnemy = null;
            }
        }

        return activeEnemy;
    }

    /// <summary>
    /// Truncates toward zero. Example: 3.7 becomes 3.
    /// </summary>
    private int GetFloatDistance(float a, float b)
    {
        return (int)Mathf.Abs(a - b);
    }

    /// <summary>
    /// Manhattan distance, cheaper than Vector2.Distance and used for every ranking in this class.
    /// </summary>
    private float GetVectorDistance(Vector2 a, Vector2 b)
    {
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
    }
    #endregion
}
