// A plain stand-in for the Unity engine, not the engine: only the members that src/, example/ and
// tests/ use, a player loop that the host steps (PlayerLoop, not Unity's), and plain physics.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public struct Vector3 {
	public float x, y, z;

	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

	public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
	public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
	public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
	/// <summary>
	/// This comparison is exact, unlike Unity, which counts vectors within a tiny distance as
	/// equal.
	/// </summary>
	public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
	public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
	public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
	public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0f, 1f); }
	public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
}

public struct Vector2 {
	public float x, y;

	public Vector2(float x, float y) { this.x = x; this.y = y; }

	public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
}

public struct Quaternion {
	public float x, y, z, w;

	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

	// Unity turns about z, then x, then y.
	public static Quaternion Euler(float x, float y, float z) {
		double r = System.Math.PI / 360;
		double cx = System.Math.Cos(x * r), sx = System.Math.Sin(x * r), cy = System.Math.Cos(y * r), sy = System.Math.Sin(y * r), cz = System.Math.Cos(z * r), sz = System.Math.Sin(z * r);
		return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz), (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
	}

	// Each angle in degrees, from 0 to 360.
	public Vector3 eulerAngles {
		get {
			double d = 180 / System.Math.PI;
			double ax = System.Math.Asin(System.Math.Max(-1, System.Math.Min(1, 2 * (w * x - y * z))));
			double ay = System.Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
			double az = System.Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
			return new Vector3((float)((ax * d + 360) % 360), (float)((ay * d + 360) % 360), (float)((az * d + 360) % 360));
		}
	}

	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp(t, 0f, 1f);
		double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		if (dot < 0) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
		double ka = 1 - t, kb = t;
		if (dot < 0.9999) {
			double angle = System.Math.Acos(dot), s = System.Math.Sin(angle);
			ka = System.Math.Sin((1 - t) * angle) / s;
			kb = System.Math.Sin(t * angle) / s;
		}
		return new Quaternion((float)(ka * a.x + kb * b.x), (float)(ka * a.y + kb * b.y), (float)(ka * a.z + kb * b.z), (float)(ka * a.w + kb * b.w));
	}

	/// <summary>
	/// This comparison is exact, unlike Unity, which treats nearly equal rotations as equal.
	/// </summary>
	public static bool operator ==(Quaternion a, Quaternion b) { return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w; }
	public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
	public override bool Equals(object o) { return o is Quaternion && this == (Quaternion)o; }
	public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode() ^ w.GetHashCode(); }
}

public struct Color {
	public float r, g, b, a;

	public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

	public static Color black { get { return new Color(0f, 0f, 0f); } }
	public static Color white { get { return new Color(1f, 1f, 1f); } }

	public static Color Lerp(Color c, Color d, float t) {
		t = Mathf.Clamp(t, 0f, 1f);
		return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
	}
}

public static class Mathf {
	public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
	public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static int Max(int a, int b) { return a > b ? a : b; }
	public static float Abs(float f) { return System.Math.Abs(f); }
	public static float Sin(float f) { return (float)System.Math.Sin(f); }
}

public static class Time {
	public static float time { get; internal set; }
	public static float deltaTime { get; internal set; }
}

public static class Screen {
	/// <summary>
	/// A fixed 1920 by 1080, unlike Unity, which reports the real window size.
	/// </summary>
	public static int width { get { return 1920; } }
	public static int height { get { return 1080; } }
}

public static class Debug {
	public static void Log(object message) { System.Console.WriteLine(message); }
}

public static class Random {
	static System.Random random = new System.Random();

	public static void InitState(int seed) { random = new System.Random(seed); }

	// As Unity's, 1 is included.
	public static float value { get { return random.Next(16777217) / 16777216f; } }

	public static int Range(int min, int max) { return random.Next(min, max); }

	public static Vector2 insideUnitCircle {
		get {
			Vector2 v;
			do { v = new Vector2(value * 2f - 1f, value * 2f - 1f); } while (v.x * v.x + v.y * v.y > 1f);
			return v;
		}
	}
}

public class Object {
	public virtual string name { get; set; }

