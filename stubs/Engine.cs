// Stand-in for the Unity engine (namespace UnityEngine), only what the game's scripts call: objects
// and components in one scene, the frame loop, box colliders and rays, straight navigation paths,
// root motion, and audio that only remembers what it played. No renderer, no sound, no solver.
// Engine is the stand-in's own call for the host that Unity would be: load a level, step frames.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool dead;
		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.dead;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static void Destroy(Object obj) { if (Alive(obj)) Engine.doomed.Add(obj); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only the object's own components are copied; child objects are not, unlike Unity,
			// which clones the whole hierarchy.
			var o = (GameObject)original;
			var clone = new GameObject(o.name + "(Clone)") { tag = o.tag, layer = o.layer };
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var c in o.components)
				if (!(c is Transform)) clone.Add((Component)c.MemberwiseClone());
			return clone;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		public GameObject(string name) {
			this.name = name;
			Engine.scene.Add(this);
			transform = AddComponent<Transform>();
		}
		/// <summary>
		/// This only sets the flag, unlike Unity, which also sends OnEnable or OnDisable to the
		/// object's scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		internal Component Add(Component c) {
			c.gameObject = this;
			components.Add(c);
			Engine.fresh.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T && !c.dead);
		/// <summary>
		/// An undefined tag finds nothing here (an empty array, or null below), unlike Unity, which
		/// throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.FindAll(g => g.activeSelf && g.tag == tag).ToArray();
		public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.Find(g => g.activeSelf && g.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject;
		public new string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
		internal void Send(string message, params object[] args) {
			var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { method?.Invoke(this, args); }
			catch (TargetInvocationException e) { Engine.Fail(e.InnerException); }
		}
	}

	public class Transform : Component {
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		// A child keeps its place and turn relative to its parent.
		public Transform parent {
			get => parentTransform;
			set { var (p, r) = (position, rotation); parentTransform = value; position = p; rotation = r; }
		}
		public Vector3 position {
			get => parentTransform ? parentTransform.position + parentTransform.rotation * localPosition : localPosition;
			set => localPosition = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position) : value;
		}
		public Quaternion rotation {
			get => parentTransform ? parentTransform.rotation * localRotation : localRotation;
			set => localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value;
		}
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
	}

	/// <summary>An axis-aligned box of the given size around its transform.</summary>
	public class Collider : Component {
		/// <summary>
		/// The box ignores the object's rotation and scale, unlike Unity's BoxCollider.
		/// </summary>
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;
		internal Vector3 min => transform.position - size / 2;
		internal bool Overlaps(Collider o) {
			Vector3 a = min, b = o.min;
			for (int i = 0; i < 3; i++)
				if (a[i] >= b[i] + o.size[i] || b[i] >= a[i] + size[i]) return false;
			return true;
		}
	}

	public class Rigidbody : Component {
		public bool freezeRotation;
		/// <summary>
		/// The body moves at once, with no gravity or collision, unlike Unity, where it moves in
		/// the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Transform transform;
	}

	public static class Physics {
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);
		/// <summary>The nearest non-trigger box of the mask's layers that the ray enters; one it starts inside is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			if (d.magnitude == 0) return false;
			foreach (var c in Engine.Live<Collider>()) {
				// Triggers are skipped, unlike Unity, whose queries hit triggers by default.
				if (c.isTrigger || (layerMask & 1 << c.gameObject.layer) == 0) continue;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++) {
					float lo = c.min[i] - origin[i], hi = lo + c.size[i];
					if (d[i] == 0) {
						if (lo > 0 || hi < 0) exit = float.NegativeInfinity;
						continue;
					}
					float t0 = System.Math.Min(lo / d[i], hi / d[i]), t1 = System.Math.Max(lo / d[i], hi / d[i]);
					if (t0 > enter) { enter = t0; axis = i; }
					exit = System.Math.Min(exit, t1);
				}
				if (enter < 0 || enter > exit || enter > maxDistance || enter >= hitInfo.distance) continue;
				hitInfo.distance = enter;
				hitInfo.point = origin + d * enter;
				hitInfo.normal = new Vector3(axis == 0 ? -System.Math.Sign(d.x) : 0, axis == 1 ? -System.Math.Sign(d.y) : 0, axis == 2 ? -System.Math.Sign(d.z) : 0);
				hitInfo.transform = c.transform;
			}
			return hitInfo.transform != null;
		}
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public class NavMeshPath {
		public Vector3[] corners = new Vector3[0];
		public NavMeshPathStatus status;
	}

	public static class NavMesh {
		/// <summary>A straight path between the ground points below source and target; invalid where either has none.</summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path) {
			// The passable mask is ignored and any non-trigger box below counts as ground, unlike
			// Unity, which plans around obstacles on a baked navigation mesh.
			bool found = Physics.Raycast(sourcePosition, Vector3.down, out var from, float.PositiveInfinity, -1)
				& Physics.Raycast(targetPosition, Vector3.down, out var to, float.PositiveInfinity, -1);
			path.corners = found ? new[] { from.point, to.point } : new Vector3[0];
			path.status = found ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
			return found;
		}
	}

	public struct AnimatorStateInfo {
		/// <summary>
		/// This is always false here, unlike Unity, where it is true when the current state carries
		/// that tag.
		/// </summary>
		public bool IsTag(string tag) => false;
	}

	/// <summary>No state machine: it remembers triggers and floats, and walks its object as the walk clip's root motion would.</summary>
	public class Animator : Behaviour {
		public readonly List<string> triggers = new List<string>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		float walked;
		public void SetTrigger(string name) => triggers.Add(name);
		public void SetFloat(string name, float value) => floats[name] = value;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
		internal void Move() {
			floats.TryGetValue("speed", out float speed);
			transform.position += transform.forward * (speed * Time.deltaTime);
			// The clip's footfall events: one Step a unit walked.
			for (walked += speed * Time.deltaTime; walked >= 1; walked--)
				Engine.Send(gameObject.components.ToArray(), "Step");
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public float volume = 1, pitch = 1;
		public AudioClip clip, lastClip;
		public float lastVolumeScale;
		public int plays;
		public void Play() => PlayOneShot(clip);
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) {
			lastClip = clip;
			lastVolumeScale = volumeScale;
			plays++;
		}
	}

	public class TextMesh : Component {
		public string text;
	}

	public class AddComponentMenu : System.Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Time {
		/// <summary>
		/// Every frame is 0.02 s long and runs FixedUpdate once, unlike Unity, where deltaTime
		/// varies and FixedUpdate may run zero or several times a frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time => Engine.frame * deltaTime;
	}

	/// <summary>Answers what the host set; released is the mouse button let go in this frame, -1 for none.</summary>
	public static class Input {
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<string> buttons = new HashSet<string>();
		public static int released = -1;
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
		public static bool GetMouseButtonUp(int button) => released == button;
	}

	public static class Screen {
		public static bool showCursor = true;
	}

	public static class Application {
		internal static int next = -1;
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(int index) { next = index; }
	}

	public static class Debug {
		public static void Log(object message) => System.Console.WriteLine(message);
		/// <summary>
		/// This draws nothing, unlike Unity, which shows the line in the editor's scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
	}

	/// <summary>The host's side: buildLevel builds a level's objects; Step runs frames as Unity's player loop would.</summary>
	public static class Engine {
		public static System.Action<int> buildLevel;
		public static int exceptions;
		internal static int frame;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Component> fresh = new List<Component>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float at, int frame)> routines = new List<(MonoBehaviour, IEnumerator, float, int)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>Destroys every object of the scene and builds the level.</summary>
		public static void Load(int level) {
			foreach (var g in scene.ToArray()) Kill(g);
			fresh.Clear(); routines.Clear(); touching.Clear(); doomed.Clear();
			Application.next = -1;
			Application.loadedLevel = level;
			buildLevel(level);
		}

		/// <summary>Keeps an object out of the scene, as an asset: Instantiate clones it in.</summary>
		public static GameObject Prefab(GameObject g) {
			scene.Remove(g);
			fresh.RemoveAll(c => c.gameObject == g);
			return g;
		}

		public static void Step(int frames = 1) {
			for (int n = 0; n < frames; n++) {
				frame++;
				var started = fresh.ToArray();
				fresh.Clear();
				// Awake waits for the next Step here, unlike Unity, which calls it as the
				// component is added.
				Send(started, "Awake");
				Send(started, "Start");
				Send(Live<MonoBehaviour>().FindAll(b => b.enabled), "FixedUpdate");
				foreach (var a in Live<Animator>()) a.Move();
				var colliders = Live<Collider>();
				var now = new HashSet<(Collider, Collider)>();
				for (int i = 0; i < colliders.Count; i++)
					for (int j = i + 1; j < colliders.Count; j++) {
						Collider a = colliders[i], b = colliders[j];
						// Trigger events need no Rigidbody here, unlike Unity, where one of the
						// pair must have one.
						if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
						now.Add((a, b));
						if (touching.Contains((a, b))) continue;
						Send(a.gameObject.components.ToArray(), "OnTriggerEnter", b);
						Send(b.gameObject.components.ToArray(), "OnTriggerEnter", a);
					}
				touching = now;
				Send(Live<MonoBehaviour>().FindAll(b => b.enabled), "Update");
				var due = routines.FindAll(r => !r.owner || r.frame < frame && Time.time >= r.at - 1e-4f);
				routines.RemoveAll(due.Contains);
				foreach (var r in due)
					if (r.owner) Resume(r.owner, r.routine);
				// No OnDestroy is sent, unlike Unity.
				foreach (var o in doomed) Kill(o);
				doomed.Clear();
				if (Application.next >= 0) Load(Application.next);
				Input.released = -1;
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
			try {
				if (!routine.MoveNext()) return;
			}
			catch (System.Exception e) { Fail(e); return; }
			var wait = routine.Current as WaitForSeconds;
			routines.Add((owner, routine, Time.time + (wait == null ? 0 : wait.seconds), frame));
		}

		internal static void Send(IEnumerable<Component> components, string message, params object[] args) {
			foreach (var c in components)
				if (c is MonoBehaviour b && !b.dead) b.Send(message, args);
		}

		/// <summary>As Unity does, an exception is printed and the frame goes on.</summary>
		internal static void Fail(System.Exception e) {
			exceptions++;
			System.Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n')[0]);
		}

		internal static List<T> Live<T>() where T : Component {
			var list = new List<T>();
			foreach (var g in scene)
				if (g.activeSelf)
					foreach (var c in g.components)
						if (c is T t && !c.dead) list.Add(t);
			return list;
		}

		static void Kill(Object o) {
			o.dead = true;
			if (o is GameObject g) {
				foreach (var c in g.components) c.dead = true;
				scene.Remove(g);
			}
			else if (o is Component c) c.gameObject.components.Remove(c);
		}
	}
}
