// Stand-in for the Unity engine (not Unity itself): Input. Buttons, axes and keys read what the host
// set with SetButton/SetAxis/SetKey; "down" and "up" edges are worked out at the start of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		sealed class State { public bool held, prev, down, up; }

		static readonly Dictionary<string, State> s_buttons = new Dictionary<string, State>();
		static readonly Dictionary<KeyCode, State> s_keys = new Dictionary<KeyCode, State>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

		// ---- host ----
		public static void SetButton(string buttonName, bool held) { Get(s_buttons, buttonName).held = held; }
		public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
		public static void SetKey(KeyCode key, bool held) { Get(s_keys, key).held = held; }

		// ---- game ----
		public static bool GetButton(string buttonName) { return s_buttons.TryGetValue(buttonName, out State s) && s.held; }
		public static bool GetButtonDown(string buttonName) { return s_buttons.TryGetValue(buttonName, out State s) && s.down; }
		public static bool GetButtonUp(string buttonName) { return s_buttons.TryGetValue(buttonName, out State s) && s.up; }
		public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool GetKey(KeyCode key) { return s_keys.TryGetValue(key, out State s) && s.held; }
		public static bool GetKeyDown(KeyCode key) { return s_keys.TryGetValue(key, out State s) && s.down; }
		public static bool GetKeyUp(KeyCode key) { return s_keys.TryGetValue(key, out State s) && s.up; }

		public static bool anyKey
		{
			get
			{
				foreach (State s in s_buttons.Values) if (s.held) return true;
				foreach (State s in s_keys.Values) if (s.held) return true;
				return false;
			}
		}
		public static bool anyKeyDown
		{
			get
			{
				foreach (State s in s_buttons.Values) if (s.down) return true;
				foreach (State s in s_keys.Values) if (s.down) return true;
				return false;
			}
		}

		static State Get<K>(Dictionary<K, State> d, K key)
		{
			if (!d.TryGetValue(key, out State s)) d[key] = s = new State();
			return s;
		}

		internal static void BeginFrame()
		{
			foreach (State s in s_buttons.Values) Edge(s);
			foreach (State s in s_keys.Values) Edge(s);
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
			s_keys.Clear();
			s_axes.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39,
		LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304,
		RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
		JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}
}
