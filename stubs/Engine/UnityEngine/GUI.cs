// Stand-in for the Unity engine: the immediate-mode GUI (GUI, Event, GUIStyle, GUISkin, GUIContent).
// Nothing is rendered: each Repaint pass records what is drawn, and ScreenLines prints it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5,
		ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
		// Unity's legacy lowercase names.
		mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5,
		scrollWheel = 6, repaint = 7, layout = 8, ignore = 11, used = 12
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Event
	{
		EventType eventType;
		internal Vector2 screenPosition, screenDelta;

		public KeyCode keyCode;
		public int button;
		public char character;
		public int clickCount = 1;

		public Event() { eventType = EventType.Layout; }
		internal Event(EventType type) { eventType = type; screenPosition = Input.lastGuiPoint; }

		/// <summary>The event being processed; set only while an OnGUI runs.</summary>
		public static Event current { get; set; }

		public EventType type { get { return eventType; } set { eventType = value; } }
		public bool isMouse { get { return eventType == EventType.MouseDown || eventType == EventType.MouseUp || eventType == EventType.MouseDrag || eventType == EventType.MouseMove; } }
		public bool isKey { get { return eventType == EventType.KeyDown || eventType == EventType.KeyUp; } }
		// In the current GUI space: GUI.matrix undone, open group offsets taken off.
		public Vector2 mousePosition { get { return GUI.ToGui(screenPosition); } }
		public Vector2 delta { get { return GUI.ToGuiDelta(screenDelta); } }

		public void Use() { eventType = EventType.Used; }
	}

	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;
		public string tooltip = string.Empty;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public static GUIContent none { get { return new GUIContent(); } }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		static readonly GUIStyle noneStyle = new GUIStyle();

		public string name = string.Empty;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
		public FontStyle fontStyle;
		public bool richText = true;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();

		public GUIStyle() { }
		/// <summary>
		/// hover and active are not copied but start as new states with black text and no
		/// background; Unity's copy constructor copies every style state.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			name = other.name; fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap;
			fontStyle = other.fontStyle; richText = other.richText;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}

		public static GUIStyle none { get { return noneStyle; } }

		// Plain estimates: each character half the font size wide, lines 1.2 font sizes high.
		float Size { get { return fontSize > 0 ? fontSize : 16; } }

		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content == null || content.text == null ? string.Empty : content.text).Split('\n');
			int longest = lines.Max(l => l.Length);
			return new Vector2(longest * Size * 0.5f, lines.Length * Size * 1.2f);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			string[] lines = (content == null || content.text == null ? string.Empty : content.text).Split('\n');
			int count = 0;
			foreach (string l in lines)
				count += wordWrap && width > 0 ? Math.Max(1, (int)Math.Ceiling(l.Length * Size * 0.5f / width)) : 1;
			return count * Size * 1.2f;
		}

		public override string ToString() { return name; }
	}

	public class GUISettings
	{
		public Color cursorColor = Color.white;
		public float cursorFlashSpeed = -1;
		public Color selectionColor = new Color(0.5f, 0.5f, 1f);
		public bool doubleClickSelectsWord = true;
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle label = new GUIStyle { name = "label", wordWrap = true, normal = new GUIStyleState { textColor = Color.white } };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };
		public GUISettings settings = new GUISettings();

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s == null)
				Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return s ?? GUIStyle.none;
		}

		public GUIStyle FindStyle(string styleName)
		{
			// Only the four styles on this skin and customStyles are searched; Unity's GUISkin
			// also searches its other built-in styles, such as toggle or window.
			foreach (GUIStyle s in new[] { label, button, textField, box }.Concat(customStyles))
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			return null;
		}
	}

	public static class GUI
	{
		internal class Item
		{
			public string kind, text;
			public Rect rect;
		}

		static GUISkin defaultSkin = new GUISkin { name = "GameSkin" };
		static GUISkin currentSkin;
		static List<Rect> groups = new List<Rect>();
		static List<Item> drawing = new List<Item>();
		static List<Item> lastRepaint = new List<Item>();
		static MonoBehaviour owner;
		static int controlId;
		static MonoBehaviour hotOwner;
		static int hotId;
		static MonoBehaviour fieldOwner;
		static int fieldId;
		static TouchScreenKeyboard fieldKeyboard;
		static string nextControlName;

		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		/// <summary>
		/// Nothing here ever sets this to true, whereas in Unity a control whose value changes,
		/// such as an edited TextField, sets it.
		/// </summary>
		public static bool changed;
		public static int depth;

		public static GUISkin skin
		{
			get { return currentSkin ?? defaultSkin; }
			set { currentSkin = value; }
		}

		internal static void Clear()
		{
			defaultSkin = new GUISkin { name = "GameSkin" };
			drawing = new List<Item>();
			lastRepaint = new List<Item>();
			hotOwner = fieldOwner = null;
			hotId = fieldId = 0;
			fieldKeyboard = null;
			ResetState();
			depth = 0;
		}

		static void ResetState()
		{
			matrix = Matrix4x4.identity;
			color = backgroundColor = contentColor = Color.white;
			enabled = true;
			changed = false;
			groups.Clear();
			currentSkin = null;
			controlId = 0;
			nextControlName = null;
		}

		// One pass: OnGUI of every enabled component, ordered by the depth each set last. Repaint
		// draws back (highest depth) first; input events go to the front first.
		internal static void Pass(Event e)
		{
			EventType type = e.type;
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in Runtime.components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && Runtime.Runs(mb) && Runtime.HasMethod(mb, "OnGUI"))
					list.Add(mb);
			}
			list = list.OrderByDescending(mb => mb.guiDepth).ToList();
			if (type != EventType.Repaint)
				list.Reverse();
			if (type == EventType.Repaint)
				drawing = new List<Item>();
			foreach (MonoBehaviour mb in list)
			{
				if (!Runtime.Runs(mb))
					continue;
				ResetState();
				owner = mb;
				depth = mb.guiDepth;
				Event.current = e;
				Runtime.CallMessage(mb, "OnGUI");
				mb.guiDepth = depth;
			}
			Event.current = null;
			owner = null;
			ResetState();
			if (type == EventType.MouseUp)
				hotOwner = null;
			if (type == EventType.Repaint)
				lastRepaint = drawing;
		}

		static Vector2 Offset
		{
			get { return groups.Count == 0 ? Vector2.zero : new Vector2(groups[groups.Count - 1].x, groups[groups.Count - 1].y); }
		}

		/// <summary>
		/// Only the scale (m00, m11) and translation (m03, m13) of matrix are used, and a zero
		/// scale counts as 1; Unity applies the whole matrix, rotation included.
		/// </summary>
		internal static Vector2 ToGui(Vector2 screen)
		{
			float sx = matrix.m00 == 0 ? 1 : matrix.m00, sy = matrix.m11 == 0 ? 1 : matrix.m11;
			return new Vector2((screen.x - matrix.m03) / sx, (screen.y - matrix.m13) / sy) - Offset;
		}

		internal static Vector2 ToGuiDelta(Vector2 d)
		{
			float sx = matrix.m00 == 0 ? 1 : matrix.m00, sy = matrix.m11 == 0 ? 1 : matrix.m11;
			return new Vector2(d.x / sx, d.y / sy);
		}

		static Rect ToScreen(Rect r)
		{
			Vector2 o = Offset;
			return new Rect((r.x + o.x) * matrix.m00 + matrix.m03, (r.y + o.y) * matrix.m11 + matrix.m13, r.width * matrix.m00, r.height * matrix.m11);
		}

		// The visible area in screen pixels: the screen cut by every open group.
		static Rect Clip()
		{
			float x0 = 0, y0 = 0, x1 = Screen.width, y1 = Screen.height;
			foreach (Rect g in groups)
			{
				x0 = Math.Max(x0, g.x * matrix.m00 + matrix.m03);
				y0 = Math.Max(y0, g.y * matrix.m11 + matrix.m13);
				x1 = Math.Min(x1, g.xMax * matrix.m00 + matrix.m03);
				y1 = Math.Min(y1, g.yMax * matrix.m11 + matrix.m13);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		static bool Hit(Rect r, Event e)
		{
			return r.Contains(e.mousePosition) && Clip().Contains(e.screenPosition);
		}

		static void Record(string kind, Rect r, string text)
		{
			Rect s = ToScreen(r), c = Clip();
			float x0 = Math.Max(Math.Min(s.x, s.xMax), c.x), x1 = Math.Min(Math.Max(s.x, s.xMax), c.xMax);
			float y0 = Math.Max(Math.Min(s.y, s.yMax), c.y), y1 = Math.Min(Math.Max(s.y, s.yMax), c.yMax);
			if (x1 <= x0 || y1 <= y0)
				return;
			drawing.Add(new Item { kind = kind, rect = s, text = text ?? string.Empty });
		}

		internal static List<string> ScreenLines()
		{
			List<string> lines = new List<string>();
			foreach (Item i in lastRepaint)
			{
				string s = i.kind + " " + R(i.rect.x) + "," + R(i.rect.y) + " " + R(i.rect.width) + "x" + R(i.rect.height);
				if (i.text.Length > 0)
					s += " " + i.text.Replace("\r", "").Replace("\n", "\\n");
				lines.Add(s);
			}
			return lines;
		}

		static string R(float f) { return ((int)Math.Round(f, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture); }

		static bool IsHot(int id) { return hotOwner != null && hotOwner == (object)owner && hotId == id; }

		// Unity's button: the press takes the hot control, the release inside the rect clicks.
		static bool DoButton(Rect position, string text, string kind = "button")
		{
			int id = ++controlId;
			Event e = Event.current;
			if (e == null)
				return false;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (enabled && Hit(position, e))
					{
						hotOwner = owner;
						hotId = id;
						e.Use();
					}
					return false;
				case EventType.MouseUp:
					if (enabled && IsHot(id))
					{
						hotOwner = null;
						e.Use();
						return Hit(position, e);
					}
					return false;
				case EventType.MouseDrag:
					if (enabled && IsHot(id))
						e.Use();
					return false;
				case EventType.Repaint:
					Record(kind, position, text);
					return false;
			}
			return false;
		}

		public static bool Button(Rect position, string text) { return DoButton(position, text); }
		/// <summary>
		/// The style is ignored here and in every overload below: hit testing and the recorded item
		/// are the same for any style, while Unity draws the control with it.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, text); }
		public static bool Button(Rect position, Texture image) { return DoButton(position, image == null ? null : image.name); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return DoButton(position, image == null ? null : image.name); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, null); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			// When the content has an image, only the image's name is recorded and the text is
			// dropped; Unity draws both the image and the text.
			return DoButton(position, content == null ? null : content.image != null ? content.image.name : content.text);
		}

		public static void Label(Rect position, string text) { Label(position, text, null); }
		public static void Label(Rect position, string text, GUIStyle style)
		{
			if (Event.current != null && Event.current.type == EventType.Repaint)
				Record("label", position, text);
		}
		public static void Label(Rect position, Texture image) { Label(position, image, null); }
		public static void Label(Rect position, Texture image, GUIStyle style)
		{
			if (Event.current != null && Event.current.type == EventType.Repaint)
				Record("label", position, image == null ? null : image.name);
		}
		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			if (content != null && content.image != null)
				Label(position, content.image, style);
			else
				Label(position, content == null ? null : content.text, style);
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0); }
		/// <summary>
		/// scaleMode, alphaBlend and imageAspect are ignored, so the recorded rect is always the
		/// full position; with ScaleToFit or ScaleAndCrop Unity draws the image fitted inside it or
		/// cropped to it.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if (Event.current == null || Event.current.type != EventType.Repaint)
				return;
			if (image == null)
			{
				Debug.LogWarning("null texture passed to GUI.DrawTexture");
				return;
			}
			Record("texture", position, image.name);
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, -1, null); }
		public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text, maxLength, null); }
		public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }
		// A tap on the field opens the touch keyboard; the field then shows that keyboard's text.
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			// The field is a button that opens the keyboard; this is the id DoButton takes below.
			int id = controlId + 1;
			if (fieldKeyboard != null && fieldOwner == (object)owner && fieldId == id && TouchScreenKeyboard.current == fieldKeyboard)
				text = fieldKeyboard.text;
			if (text == null)
				text = string.Empty;
			if (maxLength >= 0 && text.Length > maxLength)
				text = text.Substring(0, maxLength);
			if (DoButton(position, text, "field"))
			{
				fieldKeyboard = TouchScreenKeyboard.Open(text);
				fieldOwner = owner;
				fieldId = id;
			}
			return text;
		}

		public static void BeginGroup(Rect position) { BeginGroup(position, null); }
		/// <summary>
		/// The style is ignored and nothing is recorded for the group itself; Unity draws the style
		/// as the group's background.
		/// </summary>
		public static void BeginGroup(Rect position, GUIStyle style)
		{
			Vector2 o = Offset;
			groups.Add(new Rect(position.x + o.x, position.y + o.y, position.width, position.height));
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
				groups.RemoveAt(groups.Count - 1);
			else
				Debug.LogError("GUI Error: You are popping more GUIClips than you are pushing.");
		}

		/// <summary>
		/// The name is stored and cleared at each reset, but nothing reads it; in Unity it names
		/// the next control for GUI.FocusControl and GUI.GetNameOfFocusedControl.
		/// </summary>
		public static void SetNextControlName(string name) { nextControlName = name; }
	}
}
