// A stand-in for the Unity engine, which can't be had here: the types and members that src/ calls, and the
// engine's own part (the scene, frames, messages, physics contacts, levels, input, PlayerPrefs) that the host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	// The engine's own part: the levels that the host registers, the scene and the frame.
	public static class Engine {
		public static Action[] levels; // builds the level of each number, as its scene would
		public static int frame, level;
		public static bool quit; // set by Application.Quit: the host's frame loop ends
		public static List<GameObject> scene = new List<GameObject> ();
		internal static List<Object> destroyed = new List<Object> ();
		internal static int next = -1; // the level asked for with Application.LoadLevel
		static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)> ();

		public static void Load (int number) {
			scene.Clear ();
			contacts.Clear ();
			level = number;
			levels[number] ();
		}

		public static void Frame () {
			frame++;
			foreach (MonoBehaviour b in Behaviours (scene))
				if (b.enabled && !b.started) {
					b.started = true;
					Send (b, "Start");
				}
			Physics ();
			foreach (MonoBehaviour b in Behaviours (scene))
				if (b.enabled && b.started) Send (b, "Update");

			//the end of the frame
			foreach (Object o in destroyed) {
				if (o is GameObject g) scene.Remove (g);
				else ((Component)o).gameObject.components.Remove ((Component)o);
			}
			destroyed.Clear ();
			if (next >= 0) {
				int number = next;
				next = -1;
				Load (number);
			}
			Input.mouseButtonDown = false;
			Input.keyUp = KeyCode.None;
			Input.touches = Array.FindAll (Input.touches, t => t.phase != TouchPhase.Began);
		}

		// Bodies move by velocity over a 0.02 step; a box of a body that begins to overlap another box sends the
		// trigger message to both objects when either box is a trigger, the collision message otherwise.
		static void Physics () {
			foreach (GameObject g in scene) {
				Rigidbody2D body = g.rigidbody2D;
				if (body == null) continue;
				Vector3 p = g.transform.position;
				g.transform.position = new Vector3 (p.x + body.velocity.x * 0.02f, p.y + body.velocity.y * 0.02f, p.z);
			}
			List<BoxCollider2D> boxes = scene.SelectMany (g => g.components.OfType<BoxCollider2D> ()).ToList ();
			foreach (BoxCollider2D a in boxes.Where (box => box.rigidbody2D != null))
				foreach (BoxCollider2D b in boxes) {
					if (b.gameObject == a.gameObject) continue;
					if (!Overlap (a, b)) {
						contacts.Remove ((a, b));
					} else if (contacts.Add ((a, b))) {
						if (a.isTrigger || b.isTrigger) {
							Send (a.gameObject, "OnTriggerEnter2D", b);
							Send (b.gameObject, "OnTriggerEnter2D", a);
						} else {
							Send (a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
							Send (b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
						}
					}
				}
		}

		static bool Overlap (BoxCollider2D a, BoxCollider2D b) {
			Vector3 p = a.transform.position, q = b.transform.position;
			return Math.Abs (p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs (p.y - q.y) * 2 < a.size.y + b.size.y;
		}

		static List<MonoBehaviour> Behaviours (IEnumerable<GameObject> objects) {
			return objects.SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();
		}

		static void Send (GameObject g, string message, object argument) {
			foreach (MonoBehaviour b in Behaviours (new[] { g })) Send (b, message, argument);
		}

		// Messages are found by name, private methods too, as Unity does.
		static void Send (MonoBehaviour b, string message, params object[] arguments) {
			MethodInfo method = b.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) method.Invoke (b, BindingFlags.DoNotWrapExceptions, null, arguments, null);
		}
	}

	public class Object {
		public string name;

		// A copy of the object with copies of its components, put into the scene at that position.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject o = (GameObject)original, copy = new GameObject (o.name + "(Clone)") { tag = o.tag };
			copy.transform.position = position;
			foreach (Component c in o.components) {
				Component k = (Component)c.MemberwiseClone ();
				k.gameObject = copy;
				copy.components.Add (k);
			}
			return copy;
		}

		public static void Destroy (Object obj) { Engine.destroyed.Add (obj); } // it leaves at the end of the frame

		public static T[] FindObjectsOfType<T> () where T : Object {
			return Engine.scene.SelectMany (g => g.components.Prepend<Object> (g)).OfType<T> ().ToArray ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform = new Transform ();
		internal List<Component> components = new List<Component> ();

		// A prefab is kept out of the scene, for Instantiate to copy.
		public GameObject (string name, bool prefab = false) {
			this.name = name;
			if (!prefab) Engine.scene.Add (this);
		}

		public static GameObject Find (string name) { return Engine.scene.Find (g => g.name == name); }

		public T AddComponent<T> () where T : Component, new () {
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () where T : Component { return components.OfType<T> ().FirstOrDefault (); }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public GUIText guiText { get { return GetComponent<GUIText> (); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D> (); } }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }
		public AudioSource audio { get { return gameObject.audio; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }
	}

	public class Transform { public Vector3 position; }
	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour { internal bool started; }
	public class MeshRenderer : Behaviour { }
	public class GUIText : Behaviour { public string text; public Color color = new Color (1, 1, 1); public int fontSize; }
	public class AudioClip : Object { }
	public class Collider2D : Behaviour { public bool isTrigger; }
	public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2 (1, 1); }
	public class Collision2D { public GameObject gameObject; }

	// There is no sound device: a sound writes its clip's name to standard output.
	public class AudioSource : Behaviour {
		public void PlayOneShot (AudioClip clip) { Console.WriteLine ("sound: " + clip.name); }
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public void AddTorque (float torque) { angularVelocity += torque; }
	}

	public class Camera : Behaviour {
		public Color backgroundColor;
		public static Camera main {
			get { return Engine.scene.Where (g => g.tag == "MainCamera").Select (g => g.GetComponent<Camera> ()).FirstOrDefault (c => c != null && c.enabled); }
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString () { return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Quaternion { public static Quaternion identity; }

	public struct Color {
		public float r, g, b, a;
		public static readonly Color red = new Color (1, 0, 0);
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString () { return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf {
		public static int RoundToInt (float f) { return (int)Math.Round (f); }
		public static float Abs (float f) { return Math.Abs (f); }
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) { return random.Next (min, max); } // max excluded
		public static float Range (float min, float max) { return min + (float)random.NextDouble () * (max - min); }
	}

	// Kept for the life of the process.
	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int> ();
		public static int GetInt (string key, int defaultValue = 0) { return ints.TryGetValue (key, out int value) ? value : defaultValue; }
		public static void SetInt (string key, int value) { ints[key] = value; }
	}

	public static class Application {
		public static void LoadLevel (int index) { Engine.next = index; } // the scene is replaced at the end of the frame
		public static void Quit () { Engine.quit = true; }
	}

	// The device's stand-in: the host sets these frame by frame; the end of a frame clears what lasts one frame.
	public static class Screen { public static int width, height; }

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static bool mouseButton, mouseButtonDown; // the left button held, and going down this frame
		public static Vector3 mousePosition;
		public static KeyCode keyUp; // the key going up this frame
		public static Gyroscope gyro = new Gyroscope ();
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch (int index) { return touches[index]; }
		public static bool GetMouseButton (int button) { return button == 0 && mouseButton; }
		public static bool GetMouseButtonDown (int button) { return button == 0 && mouseButtonDown; }
		public static bool GetKeyUp (KeyCode key) { return key == keyUp; }
	}

	public class Gyroscope { public bool enabled; public Vector3 gravity; }
	public struct Touch { public TouchPhase phase; public Vector2 position; }
	public enum TouchPhase { Began, Moved, Stationary }
	public enum KeyCode { None, Escape }
}
