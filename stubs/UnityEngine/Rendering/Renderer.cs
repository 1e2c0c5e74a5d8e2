// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and SpriteRenderer (Unity engine): data only,
// nothing is drawn; materials are kept, and the material(s) getters hand out this renderer's own copies.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Shows an object with its materials (here only kept). A new renderer holds one blank material.
	/// </summary>
	public class Renderer : Component
	{
		Material[] shared = { new Material((Shader)null) { name = "Default-Material" } };

		/// <summary>Which slots already hold this renderer's own copy (not carried over by Instantiate).</summary>
		[NonSerialized] bool[] own;

		public bool enabled { get; set; } = true;

		/// <summary>The first material as assigned, shared with whoever else uses it.</summary>
		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { Assign(value); }
		}

		/// <summary>The materials as assigned (a new array each time).</summary>
		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set
			{
				shared = (Material[])value.Clone();
				own = null;
			}
		}

		/// <summary>This renderer's own copy of its first material, made on first use; setting it assigns the material as it is.</summary>
		public Material material
		{
			get { return shared.Length > 0 ? Own(0) : null; }
			set { Assign(value); }
		}

		/// <summary>This renderer's own copies of all its materials (a new array each time); setting it assigns the materials as they are.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++) Own(i);
				return (Material[])shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		/// <summary>Replaces the material of the slot with a copy named "... (Instance)", once.</summary>
		Material Own(int i)
		{
			if (own == null || own.Length != shared.Length) own = new bool[shared.Length];
			if (!own[i] && shared[i] != null)
			{
				shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
				own[i] = true;
			}
			return shared[i];
		}

		void Assign(Material m)
		{
			if (shared.Length == 0) shared = new Material[1];
			shared[0] = m;
			if (own != null && own.Length > 0) own[0] = false;
		}
	}

	/// <summary>Shows a mesh (data only).</summary>
	public class MeshRenderer : Renderer
	{
	}

	/// <summary>Shows a skinned, animated mesh (data only).</summary>
	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>Shows a sprite tinted by a colour (data only).</summary>
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;
	}
}
