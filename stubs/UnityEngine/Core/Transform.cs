// Stand-in for UnityEngine.Transform (Unity engine): the parent/child tree and real position, rotation and scale maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Kept only to name which space Translate and Rotate work in.</summary>
	public enum Space { World, Self }

	/// <summary>An object's place in the hierarchy and in the world.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }

		public int childCount { get { return children.Count; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>Moves the transform under a new parent, keeping its world place when worldPositionStays.</summary>
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scl = lossyScale;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScl = p == null ? scl : Divide(scl, p.lossyScale);
			}
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 InverseTransformPoint(Vector3 p) { return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale); }

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 v, Space space = Space.Self) { position += space == Space.Self ? rotation * v : v; }

		public void Translate(float x, float y, float z, Space space = Space.Self) { Translate(new Vector3(x, y, z), space); }

		public void Rotate(Vector3 euler, Space space = Space.Self)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z, Space space = Space.Self) { Rotate(new Vector3(x, y, z), space); }

		public void Rotate(Vector3 axis, float angle, Space space = Space.Self)
		{
			if (space == Space.Self) localRot = localRot * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 target, Vector3 worldUp)
		{
			Vector3 d = target - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }

		/// <summary>Turns towards target; nothing when there is none (null or destroyed).</summary>
		public void LookAt(Transform target) { LookAt(target, Vector3.up); }

		public void LookAt(Transform target, Vector3 worldUp) { if (target) LookAt(target.position, worldUp); }

		/// <summary>The descendant at that path ("a/b"), active or not.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public Transform GetChild(int index) { return children[index]; }

		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTransform) if (t == p) return true; return false; }

		/// <summary>
		/// On a transform with no parent this stub does nothing, unlike Unity, which reorders root
		/// objects among the scene's roots.
		/// </summary>
		public void SetSiblingIndex(int index) { if (parentTransform != null) { parentTransform.children.Remove(this); parentTransform.children.Insert(index, this); } }

		public void SetAsLastSibling() { SetSiblingIndex(parentTransform == null ? 0 : parentTransform.children.Count - 1); }

		/// <summary>
		/// A transform with no parent always gives 0 in this stub, unlike Unity, which gives its
		/// place among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}
}
