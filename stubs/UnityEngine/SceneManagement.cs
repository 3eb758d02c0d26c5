// Stand-in for the Unity engine (not Unity itself): scenes. Scenes are not files: a load destroys the
// objects not kept by DontDestroyOnLoad, renames the active scene and raises sceneLoaded, in which
// the host builds the new scene's objects.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		internal string m_name;

		public string name { get { return m_name ?? ""; } }
	}

	public static class SceneManager
	{
		sealed class Load { public string name; public AsyncOperation op; }

		static string s_active = "";
		static readonly List<Load> s_pending = new List<Load>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene { m_name = s_active }; }

		// The load happens at the end of the current frame.
		public static void LoadScene(string sceneName)
		{
			s_pending.Add(new Load { name = sceneName });
		}

		// The load happens at the end of the first frame in which allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			s_pending.Add(new Load { name = sceneName, op = op });
			return op;
		}

		internal static void LoadPass()
		{
			while (s_pending.Count > 0)
			{
				Load l = s_pending[0];
				if (l.op != null && !l.op.allowSceneActivation) return;
				s_pending.RemoveAt(0);
				Engine.DestroySceneObjects();
				s_active = l.name;
				if (l.op != null) l.op.m_done = true;
				sceneLoaded?.Invoke(new Scene { m_name = l.name }, LoadSceneMode.Single);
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
