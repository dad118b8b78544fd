/*
 * Drives the game from outside through text commands sent to Play.Run: tap, down, move and up at
 * screen points, click on a scene path, wait for a number of frames, and screen, whose text dump
 * the asserts search for path = "text" lines and collider positions. Every test begins with
 * Play.Start and reads state both from that dump and straight from objects such as Play.Game's
 * handlers, towers and enemies. The helpers turn an enemy or a dumped collider into tap
 * coordinates, repeat a command, and build a tower by dragging it out of the shop. Tests in the
 * one xUnit collection named engine never run in parallel with each other, since they all work on
 * the same static engine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Battle: tapping, coins, the tap upgrade, the wave buttons and towers fighting (J4 to J7, J10).
[Collection("engine")]
public class BattleTests
{
	/// <summary>
	/// These paths serve GameObject.Find and Play.Text, and they also prefix the path = "text"
	/// lines that the asserts look for in the screen dump.
	/// </summary>
	const string Battle = "Canvas/Screens/Battle Screen/";
	const string Bar = Battle + "Enemy Health Bar/";
	const string Counter = "Canvas/Generic/Main/Coin Counter/Text";
	const string Shop = "Canvas/Screens/Edit Screen/Shop/";

	// Where `screen` shows the first collider of that name, as "X Y".
	static string At(string name)
	{
		string prefix = "collider " + name + " at ";
		// For the dump line "collider Turret at 640 860" this gives "640 860". Any tokens after
		// the two numbers are dropped, and First throws if no collider of that name is listed.
		string line = Play.Run("screen").Split('\n').First(l => l.StartsWith(prefix));
		string[] xy = line.Substring(prefix.Length).Split(' ');
		return xy[0] + " " + xy[1];
	}

	/// <summary>
	/// Times(4, "tap 300 1160") gives four copies of the command for one Play.Run call.
	/// </summary>
	static string[] Times(int n, string command) { return Enumerable.Repeat(command, n).ToArray(); }

	static string Tap(Enemy enemy)
	{
		// Converts the enemy's world position to screen pixels, rounded because taps are given as
		// whole numbers.
		Vector3 p = Camera.main.WorldToScreenPoint(enemy.transform.position);
		return Play.Run("tap " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
	}

	static int Sounds(string clip)
	{
		// Counts every one-shot of that clip played so far on the Sounds source, so the tests
		// compare counts taken before and after a step.
		return GameObject.Find("Game/Utils/Sounds").GetComponent<AudioSource>().oneShots.Count(c => c.name == clip);
	}

	// Drags the shop item at slot x (Turret 165, Crossbow 315, Watch Tower 615, Ice Tower 765,
	// Cannon 915) onto the tile at a screen point, confirms, and goes back to battle.
	static Tower Build(int slot, string tile)
	{
		// Presses slot x at y 500 on the open edit screen, drags to the tile and releases there;
		// the confirm click buys the tower and the last click returns to battle. The result is the
		// last entry of towerArray, taken to be the tower just placed.
		Play.Run("click Canvas/HUD/Edit/Button", "down " + slot + " 500", "move " + tile, "up " + tile,
			"click " + Shop + "Confirm/Button_Confirm", "click Canvas/HUD/Battle/Button");
		return Play.Game.towerHandler.towerArray.Last();
	}

	[Fact]
	public void TappingAnEnemyHurtsItShowsItOnTheMainBarAndKillsIt()
	{
		Play.Start();
		// Sixty frames pass so that At finds the cookie's collider in the dump.
		Play.Run("wait 60");
		string hit = Play.Run("tap " + At("Cookie"), "screen");
		Assert.Contains(Bar + "Name = \"Cookie\"", hit);
		// One tap takes the cookie from 10 to 8 health, as the test on misses also shows, so the
		// damage text reads 2.
		Assert.Contains(Battle + "Damage Text Prefab = \"2\"", hit);
		Assert.Contains(Engine.SceneObjects, g => g.name.StartsWith("Tap Slash") && g.transform.parent.name == "Map");

		// The bar eases down to the health left while the heart beats (past its jerk at the hit).
		Transform heart = GameObject.Find(Bar + "Heart").transform;
		float beat = 0;
		// Frames 0 to 29 are skipped. Over frames 30 to 59, beat keeps the largest x scale the
		// heart reaches, and it must pass 0.9.
		foreach (int i in Enumerable.Range(0, 60)) { Play.Run("wait 1"); beat = i < 30 ? 0 : Mathf.Max(beat, heart.localScale.x); }
		Assert.Equal("8", Play.Text(Bar + "Health"));
		Assert.True(beat > 0.9f);

		// Four more taps of 2 each take 8 down to 0. The count drops to 14 of 15, the bar's name
		// is emptied and exactly one coin is dropped.
		string killed = Play.Run(Times(4, "tap " + At("Cookie")).Append("screen").ToArray());
		Assert.Contains(Battle + "Enemies Text = \"14 / 15\"", killed);
		Assert.Contains(Bar + "Name = \"\"", killed);
		Assert.Single(Play.Game.enemyHandler.coinArray);
		Play.NoExceptions();
	}

	[Fact]
	public void ATapOffTheMapRowsOrFarFromEnemiesMisses()
	{
		Play.Start();
		Play.Run("wait 60");
		Enemy cookie = Play.Game.enemyHandler.enemiesArray[0];
		int[] p = At("Cookie").Split(' ').Select(int.Parse).ToArray();

		// Within 200 of the cookie (its lane is 1135 to 1185), but above the map's rows (from 1300).
		Play.Run("tap " + p[0] + " 1305");
		Assert.Equal(10f, cookie.currentHealth);
		// A tap on the cookie itself hits it (10 down to 8) and puts its name on the bar.
		Play.Run("tap " + p[0] + " " + p[1]);
		Assert.Equal("Cookie", Play.Text(Bar + "Name"));
		// This tap lands 140 across and 100 down, about 172 from the cookie. Health stays at 8 and
		// the bar's name clears.
		Play.Run("tap " + (p[0] + 140) + " " + (p[1] - 100), "wait 1");
		Assert.Equal(8f, cookie.currentHealth);
		Assert.Equal("", Play.Text(Bar + "Name"));
	}

	[Fact]
	public void CoinsLandAndAreCollectedASecondLaterOrAtOnceByASwipe()
	{
		Play.Start();
		Play.Run("wait 60");
		Play.Run(Times(5, "tap " + At("Cookie")));
		Assert.Single(Play.Game.enemyHandler.coinArray);
		int frames = 0;
		// Counts frames until the counter leaves 0, capped at 200; the coin must be collected 70
		// to 120 frames after the kill.
		while (Play.Text(Counter) == "0" && frames < 200) { Play.Run("wait 1"); frames++; }
		Assert.InRange(frames, 70, 120);
		Assert.Contains("Canvas/Screens/Coin Text Prefab = \"+3\"", Play.Run("screen"));
		Assert.Equal("3", Play.Text(Counter));

		int[] p = At("Cookie").Split(' ').Select(int.Parse).ToArray();
		// The next cookie, found again by name, gets five taps, the same number that killed the
		// first one.
		Play.Run(Times(5, "tap " + p[0] + " " + p[1]));
		// The swipe starts 60 left of the cookie and moves in steps of 40 across and 30 up. The
		// coin reaches the counter (3 + 3 = 6) without the wait seen above.
		string swiped = Play.Run("down " + (p[0] - 60) + " " + p[1], "move " + (p[0] - 20) + " " + (p[1] + 30),
			"move " + (p[0] + 20) + " " + (p[1] + 60), "move " + (p[0] + 60) + " " + (p[1] + 90), "up 0 0", "screen");
		Assert.Contains(Counter + " = \"6\"", swiped);
		Assert.Empty(Play.Game.enemyHandler.coinArray);
		Play.NoExceptions();
	}

	[Fact]
	public void ABossDropsEightCoinsAndASwipeTakesOnlyCoinsWithin100()
	{
		Play.Start();
		Play.Run("wait 30");
		Play.Game.enemyHandler.CreateBoss();
		Enemy boss = Play.Game.enemyHandler.enemiesArray.Last();
		Vector3 p = Camera.main.WorldToScreenPoint(boss.transform.position);
		// Taps until the boss tests false or 80 taps are spent. p keeps the screen point from just
		// before the last tap, which is taken as where the boss died.
		for (int i = 0; i < 80 && boss; i++) { p = Camera.main.WorldToScreenPoint(boss.transform.position); Tap(boss); }
		List<GameObject> coins = Play.Game.enemyHandler.coinArray;
		Assert.Equal(8, coins.Count);
		// The eight coins together are worth 30, compared to 3 decimal places.
		Assert.Equal(30f, coins.Sum(c => c.GetComponent<Coin>().coinAmount), 3);

		// Landed (within 75 above and 35 below where it died, 90 to either side) and not yet collected.
		Play.Run("wait 50");
		int x = Mathf.RoundToInt(p.x), y = Mathf.RoundToInt(p.y);
		// This swipe runs 240 below the death point, well past the 35 that coins may land below
		// it, so it must collect none.
		Play.Run("down " + (x - 100) + " " + (y - 240), "move " + x + " " + (y - 240), "move " + (x + 100) + " " + (y - 240), "up 0 0");
		Assert.Equal(8, coins.Count);
		// The move points are spaced 40 apart at 20 above the death point. A coin 90 to one side
		// and 35 below or 75 above is still within about 59 of some point (20 across, 55 up or
		// down).
		Play.Run("down " + (x - 120) + " " + (y + 20), "move " + (x - 80) + " " + (y + 20), "move " + (x - 40) + " " + (y + 20), "move " + x + " " + (y + 20),
			"move " + (x + 40) + " " + (y + 20), "move " + (x + 80) + " " + (y + 20), "move " + (x + 120) + " " + (y + 20), "up 0 0");
		Assert.Empty(coins);
		Assert.Equal("30", Play.Text(Counter));
	}

	[Fact]
	public void UpgradeButtonShowsItsCostGreysOutWhenShortAndRaisesTapDamage()
	{
		Play.Start();
		// The counter is still below the 23 the upgrade costs, so the click buys nothing and the
		// button stays tinted to half red.
		string shortOf = Play.Run("wait 30", "click " + Battle + "Upgrade Button", "screen");
		Assert.Contains("Upgrade Button is not interactable", shortOf);
		Assert.Contains(Battle + "Upgrade Button/Cost Text = \"23\"", shortOf);
		Image button = GameObject.Find(Battle + "Upgrade Button").GetComponent<Image>();
		Assert.Equal(0.5f, button.color.r);

		Play.Run("click Canvas/Bonus/Bonus Ad/ad_button", "wait 200");
		Assert.Equal("150", Play.Text(Counter));
		// Buying spends 23 (150 - 23 = 127), raises tap damage to 3 and raises the next cost to
		// 39.
		string bought = Play.Run("click " + Battle + "Upgrade Button", "screen");
		Assert.Contains(Battle + "Tap Damage Text = \"3\"", bought);
		Assert.Contains(Counter + " = \"127\"", bought);
		Assert.Contains(Battle + "Upgrade Button/Cost Text = \"39\"", bought);
		Assert.Equal(1f, button.color.r);
		Assert.Contains(Battle + "Damage Text Prefab = \"3\"", Play.Run("tap " + At("Cookie"), "screen"));
	}

	[Fact]
	public void AFinishedWaveOpensTheChestAndPlayJumpsToTheHighestWave()
	{
		Play.Start();
		string early = Play.Run("wait 30", "click " + Battle + "Next Wave", "screen");
		Assert.Contains("Next Wave is not interactable", early);
		Assert.DoesNotContain("Previous Wave", early);

		// Taps one point in the 1135 to 1185 lane named above, at most 1000 times, until the wave
		// reports complete.
		for (int i = 0; i < 1000 && !Play.Game.waveHandler.waveComplete; i++) { Play.Run("tap 300 1160"); }
		// After 60 more frames all 15 enemies are gone, PLAY shows and Next Wave has become
		// clickable.
		string done = Play.Run("wait 60", "screen");
		Assert.Contains(Battle + "Enemies Text = \"0 / 15\"", done);
		Assert.Contains(Battle + "Button Play/Button/Text = \"PLAY\"", done);
		Assert.True(GameObject.Find(Battle + "Next Wave").GetComponent<Button>().interactable);
		Assert.True(GameObject.Find(Battle + "Next Wave/Notification").GetComponent<Image>().color.a < 0.5f);

		// PLAY moves to wave 2 and brings in Previous Wave. Going back to wave 1 shows PLAY again,
		// and PLAY from there returns to wave 2.
		string played = Play.Run("click " + Battle + "Button Play/Button", "wait 2", "screen");
		Assert.Contains(Battle + "Wave Text = \"Wave 2\"", played);
		Assert.Contains(Battle + "Previous Wave/Text", played);
		Assert.DoesNotContain("PLAY", played);
		string back = Play.Run("click " + Battle + "Previous Wave", "wait 2", "screen");
		Assert.Contains(Battle + "Wave Text = \"Wave 1\"", back);
		Assert.Contains("PLAY", back);
		Assert.Contains(Battle + "Wave Text = \"Wave 2\"", Play.Run("click " + Battle + "Button Play/Button", "wait 2", "screen"));
		Play.NoExceptions();
	}

	[Fact]
	public void ATowerBoughtInTheShopShootsEnemiesInItsRange()
	{
		Play.Start();
		Play.Run("wait 30", "click Canvas/Bonus/Bonus Ad/ad_button", "wait 200");
		// The turret is dragged from slot 165 to 640 860 with the coins from the ad, and the
		// counter falls from 150 to 100.
		string built = Play.Run("click Canvas/HUD/Edit/Button", "down 165 500", "move 640 860", "up 640 860",
			"click " + Shop + "Confirm/Button_Confirm", "screen");
		Assert.Contains("collider Turret at 640 860", built);
		Assert.Contains(Counter + " = \"100\"", built);

		Play.Run("click Canvas/HUD/Battle/Button");
		string fought = "";
		// Polls every 10 frames, for up to 400 frames, for a damage text of 5.
		for (int i = 0; i < 40 && !fought.Contains("Damage Text Prefab = \"5\""); i++) { fought = Play.Run("wait 10", "screen"); }
		Assert.Contains(Battle + "Damage Text Prefab = \"5\"", fought);

		// Its Base faces the enemy that it fires at.
		Tower turret = Play.Game.towerHandler.towerArray.Single();
		Enemy aimed = null;
		// Waits until the target is the same on two frames in a row, so that a target that has
		// only just changed is not used.
		for (int i = 0; i < 600 && !(aimed && aimed == turret.target); i++) { aimed = turret.target; Play.Run("wait 1"); }
		Vector3 aim = aimed.transform.position - turret.transform.position;
		// Takes the Base's z angle minus the direction to the target, shifted by 720 and taken mod
		// 360 into 0 to 360. A Base at 10 and a target at 9.8 give 0.2; the other way round gives
		// 359.8.
		float turn = (turret.transform.Find("Base").localEulerAngles.z - Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg + 720f) % 360f;
		Assert.True(turn < 0.5f || turn > 359.5f, "Base off its target by " + turn);
		Play.Run("wait 600");
		// After 600 more frames at least one of the 15 enemies is gone. Shots minus hits may be 1,
		// allowing for a shot still in flight.
		Assert.DoesNotContain(Battle + "Enemies Text = \"15 / 15\"", Play.Run("screen"));
		Assert.InRange(Sounds("tower_shoot") - Sounds("projectile_hit"), 0, 1);
		Play.NoExceptions();
	}

	[Fact]
	public void ATowerFromASavedGameTargetsByEachPriority()
	{
		string data = Play.Start();
		Play.Run("wait 30", "click Canvas/Bonus/Bonus Ad/ad_button", "wait 200");
		Build(165, "640 860");
		Play.Run("quit");
		// The string that the first Start returned is passed back to Start with loading after
		// quit, so the turret comes from that saved data.
		Play.Start("loading", data);
		Play.Run("wait 60");
		Tower turret = Play.Game.towerHandler.towerArray.Single();
		// The tile at 640 860 is grid cell 4, 4.
		Assert.Equal(new Vector2(4, 4), turret.gridPos);

		// Two or more enemies in range, at different points of the route and with different health
		// (and no shot in flight: one landing while the battle screen is hidden throws).
		List<Enemy> inRange = turret.enemiesInRange;
		// Waits, for up to 1500 frames, until at least two enemies are in range on different
		// pathIDs, with at least two health values among them and no Projectile in the scene.
		for (int i = 0; i < 1500 && !(inRange.Count > 1 && inRange.Select(e => e.pathID).Distinct().Count() == inRange.Count
			&& inRange.Select(e => e.currentHealth).Distinct().Count() > 1 && !Engine.SceneObjects.Any(g => g.GetComponent<Projectile>())); i++) {
			Play.Run("wait 1");
		}
		Assert.True(inRange.Count > 1);
		// By default the target is the enemy in range with the largest pathID.
		Assert.Same(inRange.OrderBy(e => e.pathID).Last(), turret.target);

		// The edit screen pauses the battle; the tower's panel cycles its priority.
		string priority = "click Canvas/Screens/Edit Screen/Tower Panel/Tower Upgrades/Priority/Priority Button";
		// inRange is the tower's own list, so the checks below see its current contents while the
		// battle is paused.
		Play.Run("click Canvas/HUD/Edit/Button", "tap 640 860");
		// Each click moves the priority on: last enemy picks the lowest pathID, the next setting
		// picks the lowest health, and the one after that the highest health.
		Assert.Contains("Priority Button/Text = \"last enemy\"", Play.Run(priority, "screen"));
		Assert.Same(inRange.OrderBy(e => e.pathID).First(), turret.target);
		Play.Run(priority);
		Assert.Equal(inRange.Min(e => e.currentHealth), turret.target.currentHealth);
		Play.Run(priority);
		Assert.Equal(inRange.Max(e => e.currentHealth), turret.target.currentHealth);
		Play.NoExceptions();
	}

	[Fact]
	public void ACannonHitDamagesEveryEnemyInItsRange()
	{
		Play.Start();
		Play.Run("wait 30");
		// Coins are set straight to 300 before the cannon is built from slot 915.
		Play.Game.coinAmount = 300;
		Tower cannon = Build(915, "640 860");
		int splashes = 0;
		for (int i = 0; i < 1200; i++) {
			// The hits in a frame must equal the number of enemies in range either before or after
			// that frame, since one may enter or leave during it.
			int before = Sounds("projectile_hit"), inRange = cannon.enemiesInRange.Count;
			Play.Run("wait 1");
			int hits = Sounds("projectile_hit") - before;
			if (hits > 0) { Assert.Contains(hits, new[] { inRange, cannon.enemiesInRange.Count }); }
			if (hits > 1) { splashes++; }
		}
		Assert.True(splashes > 0);
		// The total tower damage must be 8 for each hit sound.
		Assert.Equal(8 * Sounds("projectile_hit"), GameplayStats.achievementStats.damageDealtByTowers);
	}

	[Fact]
	public void TheIceTowerSlowsEnemiesInRangeUntilTheyHaveLeftIt()
	{
		Play.Start();
		Play.Run("wait 30");
		Play.Game.coinAmount = 200;
		Tower ice = Build(765, "640 1160");
		Enemy first = null;
		// Waits for the first enemy to enter range, then until it leaves again, within 900 frames.
		for (int i = 0; i < 900 && (first == null || ice.enemiesInRange.Contains(first)); i++) {
			Play.Run("wait 1");
			first = first ?? ice.enemiesInRange.FirstOrDefault();
		}
		// Just after leaving, the enemy is still slower than its base SPEED; 125 frames later the
		// modifier is 1 again and full speed is back.
		Assert.True(first.Speed < first.SPEED);
		Play.Run("wait 125");
		Assert.Equal(1f, first.SpeedModifier);
		Assert.Equal(first.SPEED, first.Speed);

		// An enemy in range that is not the target, tapped to death, leaves the range at once.
		Enemy victim = null;
		for (int i = 0; i < 900 && victim == null; i++) {
			Play.Run("wait 1");
			// Once two enemies are in range, the victim is the one with the lowest pathID that is
			// not the target.
			victim = ice.enemiesInRange.Count > 1 ? ice.enemiesInRange.OrderBy(e => e.pathID).First(e => e != ice.target) : null;
		}
		// Taps up to 20 times. Once dead, the victim must already be gone from the range list, and
		// 30 more frames let any later exception show.
		for (int i = 0; i < 20 && !victim.isDead; i++) { Tap(victim); }
		Assert.DoesNotContain(victim, ice.enemiesInRange);
		Play.Run("wait 30");
		Play.NoExceptions();
	}

	[Fact]
	public void TowersIgnoreWhatTheyCannotHitAndTheCrossbowWaitsToReload()
	{
		Play.Start();
		Play.Run("wait 30");
		Play.Game.coinAmount = 320;
		// With 320 coins, the test builds a Watch Tower at 640 860, a turret at 640 1160 and a
		// crossbow at 340 1060.
		Tower[] towers = { Build(615, "640 860"), Build(165, "640 1160"), Build(315, "340 1060") };
		List<Enemy>[] targets = { new List<Enemy>(), new List<Enemy>(), new List<Enemy>() };
		HashSet<GameObject> bolts = new HashSet<GameObject>();
		List<int> shots = new List<int>();
		for (int frame = 0; frame < 1500; frame++) {
			// From frame 500 the wave's enemy id becomes Bat, so enemies of a second id spawn too;
			// the asserts need both flying and non-flying targets.
			if (frame == 500) { Play.Game.enemyHandler.waveEnemyID = "Bat"; }
			Play.Run("wait 1");
			for (int t = 0; t < 3; t++) { if (towers[t].target) { targets[t].Add(towers[t].target); } }
			// ToList takes a snapshot of the bolts before looping. Each bolt seen for the first
			// time logs its frame as one crossbow shot.
			foreach (GameObject bolt in Engine.SceneObjects.Where(g => g.name.StartsWith("Bolt")).ToList()) { if (bolts.Add(bolt)) { shots.Add(frame); } }
		}
		Assert.Equal("Watch Tower", towers[0].towerID);
		Assert.Contains(targets[0], e => e.isFlying);
		// The watch tower only ever targets flying enemies, the turret only ground ones, and the
		// crossbow targets both.
		Assert.DoesNotContain(targets[0], e => !e.isFlying);
		Assert.Contains(targets[1], e => !e.isFlying);
		Assert.DoesNotContain(targets[1], e => e.isFlying);
		Assert.Contains(targets[2], e => e.isFlying);
		Assert.Contains(targets[2], e => !e.isFlying);
		Assert.True(shots.Count > 3);
		// Shots at frames 130, 250 and 370 give gaps of 120, the smallest gap allowed.
		Assert.All(shots.Zip(shots.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= 120));
		Play.NoExceptions();
	}
}