	// Copies the tree of a GameObject, or of a component's GameObject, and returns the copy of the original.
	public static T Instantiate<T>(T original) where T : Object {
		GameObject source = original as GameObject ?? (original as Component).gameObject;
		Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
		GameObject root = copyTree(source, null, copies);
		foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component && !(p.Key is Transform))) {
			foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				field.SetValue(pair.Value, pointAtCopy(field.GetValue(pair.Key), copies));
			}
		}
		root.transform.position = source.transform.position;
		// The copy always comes out active here, unlike Unity, where a copy of an inactive object
		// stays inactive.
		root.SetActive(true);
		return (T)copies[original];
	}

	static GameObject copyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies) {
		// Every copy keeps its source's name, unlike Unity, which adds "(Clone)" to the root
		// copy's name.
		GameObject copy = new GameObject(source.name);
		copy.SetActive(source.activeSelf);
		copy.transform.parent = parent;
		copy.transform.localPosition = source.transform.localPosition;
		copy.transform.rotation = source.transform.rotation;
		copy.transform.localScale = source.transform.localScale;
		copies[source] = copy;
		copies[source.transform] = copy.transform;
		foreach (Component c in source.components) {
			copies[c] = copy.AddComponent(c.GetType());
		}
		foreach (Transform child in source.transform.children) {
			copyTree(child.gameObject, copy.transform, copies);
		}
		return copy;
	}

	static object pointAtCopy(object value, Dictionary<Object, Object> copies) {
		if (value is Object && copies.ContainsKey((Object)value)) {
			return copies[(Object)value];
		}
		if (value is System.Array) {
			System.Array array = (System.Array)((System.Array)value).Clone();
			for (int i = 0; i < array.Length; i++) {
				array.SetValue(pointAtCopy(array.GetValue(i), copies), i);
			}
			return array;
		}
		return value;
	}

	public static void Destroy(Object obj, float t = 0f) {
		// A destroyed object never compares equal to null here, since Object has no == overload,
		// unlike Unity, where it does.
		PlayerLoop.destroys.Add((obj, Time.time + t));
	}
}

public class GameObject : Object {
	internal List<Component> components = new List<Component>();

	public Transform transform { get; private set; }
	public bool activeSelf { get; private set; }

	public GameObject(string name) {
		this.name = name;
		activeSelf = true;
		transform = new Transform();
		transform.gameObject = this;
		PlayerLoop.scene.Add(this);
	}

	public void SetActive(bool value) { activeSelf = value; }

	internal bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

	public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

	public Component AddComponent(System.Type type) {
		Component c = (Component)System.Activator.CreateInstance(type);
		c.gameObject = this;
		components.Add(c);
		return c;
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

	public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
	/// <summary>
	/// Components on inactive objects are included, unlike Unity's default, which leaves them out.
	/// </summary>
	public T[] GetComponentsInChildren<T>() { return transform.tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray(); }
}

// Rotation and scale do not move the children.
public class Transform : Component {
	internal List<Transform> children = new List<Transform>();
	Transform parentTransform;

	public Vector3 localPosition;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;

	public Vector3 position {
		get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
		set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
	}

	// The world position stays.
	public Transform parent {
		get { return parentTransform; }
		set {
			Vector3 p = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
			position = p;
		}
	}

	internal IEnumerable<Transform> tree() {
		return new[] { this }.Concat(children.ToList().SelectMany(c => c.tree()));
	}
}

public class MonoBehaviour : Component {
	internal bool awakeCalled, startCalled;

	public void StartCoroutine(IEnumerator routine) { PlayerLoop.resume(this, routine); }
}

public class WaitForSeconds {
	internal float seconds;

	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class Camera : Component {
	public float fieldOfView = 60f;

	// Perspective from fieldOfView and the screen's aspect; the rotation is ignored.
	public Vector3 ViewportToWorldPoint(Vector3 p) {
		float h = p.z * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360);
		float w = h * Screen.width / Screen.height;
		return transform.position + new Vector3((p.x * 2f - 1f) * w, (p.y * 2f - 1f) * h, p.z);
	}
}

public class Rigidbody : Component {
	public bool useGravity = true;
	public bool isKinematic;
	public float angularDrag = 0.05f;
	public Vector3 velocity;

	// Rotation is not simulated, so these change nothing.
	public void AddTorque(float x, float y, float z) { }
	public void ResetCenterOfMass() { }
}

public class Collider : Component {
	public bool isTrigger;
}

// Boxed around its transform's position.
public class BoxCollider : Collider {
	public Vector3 size = Vector3.one;

