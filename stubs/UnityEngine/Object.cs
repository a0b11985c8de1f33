// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour, with messages found by name as the engine finds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		internal bool keepOnLoad;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Dead(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !Dead(o);
		}

		public override bool Equals(object o)
		{
			return o is Object other ? this == other : o == null && destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object o)
		{
			Destroy(o, 0f);
		}

		public static void Destroy(Object o, float t)
		{
			if (!Dead(o))
			{
				PlayerLoop.destroys.Add(new KeyValuePair<float, Object>(Time.time + t, o));
			}
		}

		public static void DestroyObject(Object o)
		{
			Destroy(o);
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? ((Component) o).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject))
			{
				return GameObject.scene.Where(g => g.active).ToArray();
			}
			return GameObject.scene.Where(g => g.active).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component) original).gameObject;
			return Instantiate(original, source.transform.position, source.transform.rotation);
		}

		/// <summary>
		/// Copies the whole hierarchy with its components (a script's public fields); references
		/// into the copied hierarchy point at the copies. The copies are awake when this returns.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component) original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Object o in map.Values)
			{
				if (o is Component c && !(c is Transform))
				{
					RemapFields(c, map);
				}
			}
			PlayerLoop.Awaken();
			return map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.layer = source.layer;
			go.tag = source.tag;
			go.active = source.active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component clone = c.Clone();
				clone.gameObject = go;
				go.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children.ToList())
			{
				CopyHierarchy(child.gameObject, go.transform, map);
			}
			return go;
		}

		static void RemapFields(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					if (value is Object o && map.TryGetValue(o, out Object mapped))
					{
						f.SetValue(c, mapped);
					}
					else if (value is Array array)
					{
						var copy = (Array) array.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
							{
								copy.SetValue(m, i);
							}
						}
						f.SetValue(c, copy);
					}
				}
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public int layer;
		public string tag = "Untagged";
		bool isActive = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			scene.Add(this);
		}

		public Transform transform
		{
			get { return (Transform) components[0]; }
		}

		/// <summary>
		/// Making the object active sends OnEnable to its awake, enabled scripts.
		/// </summary>
		public bool active
		{
			get { return isActive; }
			set
			{
				bool was = isActive;
				isActive = value;
				// Only the false-to-true change does anything here. Deactivating an object sends
				// no OnDisable, which Unity sends to its enabled scripts.
				if (value && !was)
				{
					components.OfType<MonoBehaviour>().ToList().ForEach(PlayerLoop.OnEnable);
				}
			}
		}

		public AudioSource audio
		{
			get { return (AudioSource) GetComponent(typeof(AudioSource)); }
		}

		public NetworkView networkView
		{
			get { return (NetworkView) GetComponent(typeof(NetworkView)); }
		}

		public Rigidbody rigidbody
		{
			get { return (Rigidbody) GetComponent(typeof(Rigidbody)); }
		}

		public Renderer renderer
		{
			get { return (Renderer) GetComponent(typeof(Renderer)); }
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!GetComponent(r.type))
				{
					AddComponent(r.type);
				}
			}
			// The new component is not woken here, while Unity runs Awake inside AddComponent. Its
			// Awake waits until PlayerLoop.Awaken runs.
			var c = (Component) Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(string className)
		{
			return AddComponent(PlayerLoop.FindType(className));
		}

		public T AddComponent<T>() where T : Component
		{
			return (T) AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public Component GetComponent(string className)
		{
			return components.FirstOrDefault(c => c.GetType().Name == className);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T) GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c)).ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentsInChildren(type).FirstOrDefault();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			var found = new List<Component>();
			if (active)
			{
				found.AddRange(GetComponents(type));
				foreach (Transform child in transform.children)
				{
					found.AddRange(child.gameObject.GetComponentsInChildren(type));
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// A leading "/" looks among root objects only; "a/b" is a path below a.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in scene.Where(g => g.active && g.name == parts[0] && (!name.StartsWith("/") || g.transform.parent == null)))
			{
				Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
				if (t)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			Send(methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Send(methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Send(methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(methodName, value, true, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (GameObject go in GetComponentsInChildren(typeof(Transform)).Select(t => t.gameObject))
			{
				received |= go.Receive(methodName, value, value != null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.Log("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			bool received = false;
			for (Transform t = transform; t; t = t.parent)
			{
				received |= t.gameObject.Receive(methodName, value, true);
			}
			if (!received)
			{
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!Receive(methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
			{
				// Logged as a plain message in this stub; Unity reports a missing receiver as an
				// error. BroadcastMessage and SendMessageUpwards do the same.
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal bool Receive(string methodName, object value, bool hasValue)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
			{
				received |= PlayerLoop.Call(b, methodName, hasValue ? new[] { value } : new object[0]);
			}
			return received;
		}

		public void SampleAnimation(AnimationClip clip, float time)
		{
			// Only the clip is recorded on the Animation component here. Unity poses the object's
			// hierarchy as the clip stands at that time.
			Animation anim = GetComponent<Animation>();
			if (anim)
			{
				anim.sampled = clip;
			}
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			foreach (Transform child in transform.children.ToList())
			{
				child.gameObject.DestroyNow();
			}
			transform.parent = null;
			foreach (Component c in components)
			{
				c.destroyed = true;
			}
			scene.Remove(this);
			base.DestroyNow();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public NetworkView networkView
		{
			get { return GetComponent<NetworkView>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public ParticleEmitter particleEmitter
		{
			get { return GetComponent<ParticleEmitter>(); }
		}

		public Light light
		{
			get { return GetComponent<Light>(); }
		}

		public GUIText guiText
		{
			get { return GetComponent<GUIText>(); }
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public Component GetComponent(string className)
		{
			return gameObject.GetComponent(className);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponentInChildren(Type type)
		{
			return gameObject.GetComponentInChildren(type);
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObject.SendMessage(methodName, value);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.BroadcastMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			gameObject.SendMessageUpwards(methodName, value);
		}

		internal virtual Component Clone()
		{
			var c = (Component) MemberwiseClone();
			c.destroyed = false;
			return c;
		}

		internal override void DestroyNow()
		{
			gameObject.components.Remove(this);
			base.DestroyNow();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>
		/// Turning an awake script on sends it OnEnable.
		/// </summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				bool was = isEnabled;
				isEnabled = value;
				// Turning a script off sends no OnDisable here, unlike Unity, which sends it when
				// an enabled script is disabled.
				if (value && !was && this is MonoBehaviour b)
				{
					PlayerLoop.OnEnable(b);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName));
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			PlayerLoop.coroutines.Add(co);
			co.Resume();
			return co;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		/// <summary>
		/// A new instance, whose constructor gives the private fields their first values, with the
		/// public fields taken from this one (Instantiate then copies the arrays).
		/// </summary>
		internal override Component Clone()
		{
			var b = (MonoBehaviour) Activator.CreateInstance(GetType());
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				f.SetValue(b, f.GetValue(this));
			}
			b.enabled = enabled;
			return b;
		}
	}

	/// <summary>
	/// A running coroutine: it goes on the next frame, or once the WWW it waits for is done.
	/// </summary>
	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		int frame = -1;

		internal void Resume()
		{
			if (done || !owner || frame == Time.frameCount || (routine.Current is WWW www && !www.isDone))
			{
				done |= !owner;
				return;
			}
			frame = Time.frameCount;
			try
			{
				done = !routine.MoveNext();
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogException(e);
			}
		}
	}
}

namespace UnityEngine
{
	/// <summary>
	/// AddComponent adds the required component first when the object has none.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
