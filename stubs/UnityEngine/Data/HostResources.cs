// Stand-in host side of UnityEngine.Resources (no Unity counterpart): the start program and the tests register assets by path.
namespace UnityEngine
{
	/// <summary>
	/// The host's resources part: assets that Resources.Load returns as they are.
	/// </summary>
	public static partial class Host
	{
		/// <summary>
		/// Makes Resources.Load(path) return the object (a prefab from NewPrefab, a Material, ...).
		/// </summary>
		public static void RegisterResource(string path, Object obj)
		{
			Resources.registered[path] = obj;
		}
	}
}
