// Stand-in for the Unity engine's player loop (Unity engine): the live objects, message dispatch by name,
// coroutines, Invoke, destruction, Instantiate's copy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The engine's loop and bookkeeping; the host drives it through Host.</summary>
	internal static class Engine
	{
		internal static bool creatingAsset;
		internal static bool loading;
		internal static event Action BeginFrame;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static AsyncOperation pendingLoad;
		static float fixedAccumulator;

		sealed class InvokeCall
		{
			public MonoBehaviour target;
			public string method;
			public float due, repeat;
		}

		sealed class Wait
		{
			public float until;
			public int frame;
		}

		internal static void Register(GameObject g) { objects.Add(g); }

		internal static IEnumerable<GameObject> AllSceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

		internal static void Attach(GameObject g, Component c)
		{
			c.owner = g;
			g.components.Add(c);
		}

		/// <summary>The object and all its descendants, depth first.</summary>
		internal static List<GameObject> Subtree(GameObject g)
		{
			var list = new List<GameObject> { g };
			foreach (Transform c in g.transform.children.ToList()) list.AddRange(Subtree(c.gameObject));
			return list;
		}

		/// <summary>Turns an object and its descendants into an asset: out of the scene, sent nothing.</summary>
		internal static void MakeAsset(GameObject g)
		{
			foreach (GameObject s in Subtree(g))
			{
				s.isAsset = true;
				objects.Remove(s);
			}
		}

		// ---- messages

		static MethodInfo Find(Type type, string name)
		{
			var key = (type, name);
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && t != typeof(Object) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[key] = m;
			return m;
		}

		internal static bool Has(object target, string name) { return Find(target.GetType(), name) != null; }

		/// <summary>Calls the named method (any access level) with the argument if it takes one; an exception is logged, as Unity does.</summary>
		internal static object Call(object target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool SendTo(GameObject g, string name, object arg)
		{
			bool any = false;
			foreach (Component c in g.components.ToList())
				if (!c.destroyed && Has(c, name))
				{
					any = true;
					Call(c, name, arg);
				}
			return any;
		}

		static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			if (c.Live && !c.onEnableCalled && !c.destroyed)
			{
				c.onEnableCalled = true;
				Call(c, "OnEnable");
			}
		}

		static void Sleep(Component c)
		{
			if (!c.onEnableCalled) return;
			c.onEnableCalled = false;
			Call(c, "OnDisable");
		}

		internal static void ComponentAdded(Component c)
		{
			if (!loading && c.owner.activeInHierarchy) Wake(c);
		}

		internal static void ActivationChanged(GameObject g, List<GameObject> before)
		{
			if (loading || g.isAsset) return;
			foreach (GameObject s in Subtree(g))
			{
				bool was = before.Contains(s), now = s.activeInHierarchy;
				if (now && !was) foreach (Component c in s.components.ToList()) Wake(c);
				if (!now && was)
				{
					foreach (Component c in s.components.ToList()) Sleep(c);
					coroutines.RemoveAll(r => r.owner.owner == s);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (loading || b.owner == null || b.owner.isAsset || !b.owner.activeInHierarchy) return;
			if (b.Live) Wake(b);
			else Sleep(b);
		}

		// ---- coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, methodName = methodName };
			if (routine == null) { c.done = true; return c; }
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					moved = false;
					c.stack.Clear();
				}
				if (!moved)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is WaitForEndOfFrame || y is Coroutine || y is AsyncOperation) c.waitingFor = y;
				else c.waitingFor = new Wait { until = y is WaitForSeconds w ? Time.time + w.seconds : float.MinValue, frame = Time.frameCount };
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.waitingFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			switch (c.waitingFor)
			{
				case Wait w: return w.frame < Time.frameCount && Time.time >= w.until;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (coroutines.Contains(c) && !c.owner.destroyed && Ready(c, endOfFrame)) Advance(c);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList())
			{
				c.done = true;
				coroutines.Remove(c);
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeCall { target = target, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method) { return invokes.Any(i => i.target == target && i.method == method); }

		static void RunInvokes()
		{
			foreach (InvokeCall i in invokes.ToList())
			{
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.due || !i.target.owner.activeInHierarchy) continue;
				if (i.repeat > 0f) i.due += i.repeat;
				else invokes.Remove(i);
				Call(i.target, i.method);
			}
		}

		// ---- destruction

		internal static void QueueDestroy(Object obj, float t)
		{
			if (!(obj is null)) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (GameObject s in Subtree(g))
				{
					foreach (Component c in s.components.ToList())
					{
						Sleep(c);
						if (c.awoken) Call(c, "OnDestroy");
						c.destroyed = true;
					}
					s.destroyed = true;
					objects.Remove(s);
					coroutines.RemoveAll(r => r.owner.owner == s);
				}
				g.transform.SetParent(null, false);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component c)
			{
				Sleep(c);
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.owner.components.Remove(c);
				coroutines.RemoveAll(r => r.owner == c);
			}
			else obj.destroyed = true;
		}

		// ---- Instantiate

		internal static Object Copy(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				clone.destroyed = false;
				clone.name = original.name + "(Clone)";
				return clone;
			}
			var map = new Dictionary<object, object>();
			bool wasLoading = loading, wasAsset = creatingAsset;
			loading = true;
			creatingAsset = false;
			GameObject copy = CloneTree(src, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
			copy.name = src.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			if (pos.HasValue)
			{
				copy.transform.position = pos.Value;
				copy.transform.rotation = rot.Value;
			}
			loading = wasLoading;
			creatingAsset = wasAsset;
			if (!loading)
				foreach (GameObject g in Subtree(copy).Where(g => g.activeInHierarchy))
					foreach (Component c in g.components.ToList()) Wake(c);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, selfActive = src.selfActive };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, n);
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
			return g;
		}

		static bool Serialized(FieldInfo f, bool engineType)
		{
			if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
			if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			Type t = f.FieldType;
			return engineType || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType);
		}

		/// <summary>Copies the serialized fields of one object into another, pointing references into the copied hierarchy at their copies.</summary>
		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, engineType)) f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case null: return null;
				case string _: return value;
				case Object o: return map.TryGetValue(o, out object m) ? m : o;
				case Array a:
					var arr = (Array)a.Clone();
					for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
					return arr;
				case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var list = (IList)Activator.CreateInstance(value.GetType());
					foreach (object e in l) list.Add(Remap(e, map));
					return list;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || !t.IsSerializable || t.Assembly == typeof(object).Assembly) return value;
			object copy = t.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			CopyFields(value, copy, t, map);
			return copy;
		}

		// ---- frames and scenes

		/// <summary>One frame: input, fixed steps and physics, Start, Update, Invoke, coroutines, LateUpdate, end of frame, destruction, a queued scene load.</summary>
		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			BeginFrame?.Invoke();
			fixedAccumulator += Time.deltaTime;
			// At most eight fixed steps run in one frame, and a backlog of more than one step is
			// dropped after the loop; Unity instead bounds the catch-up through
			// Time.maximumDeltaTime.
			for (int n = 0; fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && n < 8; n++)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				float frameDelta = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Dispatch("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.deltaTime = frameDelta;
			}
			if (fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0f;
			foreach (Component c in LiveComponents().Where(c => !c.started))
			{
				c.started = true;
				if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, "Start");
			}
			Dispatch("Update");
			RunInvokes();
			RunCoroutines(false);
			Dispatch("LateUpdate");
			RunCoroutines(true);
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingLoad != null && pendingLoad.allowSceneActivation) Load(pendingLoad);
		}

		static List<Component> LiveComponents()
		{
			return objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).Where(c => c.Live).ToList();
		}

		static void Dispatch(string message)
		{
			foreach (Component c in LiveComponents())
				if (c.started && c.Live && Has(c, message)) Call(c, message);
		}

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		/// <summary>Replaces the scene: destroys what is not kept, builds the new one, wakes it, then sends OnLevelWasLoaded.</summary>
		internal static void Load(AsyncOperation op)
		{
			if (pendingLoad == op) pendingLoad = null;
			int index = op.sceneIndex;
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Scene '" + op.sceneName + "' couldn't be loaded: it is not registered");
				op.isDone = true;
				return;
			}
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(g);
			destroyQueue.RemoveAll(d => d.Key.destroyed);
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].Key;
			// Every scene load is written to the log here; Unity prints nothing when a scene
			// loads.
			Debug.Log("Loading scene " + scenes[index].Key + " (" + index + ")");
			int first = objects.Count;
			loading = true;
			try { scenes[index].Value(); }
			finally { loading = false; }
			Time.levelLoadTime = Time.time;
			foreach (GameObject g in objects.Skip(first).ToList())
				if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) Wake(c);
			op.isDone = true;
			foreach (GameObject g in objects.Where(g => g.activeInHierarchy).ToList()) SendTo(g, "OnLevelWasLoaded", index);
		}

		/// <summary>Clears every object, coroutine and timer (a new run of the host, as the tests need).</summary>
		internal static void Reset()
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingLoad = null;
			fixedAccumulator = 0f;
			Time.Reset();
		}
	}
}
