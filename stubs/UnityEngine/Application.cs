// Stand-in for the Unity engine (not Unity itself): Application. The host sets persistentDataPath
// and reads QuitRequested.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Set by the host: the folder save files go to.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin-data");

		/// <summary>True once the game has called Quit (host-readable).</summary>
		public static bool QuitRequested;

		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void Quit() { QuitRequested = true; }

		internal static void Reset()
		{
			QuitRequested = false;
			targetFrameRate = -1;
		}
	}
}