	internal bool overlaps(BoxCollider other) {
		Vector3 d = transform.position - other.transform.position;
		return System.Math.Abs(d.x) * 2f < size.x + other.size.x && System.Math.Abs(d.y) * 2f < size.y + other.size.y && System.Math.Abs(d.z) * 2f < size.z + other.size.z;
	}
}

public class Collision {
}

public class Material {
	public Color color = Color.white;
}

public class Renderer : Component {
	public Material material { get; } = new Material();
}

public class AudioSource : Component {
	/// <summary>
	/// This writes the object's name to the console instead of playing a sound, unlike Unity.
	/// </summary>
	public void Play() { Debug.Log(name); }
}

// The host steps the frames. A component gets Awake and then Start before its first Update.
public static class PlayerLoop {
	internal static List<GameObject> scene = new List<GameObject>();
	internal static List<(MonoBehaviour owner, IEnumerator routine, float at)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
	internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
	static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
	static Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

	// An empty scene at time 0.
	public static void Reset() {
		scene.Clear();
		coroutines.Clear();
		destroys.Clear();
		touching.Clear();
		Time.time = 0f;
		Time.deltaTime = 0f;
	}

	public static void Step(float dt) {
		Time.deltaTime = dt;
		Time.time += dt;
		List<GameObject> active = scene.Where(o => o.activeInHierarchy).ToList();
		List<MonoBehaviour> behaviours = active.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		// Awake waits for the next step, unlike Unity, which calls it at once when an active
		// object is made or instantiated.
		foreach (MonoBehaviour b in behaviours.Where(b => !b.awakeCalled)) {
			b.awakeCalled = true;
			send(b, "Awake");
		}
		foreach (MonoBehaviour b in behaviours.Where(b => !b.startCalled)) {
			b.startCalled = true;
			send(b, "Start");
		}
		physics(active);
		foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.activeInHierarchy)) {
			send(b, "Update");
		}
		foreach (var c in coroutines.Where(c => c.at <= Time.time).ToList()) {
			coroutines.Remove(c);
			// A routine keeps resuming on an inactive object that is still in the scene, unlike
			// Unity, which stops coroutines when the object is deactivated.
			if (scene.Contains(c.owner.gameObject)) resume(c.owner, c.routine);
		}
		foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) {
			destroys.Remove(d);
			Component c = d.obj as Component;
			if (c != null) {
				c.gameObject.components.Remove(c);
				continue;
			}
			Transform t = ((GameObject)d.obj).transform;
			if (t.parent != null) t.parent.children.Remove(t);
			foreach (Transform u in t.tree()) scene.Remove(u.gameObject);
		}
	}

	internal static void resume(MonoBehaviour owner, IEnumerator routine) {
		if (routine.MoveNext()) {
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			coroutines.Add((owner, routine, Time.time + (wait == null ? 0f : wait.seconds)));
		}
	}

	// A falling body stops on a non-trigger collider of another object; a collider with a Rigidbody on
	// its object or a parent that starts to overlap a trigger tells the trigger's object.
	static void physics(List<GameObject> active) {
		List<BoxCollider> boxes = active.SelectMany(o => o.components.OfType<BoxCollider>()).ToList();
		foreach (Rigidbody body in active.SelectMany(o => o.components.OfType<Rigidbody>()).Where(r => r.useGravity && !r.isKinematic).ToList()) {
			body.velocity = body.velocity + new Vector3(0f, -9.81f * Time.deltaTime, 0f);
			body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			BoxCollider[] own = body.GetComponentsInChildren<BoxCollider>();
			if (boxes.Any(b => !b.isTrigger && !own.Contains(b) && own.Any(o => o.overlaps(b)))) {
				body.velocity = Vector3.zero;
				body.isKinematic = true;
				sendAll(body.gameObject, "OnCollisionEnter", new Collision());
			}
		}
		List<BoxCollider> withBody = boxes.Where(b => hasBody(b.transform)).ToList();
		foreach (BoxCollider trigger in boxes.Where(b => b.isTrigger)) {
			foreach (BoxCollider other in withBody.Where(b => b != trigger)) {
				if (!trigger.overlaps(other)) {
					touching.Remove((trigger, other));
				}
				else if (touching.Add((trigger, other))) {
					sendAll(trigger.gameObject, "OnTriggerEnter", other);
				}
			}
		}
	}

	static bool hasBody(Transform t) {
		return t != null && (t.GetComponent<Rigidbody>() != null || hasBody(t.parent));
	}

	static void sendAll(GameObject target, string message, object arg) {
		foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) {
			send(b, message, arg);
		}
	}

	static void send(MonoBehaviour b, string message, params object[] args) {
		(System.Type, string) key = (b.GetType(), message);
		MethodInfo method;
		if (!messages.TryGetValue(key, out method)) {
			messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}
		if (method != null) method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
	}
}

}
