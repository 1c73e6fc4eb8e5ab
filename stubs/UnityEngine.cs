// Stand-in for the Unity engine: a plain engine that runs the game's scripts frame by frame, with no
// rendering and no sound output. Engine is the host's side of it: it builds the scene, presses keys,
// runs frames and reads the log and what the GUI drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public enum KeyCode { A, S, G, H, LeftArrow, RightArrow, UpArrow, DownArrow, Escape }
	public enum Space { Self, World }

	public static class Engine {
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static System.Random random;
		static int frame;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly List<string> log = new List<string>();
		public static readonly List<(Rect rect, string text)> drawn = new List<(Rect, string)>();
		public static bool quit;
		public static float time { get { return frame * Time.deltaTime; } }

		class Timer {
			public MonoBehaviour behaviour;
			public string method;
			public int at, every;
		}

		public static void Reset() {
			scene.Clear(); timers.Clear(); touching.Clear(); pressed.Clear(); keys.Clear(); log.Clear(); drawn.Clear();
			// Random is reseeded with a fixed seed on every Reset, so each run draws the same
			// numbers, unlike Unity, which seeds itself differently each run.
			random = new System.Random(1);
			frame = 0;
			quit = false;
		}

		// Keeps an object and its children out of the scene, for Instantiate.
		public static GameObject Prefab(GameObject go) {
			scene.Remove(go);
			foreach (Transform child in go.transform.children) Prefab(child.gameObject);
			return go;
		}

		public static void Press(KeyCode key) {
			keys.Add(key);
			pressed.Add(key);
		}

		public static void Frame() {
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started) { b.started = true; b.Call("Start"); }
			}
			// FixedUpdate runs once per frame, after every script's Update, unlike Unity, where it
			// runs on its own fixed timestep before Update.
			foreach (string method in new[] { "Update", "FixedUpdate" }) {
				foreach (MonoBehaviour b in Behaviours()) if (b.started) b.Call(method);
			}
			Physics();
			timers.RemoveAll(t => t.behaviour.gameObject.destroyed);
			foreach (Timer t in timers.ToArray()) {
				if (t.at > frame) continue;
				if (t.every > 0) t.at += t.every; else timers.Remove(t);
				t.behaviour.Call(t.method);
			}
			frame++;
			// OnGUI is called once per frame after drawn is emptied, so drawn holds only this
			// frame's calls; Unity calls OnGUI several times a frame, once per GUI event.
			drawn.Clear();
			foreach (MonoBehaviour b in Behaviours()) if (b.started) b.Call("OnGUI");
			pressed.Clear();
			scene.RemoveAll(g => g.destroyed);
		}

		internal static void Invoke(MonoBehaviour b, string method, float time, float every) {
			timers.Add(new Timer { behaviour = b, method = method, at = frame + Frames(time), every = Frames(every) });
		}

		internal static void CancelInvoke(MonoBehaviour b, string method) { timers.RemoveAll(t => t.behaviour == b && t.method == method); }

		static int Frames(float seconds) { return (int)Math.Round(seconds / Time.deltaTime); }

		internal static List<GameObject> Live() { return scene.FindAll(g => !g.destroyed); }

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject g in Live()) foreach (Component c in g.components) if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
			return all;
		}

		internal static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name) { tag = original.tag };
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			if (parent != null) copy.transform.parent = parent;
			// Components are copied by MemberwiseClone, so arrays and references to objects in the
			// original's hierarchy stay shared with the original, unlike Unity's Instantiate,
			// which copies serialized data and points internal references at the copy.
			foreach (Component c in original.components) copy.components.Add(c.Clone(copy));
			foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform);
			return copy;
		}

		// Each body moves by its velocity in small slices, so that a fast one can't jump a thin collider.
		static void Physics() {
			foreach (GameObject g in Live()) {
				Rigidbody body = g.GetComponent<Rigidbody>();
				if (body == null) continue;
				if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
				// Only velocity moves a body: angularVelocity is never applied and overlapping
				// bodies don't push each other apart, unlike Unity's physics.
				Vector3 step = body.velocity * Time.deltaTime;
				int slices = 1 + (int)(Vector3.Distance(step, Vector3.zero) / 0.05f);
				for (int i = 0; i < slices && !g.destroyed; i++) {
					g.transform.position += step * (1f / slices);
					Touch(g);
				}
			}
			foreach (GameObject g in Live()) Touch(g);
		}

		static void Touch(GameObject a) {
			Collider ca = a.GetComponent<Collider>();
			if (ca == null) return;
			foreach (GameObject b in Live()) {
				Collider cb = b.GetComponent<Collider>();
				if (b == a || cb == null || a.destroyed || b.destroyed) continue;
				if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
				if (!ca.Overlaps(cb)) {
					touching.Remove((ca, cb));
					touching.Remove((cb, ca));
				} else if (touching.Add((ca, cb)) && touching.Add((cb, ca))) {
					foreach (Component c in a.components.ToArray()) if (c is MonoBehaviour) ((MonoBehaviour)c).Call("OnTriggerEnter", cb);
					foreach (Component c in b.components.ToArray()) if (c is MonoBehaviour) ((MonoBehaviour)c).Call("OnTriggerEnter", ca);
				}
			}
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public Vector3 normalized { get { float m = Distance(this, zero); return m > 1e-5f ? this * (1 / m) : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return Distance(a, b) < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 && Num.Equals(((Vector3)other).Num); }
		public override int GetHashCode() { return Num.GetHashCode(); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).Num.Length(); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }

		// A critically damped spring that never overshoots the target.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
			float omega = 2 / Math.Max(0.0001f, smoothTime), x = omega * Time.deltaTime;
			float exp = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
			Vector3 change = current - target;
			Vector3 temp = (currentVelocity + change * omega) * Time.deltaTime;
			currentVelocity = (currentVelocity - temp * omega) * exp;
			Vector3 output = target + (change + temp) * exp;
			if (N.Vector3.Dot((target - current).Num, (output - target).Num) > 0) {
				output = target;
				currentVelocity = zero;
			}
			return output;
		}

		internal N.Vector3 Num { get { return new N.Vector3(x, y, z); } }
		internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
	}

	public struct Quaternion {
		internal N.Quaternion q;

		internal Quaternion(N.Quaternion q) { this.q = q; }
		public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }
	}

	public struct Ray {
		public Vector3 origin, direction;
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
	}

	public static class Random {
		public static int Range(int min, int max) { return Engine.random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)Engine.random.NextDouble() * (max - min); }
	}

	public static class Time {
		/// <summary>
		/// A fixed 0.02 seconds per frame, unlike Unity, where deltaTime follows the real frame
		/// time.
		/// </summary>
		public const float deltaTime = 0.02f;
	}

	public static class Screen {
		public const int width = 1280;
		public const int height = 720;
	}

	public static class Input {
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKey(string name) { return GetKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }
		public static bool GetKeyDown(KeyCode key) { return Engine.pressed.Contains(key); }
	}

	public static class Application {
		/// <summary>
		/// Only sets the flag the host reads, unlike Unity's Quit, which closes the player.
		/// </summary>
		public static void Quit() { Engine.quit = true; }
	}

	public static class GUI {
		public static void Label(Rect position, string text) { Engine.drawn.Add((position, text)); }
		public static void DrawTexture(Rect position, Texture2D image) { Engine.drawn.Add((position, image.name)); }
	}

	public class Object {
		public string name;

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Engine.Copy(original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		// The object gets no more calls at once, and leaves the scene at the end of the frame.
		public static void Destroy(GameObject obj) {
			// Finds stop seeing the object at once too, unlike Unity, where destruction waits
			// until after the current Update loop.
			obj.destroyed = true;
			foreach (Transform child in obj.transform.children) Destroy(child.gameObject);
		}
	}

	public class Texture2D : Object { }

	public class AudioClip : Object { }

	public class Material {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Transform {
		Vector3 pos;
		N.Quaternion rot = N.Quaternion.Identity;
		internal GameObject gameObject;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// The setter only adds this transform to the new parent's children: it neither leaves an
		/// old parent nor can be read, unlike Unity's parent property.
		/// </summary>
		public Transform parent { set { value.children.Add(this); } }

		public Vector3 position {
			get { return pos; }
			set {
				foreach (Transform child in children) child.position += value - pos;
				pos = value;
			}
		}

		public Quaternion rotation {
			get { return new Quaternion(rot); }
			set { Spin(value.q * N.Quaternion.Inverse(rot), pos); }
		}

		// Degrees, 0 to 360, as the rotation about Z, then X, then Y.
		public Vector3 eulerAngles {
			get {
				N.Quaternion q = rot;
				double x = Math.Asin(Math.Clamp(-2 * (q.Y * q.Z - q.W * q.X), -1, 1));
				double y = Math.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y));
				double z = Math.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z));
				return new Vector3(Degrees(x), Degrees(y), Degrees(z));
			}
		}

		public Vector3 forward { get { return Turned(Vector3.forward); } }

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) { position += relativeTo == Space.World ? translation : Turned(translation); }

		public void Rotate(Vector3 eulers) {
			rotation = new Quaternion(rot * N.Quaternion.CreateFromYawPitchRoll(Radians(eulers.y), Radians(eulers.x), Radians(eulers.z)));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Spin(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.Num), Radians(angle)), point);
		}

		public void LookAt(Transform target) {
			N.Vector3 f = N.Vector3.Normalize((target.pos - pos).Num);
			N.Vector3 r = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, f));
			N.Vector3 u = N.Vector3.Cross(f, r);
			rotation = new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
		}

		internal Vector3 Turned(Vector3 v) { return Vector3.From(N.Vector3.Transform(v.Num, rot)); }

		// Turns this transform and its children by the rotation d about a point.
		void Spin(N.Quaternion d, Vector3 point) {
			pos = point + Vector3.From(N.Vector3.Transform((pos - point).Num, d));
			rot = N.Quaternion.Normalize(d * rot);
			foreach (Transform child in children) child.Spin(d, point);
		}

		static float Radians(float degrees) { return degrees * (float)Math.PI / 180; }
		static float Degrees(double radians) { return (float)((radians * 180 / Math.PI % 360 + 360) % 360); }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform = new Transform();
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name) {
			this.name = name;
			transform.gameObject = this;
			Engine.scene.Add(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) if (c is T) return (T)c;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return Engine.Live().Find(g => g.tag == tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().FindAll(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		internal Component Clone(GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

		// The engine calls a script's methods by name, private ones too.
		internal void Call(string method, params object[] args) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && !gameObject.destroyed) m.Invoke(this, args);
		}
	}

	public class Camera : Component {
		public float nearClipPlane = 0.3f;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public static Camera main { get { GameObject g = GameObject.FindWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); } }
		public static Camera mainCamera { get { return main; } }

		// Perspective, 60 degrees vertical field of view; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float h = position.z * (float)Math.Tan(Math.PI / 6), w = h * Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * w, (position.y / Screen.height * 2 - 1) * h, position.z);
			return transform.position + transform.Turned(local);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray { origin = origin, direction = (origin - transform.position).normalized };
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true;

		// Mass 1: one step of the force changes the velocity by force x deltaTime.
		public void AddForce(Vector3 force) { velocity += force * Time.deltaTime; }
	}

	// A box of the given size centred on its object; its turned box is tested by its axis-aligned bounds.
	public class Collider : Component {
		public Vector3 size;

		internal bool Overlaps(Collider other) {
			Vector3 d = transform.position - other.transform.position, e = Extent() + other.Extent();
			return Mathf.Abs(d.x) < e.x && Mathf.Abs(d.y) < e.y && Mathf.Abs(d.z) < e.z;
		}

		Vector3 Extent() {
			N.Vector3 e = N.Vector3.Zero;
			foreach (N.Vector3 axis in new[] { N.Vector3.UnitX * size.x, N.Vector3.UnitY * size.y, N.Vector3.UnitZ * size.z })
				e += N.Vector3.Abs(N.Vector3.Transform(axis / 2, transform.rotation.q));
			return Vector3.From(e);
		}
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public float volume = 1;

		public void Play() { Engine.log.Add("sound " + clip.name); }
		/// <summary>
		/// Does nothing here, unlike Unity, where Stop halts playback.
		/// </summary>
		public void Stop() { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Engine.log.Add("sound " + clip.name); }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class ParticleEmitter : Component {
		public bool emit;
		public float minEnergy, maxEnergy;

		public void Emit(int count) { Engine.log.Add(gameObject.name + " emits " + count + " particles"); }
	}
}
