// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): what a script reaches
// through its GameObject, enabling, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A part of a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, started, onEnableCalled;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public bool CompareTag(string t) { return owner.CompareTag(t); }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }

		public Component GetComponent(string type) { return owner.GetComponent(type); }

		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.BroadcastMessage(methodName, value, options); }

		/// <summary>Whether the engine sends this component messages (a Behaviour only when enabled).</summary>
		internal virtual bool Live { get { return !destroyed && owner != null && owner.activeInHierarchy; } }
	}

	/// <summary>A component that can be enabled and disabled.</summary>
	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return Live; } }

		internal override bool Live { get { return isEnabled && base.Live; } }
	}

	/// <summary>A running coroutine.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waitingFor;
		internal bool done;
		internal string methodName;
	}

	/// <summary>Base of the game's scripts.</summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object r = Engine.Call(this, methodName, value);
			return Engine.StartCoroutine(this, (IEnumerator)r, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.stack.Contains(routine)); }

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		/// <summary>Calls the named method after time seconds (scaled time).</summary>
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { Engine.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
