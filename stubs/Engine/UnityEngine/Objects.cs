// Stand-in for the Unity engine: objects, game objects, components and behaviours with their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Object gives Unity's rule that a destroyed object equals null. GameObject, Component and the
	/// behaviour classes keep their own fields but hand scene membership, attaching, activation
	/// callbacks, destruction, cloning, messages, coroutines and invokes to Runtime. The finders
	/// and CancelInvoke read Runtime's components, objects and invokes lists directly.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;
		internal bool destroyPending;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// Unity's null check: a destroyed object equals null and converts to false.
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal Object RawClone() { return (Object)MemberwiseClone(); }
		internal virtual void AfterClone() { }
		internal virtual void OnDestroyed() { }

		// Destruction happens later in the frame, as in Unity.
		public static void Destroy(Object obj) { Runtime.Destroy(obj); }
		/// <summary>
		/// The delay t is ignored here, so the object is queued for destruction at once, whereas
		/// Unity waits t seconds.
		/// </summary>
		public static void Destroy(Object obj, float t) { Runtime.Destroy(obj); }
		public static void DestroyImmediate(Object obj) { Runtime.Destroy(obj); Runtime.FlushDestroyed(); }
		/// <summary>
		/// This does nothing here, whereas Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		public static Object Instantiate(Object original) { return Runtime.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Runtime.Clone(original, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Component c in Runtime.components)
				if (c is T && !c.destroyed && c.go != null && c.go.activeInHierarchy)
					return (T)(Object)c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool inScene;
		Transform transformField;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool addToScene)
		{
			this.name = name;
			transformField = new Transform();
			transformField.go = this;
			components.Add(transformField);
			if (addToScene)
				Runtime.AddToScene(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transformField; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy { get { return activeSelfField && inScene && !destroyed; } }
		// The legacy property of Unity 4.
		public bool active { get { return activeSelf; } set { SetActive(value); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (value == activeSelfField)
				return;
			activeSelfField = value;
			if (!inScene)
				return;
			if (value)
				Runtime.Activated(this);
			else
				Runtime.Deactivated(this);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Runtime.Attach(this, c, true);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public void SendMessage(string methodName) { Runtime.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Runtime.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Runtime.SendMessage(this, methodName, value, true, options); }

		public static GameObject Find(string name)
		{
			// The search matches whole names only, whereas Unity's Find also accepts a
			// slash-separated path through the hierarchy.
			foreach (GameObject g in Runtime.objects)
				if (g.name == name && g.activeInHierarchy)
					return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Runtime.objects)
				if (g.tag == tag && g.activeInHierarchy)
					list.Add(g);
			return list.ToArray();
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set { if (go == null) base.name = value; else go.name = value; }
		}
		public string tag { get { return go == null ? "Untagged" : go.tag; } set { go.tag = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() { return go == null ? default(T) : go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go == null ? null : go.GetComponent(type); }
		public T[] GetComponents<T>() { return go == null ? new T[0] : go.GetComponents<T>(); }
		public bool CompareTag(string t) { return tag == t; }

		public void SendMessage(string methodName)
		{
			if (go != null)
				go.SendMessage(methodName);
		}
		public void SendMessage(string methodName, object value)
		{
			if (go != null)
				go.SendMessage(methodName, value);
		}
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (go != null)
				go.SendMessage(methodName, value, options);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		// No hierarchy here, so local equals world.
		public Vector3 localPosition { get { return position; } set { position = value; } }
		public Quaternion localRotation { get { return rotation; } set { rotation = value; } }
		public Transform parent { get { return null; } }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		internal bool awoken;

		// OnEnable and OnDisable run inside the setter, as in Unity.
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (value == enabledField)
					return;
				enabledField = value;
				if (awoken && go != null && go.activeInHierarchy)
					Runtime.CallMessage(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return enabledField && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal int guiDepth;

		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Runtime.InvokeByName(this, methodName, value, value != null);
			IEnumerator routine = r as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Runtime.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, c => c.name == methodName); }
		public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Runtime.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Runtime.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Runtime.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Runtime.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
		public bool IsInvoking(string methodName) { return Runtime.invokes.Exists(i => i.owner == this && i.name == methodName); }
	}
}
