// Stand-in for the Unity 5 engine (UnityEngine), not Unity itself: objects, components, the
// transform hierarchy, messages, the script life cycle and a frame step for the host, with only
// the members that src/, the other stand-ins and the host in example/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		static int lastID;
		int instanceID = ++lastID;
		internal bool destroyed;

		public virtual string name { get; set; }
		public int GetInstanceID() => instanceID;
		public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

		internal Object Copy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceID = ++lastID;
			return copy;
		}

		public static void Destroy(Object obj, float delay = 0f)
		{
			// With no delay the object goes at once here, whereas Unity destroys it only after the
			// current Update loop.
			if (delay > 0f) Engine.Schedule(delay, 0f, null, null, () => DestroyImmediate(obj));
			else DestroyImmediate(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj is GameObject go && go) go.Remove();
			else if (obj) obj.destroyed = true;
		}

		/// <summary>
		/// Takes only GameObjects here; Unity also accepts a component and clones its object.
		/// </summary>
		public static Object Instantiate(Object original) => ((GameObject)original).Clone(null);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Clone(null);
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.roots.Add(transform);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only sets the flag: OnEnable and OnDisable, which Unity calls, are never sent.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : class => components.FirstOrDefault(c => c is T && c) as T;

		public T GetComponentInParent<T>() where T : class
		{
			foreach (Transform t in transform.Upwards())
				if (t.GetComponent<T>() is T found) return found;
			return null;
		}

		// Active objects only, as in Unity.
		public static GameObject Find(string name) => Engine.All().FirstOrDefault(t => t.name == name)?.gameObject;
		/// <summary>
		/// A tag no object has gives null here, while Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.All().FirstOrDefault(t => t.gameObject.tag == tag)?.gameObject;

		public void SendMessage(string method, object value = null) => Send("SendMessage", new[] { transform }, method, value);
		public void BroadcastMessage(string method, object value = null) => Send("BroadcastMessage", transform.Tree(), method, value);

		// With no receiver on any of the objects, an error is logged, as Unity does.
		internal static void Send(string kind, IEnumerable<Transform> objects, string method, object value)
		{
			bool received = false;
			foreach (Transform t in objects.ToList()) received |= t.gameObject.Deliver(method, value);
			if (!received) Debug.LogError(kind + " " + method + " has no receiver!");
		}

		// Calls the method, private ones too, on each script of this object that has it.
		internal bool Deliver(string method, object value)
		{
			bool received = false;
			foreach (Component c in components.ToList()) received |= c && Engine.Call(c, method, value);
			return received;
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
			if (parent) copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components.Skip(1)) {
				Component component = (Component)c.Copy();
				component.gameObject = copy;
				// Copies wake at the next Step, whereas Unity runs Awake during Instantiate.
				if (component is Behaviour b) b.awoken = b.started = false;
				copy.components.Add(component);
			}
			foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform);
			return copy;
		}

		internal void Remove()
		{
			(transform.parent == null ? Engine.roots : transform.parent.children).Remove(transform);
			Mark();
		}

		void Mark()
		{
			destroyed = true;
			components.ForEach(c => c.destroyed = true);
			foreach (Transform child in transform.children) child.gameObject.Mark();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

		public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);

		public void SendMessageUpwards(string method, object value = null)
			=> GameObject.Send("SendMessageUpwards", transform.Upwards(), method, value);
	}

	// Positions and rotations go through the parent; scale is only kept. Setting parent keeps the
	// local values.
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get => _parent;
			set {
				(_parent == null ? Engine.roots : _parent.children).Remove(this);
				_parent = value;
				(value == null ? Engine.roots : value.children).Add(this);
			}
		}

		public Transform root => _parent == null ? this : _parent.root;

		public Vector3 position {
			get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
			set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
		}

		public Quaternion rotation {
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		public Vector3 forward {
			get => rotation * new Vector3(0, 0, 1);
			set => rotation = Quaternion.LookRotation(value);
		}

		public void LookAt(Vector3 worldPosition) => forward = worldPosition - position;
		/// <summary>
		/// Matches a direct child's name only, while Unity's Find also takes a path such as
		/// "Panel/Text".
		/// </summary>
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		// This object and its parents.
		internal IEnumerable<Transform> Upwards()
		{
			for (Transform t = this; t != null; t = t._parent) yield return t;
		}

		// This object and its descendants, while active.
		internal IEnumerable<Transform> Tree()
		{
			if (!gameObject.activeSelf) yield break;
			yield return this;
			foreach (Transform child in children.ToList())
				foreach (Transform t in child.Tree()) yield return t;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool awoken, started;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string method, float time) => InvokeRepeating(method, time, 0f);
		public void InvokeRepeating(string method, float time, float repeatRate)
			=> Engine.Schedule(time, repeatRate, this, method, () => Engine.Call(this, method, null));
		public void CancelInvoke(string method) => Engine.timers.RemoveAll(t => t.owner == this && t.name == method);
		public bool IsInvoking() => Engine.timers.Any(t => t.owner == this);
	}

	public class HideInInspector : Attribute { }

	// Not Unity's: what the host calls to reset the scene and to run frames.
	public static class Engine
	{
		internal class Timer
		{
			public float due, repeat;
			public Object owner;
			public string name;
			public Action action;
		}

		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<Timer> timers = new List<Timer>();

		public static void Reset()
		{
			roots.Clear();
			timers.Clear();
			Resources.prefabs.Clear();
			Physics.touching.Clear();
			Time.time = 0f;
			Time.timeScale = 1f;
			AudioListener.pause = false;
			Application.hasQuit = false;
			Application.loadedLevel = null;
		}

		// One frame: Awake and Start where due, physics, Update, due Invokes and animation
		// events, LateUpdate; the host's input lasts this frame only.
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (Behaviour b in Behaviours().Where(b => !b.awoken)) {
				b.awoken = true;
				Call(b, "Awake", null);
			}
			foreach (Behaviour b in Behaviours().Where(b => !b.started && b.enabled)) {
				b.started = true;
				Call(b, "Start", null);
			}
			Physics.Step();
			foreach (Behaviour b in Behaviours().Where(b => b.enabled)) Call(b, "Update", null);
			for (Timer next; (next = timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).FirstOrDefault()) != null;) {
				if (next.repeat > 0f) next.due += next.repeat;
				else timers.Remove(next);
				if (next.owner == null || next.owner) next.action();
				else timers.Remove(next);
			}
			foreach (Behaviour b in Behaviours().Where(b => b.enabled)) Call(b, "LateUpdate", null);
			Input.keysDown.Clear();
			Input.axes.Clear();
		}

		internal static void Schedule(float delay, float repeat, Object owner, string name, Action action)
			=> timers.Add(new Timer { due = Time.time + delay, repeat = repeat, owner = owner, name = name, action = action });

		internal static IEnumerable<Transform> All() => roots.ToList().SelectMany(r => r.Tree());

		static List<Behaviour> Behaviours()
			=> All().SelectMany(t => t.gameObject.components.OfType<Behaviour>()).ToList();

		internal static bool Call(object target, string method, object value)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return false;
			if (target is Object obj && !obj) return true;
			try {
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1f;
	}

	public enum KeyCode { Escape }
	public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

	public static class Input
	{
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
	}

	public static class Application
	{
		/// <summary>
		/// Fixed to Android here; Unity reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool hasQuit;
		public static string loadedLevel;
		/// <summary>
		/// Both only record the call: Unity's Quit closes the player and LoadLevel replaces the
		/// scene.
		/// </summary>
		public static void Quit() => hasQuit = true;
		public static void LoadLevel(string name) => loadedLevel = name;
	}

	// Prefabs that the host registered under a path, kept out of the scene.
	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static void Add(string path, GameObject prefab)
		{
			Engine.roots.Remove(prefab.transform);
			prefabs[path] = prefab;
		}

		public static Object Load(string path) => prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("log: " + message);
		public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
		public static void LogError(object message) => Console.WriteLine("error: " + message);
		/// <summary>
		/// Draws nothing, where Unity shows the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
