// Stand-in for the Unity engine and the sample assets' camera and car control: only the members the scripts call. It draws nothing and simulates
// no physics; the host (example/Program.cs) builds the scenes, steps the frames and reports input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public static Object[] FindObjectsOfType (Type t) {
			var f = GameObject.all.Where (g => g.activeSelf).SelectMany (g => g.comps).Where (t.IsInstanceOfType).ToArray ();
			var a = Array.CreateInstance (t, f.Length);
			Array.Copy (f, a, f.Length);
			return (Object[]) a;
		}
	}
	public class Component : Object { public GameObject gameObject; }
	public class Behaviour : Component { public bool enabled = true; }
	public class Collider : Component { }
	public class Rigidbody : Component { public bool isKinematic; public float drag; }
	public class Animator : Behaviour { public string state; public void Play (string s) { state = s; } }
	public class Transform : Component {
		/// <summary>
		/// Position is a plain field here, so moving a parent leaves its children where they were.
		/// In Unity, a child's world position follows its parent.
		/// </summary>
		public Vector3 position;
		public Transform parent;
		public Transform FindChild (string n) { return GameObject.all.Find (g => g.transform.parent == this && g.name == n)?.transform; }
	}
	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> comps = new List<Component> ();
		public string name;
		public bool activeSelf = true;
		public Transform transform;
		public GameObject (string n) { name = n; transform = AddComponent<Transform> (); all.Add (this); }
		public static GameObject Find (string n) { return all.Find (g => g.name == n && g.activeSelf); }
		public void SetActive (bool a) { activeSelf = a; }
		public T AddComponent<T> () where T : Component, new () { var c = new T { gameObject = this }; comps.Add (c); return c; }
		public T GetComponent<T> () { return comps.OfType<T> ().FirstOrDefault (); }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		// Calls the method, private too, on each script of the object; a value goes to a one-parameter method.
		public void SendMessage (string m, object v = null) {
			// An object with no matching method gets nothing and nothing is logged, unlike Unity,
			// whose SendMessage by default logs an error when no component receives the message.
			foreach (var b in comps.OfType<MonoBehaviour> ().ToArray ()) b.Call (m, v);
		}
	}
	public class MonoBehaviour : Behaviour {
		// Invokes (co == null) and coroutines waiting for their scaled time.
		internal class Timer { public MonoBehaviour b; public string m; public double due; public float repeat; public IEnumerator co; }
		internal static List<Timer> timers = new List<Timer> ();
		bool started;
		internal object Call (string m, object v = null) {
			var mi = GetType ().GetMethod (m, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			return mi?.Invoke (this, mi.GetParameters ().Length == 0 ? null : new [] { v });
		}
		// Start once before the first Update, for the enabled scripts of active objects.
		internal static void Run (string m) {
			foreach (var g in GameObject.all.ToArray ())
				foreach (var b in g.comps.OfType<MonoBehaviour> ().ToArray ())
					if (g.activeSelf && b.enabled && b.started == (m == "Update")) { b.started = true; b.Call (m); }
		}
		internal static void Tick () {
			foreach (var t in timers.ToArray ())
				while (timers.Contains (t) && t.due <= Time.time)
					if (t.co != null) Step (t);
					else if (t.repeat > 0) { t.due += t.repeat; t.b.Call (t.m); }
					else { timers.Remove (t); t.b.Call (t.m); }
		}
		static void Step (Timer t) {
			timers.Remove (t);
			if (!t.co.MoveNext ()) return;
			t.due = Time.time + ((WaitForSeconds) t.co.Current).seconds;
			timers.Add (t);
		}
		public static void print (object m) { Debug.Log (m); }
		public void Invoke (string m, float t) { InvokeRepeating (m, t, 0); }
		public void InvokeRepeating (string m, float t, float r) { timers.Add (new Timer { b = this, m = m, due = Time.time + t, repeat = r }); }
		public void StartCoroutine (string m, object v) { Step (new Timer { b = this, co = (IEnumerator) Call (m, v) }); }
		public void CancelInvoke (string m) { timers.RemoveAll (t => t.b == this && t.co == null && t.m == m); }
		public void StopAllCoroutines () { timers.RemoveAll (t => t.b == this && t.co != null); }
	}
	public class WaitForSeconds { public float seconds; public WaitForSeconds (float s) { seconds = s; } }
	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static float Distance (Vector3 a, Vector3 b) {
			return (float) Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		}
	}
	public enum KeyCode { Escape }
	public static class Input {
		public static KeyCode? down;
		public static bool GetKeyDown (KeyCode k) { return down == k; }
	}
	public static class Time { public static float timeScale = 1; public static double time; }
	public static class AudioListener { public static bool pause; }
	public static class Screen { public static int sleepTimeout; }
	public static class SleepTimeout { public const int NeverSleep = -1; }
	/// <summary>
	/// Writes to standard error rather than to Unity's console and log.
	/// </summary>
	public static class Debug { public static void Log (object m) { Console.Error.WriteLine (m); } }
	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in this dictionary for the life of the process and only ints are kept,
		/// unlike Unity's PlayerPrefs, which saves them to disk.
		/// </summary>
		internal static Dictionary<string, int> ints = new Dictionary<string, int> ();
		public static int GetInt (string k, int d = 0) { return ints.TryGetValue (k, out var v) ? v : d; }
		public static void SetInt (string k, int v) { ints[k] = v; }
	}
	public static class Application {
		public static Action<int> buildScene;
		public static int loadedLevel = -1;
		public static bool quit;
		public static string url;
		static int pending = -1;
		public static void LoadLevel (int n) { pending = n; }
		public static void Quit () { quit = true; }
		public static void OpenURL (string u) { url = u; }
		// One frame: scripts start and update, scaled time moves on, then a pending scene loads and starts.
		public static void Frame (float dt) {
			MonoBehaviour.Run ("Start");
			MonoBehaviour.Run ("Update");
			Time.time += dt * Time.timeScale;
			MonoBehaviour.Tick ();
			Input.down = null;
			if (pending < 0) return;
			GameObject.all.Clear ();
			MonoBehaviour.timers.Clear ();
			loadedLevel = pending;
			pending = -1;
			buildScene (loadedLevel);
			MonoBehaviour.Run ("Start");
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component { public string text; }
	public class Scrollbar : Component { public float value; }
}

namespace UnitySampleAssets.Cameras {
	// Stand-in for the sample assets' follow camera: it keeps its target.
	public class AutoCam : UnityEngine.MonoBehaviour {
		public UnityEngine.Transform target;
		public void SetTarget (UnityEngine.Transform t) { target = t; }
	}
}

namespace UnitySampleAssets.Vehicles.Car {
	// Stand-in for the sample assets' car input script: enabled means the player drives this vehicle.
	public class CarUserControl : UnityEngine.MonoBehaviour { }
}
