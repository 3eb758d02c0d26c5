// Stand-in for the Unity engine (not Unity itself): scenes. Scenes are not files: a load destroys the
// objects not kept by DontDestroyOnLoad, renames the active scene and raises sceneLoaded, in which
// the host builds the new scene's objects.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_name;

		public string name { get { return m_name ?? ""; } }
		public int buildIndex { get { return -1; } }
		public bool isLoaded { get { return true; } }
		public string path { get { return name; } }
		public bool IsValid() { return true; }

		public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
		public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
		public override bool Equals(object other) { return other is Scene s && s == this; }
		public override int GetHashCode() { return name.GetHashCode(); }
	}

	public static class SceneManager
	{
		sealed class Load { public string name; public LoadSceneMode mode; public AsyncOperation op; }

		static string s_active = "";
		static readonly List<Load> s_pending = new List<Load>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static int sceneCount { get { return 1; } }

		public static Scene GetActiveScene() { return new Scene { m_name = s_active }; }

		// The load happens at the end of the current frame.
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_pending.Add(new Load { name = sceneName, mode = mode });
		}

		// The load happens at the end of the first frame in which allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			s_pending.Add(new Load { name = sceneName, mode = mode, op = op });
			return op;
		}

		internal static void LoadPass()
		{
			while (s_pending.Count > 0)
			{
				Load l = s_pending[0];
				if (l.op != null && !l.op.allowSceneActivation)
				{
					l.op.m_progress = 0.9f;
					return;
				}
				s_pending.RemoveAt(0);
				if (l.mode == LoadSceneMode.Single)
				{
					Engine.DestroySceneObjects();
					s_active = l.name;
				}
				if (l.op != null) l.op.m_done = true;
				sceneLoaded?.Invoke(new Scene { m_name = l.name }, l.mode);
			}
		}

		internal static void Reset()
		{
			s_active = "";
			s_pending.Clear();
			sceneLoaded = null;
		}
	}
}
