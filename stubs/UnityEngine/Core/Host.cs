// The host side of the Unity engine stand-in: what Unity's player does for a game (scene registry, frames, the log,
// a text listing in place of the screen). Used by the start program and the tests, never by the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Drives the engine stand-in: scenes, prefabs, tags, frames, the log and the screen listing.</summary>
	public static partial class Host
	{
		static readonly List<string> tags = new List<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };

		/// <summary>Seconds of one frame (the fixed step of the host's loop).</summary>
		public static float FrameTime { get; set; } = 1f / 60f;

		/// <summary>Set when the game calls Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Application.persistentDataPath: where PlayerPrefs and the game's files are kept.</summary>
		public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "Chambara");

		/// <summary>Application.systemLanguage.</summary>
		public static SystemLanguage Language { get; set; } = SystemLanguage.English;

		/// <summary>Where the log goes (standard output by default).</summary>
		public static Action<string> Output { get; set; } = Console.WriteLine;

		/// <summary>Every error and exception logged since the last Reset.</summary>
		public static readonly List<string> Errors = new List<string>();

		internal static void Write(string level, object message)
		{
			string line = "[" + level + "] " + message;
			if (level == "Error" || level == "Exception") Errors.Add(line);
			Output?.Invoke(line);
		}

		/// <summary>Adds the project's own tags to Unity's built-in ones.</summary>
		public static void SetTags(params string[] names) { tags.AddRange(names.Except(tags)); }

		/// <summary>Registers a scene's builder; the build index is the order of registration (a name registered again keeps its index).</summary>
		public static void RegisterScene(string name, Action build)
		{
			int i = Engine.SceneIndex(name);
			if (i >= 0) Engine.scenes[i] = new KeyValuePair<string, Action>(name, build);
			else Engine.scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>A new asset GameObject (a prefab): not in the scene, sent no messages; Instantiate brings copies of it to life.</summary>
		public static GameObject NewPrefab(string name)
		{
			Engine.creatingAsset = true;
			try { return new GameObject(name); }
			finally { Engine.creatingAsset = false; }
		}

		/// <summary>Loads the first scene at once.</summary>
		public static void Start(string scene)
		{
			Application.LoadLevel(scene);
			Engine.Load(Engine.pendingLoad);
		}

		/// <summary>Runs that many frames.</summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Engine.Frame(FrameTime);
		}

		/// <summary>Seeds UnityEngine.Random for a repeatable run.</summary>
		public static void Seed(int seed) { Random.InitState(seed); }

		/// <summary>Ends the run: every object, coroutine and timer goes, the clock restarts (for the tests).</summary>
		public static void Reset()
		{
			Engine.Reset();
			ResetInput();
			Errors.Clear();
			QuitRequested = false;
		}

		/// <summary>The screen as text: each active object of the scene with its position, the text or sprite it shows and its renderer's colour.</summary>
		public static IEnumerable<string> Screen()
		{
			foreach (GameObject root in Engine.AllSceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
				foreach (string line in Describe(root.transform, 0)) yield return line;
		}

		/// <summary>A colour as RRGGBB.</summary>
		static string Hex(Color c)
		{
			return string.Format("{0:X2}{1:X2}{2:X2}", (int)(Mathf.Clamp01(c.r) * 255f + 0.5f), (int)(Mathf.Clamp01(c.g) * 255f + 0.5f), (int)(Mathf.Clamp01(c.b) * 255f + 0.5f));
		}

		static IEnumerable<string> Describe(Transform t, int depth)
		{
			Vector3 p = t.position;
			string line = new string(' ', 2 * depth) + t.gameObject.name + string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
			foreach (Component c in t.gameObject.components)
			{
				if (c.GetType().GetProperty("enabled")?.GetValue(c) is false) continue;
				PropertyInfo text = c.GetType().GetProperty("text", typeof(string));
				if (text != null) line += " \"" + text.GetValue(c) + "\"";
				PropertyInfo sprite = c.GetType().GetProperty("sprite");
				if (sprite != null && sprite.GetValue(c) is Object s && s) line += " [" + s.name + "]";
				if (c is Renderer r && r.sharedMaterial != null) line += " #" + Hex(r is SpriteRenderer sr ? sr.color : r.sharedMaterial.color);
			}
			yield return line;
			foreach (Transform child in t.children.ToList())
				if (child.gameObject.activeSelf)
					foreach (string l in Describe(child, depth + 1)) yield return l;
		}
	}
}
