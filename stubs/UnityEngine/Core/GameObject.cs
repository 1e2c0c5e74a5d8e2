// Stand-in for UnityEngine.GameObject (Unity engine): activation, tags, layers, components, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>How SendMessage treats a missing receiver.</summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>An object in a scene: a Transform, components, children.</summary>
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool persistent;
		internal bool isAsset;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			isAsset = Engine.creatingAsset;
			Engine.Attach(this, new Transform());
			if (!isAsset) Engine.Register(this);
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any value is kept here; Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }

		/// <summary>A lighting and batching hint for the editor: kept, nothing more.</summary>
		public bool isStatic { get; set; }

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws a UnityException when a tag that is
		/// not defined is set.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }

		public bool CompareTag(string t) { return tagName == t; }

		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset) return false;
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.selfActive) return false;
				return true;
			}
		}

		/// <summary>Unity 4's name for activeInHierarchy / SetActive.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		/// <summary>Activates or deactivates the object; its components get OnEnable/OnDisable as the hierarchy changes.</summary>
		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			List<GameObject> before = Engine.Subtree(this).Where(g => g.activeInHierarchy).ToList();
			selfActive = value;
			Engine.ActivationChanged(this, before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in r.types) if (GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }

		/// <summary>The components of this object and its descendants, depth first (inactive ones only when asked).</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Engine.Subtree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return Engine.Subtree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).ToArray();
		}

		/// <summary>
		/// Inactive objects are searched too, unlike Unity, whose GetComponentInParent without
		/// arguments skips components on inactive objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !(c is Object o && !o)) return c;
			}
			return default(T);
		}

		/// <summary>
		/// includeInactive is ignored, so components on inactive parents are always returned; Unity
		/// leaves them out when it is false.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		/// <summary>Calls the named method on every component of this object that has it.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.SendTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls the named method on every component of this object and its active descendants.</summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (GameObject g in Engine.Subtree(this).Where(g => g.activeInHierarchy).ToList()) any |= Engine.SendTo(g, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
		}

		/// <summary>
		/// The options argument is ignored, so a missing receiver logs nothing, unlike Unity with
		/// RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = transform; t != null; t = t.parent) Engine.SendTo(t.gameObject, methodName, value);
		}

		/// <summary>The active object of that name, or of that path ("a/b", "/root/child").</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Engine.AllSceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
				{
					Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.AllSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, unlike Unity, which throws a
			// UnityException.
			return Engine.AllSceneObjects().Where(g => g.tagName == tag && g.activeInHierarchy).ToArray();
		}
	}
}
