// Stand-in for the Unity engine (not Unity itself): GameObject, a named, tagged holder of components
// with an active state that sends Awake/OnEnable/OnDisable down its hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_live;           // in the scene (not a prefab template, not destroyed)
		internal bool m_dontDestroy;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool live)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_GameObject = this;
			m_transform.m_msgs = Messages.For(typeof(Transform));
			m_components.Add(m_transform);
			if (live) Engine.RegisterLive(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted here. Unity throws when the tag is not one defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		/// <summary>
		/// A plain stored number here with no range check, unlike Unity, which logs an error for a
		/// layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeInHierarchy { get { return m_live && ActiveChain; } }

		// Active through its own hierarchy, whether or not it is in the scene.
		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_GameObject.m_activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			// On a destroyed object this returns silently here, unlike Unity, which throws a
			// MissingReferenceException when a destroyed GameObject is used.
			if (m_destroyed || m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
			{
				if (now) Engine.Activate(this);
				else Engine.Deactivate(this);
			}
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (Type req in Messages.Required(componentType))
				if (GetComponent(req) == null) AddComponent(req);
			Component c = AddComponentRaw(componentType);
			if (m_live) Engine.RegisterComponent(c);
			if (activeInHierarchy) Engine.Wake(c);
			return c;
		}

		internal Component AddComponentRaw(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			c.m_msgs = Messages.For(componentType);
			m_components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			for (int i = 0; i < m_components.Count; i++)
				if (m_components[i] is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			for (int i = 0; i < m_components.Count; i++)
				if (type.IsInstanceOfType(m_components[i])) return m_components[i];
			return null;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(m_transform, type, includeInactive, list, true);
			return list.Count > 0 ? list[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(m_transform, typeof(T), includeInactive, list, false);
			T[] arr = new T[list.Count];
			for (int i = 0; i < arr.Length; i++) arr[i] = (T)(object)list[i];
			return arr;
		}

		static bool Collect(Transform t, Type type, bool includeInactive, List<Component> list, bool firstOnly)
		{
			GameObject go = t.m_GameObject;
			if (!includeInactive && !go.ActiveChain) return false;
			foreach (Component c in go.m_components)
				if (type.IsInstanceOfType(c)) { list.Add(c); if (firstOnly) return true; }
			foreach (Transform child in t.m_children)
				if (Collect(child, type, includeInactive, list, firstOnly) && firstOnly) return true;
			return false;
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.LiveObjects())
				{
					if (go.m_transform.m_parent != null || go.name != rootName || !go.activeInHierarchy) continue;
					if (slash < 0) return go;
					Transform t = go.m_transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// An undefined tag gives null in this stub, unlike Unity, which throws for a tag that is
		/// not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveObjects())
				if (go.m_tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.m_tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
