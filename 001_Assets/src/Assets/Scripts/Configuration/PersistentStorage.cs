using System.Collections.Generic;

namespace BelvaNo.Configuration
{
	/// <summary>
	/// Key/value store behind GameSettings: values of any type, kept for the run.
	/// </summary>
	public static class PersistentStorage
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// The value stored under key, or default(T) when there is none.
		/// </summary>
		public static T GetValueForKey<T>(string key)
		{
			object value;
			if (values.TryGetValue(key, out value) && value is T)
			{
				return (T)value;
			}
			return default(T);
		}

		/// <summary>
		/// Stores value under key, replacing any earlier value.
		/// </summary>
		public static void AddValueForKey<T>(string key, T value)
		{
			values[key] = value;
		}

		/// <summary>
		/// True when a value was stored under key.
		/// </summary>
		public static bool IsValid(string key)
		{
			return values.ContainsKey(key);
		}
	}
}
