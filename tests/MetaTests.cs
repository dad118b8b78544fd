/*
 * Drives the game through typed commands to check saving and restoring, idle earnings after time
 * away, quests, settings and mute, the bonus ad and free upgrade buttons, the quality choice and
 * device sign-in. Many tests quit, change the binary save with LeaveFor, restart on the same data
 * folder and compare values captured before the quit with those after it. EarnAndBuild is the
 * shared script that gives a fresh game one Turret. Saves counts save lines in the log, which each
 * Play.Start clears. Tests that change static device values reset them in a finally block.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

#pragma warning disable SYSLIB0011

// Saving, idle earnings, quests, settings, bonus buttons, quality and sign-in (J13 to J21).
[Collection("engine")]
public class MetaTests
{
	const string Edit = "Canvas/Screens/Edit Screen/";
	const string Bonus = "Canvas/Bonus/";

	// From the start: the coin ad's 150 coins buy a Turret on the first free tile (Buy, Confirm).
	static readonly string[] EarnAndBuild = {
		"wait 60", "click " + Bonus + "Bonus Ad/ad_button", "wait 120", "click HUD/Edit/Button",
		"click " + Edit + "Shop/Cost/Button", "click " + Edit + "Shop/Confirm/Button_Confirm", "click HUD/Battle/Button" };

	/// <summary>
	/// Counts exact "Save Game" lines; since Play.Start clears the log, the count covers only the
	/// current run.
	/// </summary>
	static int Saves() { return Play.log.Count(line => line == "Save Game"); }

	static Tower FirstTower() { return Play.Game.towerHandler.towerArray[0]; }

	/// <summary>
	/// GameObject.Find only finds active objects, so false means hidden or absent.
	/// </summary>
	static bool Active(string path) { return GameObject.Find(path) != null; }

	// Time away: the save's logout time set back, as if the player had quit that long ago.
	static void LeaveFor(string data, int seconds, int logoutWave = 0)
	{
		// The save sits in the data folder as gameInfo.dat and is read and written back whole with
		// BinaryFormatter.
		string file = Path.Combine(data, "gameInfo.dat");
		BinaryFormatter formatter = new BinaryFormatter();
		SaveData save;
		using (FileStream stream = File.OpenRead(file)) { save = (SaveData)formatter.Deserialize(stream); }
		// Moving the logout time back by the given seconds, 3600 for an hour, is what the restart
		// reads as time away.
		save.logoutTime = save.logoutTime.AddSeconds(-seconds);
		// Zero leaves the saved wave as it was.
		if (logoutWave > 0) { save.logoutWaveID = logoutWave; }
		using (FileStream stream = File.Create(file)) { formatter.Serialize(stream, save); }
	}

	[Fact]
	public void QuestScreenListsEveryAchievementAndAGoalReachedRaisesItsLevelAndPulsesTheButton()
	{
		Play.Start();
		Play.Run("wait 60", "click " + Bonus + "Bonus Ad/ad_button", "wait 120");
		HUD_Btn quest = GameObject.Find("HUD/Quest").GetComponent<HUD_Btn>();
		Transform icon = quest.transform.Find("icons/mask/icon");
		// The Quest icon's x scale is sampled over 40 single waits, once the 150 coins have
		// reached a goal.
		float[] scales = Enumerable.Range(0, 40).Select(i => { Play.Run("wait 1"); return icon.localScale.x; }).ToArray();
		Assert.Contains("notification Canvas/HUD/Quest\n", Play.Run("screen"));
		string screen = Play.Run("click HUD/Quest/Button", "screen");
		Assert.DoesNotContain("notification Canvas/HUD/Quest\n", screen);

		Assert.True(scales.Max() > 1.1f && scales.Min() < scales.Max());
		// The 150 coins put coinsEarned on level 2, and the one clip watched shows as 1 of 10 on
		// level 0.
		Assert.Contains("coinsEarned: 150 / 1000 (level 2)", screen);
		Assert.Contains("adsWatched: 1 / 10 (level 0)", screen);
		string list = Play.Text("Quest Screen/Achievements Text");
		// The name before each line's colon must match AchievementStats' public fields, in the
		// order GetFields returns them.
		Assert.Equal(typeof(AchievementStats).GetFields().Select(f => f.Name), list.TrimEnd('\n').Split('\n').Select(l => l.Split(':')[0]));
		Play.NoExceptions();
	}

	[Fact]
	public void SettingScreenShowsSoundAndLastEnemyHealthAndMMutesSoundsAndMusic()
	{
		Play.Start();
		string on = Play.Run("wait 60", "click HUD/Setting/Button", "screen");
		// The setting screen's health text is the last placed enemy's current health in coin
		// format.
		Enemy last = Play.Game.enemyHandler.lastPlacedEnemy.GetComponent<Enemy>();
		Play.Run("click HUD/Battle/Button");
		AudioSource music = GameObject.Find("Battle Screen/Music").GetComponent<AudioSource>();
		AudioSource sounds = GameObject.Find("Game/Utils/Sounds").GetComponent<AudioSource>();
		// M mutes, and the upgrade, paid with the ad's coins, must make no sound while muted.
		Play.Run("click " + Bonus + "Bonus Ad/ad_button", "wait 120", "key M",
			"click Canvas/Screens/Battle Screen/Upgrade Button");
		bool musicWhileMuted = music.isPlaying;
		int upgradesHeard = sounds.oneShots.Count(c => c.name == "upgrade");
		string off = Play.Run("click HUD/Setting/Button", "screen");
		// M again unmutes, so the second upgrade is heard once and the music plays again.
		Play.Run("click HUD/Battle/Button", "key M", "click Canvas/Screens/Battle Screen/Upgrade Button");

		Assert.Contains("Setting Screen/Sound Text = \"Sound: ON\"", on);
		Assert.Contains("Setting Screen/Enemy Health Text = \"" + Play.Game.FormatCoins(last.currentHealth) + "\"", on);
		Assert.Contains("Setting Screen/Sound Text = \"Sound: OFF\"", off);
		Assert.False(musicWhileMuted);
		Assert.Equal(0, upgradesHeard);
		Assert.True(music.isPlaying);
		Assert.Equal(1, sounds.oneShots.Count(c => c.name == "upgrade"));
		// Two upgrades raise the tap damage level to 3.
		Assert.Equal(3, GameplayStats.tap_damage_LEVEL);
	}

	[Fact]
	public void SavedEveryFiveSecondsAtWaveStartAndOnQuitAndARestartRestoresTheGame()
	{
		string data = Play.Start();
		Play.Run(EarnAndBuild);
		// A second Turret is built, and one click on its priority button sets priorityID 1.
		Play.Run("click HUD/Edit/Button", "click " + Edit + "Shop/Cost/Button", "click " + Edit + "Shop/Confirm/Button_Confirm",
			"click " + Edit + "Tower Panel/Tower Upgrades/Priority/Priority Button", "click HUD/Battle/Button");
		int saves = Saves();
		// The long wait must log at least 12 timed saves.
		Play.Run("wait 3600");
		Assert.True(Saves() - saves >= 12);
		saves = Saves();
		// Starting the next wave also saves.
		Play.Run("click Canvas/Screens/Battle Screen/Next Wave");
		Assert.True(Saves() > saves);
		// This goes back to wave 1 with wave 2 reached, then adds a tap damage upgrade, the free
		// upgrade, its video and mute; the restart must keep all of them.
		Play.Run("click Canvas/Screens/Battle Screen/Previous Wave", "click Canvas/Screens/Battle Screen/Upgrade Button",
			"click " + Bonus + "Free Upgrade/ad_button", "wait 500", "click " + Bonus + "Free Upgrade Video/ad_button", "wait 500",
			"click HUD/Edit/Button", "click HUD/Battle/Button", "key M", "wait 30");
		Gameplay game = Play.Game;
		// Towers are compared as the JSON of what SaveTowers returns, joined in order.
		string towers = string.Join(";", game.towerHandler.SaveTowers().Select(t => JsonUtility.ToJson(t)));
		float coins = game.coinAmount, adCooldown = game.bonusAdButton.GetComponent<BonusAd_Button>().cooldown;
		float freeCooldown = game.bonusUpgradeButton.GetComponent<BonusUpgrade_Button>().cooldown;
		float videoCooldown = game.bonusUpgradeVideoButton.GetComponent<BonusUpgrade_Button>().cooldown;
		string[] kept = { "coinsEarned", "towersBuilt", "towerUpgrades", "damageUpgradeTimes", "adsWatched" };
		// Each stat is unboxed to float, so these fields must be float or the cast throws.
		float[] stats = kept.Select(name => (float)typeof(AchievementStats).GetField(name).GetValue(GameplayStats.achievementStats)).ToArray();
		Play.Run("quit");
		// Quit logs the quit and then a save as its last two lines.
		Assert.Equal(new[] { "APPLICATION QUIT", "Save Game" }, Play.log.Skip(Play.log.Count - 2));

		Play.Start(dataPath: data);
		Play.Run("wait 15");
		game = Play.Game;
		Assert.Equal(coins, game.coinAmount);
		Assert.Equal(2, GameplayStats.tap_damage_LEVEL);
		Assert.Equal(new[] { 1, 2 }, new[] { game.waveHandler.waveID, game.waveHandler.waveReached });
		Assert.Equal(towers, string.Join(";", game.towerHandler.SaveTowers().Select(t => JsonUtility.ToJson(t))));
		Assert.Contains("\"priorityID\":1", towers);
		// Two towers at level 1 plus the two free upgrades make 4 levels.
		Assert.Equal(4, game.towerHandler.towerArray.Sum(t => t.towerLevel));
		Assert.Equal(stats, kept.Select(name => (float)typeof(AchievementStats).GetField(name).GetValue(GameplayStats.achievementStats)));
		Assert.Equal(2, game.screenManager.questScreen.achievementManager.GetAchievementData().First(a => a.achievementID == "coinsEarned").level);
		// The quest goal reached before quitting was already seen, so its button does not pulse
		// after the restart.
		Assert.False(GameObject.Find("HUD/Quest").GetComponent<HUD_Btn>().isShown);
		Assert.Contains("Turret", game.screenManager.GetNotificationData().notifiedItems);
		Assert.True(GameplayStats.soundMuted);
		// Each cooldown comes back within 2 below its value at the quit.
		Assert.InRange(game.bonusAdButton.GetComponent<BonusAd_Button>().cooldown, adCooldown - 2, adCooldown);
		Assert.InRange(game.bonusUpgradeButton.GetComponent<BonusUpgrade_Button>().cooldown, freeCooldown - 2, freeCooldown);
		Assert.InRange(game.bonusUpgradeVideoButton.GetComponent<BonusUpgrade_Button>().cooldown, videoCooldown - 2, videoCooldown);
		// Backs the range checks above by showing that all three cooldowns were running when the
		// game quit.
		Assert.True(videoCooldown > 200 && freeCooldown > 7000 && adCooldown > 100);
		Play.NoExceptions();
	}

	[Fact]
	public void AfterTimeAwayThePausedGameOffersTheTowersCoinsAndCollectDropsThemAtTheTowers()
	{
		string data = Play.Start();
		Play.Run(EarnAndBuild);
		Play.Run("quit");
		LeaveFor(data, 3600);

		Play.Start(dataPath: data);
		// After an hour away with one Turret, the restarted screen offers 45 coins.
		string screen = Play.Run("wait 15", "screen");
		Vector3 enemy = Play.Game.enemyHandler.lastPlacedEnemy.transform.position;
		Play.Run("wait 60");
		// The enemy does not move while the offer waits, so the game is paused.
		bool enemyStayed = Play.Game.enemyHandler.lastPlacedEnemy.transform.position == enemy;
		float coins = Play.Game.coinAmount;
		Play.Run("click Canvas/Generic/Main/Collect Coins/Button");
		Vector3 tower = FirstTower().transform.position;

		Assert.Contains("Collect Coins/Amount_Text = \"45\"", screen);
		Assert.Contains(Play.log, line => line.Contains("(Away for 360"));
		Assert.True(enemyStayed);
		// Collecting drops 10 coins within 100 units of the tower, hides the offer and unpauses
		// the game.
		Assert.Equal(10, Play.Game.enemyHandler.coinArray.Count(c => Vector2.Distance(c.transform.position, tower) < 100));
		Assert.False(Active("Canvas/Generic/Main/Collect Coins"));
		Assert.False(Play.Game.gamePaused);
		Play.Run("wait 120");
		// Once the coins are picked up, the total grows by at least 45, with 0.01 allowed for
		// float sums.
		Assert.True(Play.Game.coinAmount >= coins + 45 - 0.01f);
		Play.NoExceptions();
	}

	[Fact]
	public void IdleEarningsNeedTowersAndStopAtABossWave()
	{
		string data = Play.Start();
		// With no tower, an hour away offers nothing, does not pause and gives no coins.
		Play.Run("wait 60", "quit");
		LeaveFor(data, 3600);
		Play.Start(dataPath: data);
		Play.Run("wait 15");
		Assert.False(Active("Canvas/Generic/Main/Collect Coins"));
		Assert.False(Play.Game.gamePaused);
		Assert.Equal(0, Play.Game.coinAmount);

		Play.Run(EarnAndBuild);
		Play.Run("quit");
		// With a Turret but a logout wave of 10, the log counts no waves beaten and no kills, and
		// nothing is offered.
		LeaveFor(data, 3600, 10);
		Play.Start(dataPath: data);
		Play.Run("wait 15");
		Assert.False(Active("Canvas/Generic/Main/Collect Coins"));
		Assert.Contains(Play.log, line => line.StartsWith("Waves beaten while away 0.") && line.EndsWith("(Total enemy kills 0)"));
		Play.NoExceptions();
	}

	[Fact]
	public void TheCoinAdOffersCoinsAndAFinishedClipDropsThemAndStartsTheCooldown()
	{
		Play.Start();
		string before = Play.Run("wait 60", "screen");
		string clicked = Play.Run("click " + Bonus + "Bonus Ad/ad_button");
		string after = Play.Run("wait 120", "screen");

		Assert.Contains("Bonus Ad/Text = \"Watch a clip for 150 coins!\"", before);
		Assert.Contains("Bonus Ad Tower/Text = \"Watch a clip for 90 coins!\"", before);
		// The clip's result comes from Advertisement.result, which Play.Start sets to Finished.
		Assert.Contains("[ad stand-in] clip shown: Finished", Play.log);
		Assert.Contains("Coin Counter/Text = \"150\"", after);
		Assert.DoesNotContain("Bonus Ad/Text", after);
		// The finished clip started the cooldown, which reads between 177 and 179 after 120 waits.
		Assert.InRange(Play.Game.bonusAdButton.GetComponent<BonusAd_Button>().cooldown, 177, 179);
		// While the cooldown runs, the button refuses clicks.
		Assert.Contains("is not interactable", Play.Run("click " + Bonus + "Bonus Ad/ad_button"));
	}

	[Fact]
	public void AdClipsSkippedOrFailedAndBossWavesFollowEachButtonsRules()
	{
		Play.Start();
		Play.Run("wait 60");
		// With skipped clips the coin ad pays nothing and starts no cooldown, while the tower ad
		// still pays its 90 and starts its own cooldown.
		Advertisement.result = ShowResult.Skipped;
		Play.Run("click " + Bonus + "Bonus Ad/ad_button", "click " + Bonus + "Bonus Ad Tower/ad_button", "wait 120");
		Assert.Equal(90, Play.Game.coinAmount);
		Assert.True(Play.Game.bonusAdButton.GetComponent<BonusAd_Button>().cooldown <= 0);
		Assert.InRange(GameObject.Find("Bonus Ad Tower").GetComponent<BonusAd_UpgradeTower>().cooldown, 177, 179);
		Assert.True(Active(Bonus + "Bonus Ad/Text"));
		Assert.False(Play.Game.gamePaused);

		// A failed clip logs an error and pays nothing, yet starts the coin ad's cooldown.
		Advertisement.result = ShowResult.Failed;
		Play.Run("click " + Bonus + "Bonus Ad/ad_button", "wait 120");
		Assert.Contains("[error] Video failed to show.", Play.log);
		Assert.Equal(90, Play.Game.coinAmount);
		Assert.InRange(Play.Game.bonusAdButton.GetComponent<BonusAd_Button>().cooldown, 177, 179);
		Assert.False(Play.Game.gamePaused);

		// With the cooldown cleared, wave 10 hides the coin ad's text, and going back a wave shows
		// it again.
		Play.Game.bonusAdButton.GetComponent<BonusAd_Button>().cooldown = 0;
		Play.Game.waveHandler.waveReached = 10;
		Play.Game.waveHandler.SetWave(10);
		Play.Run("wait 2");
		Assert.False(Active(Bonus + "Bonus Ad/Text"));
		Play.Run("click Canvas/Screens/Battle Screen/Previous Wave", "wait 2");
		Assert.True(Active(Bonus + "Bonus Ad/Text"));
	}

	[Fact]
	public void FreeUpgradeHighlightsTowersThenUpgradesOneAndTheVideoClipGrantsAnother()
	{
		Play.Start();
		string none = Play.Run("wait 60", "screen");
		// The first "wait 60" has already run above.
		Play.Run(EarnAndBuild.Skip(1).ToArray());
		// A second Turret is built, and the free upgrade button, absent before, now offers itself.
		string offered = Play.Run("click HUD/Edit/Button", "click " + Edit + "Shop/Cost/Button", "click " + Edit + "Shop/Confirm/Button_Confirm",
			"click HUD/Battle/Button", "screen");
		GameObject[] glows = Play.Game.towerHandler.towerArray.Select(t => t.transform.Find("Glow").gameObject).ToArray();
		Play.Run("click " + Bonus + "Free Upgrade/ad_button");
		// Each of 500 waits records which of the two towers glows: 0, 1, or -1 for neither.
		int[] glowing = Enumerable.Range(0, 500).Select(i => { Play.Run("wait 1"); return glows[0].activeSelf ? 0 : glows[1].activeSelf ? 1 : -1; }).ToArray();
		string counting = Play.Run("screen");
		bool paused = Play.Game.gamePaused;
		int levels = Play.Game.towerHandler.towerArray.Sum(t => t.towerLevel);
		Play.Run("click HUD/Edit/Button", "click HUD/Battle/Button", "click " + Bonus + "Free Upgrade Video/ad_button", "wait 500");

		Assert.DoesNotContain("Free Upgrade/Text", none);
		Assert.Contains("Free Upgrade/Text = \"FREE UPGRADE\"", offered);
		Assert.Contains(0, glowing);
		Assert.Contains(1, glowing);
		// The glow must move between the towers at least 10 times.
		Assert.True(glowing.Skip(1).Zip(glowing, (a, b) => a != b).Count(c => c) >= 10);
		// The free upgrade raised exactly one of the two level-1 towers, without pausing the game.
		Assert.Equal(3, levels);
		Assert.False(paused);
		// Its countdown then reads 1 h 59m.
		Assert.Contains("Free Upgrade/Text = \"1 h 59m\"", counting);
		// The video clip adds one more level and starts its own 4 minute countdown.
		Assert.Equal(4, Play.Game.towerHandler.towerArray.Sum(t => t.towerLevel));
		Assert.Matches("^4 m [0-9]+s$", Play.Text("Free Upgrade Video/Text"));
		Assert.Equal("4m", Play.Text("Free Upgrade Video/Upgrade Text"));
		Assert.False(GameplayStats.mouseDisabled);
		Play.NoExceptions();
	}

	[Fact]
	public void FreeUpgradeCountdownsReadWholeHoursMinutesAndSeconds()
	{
		Play.Start();
		Play.Run(EarnAndBuild);
		BonusUpgrade_Button free = Play.Game.bonusUpgradeButton.GetComponent<BonusUpgrade_Button>();
		BonusUpgrade_Button video = Play.Game.bonusUpgradeVideoButton.GetComponent<BonusUpgrade_Button>();
		// Each free cooldown is shown after one wait: 3600.5 reads "1 h 0m", 7230 (2 h 0 m 30 s)
		// reads "2 h 0m", and 30 reads "1m", while the video's 130.5 reads "2 m 10s".
		string[] texts = new[] { 3600.5f, 7230f, 30f }.Select(s => { free.cooldown = s; video.cooldown = 130.5f; Play.Run("wait 1"); return Play.Text("Free Upgrade/Text"); }).ToArray();

		Assert.Equal(new[] { "1 h 0m", "2 h 0m", "1m" }, texts);
		Assert.Equal("2 m 10s", Play.Text("Free Upgrade Video/Text"));
		// A skipped video clip resets the text to Free Upgrade, turns the mouse back on and
		// upgrades nothing.
		video.cooldown = 0;
		Advertisement.result = ShowResult.Skipped;
		Play.Run("wait 1", "click " + Bonus + "Free Upgrade Video/ad_button", "wait 1");
		Assert.Equal("Free Upgrade", Play.Text("Free Upgrade Video/Text"));
		Assert.False(GameplayStats.mouseDisabled);
		Assert.Equal(1, FirstTower().towerLevel);
	}

	[Fact]
	public void EscapeSavesAndQuits()
	{
		string data = Play.Start();
		Play.Run("wait 60");
		int saves = Saves();
		Play.Run("key Escape");

		// Escape saves at least twice and quits, leaving the save file, and Program.Run then
		// returns false.
		Assert.True(Saves() >= saves + 2);
		Assert.Contains("APPLICATION QUIT", Play.log);
		Assert.True(File.Exists(Path.Combine(data, "gameInfo.dat")));
		Assert.False(Program.Run("wait 1"));
	}

	[Fact]
	public void ADeviceWithTexturesOver2048GetsHDElseSD()
	{
		try {
			// Above 2048 the quality is HD and is logged; at 2048 it is SD and nothing is logged.
			SystemInfo.maxTextureSize = 4096;
			Play.Start();
			Play.Run("wait 15");
			Assert.Equal("HD", Play.Game.GetComponent<EvvaVo2.QualityManager>().quality);
			Assert.Contains("Quality HD", Play.log);
			SystemInfo.maxTextureSize = 2048;
			Play.Start();
			Play.Run("wait 15");
			Assert.Equal("SD", Play.Game.GetComponent<EvvaVo2.QualityManager>().quality);
			Assert.DoesNotContain("Quality HD", Play.log);
		}
		finally {
			// Reset so later starts see 2048.
			SystemInfo.maxTextureSize = 2048;
		}
	}

	[Fact]
	public void SignsInWithTheDeviceIdAtStartAndLogsIt()
	{
		// The device id is kept here and put back in finally.
		string device = SystemInfo.deviceUniqueIdentifier;
		try {
			SystemInfo.deviceUniqueIdentifier = "device-j21";
			Play.Start();
			Play.Run("wait 15");
			Assert.Contains(Play.log, line => line.StartsWith("PlayFab signed in device device-j21 as "));
			// An empty id makes the sign-in fail and log the failure, yet the game still saves.
			SystemInfo.deviceUniqueIdentifier = string.Empty;
			Play.Start();
			Play.Run("wait 60");
			Assert.Contains(Play.log, line => line.StartsWith("PlayFab sign-in failed for device : "));
			Assert.Contains("Save Game", Play.log);
			Play.NoExceptions();
		}
		finally {
			SystemInfo.deviceUniqueIdentifier = device;
		}
	}
}
