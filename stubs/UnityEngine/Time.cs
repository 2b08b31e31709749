// Stand-in for the Unity engine: UnityEngine.Time (game time advanced by the host's frames,
// scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		static float s_Time, s_DeltaTime;
		static float s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
		static int s_FrameCount;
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

		internal static void BeginFrame(float deltaTime)
		{
			s_FrameCount++;
			s_DeltaTime = deltaTime * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_DeltaTime = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
			s_FixedAccumulator = 0f;
			s_InFixedStep = false;
		}
	}
}
