// Stand-in for Unity's immediate-mode GUI (Unity itself is not available here): GUI, GUIStyle,
// GUISkin, GUIContent, Event, GUIUtility and GL.Clear. Nothing is rendered: each call in the Repaint
// pass records what it draws (kind, screen rect after GUI.matrix and groups, text) in
// GUI.LastFrame, for the host to print. Buttons, toggles, selection grids, sliders and text fields
// react to the mouse and key events the host queues, each event run through every OnGUI.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12 }
	[Flags] public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
	public enum TextClipping { Overflow, Clip }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Event
	{
		public EventType type;
		public Vector2 mousePosition;
		public Vector2 delta;
		public int button;
		public int clickCount = 1;
		public KeyCode keyCode;
		public char character;
		public EventModifiers modifiers;
		public static Event current { get; internal set; }
		public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
		public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
		public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }
		public bool command { get { return (modifiers & EventModifiers.Command) != 0; } }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type <= EventType.MouseDrag && type != EventType.KeyDown; } }
		public void Use() { type = EventType.Used; }
		internal static Vector2 ToGUI(Vector3 screen) { return new Vector2(screen.x, Screen.height - screen.y); }
	}

	public class Font : Object { }

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip; }
		public static GUIContent none { get { return new GUIContent(); } }
		internal string Describe() { return image != null && text == "" ? "[" + image.name + "]" : text; }
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
		public RectOffset border = new RectOffset(), margin = new RectOffset(), padding = new RectOffset(), overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap, richText = true, stretchWidth = true, stretchHeight;
		public TextClipping clipping;
		public ImagePosition imagePosition;
		public Vector2 contentOffset;
		public float fixedWidth, fixedHeight;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) UnityPlayer.CopyFields(other, this, new Dictionary<object, object>()); }
		public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
		public float lineHeight { get { return fontSize > 0 ? fontSize : 16; } }
		/// <summary>
		/// Unlike Unity, which measures glyphs with the style's font, this stub estimates size from
		/// the character count: "Play" at fontSize 0 gives 4 × 16 × 0.5 = 32 wide plus padding, and
		/// 16 high plus padding.
		/// </summary>
		public Vector2 CalcSize(GUIContent content) { return new Vector2(content.text.Length * lineHeight * 0.5f + padding.horizontal, lineHeight + padding.vertical); }
	}

	public class GUISettings
	{
		public bool doubleClickSelectsWord = true, tripleClickSelectsLine = true;
		public Color cursorColor = Color.white, selectionColor = Color.cyan;
		public float cursorFlashSpeed = -1;
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = new GUIStyle { name = "box" }, button = new GUIStyle { name = "button" }, toggle = new GUIStyle { name = "toggle" };
		public GUIStyle label = new GUIStyle { name = "label" }, textField = new GUIStyle { name = "textfield" }, textArea = new GUIStyle { name = "textarea" };
		public GUIStyle window = new GUIStyle { name = "window" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" }, horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" }, verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };
		public GUIStyle horizontalScrollbar = new GUIStyle(), horizontalScrollbarThumb = new GUIStyle(), horizontalScrollbarLeftButton = new GUIStyle(), horizontalScrollbarRightButton = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle(), verticalScrollbarUpButton = new GUIStyle(), verticalScrollbarDownButton = new GUIStyle();
		public GUIStyle scrollView = new GUIStyle { name = "scrollview" };
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUISettings settings = new GUISettings();
		static readonly HashSet<string> missing = new HashSet<string>();
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s == null)
			{
				// Unity warns at each call; once a skin and name is enough for a console.
				if (missing.Add(name + "/" + styleName)) Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
				s = GUIStyle.none;
			}
			return s;
		}
		public GUIStyle FindStyle(string styleName)
		{
			// Only these ten built-in styles and the custom ones are searched here, while Unity's
			// FindStyle also finds the skin's scrollbar and thumb styles by name.
			foreach (GUIStyle s in new[] { box, button, toggle, label, textField, textArea, window, horizontalSlider, verticalSlider, scrollView }.Concat(customStyles))
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}
	}

	public static class GUIUtility
	{
		public static int hotControl;
		public static int keyboardControl;
		/// <summary>
		/// The focus type is ignored in this stub and ids only count up from the per-script base.
		/// Unity uses the focus type to decide which controls can take keyboard focus.
		/// </summary>
		public static int GetControlID(FocusType focus) { return ++GUI.controlCounter; }
		public static Vector2 GUIToScreenPoint(Vector2 p) { return GUI.ToScreen(p); }
		public static Vector2 ScreenToGUIPoint(Vector2 p) { return GUI.ToLocal(p); }
	}
	public enum FocusType { Native, Keyboard, Passive }

	public static class GL
	{
		/// <summary>
		/// Empty in this stub, so nothing is cleared; Unity clears the active render target.
		/// </summary>
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public static class GUI
	{
		/// <summary>What one GUI call drew in the Repaint pass.</summary>
		public class DrawCommand
		{
			public string kind, text;
			public Rect rect;
			/// <summary>The texture drawn by DrawTexture.</summary>
			public Texture image;
			public bool enabled;
			public override string ToString()
			{
				return string.Format("{0} ({1:0},{2:0},{3:0},{4:0}){5} \"{6}\"", kind, rect.x, rect.y, rect.width, rect.height, enabled ? "" : " disabled", (text ?? "").Replace("\n", "\\n"));
			}
		}
		static GUISkin defaultSkin = new GUISkin { name = "GameSkin" };
		static GUISkin m_Skin;
		static readonly Queue<Event> queued = new Queue<Event>();
		static readonly List<Vector2> groups = new List<Vector2>();
		static List<DrawCommand> recording = new List<DrawCommand>();
		internal static int controlCounter;
		static int gridCell = -1;
		/// <summary>What was drawn in the last frame's Repaint pass.</summary>
		public static List<DrawCommand> LastFrame = new List<DrawCommand>();

		public static GUISkin skin { get { return m_Skin ?? defaultSkin; } set { m_Skin = value; } }
		public static bool enabled = true;
		public static bool changed;
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// <summary>
		/// Never read in this stub, so every script's OnGUI runs in array order; Unity orders GUI
		/// drawing by depth.
		/// </summary>
		public static int depth;
		/// <summary>
		/// Never set by any control here. Unity fills it from the content tooltip of the control
		/// under the mouse.
		/// </summary>
		public static string tooltip = "";

		internal static void QueueEvent(Event e) { queued.Enqueue(e); }
		internal static void Reset() { queued.Clear(); LastFrame = new List<DrawCommand>(); GUIUtility.hotControl = GUIUtility.keyboardControl = 0; }
		internal static void RunPasses(MonoBehaviour[] guis)
		{
			List<Event> events = queued.ToList();
			queued.Clear();
			foreach (Event e in events) Pass(guis, e);
			recording = new List<DrawCommand>();
			Pass(guis, new Event { type = EventType.Repaint, mousePosition = Event.ToGUI(Input.mousePosition) });
			LastFrame = recording;
		}
		static void Pass(MonoBehaviour[] guis, Event e)
		{
			e.modifiers = (Input.Shift ? EventModifiers.Shift : 0) | (Input.Control ? EventModifiers.Control : 0);
			foreach (MonoBehaviour b in guis)
			{
				if (b.destroyed || !b.m_Enabled || !b.gameObject.activeInHierarchy) continue;
				Event.current = e;
				m_Skin = null; enabled = true; matrix = Matrix4x4.identity; color = backgroundColor = contentColor = Color.white;
				groups.Clear(); controlCounter = unchecked(b.GetInstanceID() * 1000); // ids differ between scripts, as in Unity
				UnityPlayer.Call(b, "OnGUI");
			}
			Event.current = null;
		}

		// ---- coordinates ----
		static Vector2 Offset { get { Vector2 o = Vector2.zero; foreach (Vector2 g in groups) o += g; return o; } }
		internal static Vector2 ToScreen(Vector2 p) { Vector3 s = matrix.MultiplyPoint3x4(new Vector3(p.x + Offset.x, p.y + Offset.y, 0)); return new Vector2(s.x, s.y); }
		internal static Vector2 ToLocal(Vector2 screen) { Vector3 l = matrix.inverse.MultiplyPoint3x4(new Vector3(screen.x, screen.y, 0)); return new Vector2(l.x, l.y) - Offset; }
		static Rect ScreenRect(Rect r)
		{
			Vector2 a = ToScreen(new Vector2(r.x, r.y)), b = ToScreen(new Vector2(r.xMax, r.yMax));
			return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
		}
		static Event Ev { get { return Event.current ?? new Event { type = EventType.Ignore }; } }
		static bool Inside(Rect r) { return r.Contains(ToLocal(Ev.mousePosition)); }
		static void Record(string kind, Rect r, string text, Texture image = null)
		{
			if (Ev.type == EventType.Repaint) recording.Add(new DrawCommand { kind = kind, rect = ScreenRect(r), text = text, enabled = enabled, image = image });
		}
		static string Text(GUIContent c) { return c == null ? "" : c.Describe(); }
		static GUIContent C(string s) { return new GUIContent(s); }
		static GUIContent C(Texture t) { return new GUIContent(t); }

		// a click: down inside makes the control hot, up inside it again is the click
		static bool Clicked(int id, Rect r)
		{
			Event e = Ev;
			if (!enabled) return false;
			if (e.type == EventType.MouseDown && e.button == 0 && Inside(r)) { GUIUtility.hotControl = id; e.Use(); }
			else if (e.type == EventType.MouseUp && GUIUtility.hotControl == id)
			{
				GUIUtility.hotControl = 0; e.Use();
				if (Inside(r)) { changed = true; return true; }
			}
			return false;
		}

		// ---- drawing ----
		public static void Label(Rect position, string text) { Record("Label", position, text); }
		public static void Label(Rect position, Texture image) { Record("Label", position, Text(C(image))); }
		public static void Label(Rect position, GUIContent content) { Record("Label", position, Text(content)); }
		/// <summary>
		/// The style argument is ignored by every Label and Box overload here; Unity draws with it.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Record("Label", position, Text(C(image))); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, Text(content)); }
		public static void Box(Rect position, string text) { Record("Box", position, text); }
		public static void Box(Rect position, Texture image) { Record("Box", position, Text(C(image))); }
		public static void Box(Rect position, GUIContent content) { Record("Box", position, Text(content)); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Record("Box", position, Text(C(image))); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("Box", position, Text(content)); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, image == null ? "" : image.name, image); }
		/// <summary>
		/// Scale mode, alpha blending and aspect are ignored; the texture is recorded at the full
		/// rect, as if stretched to fill.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }

		// ---- controls ----
		public static bool Button(Rect position, string text) { return Button(position, C(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, C(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, C(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, C(image), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			int id = ++controlCounter;
			Record("Button", position, Text(content));
			return Clicked(id, position);
		}
		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, C(text), skin.toggle); }
		public static bool Toggle(Rect position, bool value, Texture image) { return Toggle(position, value, C(image), skin.toggle); }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return Toggle(position, value, content, skin.toggle); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, C(text), style); }
		public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Toggle(position, value, C(image), style); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			int id = ++controlCounter;
			Record(value ? "Toggle[on]" : "Toggle[off]", position, Text(content));
			return Clicked(id, position) ? !value : value;
		}
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return SelectionGrid(position, selected, texts.Select(C).ToArray(), xCount, skin.button); }
		public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount) { return SelectionGrid(position, selected, images.Select(C).ToArray(), xCount, skin.button); }
		public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) { return SelectionGrid(position, selected, content, xCount, skin.button); }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return SelectionGrid(position, selected, texts.Select(C).ToArray(), xCount, style); }
		public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount, GUIStyle style) { return SelectionGrid(position, selected, images.Select(C).ToArray(), xCount, style); }
		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
		{
			int id = ++controlCounter;
			int n = contents.Length;
			if (n == 0) return selected;
			xCount = Math.Max(1, xCount);
			int rows = (n + xCount - 1) / xCount;
			float w = position.width / xCount, h = position.height / rows;
			int hit = -1;
			for (int i = 0; i < n; i++)
			{
				Rect cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
				Record(i == selected ? "Grid[selected]" : "Grid", cell, Text(contents[i]));
				if (Inside(cell)) hit = i;
			}
			Event e = Ev;
			if (!enabled) return selected;
			if (e.type == EventType.MouseDown && e.button == 0 && hit >= 0) { GUIUtility.hotControl = id; gridCell = hit; e.Use(); }
			else if (e.type == EventType.MouseUp && GUIUtility.hotControl == id)
			{
				GUIUtility.hotControl = 0; e.Use();
				if (hit >= 0 && hit == gridCell) { changed = true; return hit; }
			}
			return selected;
		}
		static float Slider(Rect r, float value, float start, float end, bool horizontal)
		{
			int id = ++controlCounter;
			Record(horizontal ? "HorizontalSlider" : "VerticalSlider", r, value.ToString("0.##"));
			Event e = Ev;
			if (!enabled) return value;
			bool grab = e.type == EventType.MouseDown && e.button == 0 && Inside(r);
			if (grab) GUIUtility.hotControl = id;
			if (grab || (e.type == EventType.MouseDrag && GUIUtility.hotControl == id))
			{
				Vector2 m = ToLocal(e.mousePosition);
				float t = horizontal ? (m.x - r.x) / r.width : (m.y - r.y) / r.height;
				value = start + Mathf.Clamp01(t) * (end - start);
				changed = true; e.Use();
			}
			else if (e.type == EventType.MouseUp && GUIUtility.hotControl == id) { GUIUtility.hotControl = 0; e.Use(); }
			return value;
		}
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return Slider(position, value, leftValue, rightValue, true); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return Slider(position, value, leftValue, rightValue, true); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return Slider(position, value, topValue, bottomValue, false); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) { return Slider(position, value, topValue, bottomValue, false); }

		/// <summary>
		/// Unity's text fields keep a cursor and selection and handle arrows, delete and clipboard.
		/// Here typing only appends at the end and backspace only removes the last character.
		/// </summary>
		static string Field(Rect r, string text, int maxLength, char mask)
		{
			int id = ++controlCounter;
			text = text ?? "";
			Record(GUIUtility.keyboardControl == id ? "TextField[focus]" : "TextField", r, mask == '\0' ? text : new string(mask, text.Length));
			Event e = Ev;
			if (!enabled) return text;
			if (e.type == EventType.MouseDown && Inside(r)) { GUIUtility.keyboardControl = id; e.Use(); }
			else if (e.type == EventType.KeyDown && GUIUtility.keyboardControl == id)
			{
				if (e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
				else if (e.character >= ' ' && (maxLength < 0 || text.Length < maxLength)) text += e.character;
				else return text;
				changed = true; e.Use();
			}
			return text;
		}
		public static string TextField(Rect position, string text) { return Field(position, text, -1, '\0'); }
		public static string TextField(Rect position, string text, int maxLength) { return Field(position, text, maxLength, '\0'); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Field(position, text, -1, '\0'); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Field(position, text, maxLength, '\0'); }
		public static string PasswordField(Rect position, string password, char maskChar) { return Field(position, password, -1, maskChar); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return Field(position, password, maxLength, maskChar); }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return Field(position, password, -1, maskChar); }

		// ---- groups, scroll views, windows ----
		public static void BeginGroup(Rect position) { groups.Add(new Vector2(position.x, position.y)); }
		public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position); }
		public static void EndGroup() { if (groups.Count > 0) groups.RemoveAt(groups.Count - 1); }
		/// <summary>
		/// No scrollbars are drawn or clickable here and nothing is clipped, so only the wheel
		/// scrolls. Unity draws scrollbars, honours the always-show flags and clips to the view.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Event e = Ev;
			if (e.type == EventType.ScrollWheel && Inside(position))
			{
				scrollPosition.y = Mathf.Clamp(scrollPosition.y + e.delta.y * 20f, 0, Mathf.Max(0, viewRect.height - position.height));
				scrollPosition.x = Mathf.Clamp(scrollPosition.x + e.delta.x * 20f, 0, Mathf.Max(0, viewRect.width - position.width));
				e.Use();
			}
			Record("ScrollView", position, "");
			groups.Add(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
			return scrollPosition;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return BeginScrollView(position, scrollPosition, viewRect); }
		public static void EndScrollView() { EndGroup(); }
		public delegate void WindowFunction(int id);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, C(text), skin.window); }
		/// <summary>
		/// The window function runs at once inside the caller's OnGUI here, and the style is
		/// ignored. Unity defers window functions and draws windows above other GUI.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
		{
			Record("Window", clientRect, Text(content));
			groups.Add(new Vector2(clientRect.x, clientRect.y));
			try { func(id); }
			finally { EndGroup(); }
			return clientRect;
		}
		/// <summary>
		/// Empty in this stub, so windows never move; Unity moves the window while the mouse drags
		/// it.
		/// </summary>
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
		/// <summary>
		/// Both are empty here, so naming a control or focusing it by name has no effect, unlike
		/// Unity.
		/// </summary>
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
	}
}
