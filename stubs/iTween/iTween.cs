// Stand-in for iTween (the tweening library by Bob Berkebile): only the scale punch that the main menu uses.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens driven by a hashtable of named arguments. Only PunchScale is here.
/// </summary>
public static class iTween
{
	/// <summary>
	/// Builds the argument table from key/value pairs: key1, value1, key2, value2, ...
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// Punches the target's local scale by the amount ("amount" as a Vector3, or "x", "y", "z")
	/// over "time" seconds (1 by default): it swings about its scale and settles back to it.
	/// </summary>
	public static void PunchScale(GameObject target, Hashtable args)
	{
		Vector3 amount = args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero;
		if (args.Contains("x"))
		{
			amount.x = Convert.ToSingle(args["x"]);
		}
		if (args.Contains("y"))
		{
			amount.y = Convert.ToSingle(args["y"]);
		}
		if (args.Contains("z"))
		{
			amount.z = Convert.ToSingle(args["z"]);
		}
		ScalePunch punch = target.GetComponent<ScalePunch>();
		if (punch == null)
		{
			punch = target.AddComponent<ScalePunch>();
			punch.baseScale = target.transform.localScale;
		}
		punch.amount = amount;
		punch.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		punch.elapsed = 0f;
		punch.enabled = true;
	}

	/// <summary>
	/// Runs one scale punch on its object, frame by frame; disables itself when the punch is over.
	/// </summary>
	public class ScalePunch : MonoBehaviour
	{
		/// <summary>The scale the punch swings about and ends at.</summary>
		public Vector3 baseScale;
		/// <summary>The largest change of scale.</summary>
		public Vector3 amount;
		/// <summary>The punch's length in seconds.</summary>
		public float duration;
		/// <summary>Seconds since the punch began.</summary>
		public float elapsed;

		void Update()
		{
			elapsed += Time.deltaTime;
			if (elapsed >= duration)
			{
				transform.localScale = baseScale;
				enabled = false;
				return;
			}
			float progress = elapsed / duration;
			float swing = MathF.Sin(progress * MathF.PI * 4f) * (1f - progress);
			transform.localScale = baseScale + amount * swing;
		}
	}
}
