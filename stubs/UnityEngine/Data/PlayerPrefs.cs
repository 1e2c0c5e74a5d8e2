// Stand-in for UnityEngine.PlayerPrefs (Unity engine): preferences kept in a text file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Int, float and string preferences by key. The file (persistentDataPath/PlayerPrefs.txt, lines
	/// "key\ttype\tvalue") is read on first use and written on Save.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		/// <summary>The preferences file under the current persistent data folder.</summary>
		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		/// <summary>
		/// The values, read from the file on first use (and again if the host moved the persistent data folder).
		/// </summary>
		static Dictionary<string, object> Values
		{
			get
			{
				string file = FilePath;
				if (values != null && loadedFrom == file)
				{
					return values;
				}
				values = new Dictionary<string, object>();
				loadedFrom = file;
				if (!File.Exists(file))
				{
					return values;
				}
				foreach (string line in File.ReadAllLines(file))
				{
					string[] parts = line.Split('\t');
					if (parts.Length != 3)
					{
						continue;
					}
					if (parts[1] == "int")
					{
						values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
					}
					else if (parts[1] == "float")
					{
						values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
					}
					else
					{
						values[parts[0]] = parts[2];
					}
				}
				return values;
			}
		}

		/// <summary>The value of the type under the key, or the default.</summary>
		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Get(key, defaultValue);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Get(key, defaultValue);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		/// <summary>
		/// Writes every preference to the file.
		/// </summary>
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				lines.Add(pair.Key + "\t" + type + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, lines);
		}
	}
}
