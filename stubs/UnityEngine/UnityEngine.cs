// A plain stand-in for the Unity engine, not the engine itself: only the members that the scripts
// in src/ call, plus Time.RunFrame, with which the host (example/) runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum KeyCode { Space, LeftArrow, RightArrow }

	public struct Vector3 {
		public static readonly Vector3 zero = new Vector3(0, 0, 0), one = new Vector3(1, 1, 1);
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion {
		public static readonly Quaternion identity = new Quaternion();
	}

	/// <summary>
	/// Its components are clamped to 0-1.
	/// </summary>
	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = Math.Clamp(r, 0f, 1f);
			this.g = Math.Clamp(g, 0f, 1f);
			this.b = Math.Clamp(b, 0f, 1f);
			this.a = Math.Clamp(a, 0f, 1f);
		}

		public static Color Lerp(Color from, Color to, float t) {
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public static class Random {
		private static readonly System.Random source = new System.Random();

		public static float Range(float min, float max) {
			return min + (float)source.NextDouble() * (max - min);
		}
	}

	/// <summary>
	/// The host sets the keys held and those pressed this frame.
	/// </summary>
	public static class Input {
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) {
			return held.Contains(key) || pressed.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return pressed.Contains(key);
		}

		public static float GetAxis(string axisName) {
			// The axis name is ignored and the value jumps straight to -1, 0 or 1; Unity reads a
			// configured axis by name and, for keys, eases the value in over several frames.
			return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
		}
	}

	public static class Time {
		/// <summary>
		/// Plain writable fields here, so a host can reset the clock; in Unity both are read-only.
		/// </summary>
		public static float deltaTime, time;

		/// <summary>
		/// Runs one frame: Start (once) and Update, then coroutines and delayed sounds.
		/// </summary>
		public static void RunFrame(float delta) {
			deltaTime = delta;
			time += delta;
			foreach (GameObject o in GameObject.all.ToArray()) {
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray()) {
					if (!o.activeInHierarchy) continue;
					if (!b.started) {
						b.started = true;
						b.Send("Start", null);
					}
					b.Send("Update", null);
				}
			}
			foreach (GameObject o in GameObject.all.ToArray()) {
				foreach (Component c in o.components.ToArray()) {
					if (o.activeInHierarchy) c.Tick();
				}
			}
		}
	}

	public class WaitForSeconds {
		internal readonly float until;

		public WaitForSeconds(float seconds) {
			until = Time.time + seconds;
		}
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class Object {
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) {
			// Only null gives false here; in Unity a destroyed object also tests false.
			return !ReferenceEquals(o, null);
		}

		/// <summary>
		/// Returns the copy, or the copy's matching component when given a component.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Component part = original as Component;
			GameObject source = part ? part.gameObject : (GameObject)original;
			GameObject copy = GameObject.Copy(source, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.inScene = true;
			if (copy.activeInHierarchy) copy.Activate(true);
			return part ? copy.components[source.components.IndexOf(part)] : copy;
		}

		public static void Destroy(Object obj) {
			// Takes only a game object and removes it at once; Unity also accepts a component and
			// destroys after the current Update loop.
			GameObject o = (GameObject)obj;
			if (o.activeInHierarchy) o.Activate(false);
			o.inScene = false;
			GameObject.all.Remove(o);
		}
	}

	public class GameObject : Object {
		/// <summary>
		/// Every object not destroyed; frames run on the active ones.
		/// </summary>
		public static readonly List<GameObject> all = new List<GameObject>();
		public readonly Transform transform;
		public string tag = "Untagged";
		/// <summary>
		/// False for a prefab and for a destroyed object.
		/// </summary>
		public bool inScene = true;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			all.Add(this);
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy {
			get { return activeSelf && inScene && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Attach(c);
			return c;
		}

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (activeInHierarchy != was) Activate(!was);
		}

		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in components.ToArray()) c.Send(methodName, value);
		}

		internal void Activate(bool on) {
			foreach (Component c in components.ToArray()) Wake(c, on);
			foreach (Transform child in transform.children.ToArray()) {
				if (child.gameObject.activeSelf) child.gameObject.Activate(on);
			}
		}

		/// <summary>
		/// Copies the object, its children and each component's public fields (so no events).
		/// </summary>
		internal static GameObject Copy(GameObject source, Transform parent) {
			GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf, inScene = parent != null };
			copy.transform.parent = parent;
			CopyFields(source.transform, copy.transform);
			foreach (Component c in source.components) {
				Component clone = (Component)Activator.CreateInstance(c.GetType());
				CopyFields(c, clone);
				copy.Attach(clone);
			}
			foreach (Transform child in source.transform.children) Copy(child.gameObject, copy.transform);
			return copy;
		}

		private static void CopyFields(object from, object to) {
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(to, f.GetValue(from));
		}

		private void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Wake(c, true);
		}

		/// <summary>
		/// Awake the first time, then OnEnable; or OnDisable.
		/// </summary>
		private static void Wake(Component c, bool on) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (on && !b.awake) {
				b.awake = true;
				b.Send("Awake", null);
			}
			b.Send(on ? "OnEnable" : "OnDisable", null);
		}
	}

	public class Component : Object {
		internal const BindingFlags anyMethod = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal virtual void Tick() {
		}

		/// <summary>
		/// Calls the named method, public or not, with the value if it takes one.
		/// </summary>
		internal void Send(string method, object value) {
			MethodInfo m = GetType().GetMethod(method, anyMethod);
			if (m != null) m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class MonoBehaviour : Component {
		internal bool awake, started;
		private readonly List<(string name, IEnumerator body)> routines = new List<(string name, IEnumerator body)>();

		public void StartCoroutine(string methodName) {
			IEnumerator body = (IEnumerator)GetType().GetMethod(methodName, anyMethod).Invoke(this, null);
			routines.Add((methodName, body));
			Step((methodName, body));
		}

		public void StopCoroutine(string methodName) {
			routines.RemoveAll(r => r.name == methodName);
		}

		private void Step((string name, IEnumerator body) routine) {
			if (!routine.body.MoveNext()) routines.Remove(routine);
		}

		internal override void Tick() {
			foreach (var routine in routines.ToArray()) {
				WaitForSeconds wait = routine.body.Current as WaitForSeconds;
				if (wait == null || Time.time >= wait.until) Step(routine);
			}
		}
	}

	public class Transform : Component {
		public Vector3 position, localScale = Vector3.one;
		public Quaternion rotation;
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value) value.children.Add(this);
			}
		}

		public Transform Find(string name) {
			// Matches only a direct child by name; Unity's Find also follows paths such as a/b.
			return children.FirstOrDefault(child => child.name == name);
		}

		public Transform FindChild(string name) {
			return Find(name);
		}
	}

	/// <summary>
	/// A force adds to the velocity at once; nothing moves the body.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;

		public void AddForce(float x, float y, float z) {
			// The force goes into the velocity unchanged; Unity's default force mode scales it by
			// the time step and divides it by the mass.
			velocity = new Vector3(velocity.x + x, velocity.y + y, velocity.z + z);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class Light : Component {
		public Color color;
	}

	public class Animator : Component {
		private readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) {
			values[name] = value;
		}

		public bool GetBool(string name) {
			return values.TryGetValue(name, out bool value) && value;
		}
	}

	/// <summary>
	/// Alive for its duration after Play.
	/// </summary>
	public class ParticleSystem : Component {
		public Color startColor;
		public float duration = 1f;
		private float stopsAt = -1f;

		public void Play() {
			stopsAt = Time.time + duration;
		}

		public bool IsAlive() {
			return Time.time < stopsAt;
		}
	}

	/// <summary>
	/// A blank placeholder: only its name.
	/// </summary>
	public class AudioClip : Object {
	}

	/// <summary>
	/// Keeps the names of the clips it played, in order.
	/// </summary>
	public class AudioSource : Component {
		public AudioClip clip;
		private float startsAt = -1f;

		public List<string> played { get; } = new List<string>();

		public void PlayOneShot(AudioClip clip) {
			played.Add(clip.name);
		}

		public void PlayDelayed(float delay) {
			startsAt = Time.time + delay;
		}

		internal override void Tick() {
			if (startsAt >= 0 && Time.time >= startsAt) {
				startsAt = -1f;
				played.Add(clip.name);
			}
		}
	}
}
