// Stand-in for UnityEngine.Input and KeyCode (Unity itself is not available here): keys by name or
// KeyCode, mouse buttons and position, joystick buttons and axes, and the named axes and buttons
// of the input settings file (Data/InputAxes.txt: "name | negative | positive | alt negative |
// alt positive | joystick axis"), keys giving -1..1. Its state is set by the host (the Launcher's
// commands) or by a test, and each key press also queues the GUI event it makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19,
		Joystick1Button0 = 350,
		Joystick2Button0 = 370,
		Joystick3Button0 = 390,
		Joystick4Button0 = 410,
	}

	public static class Input
	{
		class Axis { public string neg, pos, altNeg, altPos; public int joy, joyAxis; }
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly Dictionary<string, float> joyAxes = new Dictionary<string, float>();
		static Dictionary<string, Axis> axes;
		static string[] joysticks = new string[0];
		static Vector3 m_Mouse;

		public static string KeyName(KeyCode key)
		{
			int k = (int)key;
			if (key >= KeyCode.A && key <= KeyCode.Z) return ((char)k).ToString();
			if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return ((char)k).ToString();
			if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9) return "[" + (k - 256) + "]";
			if (key >= KeyCode.F1 && key <= KeyCode.F12) return "f" + (k - 281);
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6) return "mouse " + (k - 323);
			if (k >= 330 && k < 350) return "joystick button " + (k - 330);
			if (k >= 350 && k < 430) return "joystick " + ((k - 350) / 20 + 1) + " button " + ((k - 350) % 20);
			switch (key)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.LeftCommand: return "left cmd";
				case KeyCode.RightCommand: return "right cmd";
				case KeyCode.PageUp: return "page up";
				case KeyCode.PageDown: return "page down";
				case KeyCode.KeypadEnter: return "enter";
				default: return key.ToString().ToLowerInvariant();
			}
		}
		public static KeyCode KeyCodeOf(string name)
		{
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (KeyName(k) == name) return k;
			int joy, button;
			string[] p = name.Split(' ');
			if (p.Length == 4 && p[0] == "joystick" && int.TryParse(p[1], out joy) && int.TryParse(p[3], out button)) return (KeyCode)(350 + (joy - 1) * 20 + button);
			if (p.Length == 3 && p[0] == "joystick" && int.TryParse(p[2], out button)) return (KeyCode)(330 + button);
			return KeyCode.None;
		}

		// ---- the game's side ----
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKey(KeyCode key) { return held.Contains(KeyName(key)); }
		/// <summary>
		/// An unknown key name gives false in this stub and in GetKey and GetKeyUp with a string as
		/// well, unlike Unity, which throws an ArgumentException for a key name it does not know.
		/// </summary>
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(KeyName(key)); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(KeyName(key)); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }
		public static Vector3 mousePosition { get { return m_Mouse; } }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
		public static void ResetInputAxes() { held.Clear(); down.Clear(); up.Clear(); }

		static Axis AxisNamed(string name)
		{
			if (axes == null) LoadAxes();
			Axis a;
			if (!axes.TryGetValue(name, out a)) throw new ArgumentException("Input Axis " + name + " is not setup.");
			return a;
		}
		static void LoadAxes()
		{
			axes = new Dictionary<string, Axis>();
			string file = Path.Combine(Application.dataPath, "InputAxes.txt");
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				string[] f = line.Split('|').Select(s => s.Trim()).ToArray();
				Axis a = new Axis { neg = f[1], pos = f[2], altNeg = f.Length > 3 ? f[3] : "", altPos = f.Length > 4 ? f[4] : "" };
				if (f.Length > 5 && f[5].StartsWith("joystick"))
				{
					string[] p = f[5].Split(' '); // "joystick 1 axis 2"
					a.joy = int.Parse(p[1]); a.joyAxis = int.Parse(p[3]);
				}
				axes[f[0]] = a;
			}
		}
		static bool Any(HashSet<string> set, Axis a, bool positive)
		{
			string k1 = positive ? a.pos : a.neg, k2 = positive ? a.altPos : a.altNeg;
			return (k1 != "" && set.Contains(k1)) || (k2 != "" && set.Contains(k2));
		}
		public static float GetAxisRaw(string axisName)
		{
			Axis a = AxisNamed(axisName);
			float v = (Any(held, a, true) ? 1f : 0f) - (Any(held, a, false) ? 1f : 0f);
			float j;
			if (a.joy > 0 && joyAxes.TryGetValue(a.joy + ":" + a.joyAxis, out j) && Math.Abs(j) > Math.Abs(v)) v = j;
			return Mathf.Clamp(v, -1f, 1f);
		}
		/// <summary>
		/// GetAxis returns the raw value with no smoothing in this stub, so a key axis jumps
		/// straight between -1, 0 and 1, unlike Unity, which eases keyboard axes toward their
		/// target over a few frames using the axis settings.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		public static bool GetButton(string buttonName) { Axis a = AxisNamed(buttonName); return Any(held, a, true) || Any(held, a, false); }
		public static bool GetButtonDown(string buttonName) { Axis a = AxisNamed(buttonName); return Any(down, a, true) || Any(down, a, false); }
		public static bool GetButtonUp(string buttonName) { Axis a = AxisNamed(buttonName); return Any(up, a, true) || Any(up, a, false); }

		// ---- the host's side (Launcher commands, tests) ----
		/// <summary>Holds a key or button down ("a", "left", "space", "mouse 0", "joystick 1 button 0", ...).</summary>
		public static void PressKey(string name)
		{
			if (held.Contains(name)) return;
			held.Add(name); down.Add(name);
			if (name.StartsWith("joystick ") && name.Split(' ').Length == 4) { string any = "joystick button " + name.Split(' ')[3]; held.Add(any); down.Add(any); }
			KeyCode code = KeyCodeOf(name);
			if (name.StartsWith("mouse ")) GUI.QueueEvent(new Event { type = EventType.MouseDown, button = int.Parse(name.Substring(6)), mousePosition = Event.ToGUI(m_Mouse) });
			else
			{
				char c = name.Length == 1 ? (held.Contains("left shift") || held.Contains("right shift") ? char.ToUpperInvariant(name[0]) : name[0]) : name == "space" ? ' ' : '\0';
				GUI.QueueEvent(new Event { type = EventType.KeyDown, keyCode = code, character = c });
			}
		}
		public static void ReleaseKey(string name)
		{
			if (!held.Remove(name)) return;
			up.Add(name);
			if (name.StartsWith("joystick ") && name.Split(' ').Length == 4) { string any = "joystick button " + name.Split(' ')[3]; held.Remove(any); up.Add(any); }
			if (name.StartsWith("mouse ")) GUI.QueueEvent(new Event { type = EventType.MouseUp, button = int.Parse(name.Substring(6)), mousePosition = Event.ToGUI(m_Mouse) });
			else GUI.QueueEvent(new Event { type = EventType.KeyUp, keyCode = KeyCodeOf(name) });
		}
		/// <summary>Types text into the focused GUI field, one key event a character.</summary>
		public static void TypeText(string text)
		{
			foreach (char c in text) GUI.QueueEvent(new Event { type = EventType.KeyDown, character = c, keyCode = c == '\b' ? KeyCode.Backspace : KeyCode.None });
		}
		/// <summary>Moves the pointer (screen pixels, y up as in Unity); a held button makes it a drag.</summary>
		public static void SetMousePosition(float x, float y)
		{
			m_Mouse = new Vector3(x, y, 0);
			bool dragging = held.Any(k => k.StartsWith("mouse "));
			GUI.QueueEvent(new Event { type = dragging ? EventType.MouseDrag : EventType.MouseMove, mousePosition = Event.ToGUI(m_Mouse) });
		}
		public static void SetJoystickNames(params string[] names) { joysticks = names; }
		public static void SetJoystickAxis(int joystick, int axis, float value) { joyAxes[joystick + ":" + axis] = value; }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); joyAxes.Clear(); axes = null; joysticks = new string[0]; m_Mouse = Vector3.zero; }
		/// <summary>Whether a shift key is held (for GUI events).</summary>
		internal static bool Shift { get { return held.Contains("left shift") || held.Contains("right shift"); } }
		internal static bool Control { get { return held.Contains("left ctrl") || held.Contains("right ctrl"); } }
	}
}
