// Stand-in for the Unity engine (not Unity itself): Engine, the host's API (Step, Reset, MakePrefab)
// and the frame loop that sends the Unity messages, plus the reflected message cache.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>Real time one frame lasts.</summary>
		internal const float FrameTime = 1f / 60f;

		/// <summary>Exceptions thrown by game scripts (and logged) since the last Reset.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Frames run since the last Reset.</summary>
		public static int FrameCount { get { return Time.s_frameCount; } }

		static readonly List<GameObject> s_live = new List<GameObject>();
		static readonly List<Component> s_components = new List<Component>();   // on live objects, Transforms left out
		internal static readonly List<Collider2D> s_colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> s_bodies = new List<Rigidbody2D>();
		static bool s_dirty;

		struct PendingDestroy { public Object obj; public double due; }
		static readonly List<PendingDestroy> s_pendingDestroy = new List<PendingDestroy>();

		sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double due; public bool dead; }
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

		// ---------------- host API ----------------

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Cleanup();
			Time.BeginFrame();
			Input.BeginFrame();
			StartPass();
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-9)
			{
				Time.s_fixedTime += Time.fixedDeltaTime;
				Time.s_inFixed = true;
				try
				{
					MessagePass(2);
					PhysicsStep();
				}
				finally { Time.s_inFixed = false; }
			}
			MessagePass(1);
			CoroutinePass(false);
			InvokePass();
			MessagePass(3);
			CoroutinePass(true);
			DestroyPass();
			SceneManagement.SceneManager.LoadPass();
			Cleanup();
		}

		/// <summary>Runs several frames.</summary>
		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Destroys every object (without messages) and clears time, input, scene and the rest.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_live) MarkDestroyed(go);
			s_live.Clear();
			s_components.Clear();
			s_colliders.Clear();
			s_bodies.Clear();
			s_pendingDestroy.Clear();
			s_invokes.Clear();
			s_coroutines.Clear();
			s_contacts.Clear();
			s_dirty = false;
			Exceptions.Clear();
			Time.Reset();
			Input.Reset();
			SceneManagement.SceneManager.Reset();
			Application.Reset();
		}

		/// <summary>Takes an object (and its children) out of the scene and keeps it as a template for Instantiate.</summary>
		public static void MakePrefab(GameObject go)
		{
			SetTemplate(go);
			if (go.m_transform.m_parent != null)
			{
				go.m_transform.m_parent.m_children.Remove(go.m_transform);
				go.m_transform.m_parent = null;
			}
			s_dirty = true;
		}

		static void SetTemplate(GameObject go)
		{
			go.m_live = false;
			foreach (Component c in go.m_components)
			{
				c.m_enableCalled = false;
				if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvokes(mb); }
			}
			foreach (Transform child in go.m_transform.m_children) SetTemplate(child.m_GameObject);
		}

		// ---------------- registry ----------------

		internal static void RegisterLive(GameObject go)
		{
			go.m_live = true;
			s_live.Add(go);
			foreach (Component c in go.m_components) RegisterComponent(c);
		}

		internal static void RegisterComponent(Component c)
		{
			if (c is Transform) return;
			s_components.Add(c);
			if (c is Collider2D col) s_colliders.Add(col);
			else if (c is Rigidbody2D rb) s_bodies.Add(rb);
		}

		internal static List<GameObject> LiveObjects() { return s_live; }

		static readonly Predicate<GameObject> s_goGone = go => !go.m_live;
		static readonly Predicate<Component> s_compGone = c => !c.Live;
		static readonly Predicate<Collider2D> s_colGone = c => !c.Live;
		static readonly Predicate<Rigidbody2D> s_rbGone = c => !c.Live;

		static void Cleanup()
		{
			s_coroutines.RemoveAll(s_coDone);
			s_invokes.RemoveAll(s_invokeDead);
			if (!s_dirty) return;
			s_dirty = false;
			s_live.RemoveAll(s_goGone);
			s_components.RemoveAll(s_compGone);
			s_colliders.RemoveAll(s_colGone);
			s_bodies.RemoveAll(s_rbGone);
		}

		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			var list = new List<Object>();
			// When the type is Object (or GameObject itself), only the active game objects are
			// returned and none of their components. Unity's FindObjectsOfType(typeof(Object))
			// also returns components.
			bool wantGo = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in s_live)
			{
				if (!go.activeInHierarchy) continue;
				if (wantGo) list.Add(go);
				else
					foreach (Component c in go.m_components)
						if (type.IsInstanceOfType(c)) { list.Add(c); if (firstOnly) return list; }
				if (firstOnly && list.Count > 0) return list;
			}
			return list;
		}

		// ---------------- lifecycle ----------------

		// Awake (first time), then OnEnable if enabled; the object is active in the scene.
		internal static void Wake(Component c)
		{
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				Call(c, c.m_msgs.Awake);
			}
			if (c.m_destroyed || !c.m_GameObject.activeInHierarchy) return;
			if (c.EnabledFlag && !c.m_enableCalled)
			{
				c.m_enableCalled = true;
				Call(c, c.m_msgs.OnEnable);
			}
		}

		// The object has just become active in the hierarchy.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (!c.m_destroyed) Wake(c);
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (child.m_GameObject.activeInHierarchy) Activate(child.m_GameObject);
		}

		// The object has just become inactive: OnDisable, and its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb) StopCoroutines(mb);
				if (c.m_enableCalled)
				{
					c.m_enableCalled = false;
					Call(c, c.m_msgs.OnDisable);
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (child.m_GameObject.m_activeSelf) Deactivate(child.m_GameObject);
		}

		// ---------------- calling scripts ----------------

		internal static object Call(object target, MethodInfo m, object[] args = null)
		{
			if (m == null) return null;
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Report(e); return null; }
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---------------- frame passes ----------------

		static void StartPass()
		{
			// Components added by a Start also start in this pass.
			for (int i = 0; i < s_components.Count; i++)
			{
				Component c = s_components[i];
				if (c.m_started || !c.m_awoken || !c.Live || !c.EnabledFlag || !c.m_GameObject.activeInHierarchy) continue;
				c.m_started = true;
				if (c.m_msgs.Start == null) continue;
				object r = Call(c, c.m_msgs.Start);
				if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
			}
		}

		// 1 Update, 2 FixedUpdate, 3 LateUpdate
		static void MessagePass(int which)
		{
			int n = s_components.Count;
			for (int i = 0; i < n; i++)
			{
				Component c = s_components[i];
				MethodInfo m = which == 1 ? c.m_msgs.Update : which == 2 ? c.m_msgs.FixedUpdate : c.m_msgs.LateUpdate;
				if (m == null || !c.m_started || !c.Live || !c.EnabledFlag || !c.m_GameObject.activeInHierarchy) continue;
				Call(c, m);
			}
		}

		// ---------------- Invoke ----------------

		static readonly Predicate<InvokeEntry> s_invokeDead = e => e.dead;

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay)
		{
			s_invokes.Add(new InvokeEntry { owner = owner, name = name, due = Time.s_time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			foreach (InvokeEntry e in s_invokes)
				if (e.owner == (object)owner) e.dead = true;
		}

		static void InvokePass()
		{
			int n = s_invokes.Count;
			for (int i = 0; i < n; i++)
			{
				InvokeEntry e = s_invokes[i];
				if (e.dead) continue;
				if (!e.owner.Live) { e.dead = true; continue; }
				if (e.due > Time.s_time + 1e-9) continue;
				e.dead = true;
				MethodInfo m = Messages.FindByName(e.owner.GetType(), e.name, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
				else Call(e.owner, m);
			}
		}

		// ---------------- Destroy ----------------

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_pendingDestroy.Add(new PendingDestroy { obj = obj, due = Time.s_time + delay });
		}

		static void DestroyPass()
		{
			int i = 0;
			while (i < s_pendingDestroy.Count)
			{
				PendingDestroy p = s_pendingDestroy[i];
				if (p.obj.m_destroyed) { s_pendingDestroy.RemoveAt(i); continue; }
				if (p.due <= Time.s_time + 1e-9)
				{
					s_pendingDestroy.RemoveAt(i);
					DestroyNow(p.obj);
					continue;
				}
				i++;
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c) DestroyComponent(c);
			else obj.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			bool live = go.m_live;
			if (go.activeInHierarchy) Deactivate(go);
			if (live) SendOnDestroy(go);
			Transform parent = go.m_transform.m_parent;
			if (parent != null) parent.m_children.Remove(go.m_transform);
			MarkDestroyed(go);
			go.m_transform.m_parent = null;
			s_dirty = true;
		}

		static void SendOnDestroy(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c.m_awoken && !c.m_destroyed) Call(c, c.m_msgs.OnDestroy);
			foreach (Transform child in go.m_transform.m_children.ToArray()) SendOnDestroy(child.m_GameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			go.m_live = false;
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
				if (c is MonoBehaviour mb) StopCoroutines(mb);
			}
			foreach (Transform child in go.m_transform.m_children) MarkDestroyed(child.m_GameObject);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb) StopCoroutines(mb);
			if (c.m_enableCalled)
			{
				c.m_enableCalled = false;
				Call(c, c.m_msgs.OnDisable);
			}
			if (c.m_awoken && c.m_GameObject.m_live) Call(c, c.m_msgs.OnDestroy);
			c.m_destroyed = true;
			c.m_GameObject.m_components.Remove(c);
			s_dirty = true;
		}

		// Destroys every scene object that is not kept by DontDestroyOnLoad (scene change).
		internal static void DestroySceneObjects()
		{
			foreach (GameObject go in s_live.ToArray())
				if (!go.m_destroyed && go.m_transform.m_parent == null && !go.m_dontDestroy) DestroyNow(go);
		}
	}

	// The Unity messages of a component type, found by name (any visibility, base classes included).
	internal sealed class Messages
	{
		public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
		public MethodInfo TriggerEnter, TriggerStay, TriggerExit;
		public bool TriggerEnterArg, TriggerStayArg, TriggerExitArg;

		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Messages> s_cache = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_byName = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, Type[]> s_required = new Dictionary<Type, Type[]>();

		public static Messages For(Type t)
		{
			if (s_cache.TryGetValue(t, out Messages m)) return m;
			m = new Messages();
			m.Awake = FindByName(t, "Awake", 0);
			m.OnEnable = FindByName(t, "OnEnable", 0);
			m.Start = FindByName(t, "Start", 0);
			m.Update = FindByName(t, "Update", 0);
			m.FixedUpdate = FindByName(t, "FixedUpdate", 0);
			m.LateUpdate = FindByName(t, "LateUpdate", 0);
			m.OnDisable = FindByName(t, "OnDisable", 0);
			m.OnDestroy = FindByName(t, "OnDestroy", 0);
			m.TriggerEnter = Trigger(t, "OnTriggerEnter2D", out m.TriggerEnterArg);
			m.TriggerStay = Trigger(t, "OnTriggerStay2D", out m.TriggerStayArg);
			m.TriggerExit = Trigger(t, "OnTriggerExit2D", out m.TriggerExitArg);
			s_cache[t] = m;
			return m;
		}

		static MethodInfo Trigger(Type t, string name, out bool hasArg)
		{
			MethodInfo m = FindByName(t, name, 1);
			if (m != null && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(Collider2D))) { hasArg = true; return m; }
			hasArg = false;
			return FindByName(t, name, 0);
		}

		// The most derived method with that name and parameter count.
		public static MethodInfo FindByName(Type t, string name, int paramCount)
		{
			var key = (t, name, paramCount);
			if (s_byName.TryGetValue(key, out MethodInfo found)) return found;
			for (Type k = t; k != null && k != typeof(object) && found == null; k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) { found = m; break; }
			s_byName[key] = found;
			return found;
		}

		// Component types named by [RequireComponent] on the type or its bases.
		public static Type[] Required(Type t)
		{
			if (s_required.TryGetValue(t, out Type[] r)) return r;
			var list = new List<Type>();
			foreach (RequireComponent a in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (a.m_Type0 != null && !list.Contains(a.m_Type0)) list.Add(a.m_Type0);
			r = list.ToArray();
			s_required[t] = r;
			return r;
		}
	}
}
