/*
 * Calls the game's classes directly, without the player, to pin down the value curves, spawn
 * chances, pathfinding on Grid, enemy unlock order, enemies per wave, coin drops and coin
 * formatting. Static CalculationUtils values set here stay set for later code in the same process.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, each through the game's own classes.
[Collection("engine")]
public class RuleTests
{
	[Fact]
	public void EveryDesignerValueFollowsOneCurve()
	{
		// Every assertion below fits (START + INCREMENT × (level - 1)) × MULTIPLIER^(level - 1).
		CalculationUtils.tap_damage_START = 10;
		CalculationUtils.tapDamage_INCREMENT = 5;
		CalculationUtils.tapDamage_MULTIPLIER = 2;
		CalculationUtils.tap_upgradeCost_START = 100;
		CalculationUtils.tapCoin_INCREMENT = 50;
		CalculationUtils.tapCoin_MULTIPLIER = 1;
		CalculationUtils.enemyHP_START = 20;
		CalculationUtils.enemyHP_INCREMENT = 10;
		CalculationUtils.enemyHP_MULTIPLIER = 1.5f;
		CalculationUtils.enemyCoin_START = 4;
		CalculationUtils.enemyCoin_INCREMENT = 1;
		CalculationUtils.enemyCoin_MULTIPLIER = 1;
		TowerData tower = new TowerData();
		tower.Damage = new CalculationValue { BASE_VALUE = 8, BASE_INCREMENT = 2, BASE_MULTIPLIER = 1 };

		Assert.Equal(10, CalculationUtils.CalculateTapDamage(1));
		// Level 3: (10 + 5 × 2) × 2² = 80.
		Assert.Equal((10 + 5 * 2) * 4, CalculationUtils.CalculateTapDamage(3));
		// Level 3 cost is (100 + 50 × 2) × 1 = 200; enemy HP at 2 is (20 + 10) × 1.5 = 45, coins
		// at 3 are 4 + 1 × 2 = 6, and tower damage at 3 is 8 + 2 × 2 = 12.
		Assert.Equal(200, CalculationUtils.CalculateUpgradeCost_TapDamage(3));
		Assert.Equal((20 + 10) * 1.5f, CalculationUtils.CalculateEnemyHealth(2));
		Assert.Equal(6, CalculationUtils.CalculateEnemyCoins(3));
		Assert.Equal(12, CalculationUtils.CalculateTowerDamage(tower, 3));
	}

	[Fact]
	public void SpawnDataPicksOnlyIntroducedEnemiesAndItsChanceGrowsUntilReset()
	{
		// The pick chance starts at 0 and rises by 100 with each Increment.
		WaveValues values = new WaveValues { enemySpawnData_pickChance_Start = 0, enemySpawnData_pickChance_Increment = 100 };
		EnemySpawnData data = new EnemySpawnData(new SpawnData_Enemy { enemyID = "Bat", introductionWave = 3 }, values);

		// canSpawn holds from the introduction wave, 3, onward.
		Assert.False(data.canSpawn(2));
		Assert.True(data.canSpawn(3));
		// At chance 0 no pick succeeds. After one Increment a pick at wave 5 succeeds, but one at
		// wave 2, before the Bat is introduced, does not. Reset sets the chance back to 0.
		Assert.False(data.AttemptPick(5));
		data.Increment();
		Assert.True(data.AttemptPick(5));
		Assert.False(data.AttemptPick(2));
		data.Reset();
		Assert.False(data.AttemptPick(5));
	}

	[Fact]
	public void RouteRunsThroughItsRequiredPointAndAroundBlockers()
	{
		Grid grid = new Grid();
		// A 7 by 7 grid with 3 1 blocked; the route from 0 0 to 6 0 must visit 3 4.
		grid.Setup(7, 7);
		grid.nodeArray[3, 1].walkable = false;
		PathData data = new PathData { startPos = new Vector2(0, 0), endPos = new Vector2(6, 0) };
		data.requiredPoints.Add(new Vector2(3, 4));
		PathLong path = new PathLong();
		bool found = false;
		path.SetupPath(data, grid, () => found = true, () => { });

		List<Node> nodes = path.GetPathNodes();
		Assert.True(found);
		Assert.Same(grid.nodeArray[0, 0], nodes[0]);
		Assert.Same(grid.nodeArray[6, 0], nodes[nodes.Count - 1]);
		Assert.Contains(grid.nodeArray[3, 4], nodes);
		Assert.DoesNotContain(grid.nodeArray[3, 1], nodes);
		// Neighbouring nodes differ by one step in x or y, never diagonally.
		for (int i = 1; i < nodes.Count; i++) {
			Assert.Equal(1, Mathf.Abs(nodes[i].gridX - nodes[i - 1].gridX) + Mathf.Abs(nodes[i].gridY - nodes[i - 1].gridY));
		}
		Assert.All(nodes, n => Assert.True(n.isPath));
	}

	[Fact]
	public void RouteAroundAnUnwalkableWall()
	{
		Grid grid = new Grid();
		grid.Setup(5, 5);
		// A wall at x 2 from y 0 to 3 leaves 2 4 as the only way across.
		for (int y = 0; y < 4; y++) { grid.nodeArray[2, y].walkable = false; }
		Pathfinding_Path path = new Pathfinding_Path();
		path.SetupPath(new PathData { startPos = new Vector2(0, 0), endPos = new Vector2(4, 0) }, grid, () => { }, () => { });

		Assert.Contains(grid.nodeArray[2, 4], path.GetPathNodes());
		Assert.All(path.GetPathNodes(), n => Assert.True(n.walkable));

		// The shortest way round four blockers, not the one nearest the end first.
		grid.Setup(7, 7);
		foreach (var (x, y) in new[] { (6, 5), (5, 1), (3, 0), (5, 5) }) { grid.nodeArray[x, y].walkable = false; }
		path.SetupPath(new PathData { startPos = new Vector2(5, 0), endPos = new Vector2(6, 6) }, grid, () => { }, () => { });
		// From 5 0 to 6 6 the plain distance is 7 steps, or 8 nodes; the shortest detour round the
		// blockers adds 2 steps, giving 10 nodes.
		Assert.Equal(10, path.GetPathNodes().Count);
	}

	[Fact]
	public void EnemiesUnlockInOrderOfTheirIntroductionWave()
	{
		WaveValues values = new WaveValues {
			enemyIDs = new[] {
				new SpawnData_Enemy { enemyID = "Bat", introductionWave = 5 },
				new SpawnData_Enemy { enemyID = "Cookie", introductionWave = 1 },
				new SpawnData_Enemy { enemyID = "Turtle", introductionWave = 3 },
			}
		};

		// Sorted by introduction wave: 1, 3, 5.
		Assert.Equal(new[] { "Cookie", "Turtle", "Bat" }, values.GetEnemyUnlockOrder());
	}

	[Fact]
	public void EnemiesPerWaveWrapAtTheResetWave()
	{
		WaveHandler waves = Engine.Prefab(null, () => new GameObject("waves")).AddComponent<WaveHandler>();
		waves.enemiesPerWave_START = 10;
		waves.enemiesPerWave_INCREMENT = 5;
		waves.enemiesPerWave_RESET = 60;

		// Wave n gives START + INCREMENT × n: 10 + 5 = 15 at wave 1 and 10 + 50 = 60 at wave 10,
		// which equals RESET, so wave 11 starts again at 15.
		Assert.Equal(15, waves.GetEnemiesThisWave(1));
		Assert.Equal(60, waves.GetEnemiesThisWave(10));
		Assert.Equal(15, waves.GetEnemiesThisWave(11));
		// RESET under START: no wrap.
		waves.enemiesPerWave_RESET = 5;
		// With RESET at 5, wave 2 gives 10 + 10 = 20.
		Assert.Equal(20, waves.GetEnemiesThisWave(2));
	}

	[Fact]
	public void AnEnemyDropsOneCoinPerHealthThresholdPassed()
	{
		Enemy enemy = Engine.Prefab(null, () => new GameObject("enemy")).AddComponent<Enemy>();
		enemy.maxCoins = 4;
		enemy.coinDrop = 40;
		// 100 health and 4 coins put a threshold every 25 health, each worth 40 / 4 = 10.
		enemy.SetHealth(100);

		enemy.currentHealth = 80;
		Assert.Equal(0, enemy.GetEnemyCoin());
		// At 10 health three thresholds (75, 50, 25) have been passed, so three calls pay 10 each
		// and the fourth pays nothing.
		enemy.currentHealth = 10;
		Assert.Equal(10, enemy.GetEnemyCoin());
		Assert.Equal(10, enemy.GetEnemyCoin());
		Assert.Equal(10, enemy.GetEnemyCoin());
		Assert.Equal(0, enemy.GetEnemyCoin());
		// At 0 health the last threshold pays once.
		enemy.currentHealth = 0;
		Assert.Equal(10, enemy.GetEnemyCoin());
		Assert.Equal(0, enemy.GetEnemyCoin());
	}

	[Fact]
	public void CoinsAreShownInThousandsMillionsAndBillions()
	{
		Gameplay gameplay = Engine.Prefab(null, () => new GameObject("game")).AddComponent<Gameplay>();

		// 999 stays as it is, 150000 becomes 150K, 2000000 becomes 2M and 3000000000 becomes 3B.
		Assert.Equal("999", gameplay.FormatCoins(999));
		Assert.Equal("150K", gameplay.FormatCoins(150000));
		Assert.Equal("2M", gameplay.FormatCoins(2000000));
		Assert.Equal("3B", gameplay.FormatCoins(3000000000));
	}
}
