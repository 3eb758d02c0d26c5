// Stand-in for the Unity engine (not Unity itself): Component, Behaviour and MonoBehaviour
// (Invoke timers and coroutines).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal Messages m_msgs;
		internal bool m_awoken, m_enableCalled, m_started;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		/// <summary>
		/// Read-only here; Unity's Component.tag can also be set, and setting it changes the tag of
		/// the game object.
		/// </summary>
		public string tag { get { return m_GameObject.tag; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		internal bool Live { get { return !m_destroyed && m_GameObject.m_live; } }
		internal virtual bool EnabledFlag { get { return true; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		internal override bool EnabledFlag { get { return m_enabled; } }

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (!m_awoken || !Live || !m_GameObject.activeInHierarchy) return;
				if (value && !m_enableCalled) { m_enableCalled = true; Engine.Call(this, m_msgs.OnEnable); }
				else if (!value && m_enableCalled) { m_enableCalled = false; Engine.Call(this, m_msgs.OnDisable); }
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// ---- Invoke ----
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Messages.FindByName(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)Engine.Call(this, m);
			return routine == null ? null : Engine.StartCoroutine(this, routine);
		}
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}
}
