// Stand-in for the Unity engine: UnityEngine.Time (game time advanced by the host's frames,
// scaled by timeScale).
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static float s_Time, s_DeltaTime, s_UnscaledTime;
		static float s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
		static int s_FrameCount;
		static Stopwatch s_Clock = Stopwatch.StartNew();
		internal static float s_FixedAccumulator;
		internal static bool s_InFixedStep;

		/// <summary>Scaled game time in seconds: the scaled lengths of the frames stepped so far, this one included.</summary>
		public static float time { get { return s_Time; } }

		/// <summary>The scaled length of this frame (fixedDeltaTime inside FixedUpdate).</summary>
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		public static int frameCount { get { return s_FrameCount; } }

		/// <summary>Real seconds since the start (or the last reset), never less than the unscaled time stepped.</summary>
		public static float realtimeSinceStartup
		{
			get {
				float real = (float)s_Clock.Elapsed.TotalSeconds;
				return real > s_UnscaledTime ? real : s_UnscaledTime;
			}
		}

		internal static void BeginFrame(float deltaTime)
		{
			s_FrameCount++;
			s_UnscaledTime += deltaTime;
			s_DeltaTime = deltaTime * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
			s_FixedAccumulator = 0f;
			s_InFixedStep = false;
			s_Clock = Stopwatch.StartNew();
		}
	}
}
