// Stand-in for the Unity engine's script attributes (Unity engine): markers the stand-in reads (SerializeField) or ignores.
using System;

namespace UnityEngine
{
	/// <summary>A private field the scene (and Instantiate) keeps.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	/// <summary>Names the components a script needs beside it (added with it when missing).</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;

		public RequireComponent(Type type) { types = new[] { type }; }

		public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
	}
}
