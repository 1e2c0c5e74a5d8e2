// The tests' start: a fresh engine with the start program's scenes, a temporary data folder, and the start
// program's own commands to drive it.
using System.IO;
using System.Linq;
using Chambara.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game as the start program does and runs its commands.</summary>
static class Game
{
	/// <summary>A new run: engine reset, scenes registered, START_GAME_HERE loaded, then frames until the title menu is up.</summary>
	public static void Boot(int frames = 300, string dataFolder = null, SystemLanguage language = SystemLanguage.English)
	{
		// Engine state is static, so every test begins with Reset, and the assembly attribute
		// stops tests from running at once.
		Host.Reset();
		Host.Output = null;
		// Each boot gets a new temporary folder unless one is given, so no test reads another's
		// saved data.
		Host.PersistentDataPath = dataFolder ?? Directory.CreateTempSubdirectory("chambara").FullName;
		Host.Language = language;
		Host.Seed(1);
		// A new process starts without the last run's localization tables (kept in static dictionaries).
		foreach (var f in typeof(LocalizationFileManager).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
		{
			(f.GetValue(null) as System.Collections.IDictionary)?.Clear();
		}
		ChambaraScenes.Register();
		Host.Start(ChambaraScenes.BootScene);
		Host.Step(frames);
	}

	/// <summary>Runs the start program's commands, one a line.</summary>
	public static void Do(params string[] commands)
	{
		foreach (string c in commands) Program.Run(c);
	}

	/// <summary>The screen listing's lines.</summary>
	public static string Screen() { return string.Join("\n", Host.Screen()); }

	/// <summary>A private field of a game object (the state a script keeps to itself).</summary>
	public static object Get(object target, string field)
	{
		// Walks the base types, because GetField does not return private fields declared on a base
		// class.
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (f != null) return f.GetValue(target);
		}
		// Failing loudly keeps a renamed field from reading as null.
		throw new System.MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>Fails on any error or exception the engine logged.</summary>
	public static void NoErrors() { Assert.Empty(Host.Errors); }
}
