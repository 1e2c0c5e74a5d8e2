// Stand-in for UnityEngine.Time (Unity engine): scaled and unscaled frame time, driven by the host's fixed frame step.
namespace UnityEngine
{
	/// <summary>The frame clock.</summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// This is the sum of the host's frame steps, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		internal static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = time = unscaledDeltaTime = unscaledTime = levelLoadTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	/// <summary>Base of what a coroutine may yield.</summary>
	public class YieldInstruction { }

	/// <summary>Resumes a coroutine after that many seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Resumes a coroutine at the end of the frame.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
