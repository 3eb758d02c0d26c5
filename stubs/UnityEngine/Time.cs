// Stand-in for the Unity engine (not Unity itself): Time. Each frame lasts 1/60 s of real time;
// scaled time advances by that times timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time, s_unscaledTime, s_fixedTime;
		internal static float s_deltaTime;
		internal static int s_frameCount;
		internal static bool s_inFixed;
		static float s_timeScale = 1f;
		static readonly float s_fixedDeltaTime = 0.02f;

		// Inside FixedUpdate, time and deltaTime are the fixed step's, as in Unity.
		public static float time { get { return (float)(s_inFixed ? s_fixedTime : s_time); } }
		public static float deltaTime { get { return s_inFixed ? s_fixedDeltaTime : s_deltaTime; } }
		public static float fixedDeltaTime { get { return s_fixedDeltaTime; } }
		public static float timeScale
		{
			get { return s_timeScale; }
			set { if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; } s_timeScale = value; }
		}
		public static float unscaledTime { get { return (float)s_unscaledTime; } }
		public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }

		internal static void BeginFrame()
		{
			double scaled = (double)Engine.FrameTime * s_timeScale;
			s_deltaTime = (float)scaled;
			s_time += scaled;
			s_unscaledTime += Engine.FrameTime;
			s_frameCount++;
		}

		internal static void Reset()
		{
			s_time = s_unscaledTime = s_fixedTime = 0;
			s_deltaTime = 0f;
			s_frameCount = 0;
			s_inFixed = false;
			s_timeScale = 1f;
		}
	}
}
