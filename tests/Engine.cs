using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("engine")]
public class EngineCollection { }

// Starts the host's player in a fresh data folder and drives it with the typed commands, as a
// user would; the log and the printed screen are kept for the checks.
public static class Play
{
	public static readonly List<string> log = new List<string>();

	static string Root
	{
		get
		{
			string dir = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "Assets"))) { dir = Path.GetDirectoryName(dir); }
			return dir;
		}
	}

	public static string Start(string scene = "loading", string dataPath = null, string workFolder = null)
	{
		Directory.SetCurrentDirectory(workFolder ?? Root);
		dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = dataPath;
		Advertisement.result = ShowResult.Finished;
		log.Clear();
		Debug.onLog = log.Add;
		Program.Setup(scene);
		return dataPath;
	}

	// Runs typed commands and returns what they printed.
	public static string Run(params string[] lines)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try {
			foreach (string line in lines) { Program.Run(line); }
		}
		finally {
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	public static Gameplay Game { get { return GameObject.Find("Game").GetComponent<Gameplay>(); } }

	public static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

	public static void NoExceptions()
	{
		Assert.DoesNotContain(log, line => line.StartsWith("[exception]"));
	}
}
