// Stand-in for the Unity engine (not Unity itself): Resources. The game's art and sound are missing,
// so Load hands back a blank placeholder named after the path (null for an empty path).
using System;

namespace UnityEngine
{
	public static class Resources
	{
		// There is no asset database here, so the untyped Load tells sound from its folder.
		public static Object Load(string path)
		{
			return Load(path, path != null && path.StartsWith("SFX/") ? typeof(AudioClip) : typeof(Object));
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (systemTypeInstance == typeof(GameObject))
			{
				return new GameObject(name, false);   // a template, never in the scene
			}
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				var go = new GameObject(name, false);
				return go.GetComponent(systemTypeInstance) ?? go.AddComponent(systemTypeInstance);
			}
			var asset = (Object)Activator.CreateInstance(systemTypeInstance);
			asset.name = name;
			return asset;
		}
	}
}
