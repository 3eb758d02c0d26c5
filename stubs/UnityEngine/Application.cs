// Stand-in for the Unity engine (not Unity itself): Application. The host sets persistentDataPath
// and reads QuitRequested.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		/// <summary>Set by the host: the folder save files go to.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin-data");

		/// <summary>True once the game has called Quit (host-readable).</summary>
		public static bool QuitRequested;

		/// <summary>The last URL the game asked to open (host-readable).</summary>
		public static string OpenedURL;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string version { get { return "1.0"; } }

		public static void Quit() { QuitRequested = true; }
		public static void OpenURL(string url) { OpenedURL = url; }

		internal static void Reset()
		{
			QuitRequested = false;
			OpenedURL = null;
			targetFrameRate = -1;
		}
	}
}
