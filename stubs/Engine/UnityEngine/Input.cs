// Stand-in for the Unity engine: Screen, Input (one finger that is also mouse button 0) and the
// touch screen keyboard, fed by the runtime's input commands.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each frame, BeginFrame copies the runtime's input into static state. An optional single
	/// touch point becomes a Touch, mouse button 0 and the GUI events MouseDown, MouseDrag or
	/// MouseUp. Touch and mouse positions flip y to a bottom-left origin, while lastGuiPoint keeps
	/// the top-left one. Clear resets everything.
	/// </summary>
	public static class Screen
	{
		static int w = 720, h = 1280;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		/// <summary>
		/// This stub always reports 320, whereas Unity reports the device's own screen density.
		/// </summary>
		public static float dpi { get { return 320f; } }

		/// <summary>Sets the screen size; Runtime.Reset puts 720x1280 back.</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The fullscreen argument is ignored here, whereas Unity also switches full-screen
			// mode with it.
			w = width;
			h = height;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch touch;
		static int count;
		static bool mouseDown, mouseUp, mouseHeld;
		static Vector3 mouse;
		static KeyCode keyDown, keyUp, keyHeld;
		// The last pointer position in GUI screen pixels (top-left origin).
		internal static Vector2 lastGuiPoint;

		public static int touchCount { get { return count; } }
		public static Touch[] touches { get { return count > 0 ? new[] { touch } : new Touch[0]; } }
		public static bool multiTouchEnabled = false;

		public static Touch GetTouch(int index)
		{
			if (index >= count)
				throw new System.ArgumentException("Index out of bounds.");
			return touch;
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == keyDown; }
		public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && key == keyUp; }
		public static bool GetKey(KeyCode key) { return key != KeyCode.None && key == keyHeld; }
		public static bool anyKeyDown { get { return keyDown != KeyCode.None || mouseDown; } }

		internal static void Clear()
		{
			touch = new Touch();
			count = 0;
			mouseDown = mouseUp = mouseHeld = false;
			mouse = Vector3.zero;
			keyDown = keyUp = keyHeld = KeyCode.None;
			lastGuiPoint = Vector2.zero;
		}

		// Sets this frame's input state and returns its GUI events.
		internal static List<Event> BeginFrame(Runtime.FrameInput f)
		{
			List<Event> events = new List<Event>();
			mouseDown = mouseUp = false;
			if (f.phase.HasValue)
			{
				TouchPhase phase = f.phase.Value;
				Vector2 p = f.point;
				Vector2 tp = new Vector2(p.x, Screen.height - p.y);
				Vector2 delta = phase == TouchPhase.Began ? Vector2.zero : tp - touch.position;
				if (phase == TouchPhase.Moved && delta.x == 0 && delta.y == 0)
					phase = TouchPhase.Stationary;
				touch = new Touch { fingerId = 0, position = tp, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1, phase = phase };
				count = 1;
				mouseDown = phase == TouchPhase.Began;
				mouseUp = phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
				mouseHeld = !mouseUp;
				mouse = new Vector3(tp.x, tp.y, 0);
				Vector2 guiDelta = p - lastGuiPoint;
				lastGuiPoint = p;
				if (phase == TouchPhase.Began)
					events.Add(new Event(EventType.MouseDown));
				else if (phase == TouchPhase.Moved)
				{
					Event drag = new Event(EventType.MouseDrag);
					drag.screenDelta = guiDelta;
					events.Add(drag);
				}
				else if (mouseUp)
					events.Add(new Event(EventType.MouseUp));
			}
			else
			{
				count = 0;
				mouseHeld = false;
			}
			keyDown = f.keyDown;
			keyUp = f.keyUp;
			// keyHeld comes from the frame's keyDown, so GetKey is true only on the frame a key
			// goes down. In Unity, GetKey stays true for as long as the key is held.
			keyHeld = f.keyDown;
			if (keyDown != KeyCode.None)
				events.Add(new Event(EventType.KeyDown) { keyCode = keyDown });
			if (keyUp != KeyCode.None)
				events.Add(new Event(EventType.KeyUp) { keyCode = keyUp });
			return events;
		}
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	/// <summary>The on-screen keyboard: the type command appends to the open one, done closes it.</summary>
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;

		public string text;
		public bool active;
		public bool done;
		public bool wasCanceled;

		public static bool hideInput;
		public static bool visible { get { return current != null && current.active; } }

		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, string.Empty); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, string.Empty); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false, false, string.Empty); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false, false, string.Empty); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false, string.Empty); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			if (current != null)
				current.active = false;
			current = new TouchScreenKeyboard { text = text ?? string.Empty, active = true };
			return current;
		}

		internal static void Clear()
		{
			current = null;
			hideInput = false;
		}

		internal static bool Type(string s)
		{
			if (!visible)
				return false;
			current.text += s;
			return true;
		}

		internal static bool Done()
		{
			if (!visible)
				return false;
			current.done = true;
			current.active = false;
			return true;
		}
	}
}
