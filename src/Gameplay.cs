/*
 * Central game controller. On Awake it initialises the value components, creates and wires the
 * map, enemy, wave and tower handlers, and schedules an autosave every five seconds. On Start it
 * can restore the binary save file, then starts the handlers and credits simulated progress for
 * the time the player was away. Each frame it refreshes the coin label, ticks the bonus button
 * cooldowns and, unless paused, updates enemies and towers. The coin balance lives in coinAmount,
 * while the tap level, mute flag and achievement stats are shared through the static
 * GameplayStats.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

using PlayFab;
using PlayFab.ClientModels;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using EvvaVo2;

public class Gameplay : MonoBehaviour {
	public WaveValues waveValues = new WaveValues();

	[HideInInspector]
	public Map map;
	[HideInInspector]
	public WaveHandler waveHandler;
	[HideInInspector]
	public ScreenManager screenManager;
	[HideInInspector]
	public TowerHandler towerHandler;
	[HideInInspector]
	public EnemyHandler enemyHandler;
	[HideInInspector]
	public EnemyValues enemyValues;
	[HideInInspector]
	public PlayerValues playerValues;
	[HideInInspector]
	public TowerValues towerValues;
	/// <summary>
	/// Mirrored in GameplayStats.achievementStats; LoadGameplay replaces both references together.
	/// </summary>
	public AchievementStats achievementStats;
	private PlayFabManager playfabManager;


	[Header("Load Game?")]
	[Tooltip("If ticked will load 'saved' game data")]
	public bool Load;

	[Header("IDLE STATS")]
	public int idleSeconds = 120;

	private Text coinTF;
	private JerkObject coinIcon;

	public AudioClip upgradeSound;

	public BattleButton_UI battleButton;

	[HideInInspector]
	public bool gamePaused;

	public float coinAmount;


	public GameObject bonusAdButton;
	public GameObject bonusUpgradeButton;
	public GameObject bonusUpgradeVideoButton;
	SaveData saveData;

	Idle_CoinCollection coinCollect;
	/// <summary>
	/// Set by GenerateIdleStats and then subtracted from the restored bonus button cooldowns in
	/// Start.
	/// </summary>
	float totalIdleSeconds;

	/// <summary>
	/// Any value other than -1 replaces the measured away time in GenerateIdleStats.
	/// </summary>
	public int OVERRIDESECONDS;

	[HideInInspector]
	public AudioClip sfx_collectCoin;

	void Awake() {
		GetComponent<QualityManager>().ChangeQuality("SD");//Default

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Input.multiTouchEnabled = false;

		towerValues = GetComponent<TowerValues>();
		enemyValues = GetComponent<EnemyValues>();
		playerValues = GetComponent<PlayerValues>();

		// The value components are awakened here, ahead of the handler setup and awake steps that
		// follow.
		enemyValues.AwakeClass();
		playerValues.AwakeClass();
		towerValues.AwakeClass();

		Application.targetFrameRate = 60;

		coinTF = GameObject.Find("Main/Coin Counter/Text").GetComponent<Text>();
		coinIcon = GameObject.Find("Main/Coin Counter/coin_icon_container/Coin Icon").GetComponent<JerkObject>();
		coinCollect = GameObject.Find("Canvas/Generic/Main/Collect Coins").GetComponent<Idle_CoinCollection>();

		SetupClasses();
		AwakeClasses();

		// A fresh stats object is published so other code has one even when no save loads;
		// LoadGameplay may swap it.
		achievementStats = new AchievementStats();
		GameplayStats.achievementStats = achievementStats;

		// Autosaves every five seconds, starting after five seconds, on top of the saves on quit
		// and Escape.
		InvokeRepeating("SaveGameplay", 5f, 5f);
		GameObject.Find("Canvas/Gameplay/Map").transform.localPosition = transform.FindChild("Container").FindChild("Map").transform.localPosition;
	}

	/// <summary>
	/// Switches to HD only when the device reports a max texture size above 2048. Otherwise the SD
	/// default set in Awake stays.
	/// </summary>
	void SetQuality() {
		int maxSSize = DeviceUtils.GetMaxTextureSize();

		if (maxSSize > 2048) {
			GetComponent<QualityManager>().SetAllQuality("HD");
		}
	}

	void Start() {
		playfabManager = new PlayFabManager();
		playfabManager.Start(null);

		// Loading runs before StartClasses, so the handlers start with restored waves, towers and
		// notifications.
		if (Load) 
			LoadGameplay();

		StartClasses();

		// Idle rewards need saveData.logoutTime and the restored towers, so they run only after a
		// successful load. GenerateIdleStats also sets totalIdleSeconds, which the cooldown steps
		// below subtract. Example: a 300 s cooldown after 120 idle seconds resumes at 180; after
		// 400 seconds it clamps to 0.
		if (Load && saveData != null) {
			IdleStats idleStats = GenerateIdleStats(saveData.logoutTime);
			coinCollect.SetupClass(idleStats.coinsGenerated);

			if (bonusAdButton != null) {
				saveData.adButtonCooldown -= totalIdleSeconds;
				if (saveData.adButtonCooldown < 0) {
					saveData.adButtonCooldown = 0;
				}
				bonusAdButton.GetComponent<BonusAd_Button>().cooldown = saveData.adButtonCooldown;
			}

			saveData.freeUpgradeButtonCooldown -= totalIdleSeconds;
			if (saveData.freeUpgradeButtonCooldown < 0) {
				saveData.freeUpgradeButtonCooldown = 0;
			}
			bonusUpgradeButton.GetComponent<BonusUpgrade_Button>().cooldown = saveData.freeUpgradeButtonCooldown;

			if (bonusUpgradeVideoButton != null) {
				saveData.adUpgradeButtonCooldown -= totalIdleSeconds;
				if (saveData.adUpgradeButtonCooldown < 0) {
					saveData.adUpgradeButtonCooldown = 0;
				}
				bonusUpgradeVideoButton.GetComponent<BonusUpgrade_Button>().cooldown = saveData.adUpgradeButtonCooldown;
			}
		}
	}

	//CLASSES
	void SetupClasses() {
		map = gameObject.AddComponent<Map>();
		GridUtils.map = map;

		screenManager = GameObject.Find("Canvas/Screens").GetComponent<ScreenManager>();
		enemyHandler = gameObject.AddComponent<EnemyHandler>();
		waveHandler = gameObject.AddComponent<WaveHandler>();
		towerHandler = new TowerHandler();

		// Copies the serialized wave tuning into the handler. waveReached and waveID both start at
		// waveValues.waveID, and LoadGameplay may overwrite them.
		waveHandler.spawnTime = waveValues.spawnTime;
		waveHandler.wavesPerBoss = waveValues.wavesPerBoss;

		waveHandler.enemiesPerWave_START = waveValues.enemiesPerWave_START;
		waveHandler.enemiesPerWave_INCREMENT = waveValues.enemiesPerWave_INCREMENT;
		waveHandler.enemiesPerWave_RESET = waveValues.enemiesPerWave_RESET;

		waveHandler.waveReached = waveValues.waveID;
		waveHandler.waveID = waveValues.waveID;

		SetQuality();
	}
	void AwakeClasses() {
		screenManager.AwakeClass(this);

		enemyHandler.AwakeClass(this);
		waveHandler.AwakeClass(this);

		towerHandler.AwakeClass(this);
	}
	void StartClasses() {
		screenManager.StartClass();

		enemyHandler.StartClass();
		towerHandler.StartClass();
		waveHandler.StartClass();
	}
	/// <summary>
	/// Bonus button cooldowns keep ticking while the game is paused; only the enemy and tower
	/// updates stop.
	/// </summary>
	void UpdateClasses() {
		if (bonusUpgradeButton != null) {
			bonusUpgradeButton.GetComponent<BonusUpgrade_Button>().UpdateCooldown();
		}

		if (bonusAdButton != null) {
			bonusAdButton.GetComponent<BonusAd_Button>().UpdateCooldown();
		}
		if (bonusUpgradeVideoButton != null) {
			bonusUpgradeVideoButton.GetComponent<BonusUpgrade_Button>().UpdateCooldown();
		}

		if (gamePaused)
			return;

		enemyHandler.UpdateClass();
		towerHandler.UpdateClass();
	}
	void OnApplicationQuit() {
		Debug.Log("APPLICATION QUIT");
		SaveGameplay();
	}

	public void UpgradeTapDamage() {
		// The cost is for the next level, so at level 1 this prices level 2. The purchase, the
		// stat increment and the sound happen only when the balance covers it.
		int cost = CalculationUtils.CalculateUpgradeCost_TapDamage(GameplayStats.tap_damage_LEVEL + 1);

		if (cost <= coinAmount) {
			GameplayStats.achievementStats.damageUpgradeTimes++;
			coinAmount -= cost;
			GameplayStats.tap_damage_LEVEL++;

			transform.FindChild("Utils/Sounds").GetComponent<AudioUnit_Multiple>().PlaySound(upgradeSound);
		}
	}

	public void AddBattleButton() {
		// The button is instantiated and parented once, then reused with Reset on later calls.
		if (battleButton == null) {
			battleButton = ((GameObject)Instantiate(Resources.Load("Game/UI/Button Play"), transform.position, Quaternion.identity)).GetComponent<BattleButton_UI>();
			battleButton.transform.SetParent(GameObject.Find("Canvas/Screens/Battle Screen").transform);
			battleButton.gameplay = this;
		} else {
			battleButton.Reset();
		}

		battleButton.gameObject.SetActive(true);
	}

	public void PauseGame() {
		gamePaused = true;

		enemyHandler.DisableTaps();
	}

	public void ResumeGame() {
		gamePaused = false;
	}

	void Update() {
		if (coinTF != null)
			coinTF.text = FormatCoins(coinAmount);

		UpdateClasses();

		screenManager.OnUpdate();

		// Escape saves before quitting, so progress since the last five-second autosave is kept.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			SaveGameplay();
			Application.Quit();
		}
		
		if (Input.GetKeyUp(KeyCode.M)) {
			GameplayStats.soundMuted = !GameplayStats.soundMuted;
		}
	}

	/// <summary>
	/// Checks powers of ten from 10^10 down to 10^5. At the first power the value reaches, it
	/// divides by that suffix's power and appends the suffix; values below 100000 print as whole
	/// numbers. Example: 250000 falls short of 10^10 through 10^6 and meets 10^5, where entries[5]
	/// is K, so it becomes 250 and prints 250K.
	/// </summary>
	public string FormatCoins(float coins) {
		string prepend = string.Empty;

		float coinAmount = coins;

		string[] entries = new string[] {
			null,null,null,
			"K","K","K",
			"M","M","M",
			"B",null
		};

		int pos = entries.Length - 1;

		while (prepend == string.Empty && pos >= 5) {
			if (coinAmount >= Mathf.Pow(10, pos)) {
				prepend = entries[pos];

				int power = 1;
				if (prepend == "K")
					power = 3;
				if (prepend == "M")
					power = 6;
				if (prepend == "B")
					power = 9;

				coinAmount /= Mathf.Pow(10, power);
			}

			pos--;
		}

		return coinAmount.ToString("0") + string.Empty + prepend;
	}

	/// <summary>
	/// Besides raising the balance, this bumps both coin UI elements and counts the amount toward
	/// coinsEarned.
	/// </summary>
	public void AddCoins(float amount) {
		coinAmount += amount;
		coinIcon.DoJerk();
		coinTF.GetComponent<JerkObject>().DoJerk();
		GameplayStats.achievementStats.coinsEarned += amount;

		//Fresh currency in shop/in quests
		screenManager.notificationHandler.TickClass();
	}

	public void DropCoins(float amount, Vector2 pos) {
		// The number of coin objects is fixed at 15, whatever the amount.
		enemyHandler.DropCoins(15, amount, pos, 5f);
	}

	/// <summary>
	/// No balance check is made, so callers must make sure enough coins are held.
	/// </summary>
	public void RemoveCoins(float amount) {
		coinAmount -= amount;
		coinIcon.DoJerk();
		coinTF.GetComponent<JerkObject>().DoJerk();

		//Fresh currency in shop/in quests
		screenManager.notificationHandler.TickClass();
	}

	private void RestartGame() {

	}

	/// <summary>
	/// Builds a new snapshot on every call. waveReached is stored as waveID and the current wave as
	/// logoutWaveID, and the current local time is stored so the next load can measure time away.
	/// </summary>
	public void SaveGameplay() {
		Debug.Log("Save Game");
		SaveData data = new SaveData();

		data.tapLevel = GameplayStats.tap_damage_LEVEL;
		data.coins = coinAmount;
		data.waveID = waveHandler.waveReached;
		data.logoutWaveID = waveHandler.waveID;
		data.logoutTime = System.DateTime.Now;
		data.achievementStats = achievementStats;
		data.achievementData = screenManager.questScreen.achievementManager.GetAchievementData();
		data.notificationData = screenManager.GetNotificationData();
		data.soundMuted = GameplayStats.soundMuted;
		if (bonusAdButton != null) {
			data.adButtonCooldown = bonusAdButton.GetComponent<BonusAd_Button>().cooldown;
		}
		data.freeUpgradeButtonCooldown = bonusUpgradeButton.GetComponent<BonusUpgrade_Button>().cooldown;
		if (bonusUpgradeVideoButton != null) {
			data.adUpgradeButtonCooldown = bonusUpgradeVideoButton.GetComponent<BonusUpgrade_Button>().cooldown;
		}

		data.towerData = towerHandler.SaveTowers();

		DoSaveData(data);
	}

	/// <summary>
	/// FileMode.Create truncates any existing gameInfo.dat, so each save fully replaces the
	/// previous one.
	/// </summary>
	void DoSaveData(object data) {
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open(Application.persistentDataPath + "/gameInfo.dat", FileMode.Create);
		bf.Serialize(file, data);
		file.Close();
	}

	/// <summary>
	/// Does nothing when no save exists, which leaves saveData null so Start skips idle rewards.
	/// Otherwise it restores the balance, waves, towers, notifications and mute state. CheckData
	/// runs first, so logoutWaveID is at least 1.
	/// </summary>
	public void LoadGameplay() {
		if (File.Exists(Application.persistentDataPath + "/gameInfo.dat")) {
			BinaryFormatter bf = new BinaryFormatter();
			using FileStream file = File.Open(Application.persistentDataPath + "/gameInfo.dat", FileMode.Open);
			saveData = (SaveData)bf.Deserialize(file);
			saveData.CheckData();

			coinAmount = saveData.coins;
			GameplayStats.tap_damage_LEVEL = saveData.tapLevel;
			waveHandler.waveReached = saveData.waveID;
			waveHandler.waveID = saveData.logoutWaveID;
			GameplayStats.achievementStats.wavesReached = waveHandler.waveReached;

			towerHandler.LoadTowers(saveData.towerData);

			screenManager.notificationHandler.LoadData(saveData.notificationData);
			GameplayStats.soundMuted = saveData.soundMuted;

			// Saves without stats keep the object created in Awake, and their achievement data is
			// not passed on.
			if (saveData.achievementStats != null) {
				achievementStats = saveData.achievementStats;
				GameplayStats.achievementStats = achievementStats;

				screenManager.questScreen.achievementManager.loadedAchievementData = saveData.achievementData;
			}

			RestartGame();

			file.Close();
		}
	}

	/// <summary>
	/// Away time is built from the calendar-day difference plus the hour, minute and second
	/// differences, so negative parts cancel. Example: logout at 23:50:00 and now 00:10:30 the next
	/// day gives (24 + 0 - 23) hours = 3600 s, minus 40 minutes = 2400 s, plus 30 s, for 1230 s. A
	/// logout date in the future returns an empty result and leaves totalIdleSeconds untouched.
	/// </summary>
	IdleStats GenerateIdleStats(System.DateTime logoutTime) {
		System.DateTime currentDateTime = System.DateTime.Now;

		int days = (currentDateTime.Date - logoutTime.Date).Days;

		if (days < 0) {
			return new IdleStats();
		}

		float seconds = 0;

		seconds = 24 * days;

		seconds += currentDateTime.Hour - logoutTime.Hour;
		float minutes = currentDateTime.Minute - logoutTime.Minute;
		float s = currentDateTime.Second - logoutTime.Second;

		seconds *= 60;
		seconds *= 60;

		minutes *= 60;

		float totalTime = seconds + minutes + s;

		if (OVERRIDESECONDS != -1) {
			totalTime = OVERRIDESECONDS;
		}

		totalIdleSeconds = totalTime;

		// Each simulated step stands for idleSeconds of play and applies towerDPS once to the
		// current enemy's health. Example: 1230 s with idleSeconds at 120 gives 10.25, so the loop
		// runs 10 steps.
		float loopCount = totalTime / idleSeconds;
		float coinAmount = 0;
		float towerDPS = CalculationUtils.CalculateTowerDPS(towerHandler);

		int totalEnemyKills = 0;

		float enemiesRemaining = 0;
		float enemies = waveHandler.GetEnemiesThisWave(saveData.logoutWaveID);

		enemiesRemaining = enemies;

		int wave = saveData.logoutWaveID;

		float enemyHealth = CalculationUtils.CalculateEnemyHealth(wave);

		int waveEnemyKills = 0;
		while (loopCount >= 1) {
			// Reaching any wave number divisible by 10 ends the whole simulation, so idle progress
			// never goes past such a wave.
			if (wave % 10 == 0) {//Boss wave - skip
				loopCount = 0;
			}
			else {

				enemyHealth -= towerDPS;

				// Damage beyond a kill is discarded, because the next enemy starts at full health.
				if (enemyHealth <= 0) {
					waveEnemyKills++;
					totalEnemyKills++;
					enemiesRemaining--;

					//Done!
					enemyHealth = CalculationUtils.CalculateEnemyHealth(wave);

					float totalCoins = CalculationUtils.CalculateEnemyCoins(wave);

					coinAmount += totalCoins;
				}

				loopCount--;

				//..WAVE DONE
				if (enemiesRemaining <= 0) {
					wave++;
					enemies = waveHandler.GetEnemiesThisWave(wave);
					enemyHealth = CalculationUtils.CalculateEnemyHealth(wave);

					enemiesRemaining = enemies;

					waveEnemyKills = 0;
				}
			}
		}

		int wavesBeaten = wave - saveData.logoutWaveID;

		GameplayStats.achievementStats.enemyKills += totalEnemyKills;

		Debug.Log("Waves beaten while away " + wavesBeaten + ". (Away for " + totalTime + " seconds.) (Total enemy kills " + totalEnemyKills + ")");

		// Waves beaten while away only count when the player was on their furthest wave at logout.
		// SetWave is called only if the current wave is now behind the new waveReached.
		if (waveHandler.waveID == waveHandler.waveReached && wavesBeaten > 0) {
			waveHandler.waveReached += wavesBeaten;

			if (waveHandler.waveID < waveHandler.waveReached) {
				waveHandler.SetWave(waveHandler.waveReached);
			}
		}

		//Build stats screen
		return new IdleStats() {
			coinsGenerated = coinAmount
		};
	}

	/// <summary>
	/// Splits the idle reward across towers by each tower's share of total DPS. About ten coin
	/// objects drop in total, at least one per tower, at the tower's position. Example: towers
	/// dealing 30 and 10 of 40 DPS with 100 coins drop 7 coins worth 75 and 2 coins worth 25.
	/// </summary>
	public void CollectCoins(float coinsGenerated) {
		GameplayStats.achievementStats.idleRewardCollected++;

		GameObject.Find("Game/Utils/Sounds").GetComponent<AudioUnit_Multiple>().PlaySound(sfx_collectCoin);
		int qt = 10;
		float dps = CalculationUtils.CalculateTowerDPS(towerHandler);

		float ratio = 0;
		float coinAmount = 0;

		int coinQt = 0;

		for (int i=0; i<towerHandler.towerArray.Count; i++) {
			// A zero or negative reward drops nothing.
			if (coinsGenerated <= 0)
				return;

			ratio = towerHandler.towerArray[i].towerDamage / dps;
			coinAmount = ratio * coinsGenerated;

			coinQt = (int)(ratio * qt);
			if (coinQt <= 0)
				coinQt = 1;

			enemyHandler.DropCoins(coinQt, coinAmount, towerHandler.towerArray[i].transform.position, 2f);
		}
	}
}
