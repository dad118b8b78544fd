using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The start: loading (J1), the level map (J2), waves (J3) and the path editor (J22).
[Collection("engine")]
public class StartTests
{
	// The scene's enemy kinds with their introduction waves.
	static readonly Dictionary<string, int> introduced = new Dictionary<string, int> {
		{ "Cookie", 1 }, { "Geodude", 2 }, { "Bat", 3 }, { "Turtle", 5 }, { "Puckman", 7 }
	};

	// The screen point at the centre of tile (x, y): the 7x7 map of tiles of 100 is centred on (540, 960).
	static string At(float x, float y) { return (240 + 100 * x) + " " + (1260 - 100 * y); }

	static string Shown(string screen, string path) { return Regex.Match(screen, Regex.Escape(path) + " = \"([^\"]*)\"").Groups[1].Value; }

	static List<(string name, int x, int y)> Enemies(string screen)
	{
		return Regex.Matches(screen, @"collider (\w+) at (\d+) (\d+)")
			.Select(m => (m.Groups[1].Value, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)))
			.Where(e => introduced.ContainsKey(e.Item1)).ToList();
	}

	static string Tap((string name, int x, int y) enemy) { return "tap " + enemy.x + " " + enemy.y; }

	static string Level(string folder) { return Path.Combine(folder, "Assets", "Resources", "Map Data"); }

	// A work folder with a copy of the level, so that the editor's S never writes over the tracked files.
	static string CopyLevel(out string tracked)
	{
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Level(root))) { root = Path.GetDirectoryName(root); }
		tracked = Level(root);
		string work = Path.Combine(Path.GetTempPath(), "level-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Level(work));
		foreach (string file in Directory.GetFiles(tracked)) { File.Copy(file, Path.Combine(Level(work), Path.GetFileName(file))); }
		return work;
	}

	static string Texts(string folder) { return string.Join("\n", Directory.GetFiles(folder).OrderBy(f => f).Select(File.ReadAllText)); }

	static Pathfinding_Path EditorRoute() { return GameObject.Find("Path Editor").GetComponent<Map>().GetPathsGenerated().Single(); }

	static void AssertRoute(Pathfinding_Path path, int startX, int startY, int endX, int endY)
	{
		List<Node> nodes = path.GetPathNodes();
		Assert.Equal((startX, startY), (nodes[0].gridX, nodes[0].gridY));
		Assert.Equal((endX, endY), (nodes[nodes.Count - 1].gridX, nodes[nodes.Count - 1].gridY));
		for (int i = 1; i < nodes.Count; i++) {
			Assert.Equal(1, Mathf.Abs(nodes[i].gridX - nodes[i - 1].gridX) + Mathf.Abs(nodes[i].gridY - nodes[i - 1].gridY));
		}
		// Only the route's tiles are path tiles.
		foreach (Node node in path.grid.nodeArray) { Assert.Equal(nodes.Contains(node), node.isPath); }
	}

	[Fact]
	public void LoadingShowsARisingPercentThenTheGameRuns()
	{
		Play.Start();
		List<int> shown = new List<int>();
		string screen = Play.Run("screen");
		for (int i = 0; i < 60 && screen.Contains("Loading Text"); i++) {
			shown.Add(int.Parse(Regex.Match(Shown(screen, "Loading Screen/Loading Text"), @"^Loading (\d+)%$").Groups[1].Value));
			screen = Play.Run("screen");
		}

		Assert.True(shown.Count >= 3);
		Assert.Equal(shown.Distinct().OrderBy(p => p), shown);
		Assert.Equal("Wave 1", Shown(Play.Run("wait 2", "screen"), "Battle Screen/Wave Text"));
		Play.NoExceptions();
	}

	[Fact]
	public void TheLevelMapIsFittedCentredAndDrawsItsRoute()
	{
		Play.Start();
		Play.Run("wait 15");
		Map map = Play.Game.map;
		Pathfinding_Path path = map.GetPathsGenerated().Single();

		// level_01: from (0, 1) through (5, 3) to (0, 5).
		AssertRoute(path, 0, 1, 0, 5);
		Assert.Contains(map.grid.nodeArray[5, 3], path.GetPathNodes());
		for (int x = 0; x < 7; x++) {
			for (int y = 0; y < 7; y++) {
				Tile tile = map.tileArray[x, y].GetComponent<Tile>();
				SpriteRenderer art = tile.transform.GetChild(0).GetComponent<SpriteRenderer>();
				Assert.Equal(tile.gridNode.isPath, art.sprite != tile.tile_id_MIDDLE);
				Vector3 centre = Camera.main.WorldToScreenPoint(art.transform.position);
				Assert.Equal(At(x, y), Mathf.RoundToInt(centre.x) + " " + Mathf.RoundToInt(centre.y));
				Assert.Equal(100f, art.bounds.size.x, 3);
			}
		}
		Vector3 chest = Camera.main.WorldToScreenPoint(Play.Game.waveHandler.chest.transform.position);
		Assert.Equal(At(0, 5), Mathf.RoundToInt(chest.x) + " " + Mathf.RoundToInt(chest.y));
		Play.NoExceptions();
	}

	[Fact]
	public void WavesSpawnOnTheRouteCompleteWhenAllDieAndBringOneBossOnWave10()
	{
		UnityEngine.Random.InitState(3);
		Play.Start();
		// The first enemy spawns on the start tile (0, 1), in a lane of its own, and walks the route.
		(string name, int x, int y) first = Enemies(Play.Run("wait 15", "screen")).Single();
		(string name, int x, int y) later = Enemies(Play.Run("wait 30", "screen")).Single();
		Assert.InRange(first.x, 240, 270);
		Assert.InRange(first.y, 1135, 1185);
		Assert.True(later.x > first.x + 40);
		Assert.Equal(first.y, later.y);

		// Tap every enemy, upgrade the tap when it can, press Play when the chest opens.
		Dictionary<int, string> counts = new Dictionary<int, string>();
		Dictionary<int, HashSet<string>> kinds = new Dictionary<int, HashSet<string>>();
		int wave = 1;
		string screen = "";
		for (int step = 0; wave < 10 && step < 20000; step++) {
			screen = Play.Run("screen");
			wave = int.Parse(Shown(screen, "Battle Screen/Wave Text").Substring(5));
			List<(string name, int x, int y)> enemies = Enemies(screen);
			if (!counts.ContainsKey(wave)) { counts[wave] = Shown(screen, "Battle Screen/Enemies Text"); kinds[wave] = new HashSet<string>(); }
			kinds[wave].UnionWith(enemies.Select(e => e.name));
			if (screen.Contains("Button Play/Button/Text = \"PLAY\"")) {
				Assert.StartsWith("0 / ", Shown(screen, "Battle Screen/Enemies Text"));
				Assert.True(Play.Game.waveHandler.chest.chestOpen);
				Play.Run("click Canvas/Screens/Battle Screen/Button Play/Button", "wait 30");
			}
			else if (enemies.Count > 0) { Play.Run(Tap(enemies[0]), "click Canvas/Screens/Battle Screen/Upgrade Button"); }
			else { Play.Run("wait 10"); }
		}

		Assert.Equal(10, wave);
		for (int w = 1; w < 10; w++) {
			Assert.Equal((10 + 5 * w) + " / " + (10 + 5 * w), counts[w]);
			Assert.All(kinds[w], kind => Assert.True(introduced[kind] <= w, kind + " on wave " + w));
		}
		Assert.Equal(introduced.Keys.OrderBy(k => k), kinds.Values.SelectMany(k => k).Distinct().OrderBy(k => k));

		// Wave 10: one boss, the first kind unlocked; its death moves on to wave 11.
		screen = Play.Run("wait 300", "screen");
		Assert.Equal("BOSS", Shown(screen, "Battle Screen/Enemies Text"));
		Assert.Equal("Cookie", Enemies(screen).Single().name);
		Assert.True(Play.Game.enemyHandler.enemiesArray.Single().isBoss);
		for (int i = 0; i < 500 && Shown(screen, "Battle Screen/Wave Text") == "Wave 10"; i++) {
			screen = Play.Run(Enemies(screen).Count > 0 ? Tap(Enemies(screen)[0]) : "wait 1", "screen");
		}
		Assert.Equal("Wave 11", Shown(screen, "Battle Screen/Wave Text"));
		Assert.Equal("15 / 15", Shown(screen, "Battle Screen/Enemies Text"));
		Assert.Equal(1, GameplayStats.achievementStats.bossesKilled);
		Play.NoExceptions();
	}

	[Fact]
	public void AnEnemyAtTheChestRestartsTheWaveAndABossThereDropsOne()
	{
		Play.Start();
		string screen = Play.Run("wait 15", "screen");
		for (int i = 0; i < 50 && Shown(screen, "Battle Screen/Enemies Text") == "15 / 15"; i++) { screen = Play.Run(Tap(Enemies(screen)[0]), "screen"); }
		Assert.Equal("14 / 15", Shown(screen, "Battle Screen/Enemies Text"));

		// The next enemy walks to the chest: wave 1 starts again, its kill forgotten, and nothing
		// spawns while the enemies left are cleared.
		for (int i = 0; i < 100 && Shown(screen, "Battle Screen/Enemies Text") == "14 / 15"; i++) { screen = Play.Run("wait 10", "screen"); }
		Assert.True(Play.Game.waveHandler.spawningDisabled);
		Assert.Equal("15 / 15", Shown(screen, "Battle Screen/Enemies Text"));
		Assert.Equal("Wave 1", Shown(screen, "Battle Screen/Wave Text"));
		Assert.Equal(1, GameplayStats.achievementStats.creepsReachedChest);

		// The next one, its last tap landing as it steps up to the last node, dies there: a
		// last-tile kill, and it never reaches the chest.
		Enemy walker = null;
		for (int i = 0; i < 100 && walker == null; i++) { Play.Run("wait 1"); walker = Play.Game.enemyHandler.enemiesArray.FirstOrDefault(); }
		Func<string> tap = () => { Vector3 p = Camera.main.WorldToScreenPoint(walker.transform.position); return "tap " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y); };
		Play.Run(tap(), tap(), tap(), tap());
		Node last = walker.path.GetPathNodes().Last();
		Func<float> left = () => { Vector2 end = walker.ApplyScale(last.gridX, last.gridY); return Mathf.Abs(end.x - walker.transform.localPosition.x) + Mathf.Abs(end.y - walker.transform.localPosition.y); };
		float before = left(), now = before;
		for (int i = 0; i < 1000 && !(walker.pathID == walker.path.GetPathNodes().Count - 1 && now - (before - now) < 30); i++) { before = now; Play.Run("wait 1"); now = left(); }
		screen = Play.Run(tap(), "wait 1", "screen");
		Assert.Equal(walker.path.GetPathNodes().Count, walker.pathID);
		Assert.DoesNotContain(walker, Play.Game.enemyHandler.enemiesArray);
		Assert.Equal("14 / 15", Shown(screen, "Battle Screen/Enemies Text"));
		Assert.Equal(1, GameplayStats.achievementStats.lastTileCreepKill);
		Assert.Equal(1, GameplayStats.achievementStats.creepsReachedChest);

		// Wave 10 reached (as the Play button goes there): its boss walks at the boss speed and,
		// at the chest, drops the player back to wave 9.
		WaveHandler waves = Play.Game.waveHandler;
		waves.waveReached = 10;
		waves.ProgressWave();
		screen = Play.Run("wait 200", "screen");
		Enemy boss = Play.Game.enemyHandler.enemiesArray.Single();
		Assert.True(boss.isBoss);
		Assert.Equal(Play.Game.enemyValues.bossData.Speed.BASE_VALUE, boss.Speed);
		for (int i = 0; i < 150 && Shown(screen, "Battle Screen/Wave Text") == "Wave 10"; i++) { screen = Play.Run("wait 10", "screen"); }
		Assert.Equal("Wave 9", Shown(screen, "Battle Screen/Wave Text"));
		Assert.Equal(10, waves.waveReached);
		Play.NoExceptions();
	}

	[Fact]
	public void PathEditorMakesARouteEditsItAndTheGameLoadsWhatItSaves()
	{
		string work = CopyLevel(out string tracked);
		string trackedBefore = Texts(tracked);
		UnityEngine.Random.InitState(3);
		Play.Start("path_editor", null, work);
		Play.Run("wait 2");
		Map map = GameObject.Find("Path Editor").GetComponent<Map>();
		Pathfinding_Path path = EditorRoute();
		List<Node> nodes = path.GetPathNodes();

		// A random route of more than 5 nodes between two edges, with up to one required point, drawn.
		Assert.True(nodes.Count > 5);
		Assert.True(nodes[0].isEdgeNode && nodes[nodes.Count - 1].isEdgeNode);
		Assert.InRange(path.pathData.requiredPoints.Count, 0, 1);
		foreach (Node node in nodes) {
			Color color = map.tileArray[node.gridX, node.gridY].transform.GetChild(0).GetComponent<SpriteRenderer>().color;
			Assert.Equal(node == nodes[0] ? Color.green : node == nodes[nodes.Count - 1] ? Color.red : (Color)new Color32(139, 126, 81, 120), color);
		}

		// Its required points off, the start to (1, 0), the end to (6, 4); S saves the level.
		foreach (Vector2 point in path.pathData.requiredPoints.ToArray()) { Play.Run("right " + At(point.x, point.y)); }
		Play.Run("tap " + At(1, 0), "hold LeftControl", "right " + At(6, 4), "let LeftControl", "key S");
		AssertRoute(EditorRoute(), 1, 0, 6, 4);
		List<Node> edited = EditorRoute().GetPathNodes();
		Assert.Contains("\"startPos\":{\"x\":1.0,\"y\":0.0},\"endPos\":{\"x\":6.0,\"y\":4.0}", File.ReadAllText(Path.Combine(Level(work), "level_01_pathData.json")));

		// The game loads the saved level: the same route, enemies spawning on its start tile.
		Play.Start("loading", null, work);
		string screen = Play.Run("wait 12", "screen");
		Pathfinding_Path loaded = Play.Game.map.GetPathsGenerated().Single();
		Assert.Equal(edited.Select(n => (n.gridX, n.gridY)), loaded.GetPathNodes().Select(n => (n.gridX, n.gridY)));
		AssertRoute(loaded, 1, 0, 6, 4);
		(string name, int x, int y) enemy = Enemies(screen).Single();
		Assert.InRange(enemy.x, 310, 370);
		Assert.InRange(enemy.y, 1230, 1290);
		Assert.Equal(trackedBefore, Texts(tracked));
		Play.NoExceptions();
	}

	[Fact]
	public void PathEditorClicksMoveToggleAndSearchTheRouteAgain()
	{
		string work = CopyLevel(out _);
		UnityEngine.Random.InitState(7);
		Play.Start("path_editor", null, work);
		Play.Run("wait 2");
		Pathfinding_Path path = EditorRoute();
		foreach (Vector2 point in path.pathData.requiredPoints.ToArray()) { Play.Run("right " + At(point.x, point.y)); }
		Play.Run("tap " + At(0, 3), "hold LeftControl", "right " + At(6, 3), "let LeftControl");
		path = EditorRoute();
		AssertRoute(path, 0, 3, 6, 3);
		Assert.Equal(7, path.GetPathNodes().Count);

		// Neither a required point nor a blocker goes on the start or the end.
		Play.Run("right " + At(0, 3), "right " + At(6, 3), "middle " + At(0, 3), "middle " + At(6, 3));
		Assert.Empty(path.pathData.requiredPoints);
		Assert.True(path.grid.nodeArray[0, 3].walkable && path.grid.nodeArray[6, 3].walkable);

		// A blocker on the route: the route goes round it, and no required point goes on it.
		Play.Run("middle " + At(3, 3), "right " + At(3, 3));
		Assert.False(path.grid.nodeArray[3, 3].walkable);
		Assert.Empty(path.pathData.requiredPoints);
		AssertRoute(path, 0, 3, 6, 3);
		Assert.DoesNotContain(path.grid.nodeArray[3, 3], path.GetPathNodes());
		Play.Run("middle " + At(3, 3));
		Assert.Equal(7, path.GetPathNodes().Count);

		// A required point off the route: the route passes it, and the old route's tiles are cleared.
		Play.Run("right " + At(3, 1));
		path = EditorRoute();
		AssertRoute(path, 0, 3, 6, 3);
		Assert.Contains(path.grid.nodeArray[3, 1], path.GetPathNodes());
		Play.Run("right " + At(3, 1));
		AssertRoute(path, 0, 3, 6, 3);
		Assert.Equal(7, path.GetPathNodes().Count);

		// The arrows pick the route that clicks edit, within the routes; Escape deletes it, and
		// clicks then change no route. A level saved with none loads.
		Play.Run("key LeftArrow", "key RightArrow", "tap " + At(0, 2));
		AssertRoute(path, 0, 2, 6, 3);
		Play.Run("key Escape", "tap " + At(0, 3), "key Escape", "key S");
		Map map = GameObject.Find("Path Editor").GetComponent<Map>();
		Assert.Empty(map.GetPathsGenerated());
		Assert.DoesNotContain(map.grid.nodeArray.Cast<Node>(), n => n.isPath);
		map.LoadMap();
		Assert.Empty(map.GetPathsGenerated());
		Play.NoExceptions();
	}
}
