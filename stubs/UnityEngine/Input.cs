// Stand-in for the Unity engine (not Unity itself): Input. Buttons and axes read what the host
// set with SetButton/SetAxis; "down" and "up" edges are worked out at the start of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		sealed class State { public bool held, prev, down, up; }

		static readonly Dictionary<string, State> s_buttons = new Dictionary<string, State>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

		// ---- host ----
		public static void SetButton(string buttonName, bool held) { Get(buttonName).held = held; }
		public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

		// ---- game ----
		public static bool GetButtonDown(string buttonName) { return s_buttons.TryGetValue(buttonName, out State s) && s.down; }
		public static bool GetButtonUp(string buttonName) { return s_buttons.TryGetValue(buttonName, out State s) && s.up; }
		public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		static State Get(string buttonName)
		{
			if (!s_buttons.TryGetValue(buttonName, out State s)) s_buttons[buttonName] = s = new State();
			return s;
		}

		internal static void BeginFrame()
		{
			foreach (State s in s_buttons.Values) Edge(s);
		}
		static void Edge(State s)
		{
			s.down = s.held && !s.prev;
			s.up = !s.held && s.prev;
			s.prev = s.held;
		}

		internal static void Reset()
		{
			s_buttons.Clear();
			s_axes.Clear();
		}
	}
}
