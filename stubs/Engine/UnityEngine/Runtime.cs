// Stand-in for the Unity engine: the player loop (frames, lifecycle calls, coroutines, invokes),
// Time, and the input commands that drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each frame is a fixed one-thirtieth of a second, so game time comes from the frame count.
	/// Execute turns text commands into frames of touch or key input, plus one extra frame. Frame
	/// runs Start and Update, then coroutines, invokes, GUI events, OnPostRender and end-of-frame
	/// coroutines in that order, flushing pending destroys after each stage.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get { return Runtime.DeltaTime; } }
		public static float time { get { return Runtime.time; } }
		/// <summary>
		/// Gives the same fixed game time as Time.time, where Unity gives wall-clock seconds since
		/// launch.
		/// </summary>
		public static float realtimeSinceStartup { get { return Runtime.time; } }
		public static int frameCount { get { return Runtime.frameCount; } }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal object wait;
		internal int yieldFrame;
		internal float resumeTime;
		internal bool endOfFrame;
	}

	/// <summary>
	/// The engine loop: Reset builds an empty world, Frame runs one frame, Execute runs one input
	/// command, Run reads commands until the end of input or Application.Quit.
	/// </summary>
	public static class Runtime
	{
		internal const float DeltaTime = 1f / 30f;

		static TextWriter outWriter, logWriter;

		/// <summary>Where screen, open url and sound lines go (default: Console.Out).</summary>
		public static TextWriter Out { get { return outWriter ?? Console.Out; } set { outWriter = value; } }
		/// <summary>Where Debug.Log, print, warnings and exceptions go (default: Console.Error).</summary>
		public static TextWriter Log { get { return logWriter ?? Console.Error; } set { logWriter = value; } }
		public static bool QuitRequested { get; internal set; }
		/// <summary>The folder Resources.Load reads (default: the app folder's Resources/).</summary>
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<Object> pendingDestroy = new List<Object>();
		static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		internal static int frameCount;
		internal static float time;
		static bool inEndOfFrame;

		internal class InvokeEntry
		{
			public MonoBehaviour owner;
			public string name;
			public float next, rate;
		}

		// One frame's input: a touch phase at a GUI point (top-left origin) and a key press or release.
		internal class FrameInput
		{
			public TouchPhase? phase;
			public Vector2 point;
			public KeyCode keyDown = KeyCode.None, keyUp = KeyCode.None;
		}

		/// <summary>A fresh empty world: no objects or coroutines, time 0, input, keyboard and GUI
		/// state cleared, PlayerPrefs reloaded from GAME_DATA, quit flag cleared.</summary>
		public static void Reset()
		{
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			frameCount = 0;
			time = 0f;
			inEndOfFrame = false;
			QuitRequested = false;
			// A fixed seed on every Reset makes runs repeatable, while Unity seeds its generator
			// differently at each launch.
			Random.seed = 1;
			Screen.SetResolution(720, 1280, true);
			Input.Clear();
			TouchScreenKeyboard.Clear();
			GUI.Clear();
			Resources.Clear();
			PlayerPrefs.Load();
		}

		/// <summary>Makes a game object act as a prefab asset: out of the scene (no updates, not
		/// found by Find or tag), but Instantiate makes live clones of it in the scene.</summary>
		public static void MakePrefab(GameObject go)
		{
			objects.Remove(go);
			go.inScene = false;
		}

		public static void Frame() { Frame(new FrameInput()); }

		internal static void Frame(FrameInput input)
		{
			// Time never follows the clock: frame 45 reads 1.5 s whatever the wall time, and
			// deltaTime is always 1/30, whereas Unity measures both.
			time = (float)(frameCount / 30.0);
			List<Event> events = Input.BeginFrame(input);

			// Start once, then Update, for enabled components in creation order.
			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour mb in live)
				if (!mb.started && Runs(mb))
				{
					mb.started = true;
					object r = CallMessage(mb, "Start");
					if (r is IEnumerator)
						StartCoroutine(mb, (IEnumerator)r, null);
				}
			foreach (MonoBehaviour mb in live)
				if (mb.started && Runs(mb))
					CallMessage(mb, "Update");
			FlushDestroyed();

			RunCoroutines(false);
			RunInvokes();
			FlushDestroyed();

			foreach (Event e in events)
				GUI.Pass(e);
			GUI.Pass(new Event(EventType.Repaint));
			FlushDestroyed();

			foreach (Component c in components.ToArray())
			{
				Camera cam = c as Camera;
				if (cam == null || !cam.enabledField || cam.destroyed || !cam.go.activeInHierarchy)
					continue;
				foreach (Component other in cam.go.components.ToArray())
					if (other is MonoBehaviour && Runs((MonoBehaviour)other))
						CallMessage((MonoBehaviour)other, "OnPostRender");
			}

			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			FlushDestroyed();
			frameCount++;
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in components)
				if (c is MonoBehaviour)
					list.Add((MonoBehaviour)c);
			return list;
		}

		internal static bool Runs(MonoBehaviour mb)
		{
			return mb.enabledField && !mb.destroyed && mb.go != null && mb.go.activeInHierarchy;
		}

		/// <summary>Runs one input command and the frames it needs, plus one more.</summary>
		public static void Execute(string line)
		{
			string text = line.Trim();
			if (text.Length == 0 || text.StartsWith("#"))
				return;
			string[] a = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			string cmd = a[0];
			try
			{
				switch (cmd)
				{
					case "tap":
					{
						Vector2 p = new Vector2(Num(a[1]), Num(a[2]));
						Frames(new FrameInput { phase = TouchPhase.Began, point = p });
						Frames(new FrameInput { phase = TouchPhase.Ended, point = p });
						break;
					}
					case "drag":
					{
						Vector2 p1 = new Vector2(Num(a[1]), Num(a[2])), p2 = new Vector2(Num(a[3]), Num(a[4]));
						int n = a.Length > 5 ? Math.Max(1, int.Parse(a[5], CultureInfo.InvariantCulture)) : 10;
						Frames(new FrameInput { phase = TouchPhase.Began, point = p1 });
						for (int i = 1; i <= n; i++)
							Frames(new FrameInput { phase = TouchPhase.Moved, point = p1 + (p2 - p1) * ((float)i / n) });
						Frames(new FrameInput { phase = TouchPhase.Ended, point = p2 });
						break;
					}
					case "type":
					{
						string typed = text.Length > 4 ? text.Substring(4).TrimStart() : string.Empty;
						if (!TouchScreenKeyboard.Type(typed))
							Log.WriteLine("type: no keyboard is open");
						break;
					}
					case "done":
						if (!TouchScreenKeyboard.Done())
							Log.WriteLine("done: no keyboard is open");
						break;
					case "key":
					{
						KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
						Frames(new FrameInput { keyDown = k });
						Frames(new FrameInput { keyUp = k });
						break;
					}
					case "wait":
					{
						int n = (int)Math.Ceiling(Num(a[1]) * 30 - 1e-4);
						for (int i = 0; i < n; i++)
							Frames(new FrameInput());
						break;
					}
					case "screen":
						Frames(new FrameInput());
						foreach (string s in ScreenLines())
							Out.WriteLine(s);
						Out.Flush();
						return;
					case "enable":
					case "disable":
					{
						GameObject main = Camera.main != null ? Camera.main.gameObject : null;
						Component found = null;
						if (main != null)
							foreach (Component c in main.components)
								if (c.GetType().Name == a[1])
									found = c;
						if (!(found is Behaviour))
						{
							Log.WriteLine(cmd + ": no component " + a[1] + " on the main camera");
							return;
						}
						((Behaviour)found).enabled = cmd == "enable";
						break;
					}
					default:
						Log.WriteLine("unknown command: " + text);
						return;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is OverflowException)
			{
				Log.WriteLine("bad command: " + text);
				return;
			}
			Frames(new FrameInput());
		}

		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static void Frames(FrameInput input)
		{
			if (!QuitRequested)
				Frame(input);
		}

		/// <summary>Reads commands until the end of input or Application.Quit; returns 0.</summary>
		public static int Run(TextReader input)
		{
			string line;
			while (!QuitRequested && (line = input.ReadLine()) != null)
				Execute(line);
			Out.Flush();
			return 0;
		}

		/// <summary>The last Repaint list as the screen command prints it.</summary>
		public static List<string> ScreenLines() { return GUI.ScreenLines(); }

		// ---- objects and lifecycle ----

		internal static void AddToScene(GameObject go)
		{
			objects.Add(go);
			go.inScene = true;
		}

		internal static void Attach(GameObject go, Component c, bool lifecycle)
		{
			c.go = go;
			go.components.Add(c);
			components.Add(c);
			if (lifecycle && c is Behaviour && go.activeInHierarchy)
				Wake((Behaviour)c);
		}

		static void Wake(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				CallMessage(b, "Awake");
			}
			if (b.enabledField && !b.destroyed && b.go.activeInHierarchy)
				CallMessage(b, "OnEnable");
		}

		internal static void Activated(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour && !c.destroyed)
					Wake((Behaviour)c);
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || !b.awoken || b.destroyed)
					continue;
				if (b.enabledField)
					CallMessage(b, "OnDisable");
				if (b is MonoBehaviour)
					StopCoroutines((MonoBehaviour)b, co => true);
			}
		}

		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed || obj.destroyPending)
				return;
			obj.destroyPending = true;
			pendingDestroy.Add(obj);
		}

		internal static void FlushDestroyed()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch)
				{
					if (o is GameObject)
					{
						GameObject g = (GameObject)o;
						foreach (Component c in g.components.ToArray())
							DestroyComponent(c);
						objects.Remove(g);
						g.inScene = false;
					}
					else if (o is Component)
						DestroyComponent((Component)o);
					o.destroyed = true;
					o.OnDestroyed();
				}
			}
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.awoken && c.go != null && c.go.activeInHierarchy)
			{
				if (b.enabledField)
					CallMessage(b, "OnDisable");
				CallMessage(b, "OnDestroy");
			}
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c, co => true);
				invokes.RemoveAll(i => i.owner == c);
			}
			// A Transform destroyed on its own is marked destroyed and dropped from the global
			// list but stays on its object. Unity refuses to destroy a Transform at all and logs
			// an error.
			if (c.go != null && !(c is Transform && !c.go.destroyPending))
				c.go.components.Remove(c);
			components.Remove(c);
			c.destroyed = true;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original is GameObject)
				return CloneGameObject((GameObject)original, position, rotation);
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject g = CloneGameObject(c.go, position, rotation);
				return g.components[c.go.components.IndexOf(c)];
			}
			Object o = original.RawClone();
			o.destroyed = o.destroyPending = false;
			o.name = original.name + "(Clone)";
			o.AfterClone();
			return o;
		}

		static GameObject CloneGameObject(GameObject g, Vector3? position, Quaternion? rotation)
		{
			GameObject g2 = new GameObject(g.name + "(Clone)", false);
			g2.tag = g.tag;
			g2.activeSelfField = g.activeSelfField;
			g2.transform.position = position ?? g.transform.position;
			g2.transform.rotation = rotation ?? g.transform.rotation;
			g2.transform.localScale = g.transform.localScale;
			foreach (Component c in g.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component c2 = (Component)c.RawClone();
				c2.destroyed = c2.destroyPending = false;
				if (c2 is Behaviour)
					((Behaviour)c2).awoken = false;
				if (c2 is MonoBehaviour)
					((MonoBehaviour)c2).started = false;
				c2.AfterClone();
				Attach(g2, c2, false);
			}
			AddToScene(g2);
			if (g2.activeInHierarchy)
				Activated(g2);
			return g2;
		}

		// ---- calls by name ----

		static MethodInfo[] Methods(Type t, string name)
		{
			string key = t.FullName + ":" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(object); x = x.BaseType)
				foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1)
						list.Add(m);
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		static MethodInfo Pick(Type t, string name, bool withValue)
		{
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in Methods(t, name))
			{
				if (m.GetParameters().Length == 0) { if (zero == null) zero = m; }
				else if (one == null) one = m;
			}
			return withValue ? (one ?? zero) : (zero ?? one);
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Log.WriteLine(e.ToString());
		}

		static object Call(object target, MethodInfo m, object value)
		{
			object[] args = new object[m.GetParameters().Length];
			if (args.Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				if (value != null && !pt.IsInstanceOfType(value) && value is IConvertible)
					value = Convert.ChangeType(value, pt, CultureInfo.InvariantCulture);
				args[0] = value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null);
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}

		// Calls a lifecycle message (no arguments) when the type has it; exceptions are logged.
		internal static object CallMessage(Behaviour b, string name)
		{
			if (!(b is MonoBehaviour))
				return null;
			MethodInfo m = Pick(b.GetType(), name, false);
			if (m == null || m.GetParameters().Length != 0)
				return null;
			return Call(b, m, null);
		}

		internal static bool HasMethod(MonoBehaviour mb, string name)
		{
			return Methods(mb.GetType(), name).Length > 0;
		}

		internal static object InvokeByName(MonoBehaviour target, string name, object value, bool withValue)
		{
			MethodInfo m = Pick(target.GetType(), name, withValue);
			if (m == null)
				return null;
			return Call(target, m, value);
		}

		internal static void SendMessage(GameObject go, string name, object value, bool withValue, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed)
					continue;
				MethodInfo m = Pick(c.GetType(), name, withValue);
				if (m == null)
					continue;
				found = true;
				// A message that is a coroutine is started as one, as Unity does.
				object r = Call(c, m, value);
				if (r is IEnumerator)
					StartCoroutine((MonoBehaviour)c, (IEnumerator)r, null);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (owner.go != null && !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.go.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && match(co))
					co.done = true;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				more = false;
			}
			if (!more)
			{
				co.done = true;
				return;
			}
			object y = co.routine.Current;
			if (y is IEnumerator)
				y = StartCoroutine(co.owner, (IEnumerator)y, null);
			co.wait = y;
			co.yieldFrame = frameCount;
			co.endOfFrame = y is WaitForEndOfFrame;
			// Measured in this fixed time: WaitForSeconds(0.1f) yielded in frame 0 is due at 0.1
			// and resumes in frame 3, the first frame whose time reaches it.
			if (y is WaitForSeconds)
				co.resumeTime = time + ((WaitForSeconds)y).seconds;
			// A WaitForEndOfFrame yielded before the end of this frame resumes at its end.
			if (co.endOfFrame && !inEndOfFrame)
				co.yieldFrame = frameCount - 1;
		}

		static bool Ready(Coroutine co, bool endPhase)
		{
			if (co.endOfFrame != endPhase || co.yieldFrame >= frameCount)
				return false;
			object w = co.wait;
			if (w is WaitForSeconds)
				return time >= co.resumeTime;
			if (w is WWW)
				return ((WWW)w).isDone;
			if (w is Coroutine)
				return ((Coroutine)w).done;
			return true;
		}

		static void RunCoroutines(bool endPhase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner != null && (co.owner.destroyed || (co.owner.go != null && !co.owner.go.activeInHierarchy)))
				{
					co.done = true;
					continue;
				}
				if (Ready(co, endPhase))
				{
					JoinThreads(co.routine);
					Step(co);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		// A coroutine that started a worker thread (the scripts parse JSON that way and poll a flag
		// each frame) sees it finished, as it would in Unity where a frame takes real time. Its
		// locals are fields of the iterator (and of a lambda's closure).
		static void JoinThreads(object routine)
		{
			foreach (FieldInfo f in routine.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object v = f.GetValue(routine);
				if (v is System.Threading.Thread)
				{
					System.Threading.Thread t = (System.Threading.Thread)v;
					if (t.IsAlive)
						t.Join(10000);
				}
				else if (v != null && f.FieldType.Name.Contains("DisplayClass") && f.FieldType != routine.GetType())
					JoinThreads(v);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, name = name, next = time + delay, rate = rate });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || time < i.next)
					continue;
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.owner.go != null && !i.owner.go.activeInHierarchy)
					continue;
				if (i.rate > 0)
					i.next += i.rate;
				else
					invokes.Remove(i);
				if (InvokeMissing(i.owner, i.name))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				else
					InvokeByName(i.owner, i.name, null, false);
			}
		}

		static bool InvokeMissing(MonoBehaviour mb, string name) { return Pick(mb.GetType(), name, false) == null; }
	}
}
