// Stand-in for the Unity engine, which can't be had here: only the members that src/ calls,
// plus the engine's own part that the example drives (scenes by build index, frames, keys).
// Every change a player would see or hear is printed once, as it happens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action> ();
		internal static readonly List<GameObject> Objects = new List<GameObject> ();
		public static bool Quit;
		internal static int Frame, Current;
		internal static bool Building;
		internal static int? Pending;
		internal static readonly List<Routine> Routines = new List<Routine> ();
		internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode> (), Down = new HashSet<KeyCode> ();
		internal static readonly HashSet<GameObject> Doomed = new HashSet<GameObject> ();

		public static void Log (object o) => Console.WriteLine (o);
		public static void Press (KeyCode k) => Keys.Add (k);

		public static void Load (int index)
		{
			foreach (var g in Objects) g.dead = true;
			Sync ();
			Objects.Clear ();
			Routines.Clear ();
			Current = index;
			Building = true;
			Scenes[index] ();
			Building = false;
			Log ("scene " + index + " loaded");
			Sync ();
			Starts ();
		}

		// A new behaviour's Start runs once, before its first Update; one that returns
		// IEnumerator runs as a coroutine.
		static void Starts ()
		{
			foreach (var b in Live ().Where (b => !b.started)) {
				b.started = true;
				if (Call (b, "Start") is IEnumerator e) b.StartCoroutine (e);
			}
		}

		// One frame of 1/50 s: Start, Update, physics, coroutines, then destroys and a scene load.
		public static void Step ()
		{
			Frame++;
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.now += Time.deltaTime;
			Down.Clear ();
			Down.UnionWith (Keys);
			Keys.Clear ();
			Starts ();
			foreach (var b in Live ()) if (b.isActiveAndEnabled) Call (b, "Update");
			// Physics runs once per frame here, after Update. Unity steps physics at fixed
			// intervals, before Update.
			Physics ();
			foreach (var r in Routines.ToList ()) if (Routines.Contains (r) && r.until <= Time.now && r.frame < Frame) r.Next ();
			foreach (var g in Doomed) {
				g.dead = true;
				Log ("destroyed " + g.name);
			}
			Sync ();
			Objects.RemoveAll (g => g.dead);
			Doomed.Clear ();
			if (Pending is int p) {
				Pending = null;
				Load (p);
			}
		}

		static List<MonoBehaviour> Live () => Objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<MonoBehaviour> ().Where (b => b.enabled).ToList ();

		// OnEnable and OnDisable as objects turn on and off; a coroutine stops with its object.
		internal static void Sync ()
		{
			if (Building) return;
			foreach (var b in Objects.SelectMany (g => g.components).OfType<MonoBehaviour> ().ToList ()) {
				bool on = b.gameObject.activeInHierarchy;
				if (on == b.live) continue;
				b.live = on;
				if (!on) Routines.RemoveAll (r => r.owner == b);
				Call (b, on ? "OnEnable" : "OnDisable");
			}
		}

		// Rigidbodies move by their velocity over flat ground at y = 0; a new overlap of a
		// rigidbody's box with another collider is handed to its OnTriggerEnter.
		static void Physics ()
		{
			var colliders = Objects.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<Collider> ()).Where (c => c != null && c.enabled).ToList ();
			foreach (var rb in Objects.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<Rigidbody> ()).Where (r => r != null).ToList ()) {
				var t = rb.transform;
				if (rb.useGravity) rb.velocity.y -= 9.81f * Time.deltaTime;
				t.position += rb.velocity * Time.deltaTime;
				// Bodies stop at y = 0 here whether or not a ground collider is there. In Unity
				// only colliders stop them.
				if (t.position.y < 0) {
					t.position.y = 0;
					rb.velocity.y = Math.Max (rb.velocity.y, 0);
				}
				var own = rb.GetComponent<Collider> ();
				if (own == null) continue;
				// Every new overlap reaches OnTriggerEnter here, with no isTrigger check. Unity
				// sends it only when one of the two colliders is a trigger.
				foreach (var c in colliders.Where (c => c.gameObject != rb.gameObject)) {
					if (!own.Overlaps (c)) rb.touching.Remove (c);
					else if (rb.touching.Add (c)) rb.gameObject.SendMessage ("OnTriggerEnter", c);
				}
			}
		}

		// Calls a script's method by name, as the engine does; a script's exception is logged.
		internal static object Call (object target, string method, params object[] args)
		{
			var m = target.GetType ().GetMethod (method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m == null) return null;
			var a = m.GetParameters ().Select ((p, i) => i < args.Length && !p.ParameterType.IsInstanceOfType (args[i]) ? Convert.ChangeType (args[i], p.ParameterType) : args.ElementAtOrDefault (i)).ToArray ();
			try {
				return m.Invoke (target, a);
			} catch (TargetInvocationException x) {
				Log ("Exception in " + target.GetType ().Name + "." + method + ": " + x.InnerException.GetType ().Name + ": " + x.InnerException.Message);
				return null;
			}
		}
	}

	internal class Routine
	{
		public MonoBehaviour owner;
		public IEnumerator body;
		public string invoke;
		public double until;
		public int frame;

		public void Next ()
		{
			frame = Engine.Frame;
			bool more;
			try {
				more = body.MoveNext ();
			} catch (Exception x) {
				Engine.Log ("Exception in " + owner.GetType ().Name + ": " + x.GetType ().Name + ": " + x.Message);
				more = false;
			}
			if (!more) Engine.Routines.Remove (this);
			else until = Time.now + (body.Current is WaitForSeconds w ? w.seconds : 0);
		}
	}

	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// Only a whole GameObject can be destroyed here, since a component fails the cast. Unity's
		/// Destroy also removes single components.
		/// </summary>
		public static void Destroy (Object o) => Engine.Doomed.Add ((GameObject)o);

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			var g = Clone ((GameObject)original, null);
			g.transform.position = position;
			g.transform.rotation = rotation;
			g.self = true;
			Engine.Log ("created " + g.name);
			Engine.Sync ();
			return g;
		}

		static GameObject Clone (GameObject o, Transform parent)
		{
			var g = new GameObject (o.name) { tag = o.tag, self = o.self };
			g.components.Clear ();
			foreach (var c in o.components) g.components.Add (c.CopyTo (g));
			g.transform.parent = parent;
			foreach (var child in Engine.Objects.Where (x => x.transform.parent == o.transform).ToList ()) Clone (child, g.transform);
			return g;
		}

		public static T FindObjectOfType<T> () where T : Object => Engine.Objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<T> ().FirstOrDefault ();
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Any string is accepted as a tag here. Unity throws when a tag is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		public readonly List<Component> components = new List<Component> ();
		internal bool self = true, dead;

		public GameObject (string name)
		{
			this.name = name;
			AddComponent<Transform> ();
			Engine.Objects.Add (this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => self && !dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			if (self == value) return;
			self = value;
			if (!Engine.Building) Engine.Log ((value ? "shown " : "hidden ") + transform.path);
			Engine.Sync ();
		}

		public T AddComponent<T> () where T : Component, new()
		{
			// No Awake or OnEnable runs here; the next Sync calls OnEnable. Unity runs both at
			// once when the component is added to an active object.
			var c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public void SendMessage (string method, object value = null)
		{
			// A method that no script has is skipped silently here. Unity's SendMessage by default
			// logs an error when nothing receives it.
			foreach (var b in components.OfType<MonoBehaviour> ().ToList ()) Engine.Call (b, method, value == null ? new object[0] : new[] { value });
		}

		public static GameObject Find (string name) => Engine.Objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag (string tag) => Engine.Objects.FirstOrDefault (g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		internal string path => transform.parent == null ? name : transform.parent.path + "/" + name;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		internal virtual Component CopyTo (GameObject g)
		{
			var c = (Component)MemberwiseClone ();
			c.gameObject = g;
			return c;
		}
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled {
			get => on;
			set {
				if (on == value) return;
				on = value;
				if (!Engine.Building) Engine.Log (path + " " + GetType ().Name + (value ? " on" : " off"));
				Toggled ();
			}
		}

		public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
		protected virtual void Toggled () { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started, live;

		internal override Component CopyTo (GameObject g)
		{
			var b = (MonoBehaviour)base.CopyTo (g);
			b.started = b.live = false;
			return b;
		}

		public void StartCoroutine (IEnumerator routine)
		{
			var r = new Routine { owner = this, body = routine };
			Engine.Routines.Add (r);
			r.Next ();
		}

		public void StopCoroutine (IEnumerator routine) => Engine.Routines.RemoveAll (r => r.body == routine);

		public void InvokeRepeating (string method, float time, float repeatRate)
		{
			Engine.Routines.Add (new Routine { owner = this, invoke = method, body = Repeat (method, time, repeatRate), until = Time.now, frame = Engine.Frame });
		}

		IEnumerator Repeat (string method, float time, float repeatRate)
		{
			yield return new WaitForSeconds (time);
			while (true) {
				Engine.Call (this, method);
				yield return new WaitForSeconds (repeatRate);
			}
		}

		public void CancelInvoke (string method) => Engine.Routines.RemoveAll (r => r.owner == this && r.invoke == method);
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;

		/// <summary>
		/// Only the parent's position counts here, not its rotation or scale. Moving a parent later
		/// also leaves its children where they are, unlike Unity.
		/// </summary>
		public Vector3 localPosition {
			get => parent == null ? position : position - parent.position;
			set => position = parent == null ? value : parent.position + value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Transform FindChild (string name) => Engine.Objects.FirstOrDefault (g => g.transform.parent == this && g.name == name)?.transform;
		public void LookAt (Vector3 worldPosition) => rotation = Quaternion.LookRotation (worldPosition - position);
		public Vector3 TransformDirection (Vector3 direction) => rotation * direction;
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static float Distance (Vector2 a, Vector2 b) => (float)Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3 ();
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
		public void Set (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public override string ToString () => $"({x:0.0}, {y:0.0}, {z:0.0})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		// Turn about y toward the direction, then pitch about x; a zero vector is no turn.
		public static Quaternion LookRotation (Vector3 forward)
		{
			if (forward.magnitude < 1e-6f) return identity;
			double yaw = Math.Atan2 (forward.x, forward.z) / 2, pitch = -Math.Asin (forward.y / forward.magnitude) / 2;
			double sy = Math.Sin (yaw), cy = Math.Cos (yaw), sx = Math.Sin (pitch), cx = Math.Cos (pitch);
			return new Quaternion ((float)(cy * sx), (float)(sy * cx), (float)(-sy * sx), (float)(cy * cx));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp (t, 0, 1);
			double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, s = 1;
			if (dot < 0) {
				dot = -dot;
				s = -1;
			}
			double wa = 1 - t, wb = t;
			if (dot < 0.9995) {
				double angle = Math.Acos (dot), sin = Math.Sin (angle);
				wa = Math.Sin ((1 - t) * angle) / sin;
				wb = Math.Sin (t * angle) / sin;
			}
			wb *= s;
			var q = new Quaternion ((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
			float n = (float)Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			var u = new Vector3 (q.x, q.y, q.z);
			var t = Cross (u, v) * 2;
			return v + t * q.w + Cross (u, t);
		}

		static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		bool gravity = true;
		internal readonly HashSet<Collider> touching = new HashSet<Collider> ();

		public bool useGravity {
			get => gravity;
			set {
				if (gravity != value && !Engine.Building) Engine.Log (path + " gravity " + (value ? "on" : "off"));
				gravity = value;
			}
		}

		internal override Component CopyTo (GameObject g)
		{
			return new Rigidbody { gameObject = g, velocity = velocity, gravity = gravity };
		}
	}

	// A box of the given size round its object.
	public class Collider : Behaviour
	{
		public Vector3 size = new Vector3 (1, 1, 1);

		/// <summary>
		/// The box stays aligned with the world axes and ignores rotation. In Unity, Collider is
		/// abstract, so AddComponent needs a subclass such as BoxCollider.
		/// </summary>
		internal bool Overlaps (Collider o)
		{
			Vector3 a = transform.position, b = o.transform.position;
			return Math.Abs (a.x - b.x) * 2 < size.x + o.size.x && Math.Abs (a.y - b.y) * 2 < size.y + o.size.y && Math.Abs (a.z - b.z) * 2 < size.z + o.size.z;
		}
	}

	public class CharacterController : Collider
	{
		public bool isGrounded;

		/// <summary>
		/// Move here only keeps the object at or above y = 0. Unity's CharacterController also
		/// stops at other colliders.
		/// </summary>
		public void Move (Vector3 motion)
		{
			var p = transform.position + motion;
			isGrounded = p.y <= 0;
			p.y = Math.Max (p.y, 0);
			transform.position = p;
		}
	}

	public class Animation : Behaviour
	{
		string clip;
		int frame = -9;

		// A clip asked for again on the next frame goes on playing; it is not started anew.
		public void Play (string animation)
		{
			if (animation != clip || frame < Engine.Frame - 1) Engine.Log (path + " plays " + animation);
			clip = animation;
			frame = Engine.Frame;
		}

		public void Stop ()
		{
			if (clip != null) Engine.Log (path + " stops its animation");
			clip = null;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value)
		{
			if (!bools.TryGetValue (name, out var old) || old != value) Engine.Log (path + " Animator " + name + " = " + value);
			bools[name] = value;
		}
	}

	public class AudioSource : Behaviour
	{
		bool playing;

		public void Play ()
		{
			Engine.Log ("sound " + path);
			playing = true;
		}

		public void Stop ()
		{
			if (playing) Engine.Log ("sound " + path + " stopped");
			playing = false;
		}

		protected override void Toggled ()
		{
			if (enabled) Play ();
			else Stop ();
		}
	}

	public static class Time
	{
		internal static double now;
		static float scale = 1;
		public static float deltaTime;

		public static float timeScale {
			get => scale;
			set {
				if (scale != value) Engine.Log ("time scale " + value);
				scale = value;
			}
		}
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static bool GetKeyDown (KeyCode key) => Engine.Down.Contains (key);
	}

	public class AsyncOperation
	{
		internal int scene;
		bool allow = true;

		/// <summary>
		/// The stored scene loads only when true is assigned, even though the property already
		/// reads true. In Unity an async load that allows activation goes ahead on its own.
		/// </summary>
		public bool allowSceneActivation {
			get => allow;
			set {
				allow = value;
				if (value) Engine.Pending = scene;
			}
		}
	}

	public static class Application
	{
		public static void LoadLevel (int index) => SceneManagement.SceneManager.LoadScene (index);

		public static AsyncOperation LoadLevelAsync (int index)
		{
			Engine.Log ("scene " + index + " loading in the background");
			return new AsyncOperation { scene = index };
		}

		public static void Quit ()
		{
			Engine.Log ("quit");
			Engine.Quit = true;
		}

		public static void OpenURL (string url) => Engine.Log ("open URL " + url);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values are kept in memory for this run only. Unity writes PlayerPrefs to disk.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object> ();

		public static int GetInt (string key, int defaultValue = 0) => prefs.TryGetValue (key, out var v) ? (int)v : defaultValue;
		public static void SetInt (string key, int value) => Set (key, value);
		public static void SetString (string key, string value) => Set (key, value);
		public static void DeleteAll () => prefs.Clear ();

		static void Set (string key, object value)
		{
			Engine.Log ("PlayerPrefs " + key + " = " + value);
			prefs[key] = value;
		}
	}

	public static class Debug
	{
		public static void Log (object message) => Engine.Log (message);
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color (1, 0, 0, 1);
		/// <summary>
		/// Prints whole numbers such as RGBA(1, 0, 0, 1). Unity's Color prints three decimals.
		/// </summary>
		public override string ToString () => $"RGBA({r}, {g}, {b}, {a})";
	}

	public static class WWW
	{
		public static string EscapeURL (string s) => WebUtility.UrlEncode (s);
	}

	public class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		string value;
		Color tint;

		public string text {
			get => value;
			set {
				if (this.value != value) Engine.Log (path + " text " + value);
				this.value = value;
			}
		}

		public Color color {
			get => tint;
			set {
				if (!tint.Equals (value)) Engine.Log (path + " colour " + value);
				tint = value;
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static void LoadScene (int sceneBuildIndex) => Engine.Pending = sceneBuildIndex;
		public static Scene GetActiveScene () => new Scene { buildIndex = Engine.Current };
	}
}
