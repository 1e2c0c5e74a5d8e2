// Stand-in for UnityEngine.Object (Unity engine): names, Unity's null semantics for destroyed objects,
// Instantiate (a deep copy of a hierarchy), Destroy, DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of every engine object; a destroyed one compares equal to null and converts to false.</summary>
	public class Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		internal bool destroyed;

		/// <summary>The object's name.</summary>
		public string name
		{
			get { return this is Component c && c.owner != null ? c.owner.objectName : objectName; }
			set { if (this is Component c && c.owner != null) c.owner.objectName = value; else objectName = value; }
		}

		internal string objectName = "";

		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		static bool IsNull(Object o) { return o is null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && IsNull(this)); }

		public override int GetHashCode() { return id; }

		/// <summary>Copies the object (a GameObject or a component's GameObject, with its children and components).</summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Copy(original, null, null, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Copy(original, null, null, parent); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Copy(original, position, rotation, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Copy(original, position, rotation, parent); }

		public static Object Instantiate(Object original) { return Engine.Copy(original, null, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Copy(original, position, rotation, null); }

		/// <summary>Destroys the object at the end of the frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f) { Engine.QueueDestroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>Keeps the object's root across scene loads.</summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// Any object given marks its root as kept, where Unity only keeps a root GameObject
			// (or a component on one) and logs a warning for a child.
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>Every live object of the type on an active GameObject.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject) || type.IsSubclassOf(typeof(GameObject)))
				return Engine.AllSceneObjects().Where(g => g.activeInHierarchy && type.IsInstanceOfType(g)).ToArray();
			return Engine.AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
				.Where(type.IsInstanceOfType).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}
}
