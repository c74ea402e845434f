// Stand-in for the Unity engine (UnityEngine), which can't run here: a plain host for the game's
// scripts, with no rendering. It holds only the members that src/ calls and the few that the scene
// builder needs. Engine is not Unity's: it is the host's one entry, which starts a scene and runs
// its frames (lifecycle, physics, coroutines) as Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o) => o != null && !o.m_Destroyed;

		public static void Destroy(Object o) => Engine.s_Doomed.Add(o);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only GameObjects are accepted; any other original fails the cast. Unity also clones
			// a component's object and returns the component.
			GameObject copy = Engine.Copy((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public override string ToString() => name + " (" + GetType().FullName + ")";
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> m_Components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			Engine.s_Objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get; private set; } = true;

		internal bool Active => activeSelf && (transform.parent == null || transform.parent.gameObject.Active);

		/// <summary>
		/// Only exact names are matched, unlike Unity's Find, which also reads a "/" path.
		/// </summary>
		public static GameObject Find(string name) => Engine.s_Objects.FirstOrDefault(o => o.name == name && o.Active);

		/// <summary>
		/// This only sets the flag, whereas Unity also sends OnEnable and OnDisable to the object's
		/// behaviours.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

		public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();

		public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

		public T AddComponent<T>() where T : Component, new() => Engine.Attach(this, new T());
	}

	public class Component : Object
	{
		internal bool m_Awoken, m_Started;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => Engine.Tree(transform, false).SelectMany(t => t.gameObject.m_Components.OfType<T>()).ToArray();

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}
	}

	/// <summary>
	/// World pose is composed from the parent's position and rotation.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get => m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * localPosition;
			set => localPosition = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
			set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		/// <summary>
		/// Setting the parent keeps the world pose.
		/// </summary>
		public Transform parent
		{
			get => m_Parent;
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				m_Parent?.m_Children.Remove(this);
				m_Parent = value;
				m_Parent?.m_Children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 right => rotation * new Vector3(1, 0, 0);

		/// <summary>
		/// Only direct children with that exact name are found, unlike Unity, which also follows a
		/// "/" path.
		/// </summary>
		public Transform Find(string name) => m_Children.FirstOrDefault(c => c.name == name);

		public Transform FindChild(string name) => Find(name);

		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

		public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine to its first yield at once; Engine resumes it when its wait is over.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

		public void StopAllCoroutines() => Engine.s_Routines.RemoveAll(r => r.owner == this);

		/// <summary>
		/// This writes to standard output, whereas Unity sends the message to its log through
		/// Debug.Log.
		/// </summary>
		public static void print(object message) => Console.WriteLine(message);
	}

	public class WaitForSeconds
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) => m_Seconds = seconds;
	}

	public static class Time
	{
		/// <summary>
		/// One value of 0.02 × timeScale serves both FixedUpdate and Update. Unity keeps
		/// fixedDeltaTime apart and lets the frame time vary.
		/// </summary>
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }

	/// <summary>
	/// Reads what the host holds this frame: axes by value, buttons and keys as 1 while held.
	/// </summary>
	public static class Input
	{
		internal static Dictionary<string, float> s_Held = new Dictionary<string, float>();
		internal static Dictionary<string, float> s_Last = new Dictionary<string, float>();

		public static bool anyKey => s_Held.Values.Any(v => v != 0);

		/// <summary>
		/// The held value is returned as it is, whereas Unity's GetAxis eases keyboard and joystick
		/// axes toward it over several frames.
		/// </summary>
		public static float GetAxis(string name) => s_Held.TryGetValue(name, out float value) ? value : 0;

		public static float GetAxisRaw(string name) => GetAxis(name);

		public static bool GetButtonDown(string name) => GetAxis(name) != 0 && !(s_Last.TryGetValue(name, out float last) && last != 0);

		public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0, 1, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		/// <summary>
		/// Turns about z, then x, then y, as Unity does.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) => Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z);

		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		static Quaternion Turn(float x, float y, float z, float degrees)
		{
			double half = degrees * Math.PI / 360;
			float sin = (float)Math.Sin(half);
			return new Quaternion(x * sin, y * sin, z * sin, (float)Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(turned.x, turned.y, turned.z);
		}
	}

	public static class Mathf
	{
		public const float Rad2Deg = (float)(180 / Math.PI);

		public static float Abs(float f) => Math.Abs(f);

		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

		public static float Repeat(float t, float length) => t - (float)Math.Floor(t / length) * length;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public class SerializeField : Attribute { }

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public float mass = 1;
		internal Vector2 m_Force;

		public void AddForce(Vector2 force)
		{
			m_Force.x += force.x;
			m_Force.y += force.y;
		}
	}

	/// <summary>
	/// An axis-aligned box (offset, size) at its transform.
	/// </summary>
	public class Collider2D : Component
	{
		public Vector2 offset;
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;
	}

	/// <summary>
	/// A 3D box centred at its transform, seen only by Physics.Raycast.
	/// </summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return Engine.Live<Collider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Engine.Distance(c, point) <= radius).ToArray();
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Transform transform;
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest 3D box that the ray enters within maxDistance; a box holding the origin is not hit.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float[] from = { origin.x, origin.y, origin.z }, way = { direction.x, direction.y, direction.z };
			foreach (Collider box in Engine.Live<Collider>())
			{
				Vector3 centre = box.transform.position;
				float[] middle = { centre.x, centre.y, centre.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
				float enter = float.NegativeInfinity, exit = maxDistance;
				for (int i = 0; i < 3; i++)
				{
					float low = middle[i] - half[i], high = middle[i] + half[i];
					if (way[i] == 0)
					{
						if (from[i] < low || from[i] > high)
							exit = -1;
						continue;
					}
					float t1 = (low - from[i]) / way[i], t2 = (high - from[i]) / way[i];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter >= 0 && enter <= exit)
				{
					hit.point = origin + direction * enter;
					hit.transform = box.transform;
					maxDistance = enter;
				}
			}
			return hit.transform != null;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// The empty body draws nothing, whereas Unity draws the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	/// <summary>
	/// Keeps its parameters; there are no clips, so the state's normalizedTime is 0.
	/// </summary>
	public class Animator : Behaviour
	{
		Dictionary<string, float> m_Parameters = new Dictionary<string, float>();
		public float speed = 1;

		public void SetBool(string name, bool value) => m_Parameters[name] = value ? 1 : 0;

		public bool GetBool(string name) => m_Parameters.TryGetValue(name, out float value) && value != 0;

		public void SetFloat(string name, float value) => m_Parameters[name] = value;

		/// <summary>
		/// dampTime and deltaTime are ignored and the value is set at once, whereas Unity eases the
		/// parameter toward it.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) => m_Parameters[name] = value;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
	}

	public class Camera : Behaviour
	{
		public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;
	}

	/// <summary>
	/// The host's entry: it starts a scene, then runs it frame by frame with the inputs held.
	/// </summary>
	public static class Engine
	{
		const float Step = 0.02f;
		const float Gravity = -9.81f;
		const float Contact = 0.01f;

		/// <summary>Scaled seconds since the scene loaded.</summary>
		public static double time;

		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<Component> s_Components = new List<Component>();
		internal static List<Object> s_Doomed = new List<Object>();
		internal static List<(MonoBehaviour owner, IEnumerator routine, double at)> s_Routines = new List<(MonoBehaviour, IEnumerator, double)>();
		static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

		public static void NewScene()
		{
			s_Objects.Clear();
			s_Components.Clear();
			s_Doomed.Clear();
			s_Routines.Clear();
			s_Touching.Clear();
			Input.s_Held = new Dictionary<string, float>();
			time = 0;
			Time.timeScale = 1;
			Time.deltaTime = 0;
		}

		/// <summary>
		/// Takes an object and its children out of the scene, to be copied by Instantiate.
		/// </summary>
		public static void Prefab(GameObject root)
		{
			foreach (Transform t in Tree(root.transform, true))
			{
				s_Objects.Remove(t.gameObject);
				s_Components.RemoveAll(c => c.gameObject == t.gameObject);
			}
		}

		/// <summary>
		/// Runs one frame of 0.02 s with these inputs held (name to value; a button or key held is 1).
		/// </summary>
		public static void Frame(Dictionary<string, float> held)
		{
			Input.s_Last = Input.s_Held;
			Input.s_Held = held;
			foreach (Component c in Live<Component>().Where(c => !c.m_Awoken))
			{
				c.m_Awoken = true;
				Send(c, "Awake");
			}
			foreach (MonoBehaviour b in Running(false))
			{
				b.m_Started = true;
				Send(b, "Start");
			}
			Time.deltaTime = Step * Time.timeScale;
			if (Time.timeScale > 0)
			{
				foreach (MonoBehaviour b in Running(true))
					Send(b, "FixedUpdate");
				PhysicsStep();
			}
			foreach (MonoBehaviour b in Running(true))
				Send(b, "Update");
			time += Time.deltaTime;
			foreach (var r in s_Routines.Where(r => r.at <= time + 1e-4).ToList())
			{
				s_Routines.Remove(r);
				if (r.owner)
					Resume(r.owner, r.routine);
			}
			foreach (Object o in s_Doomed)
				Remove(o);
			s_Doomed.Clear();
		}

		internal static List<T> Live<T>() where T : Component => s_Components.OfType<T>().Where(c => c.gameObject.Active).ToList();

		static IEnumerable<MonoBehaviour> Running(bool started) => Live<MonoBehaviour>().Where(b => b.enabled && b.m_Awoken && b.m_Started == started);

		static void Send(Component c, string message, params object[] args)
		{
			c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
		}

		static void SendAll(GameObject o, string message, object arg)
		{
			foreach (MonoBehaviour b in o.m_Components.OfType<MonoBehaviour>().ToList())
				Send(b, message, arg);
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				s_Routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.m_Seconds ?? 0)));
		}

		internal static T Attach<T>(GameObject o, T component) where T : Component
		{
			component.gameObject = o;
			o.m_Components.Add(component);
			s_Components.Add(component);
			return component;
		}

		/// <summary>
		/// The object and its descendants, leaving out inactive ones unless asked.
		/// </summary>
		internal static IEnumerable<Transform> Tree(Transform root, bool inactiveToo)
		{
			yield return root;
			foreach (Transform child in root.m_Children.ToList())
				if (inactiveToo || child.gameObject.activeSelf)
					foreach (Transform t in Tree(child, inactiveToo))
						yield return t;
		}

		/// <summary>
		/// Copies names, tags, layers, local poses and components with their field values into the scene.
		/// </summary>
		internal static GameObject Copy(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			copy.SetActive(original.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			foreach (Component c in original.m_Components.Where(c => !(c is Transform)))
			{
				Component clone = Attach(copy, (Component)Activator.CreateInstance(c.GetType()));
				for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						field.SetValue(clone, field.GetValue(c));
			}
			foreach (Transform child in original.transform.m_Children)
				Copy(child.gameObject, copy.transform);
			return copy;
		}

		static void Remove(Object o)
		{
			if (o is Component component)
			{
				component.m_Destroyed = true;
				component.gameObject.m_Components.Remove(component);
				s_Components.Remove(component);
				return;
			}
			GameObject root = (GameObject)o;
			foreach (Transform t in Tree(root.transform, true).ToList())
			{
				t.gameObject.m_Destroyed = true;
				s_Objects.Remove(t.gameObject);
				foreach (Component c in t.gameObject.m_Components)
				{
					c.m_Destroyed = true;
					s_Components.Remove(c);
				}
			}
			root.transform.parent = null;
		}

		/// <summary>
		/// Centre and half size of a collider's box.
		/// </summary>
		static float[] Box(Collider2D c)
		{
			Vector3 p = c.transform.position;
			return new[] { p.x + c.offset.x, p.y + c.offset.y, c.size.x / 2, c.size.y / 2 };
		}

		internal static float Distance(Collider2D c, Vector2 point)
		{
			float[] box = Box(c);
			double dx = Math.Max(Math.Abs(point.x - box[0]) - box[2], 0), dy = Math.Max(Math.Abs(point.y - box[1]) - box[3], 0);
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		static Rigidbody2D Body(Collider2D c) => c.GetComponentInParent<Rigidbody2D>();

		/// <summary>
		/// Moves the bodies, pushes dynamic boxes out of static ones along the axis of least overlap,
		/// then sends enter messages to pairs that came into contact in this step.
		/// </summary>
		static void PhysicsStep()
		{
			foreach (Rigidbody2D body in Live<Rigidbody2D>())
			{
				body.velocity.x += body.m_Force.x / body.mass * Step;
				body.velocity.y += (body.m_Force.y / body.mass + Gravity * body.gravityScale) * Step;
				body.m_Force = new Vector2();
				body.transform.position += new Vector3(body.velocity.x * Step, body.velocity.y * Step, 0);
			}
			List<Collider2D> colliders = Live<Collider2D>();
			// Only dynamic boxes are pushed out of static ones. Two bodies with Rigidbody2D pass
			// through each other and just get enter messages, while Unity would separate them.
			foreach (Collider2D moving in colliders.Where(c => !c.isTrigger && Body(c) != null))
				foreach (Collider2D still in colliders.Where(c => !c.isTrigger && Body(c) == null))
				{
					float[] a = Box(moving), b = Box(still);
					float overlapX = a[2] + b[2] - Math.Abs(a[0] - b[0]), overlapY = a[3] + b[3] - Math.Abs(a[1] - b[1]);
					if (overlapX <= 0 || overlapY <= 0)
						continue;
					Rigidbody2D body = Body(moving);
					if (overlapX < overlapY)
					{
						body.transform.position += new Vector3(a[0] < b[0] ? -overlapX : overlapX, 0, 0);
						body.velocity.x = 0;
					}
					else
					{
						body.transform.position += new Vector3(0, a[1] < b[1] ? -overlapY : overlapY, 0);
						body.velocity.y = 0;
					}
				}
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D p = colliders[i], q = colliders[j];
					float[] a = Box(p), b = Box(q);
					if (Body(p) == null && Body(q) == null || Math.Abs(a[0] - b[0]) - a[2] - b[2] >= Contact || Math.Abs(a[1] - b[1]) - a[3] - b[3] >= Contact)
						continue;
					touching.Add((p, q));
					if (s_Touching.Contains((p, q)))
						continue;
					if (p.isTrigger || q.isTrigger)
					{
						SendAll(p.gameObject, "OnTriggerEnter2D", q);
						SendAll(q.gameObject, "OnTriggerEnter2D", p);
					}
					else
					{
						SendAll(p.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = q.gameObject });
						SendAll(q.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = p.gameObject });
					}
				}
			s_Touching = touching;
		}
	}
}
