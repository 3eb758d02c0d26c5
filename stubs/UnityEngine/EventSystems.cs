// Stand-in for the Unity engine (not Unity itself): the EventSystem (UI selection) and its handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class EventSystem : MonoBehaviour
	{
		static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

		GameObject m_CurrentSelected;
		bool m_Selecting;

		public GameObject firstSelectedGameObject;
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		// the most recently enabled EventSystem; null when there is none, as in Unity
		public static EventSystem current
		{
			get
			{
				s_Enabled.RemoveAll(e => e == null || !e.enabled || !e.gameObject.activeInHierarchy);
				return s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null;
			}
		}

		void OnEnable()
		{
			s_Enabled.Remove(this);
			s_Enabled.Add(this);
		}

		void OnDisable() { s_Enabled.Remove(this); }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

		// OnDeselect on the old selection's handlers, then OnSelect on the new one's
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_Selecting) return;
			m_Selecting = true;
			try
			{
				if (selected == m_CurrentSelected) return;
				GameObject previous = m_CurrentSelected;
				foreach (IDeselectHandler h in Handlers<IDeselectHandler>(previous)) h.OnDeselect(pointer);
				m_CurrentSelected = selected;
				foreach (ISelectHandler h in Handlers<ISelectHandler>(selected)) h.OnSelect(pointer);
			}
			finally { m_Selecting = false; }
		}

		// the enabled components of an active object that implement T
		static List<T> Handlers<T>(GameObject go) where T : class
		{
			List<T> found = new List<T>();
			if (go == null || !go.activeInHierarchy) return found;
			foreach (Component c in go.m_components)
			{
				T h = c as T;
				if (h == null) continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabled) continue;
				found.Add(h);
			}
			return found;
		}
	}
}
