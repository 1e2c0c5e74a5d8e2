// Stand-in for UnityEngine.Application and AsyncOperation (Unity engine): scene loads by name or build index, quitting, paths, language.
namespace UnityEngine
{
	/// <summary>A scene load under way.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal int sceneIndex;
		internal string sceneName;

		public bool isDone { get; internal set; }

		public float progress { get { return isDone ? 1f : 0.9f; } }

		/// <summary>While false, the loaded scene waits to be activated.</summary>
		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>The running program.</summary>
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static int levelCount { get { return Engine.scenes.Count; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static SystemLanguage systemLanguage { get { return Host.Language; } }

		/// <summary>Loads the scene at the end of this frame.</summary>
		public static void LoadLevel(string name) { LoadLevelAsync(name); }

		public static void LoadLevel(int index) { LoadLevelAsync(index); }

		public static AsyncOperation LoadLevelAsync(string name) { return Queue(Engine.SceneIndex(name), name); }

		public static AsyncOperation LoadLevelAsync(int index) { return Queue(index, index.ToString()); }

		static AsyncOperation Queue(int index, string name)
		{
			Engine.pendingLoad = new AsyncOperation { sceneIndex = index, sceneName = name };
			return Engine.pendingLoad;
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Host.QuitRequested = true;
		}
	}
}
