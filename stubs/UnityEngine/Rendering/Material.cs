// Stand-in for UnityEngine.Material, Shader, Sprite and RenderSettings (Unity engine): data only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader with its colour properties (kept by name; "_Color" is the main colour).</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>A copy of source: name, shader, render queue and colours.</summary>
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
		}

		public Shader shader { get; set; }

		public int renderQueue { get; set; } = 2000;

		/// <summary>The main colour ("_Color").</summary>
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[propertyName] = value;
		}

		/// <summary>The named colour; white when it was never set.</summary>
		public Color GetColor(string propertyName)
		{
			return colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
		}
	}

	/// <summary>A shader, known by its name only.</summary>
	public class Shader : Object
	{
		/// <summary>A shader of that name.</summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	/// <summary>A sprite image, known by its name only (made with new Sprite { name = ... }).</summary>
	public class Sprite : Object
	{
	}

	/// <summary>The scene's render settings.</summary>
	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}
}
