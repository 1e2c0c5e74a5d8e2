// Stand-in for UnityEngine.Resources (Unity engine): assets the host registered, text files of the game's Resources folder, else blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets by path (relative to a Resources folder, without extension). In order: the object
	/// the host registered under the path; a file "path.*" under the Resources folder beside the
	/// program, as a TextAsset; else a blank placeholder of the asked type named after the asset (missing art).
	/// </summary>
	public static class Resources
	{
		/// <summary>The objects the host registered, by path (Host.RegisterResource).</summary>
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Text assets and placeholders already loaded, by type and path, so a path gives the same asset each time.</summary>
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>
		/// Loads the asset at the path, whatever its type (a placeholder is a prefab GameObject).
		/// </summary>
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// Loads the asset of the type at the path.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>
		/// Loads the asset of the type at the path; never null, never throws.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (registered.TryGetValue(path, out asset) && asset != null && systemTypeInstance.IsInstanceOfType(asset))
			{
				return asset;
			}
			string key = systemTypeInstance.FullName + ":" + path;
			if (loaded.TryGetValue(key, out asset) && asset != null)
			{
				return asset;
			}
			string name = Path.GetFileName(path);
			string file = systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? FindFile(path) : null;
			if (file != null)
			{
				asset = new TextAsset(File.ReadAllBytes(file));
			}
			else if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
			{
				asset = Host.NewPrefab(name);
			}
			else if (systemTypeInstance == typeof(Material))
			{
				asset = new Material((Shader)null);
			}
			else
			{
				asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
			}
			asset.name = name;
			loaded[key] = asset;
			return asset;
		}

		/// <summary>
		/// The file "path.ext" (any extension) under the Resources folder beside the program, or null.
		/// </summary>
		static string FindFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(folder))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(folder, name + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) == name)
				{
					return file;
				}
			}
			return null;
		}
	}
}
