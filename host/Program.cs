// Stands in for the Unity player: registers the scenes and prefabs that host/ builds in code, loads
// the first scene, runs frames of 1/60 s, and reads the player's input as typed commands from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// The coordinates given here match Setup's 1080x1920 screen and the camera that Scenes centres
	/// on world (0, 0).
	/// </summary>
	const string Help =
		"help                 this list\n" +
		"wait N               run N frames (1/60 s each)\n" +
		"screen               every active Text with its path, each HUD button's notification that shows, the map's tiles,\n" +
		"                     every collider with its screen position\n" +
		"click PATH           press the UI button at PATH (when active and interactable)\n" +
		"tap X Y              press and release mouse button 0 (a touch) at screen point X Y\n" +
		"down X Y | move X Y | up X Y   press, drag, release mouse button 0\n" +
		"right X Y | middle X Y         press and release mouse button 1 or 2\n" +
		"key NAME             press and release a key (Escape, M, S, LeftArrow, ...)\n" +
		"hold NAME | let NAME hold down or let go of a key (LeftControl)\n" +
		"quit                 quit the player\n" +
		"Screen: 1080x1920, (0,0) bottom-left; screen (540,960) is world (0,0).";

	/// <summary>
	/// Set once by Quit and cleared only by Setup; while it is set, Run returns false for every
	/// line.
	/// </summary>
	static bool quit;

	public static int Main(string[] args)
	{
		// The device's largest texture size (SystemInfo.maxTextureSize), e.g. MAX_TEXTURE_SIZE=4096 for HD.
		if (int.TryParse(Environment.GetEnvironmentVariable("MAX_TEXTURE_SIZE"), out int size)) { SystemInfo.maxTextureSize = size; }
		// The first argument picks the starting scene, e.g. path_editor; with no argument the
		// player starts at loading.
		Setup(args.Length > 0 ? args[0] : "loading");
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!Run(line)) { return 0; }
		}
		// End of input still goes through Quit, so OnApplicationQuit is sent even without a quit
		// command.
		Quit();
		return 0;
	}

	// A fresh player: registers every prefab and scene and loads the first scene ("loading", whose
	// LoadingScreen goes on to "game_screen", or "path_editor").
	public static void Setup(string scene = "loading")
	{
		// Engine and sprite caches are cleared before anything registers, so a repeated Setup
		// rebuilds every prefab with fresh placeholders. The GameplayStats statics are reset
		// because they outlive scenes.
		Engine.Reset();
		Make.Clear();
		quit = false;
		Screen.width = 1080;
		Screen.height = 1920;
		Time.deltaTime = 1f / 60f;
		GameplayStats.tap_damage_LEVEL = 1;
		GameplayStats.soundMuted = false;
		GameplayStats.mouseDisabled = false;
		GameplayStats.towerValues = null;
		GameplayStats.achievementStats = null;
		// Prefabs first: the scene builders read Prefabs.tapSlash, shopItem and confirmation.
		Prefabs.Register();
		Scenes.Register();
		SceneManager.LoadScene(scene);
	}

	// Runs one typed command; false once the player has quit.
	public static bool Run(string line)
	{
		if (quit) { return false; }
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) { return true; }
		// Everything after the command word, spaces kept: "click Canvas/Screens/Battle Screen/Next
		// Wave" gives a path containing a space.
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try {
			switch (words[0].ToLowerInvariant()) {
				case "help": Console.WriteLine(Help); return Frames(1);
				case "wait": return Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
				// The frame runs before the printout, so the output shows the state after that
				// frame.
				case "screen": bool on = Frames(1); PrintScreen(); return on;
				case "click": Click(rest); return Frames(1);
				case "tap": return Press(0, words);
				case "down": Mouse(words); Input.SetMouseButton(0, true); return Frames(1);
				case "move": Mouse(words); return Frames(1);
				case "up": Mouse(words); Input.SetMouseButton(0, false); return Frames(1);
				case "right": return Press(1, words);
				case "middle": return Press(2, words);
				// The key is down for one frame and up for the next; if the game quits during the
				// first frame, the release is skipped.
				case "key": Input.SetKey(Key(rest), true); if (!Frames(1)) { return false; } Input.SetKey(Key(rest), false); return Frames(1);
				case "hold": Input.SetKey(Key(rest), true); return Frames(1);
				case "let": Input.SetKey(Key(rest), false); return Frames(1);
				case "quit": Quit(); return false;
				default: Console.WriteLine("unknown command: " + line.Trim() + " (try help)"); return true;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException) {
			Console.WriteLine("bad command: " + line.Trim() + " (try help)");
			return true;
		}
	}

	// Runs n frames; stops early (OnApplicationQuit, false) when the game calls Application.Quit.
	static bool Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			Engine.Frame();
			if (Engine.quitRequested) { Quit(); return false; }
		}
		return true;
	}

	static void Quit()
	{
		// This guard makes OnApplicationQuit go out once, whether it comes from the quit command,
		// from end of input or from Application.Quit inside a frame.
		if (quit) { return; }
		quit = true;
		// ToList takes a snapshot, so the loop does not walk a list that changes under it.
		foreach (GameObject go in Engine.SceneObjects.ToList()) {
			if (go.activeInHierarchy) { go.SendMessage("OnApplicationQuit"); }
		}
	}

	static void Mouse(string[] words)
	{
		Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
	}

	static bool Press(int button, string[] words)
	{
		Mouse(words);
		Input.SetMouseButton(button, true);
		if (!Frames(1)) { return false; }
		Input.SetMouseButton(button, false);
		return Frames(1);
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Case-insensitive, so "escape" and "Escape" both parse.
	/// </summary>
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	static void Click(string path)
	{
		// GameObject.Find only returns active objects, so a button that exists but is inactive is
		// reported as missing.
		GameObject go = GameObject.Find(path);
		Button button = go == null ? null : go.GetComponent<Button>();
		if (button == null) { Console.WriteLine("click: no active button at " + path); }
		else if (!button.interactable) { Console.WriteLine("click: " + path + " is not interactable"); }
		else { button.onClick.Invoke(); }
	}

	// A tile as drawn: the path editor colours the start green and the end red, and a path tile
	// wears a path sprite.
	static char Drawn(Tile tile)
	{
		// Child 0 is the tile_id art that Prefabs.Tile adds before Placement Tile.
		SpriteRenderer art = tile.transform.GetChild(0).GetComponent<SpriteRenderer>();
		if (art.color == Color.green) { return 'S'; }
		if (art.color == Color.red) { return 'E'; }
		return art.sprite == tile.tile_id_MIDDLE ? '.' : '#';
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	static void PrintScreen()
	{
		Camera camera = Camera.main;
		List<GameObject> objects = Engine.SceneObjects.Where(g => g.activeInHierarchy).ToList();
		foreach (GameObject go in objects) {
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled) { Console.WriteLine("text " + PathOf(go.transform) + " = \"" + text.text.Replace("\n", "\\n") + "\""); }
		}
		foreach (GameObject go in objects) {
			HUD_Btn hudButton = go.GetComponent<HUD_Btn>();
			if (hudButton != null && hudButton.isShown) { Console.WriteLine("notification " + PathOf(go.transform)); }
		}
		Tile[] tiles = objects.Select(g => g.GetComponent<Tile>()).Where(t => t != null).ToArray();
		if (tiles.Length > 0) { Console.WriteLine("map (# path, S start, E end):"); }
		// One line per grid row, rows in order of gridY and tiles within a row in order of gridX.
		foreach (var row in tiles.GroupBy(t => t.gridNode.gridY).OrderBy(r => r.Key)) {
			Console.WriteLine("  " + string.Concat(row.OrderBy(t => t.gridNode.gridX).Select(Drawn)));
		}
		foreach (GameObject go in objects) {
			Collider2D collider = go.GetComponent<Collider2D>();
			if (collider == null || !collider.enabled || camera == null) { continue; }
			// The collider's offset goes to world space and then to the screen, so the printed
			// point is what tap needs to hit it.
			Vector3 p = camera.WorldToScreenPoint(go.transform.TransformPoint(collider.offset));
			Console.WriteLine("collider " + go.name + " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y) + (collider.isTrigger ? " (trigger)" : ""));
		}
	}
}
