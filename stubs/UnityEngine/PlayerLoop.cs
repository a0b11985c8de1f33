// Stand-in for the Unity engine's frame loop and its static services (Time, Application, Screen,
// Debug, Input), plus the device side that the host and the tests drive and the engine keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs one frame as the engine does; the host calls Step, registers scene builders and stops
	/// once quit is set.
	/// </summary>
	public static class PlayerLoop
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static bool quit;
		internal static List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			Awaken();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			Run("FixedUpdate");
			Run("Update");
			foreach (Coroutine co in coroutines.ToList())
			{
				co.Resume();
			}
			coroutines.RemoveAll(co => co.done);
			foreach (MonoBehaviour b in Behaviours())
			{
				foreach (var due in b.invokes.Where(i => i.Key <= Time.time).ToList())
				{
					b.invokes.Remove(due);
					Call(b, due.Value);
				}
			}
			Run("LateUpdate");
			GUI.BeginPass();
			Run("OnGUI");
			GUI.EndPass();
			foreach (var due in destroys.Where(d => d.Key <= Time.time).ToList())
			{
				destroys.Remove(due);
				due.Value.DestroyNow();
			}
			Input.down.Clear();
		}

		/// <summary>
		/// Empties the world: no objects, no time, no connection, no input, and random numbers
		/// that repeat from here.
		/// </summary>
		public static void Reset()
		{
			Random.rng = new System.Random(0);
			foreach (GameObject go in GameObject.scene.ToList())
			{
				go.DestroyNow();
			}
			destroys.Clear();
			coroutines.Clear();
			Time.time = Time.deltaTime = 0f;
			Time.frameCount = 0;
			Application.loadedLevelName = "";
			quit = false;
			Input.Reset();
			GUI.Reset();
			Network.Reset();
			Debug.drawn.Clear();
			Physics.ignored.Clear();
			Gizmos.drawn.Clear();
		}

		/// <summary>
		/// Takes an object and its children out of the scene: a prefab for Instantiate to copy.
		/// </summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (Component t in go.GetComponentsInChildren(typeof(Transform)))
			{
				GameObject.scene.Remove(t.gameObject);
			}
			return go;
		}

		static void Run(string message)
		{
			foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && b.started))
			{
				Call(b, message);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			return GameObject.scene.Where(g => g.active).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		internal static void Awaken()
		{
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
			{
				b.awoken = true;
				Call(b, "Awake");
				Call(b, "Main");
				OnEnable(b);
			}
		}

		/// <summary>
		/// Sends OnEnable to a script that is awake, enabled and on an active object.
		/// </summary>
		internal static void OnEnable(MonoBehaviour b)
		{
			if (b.awoken && b.enabled && b.gameObject.active)
			{
				Call(b, "OnEnable");
			}
		}

		internal static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (!methods.TryGetValue(key, out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
				{
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				}
				methods[key] = found = list.ToArray();
			}
			return found;
		}

		/// <summary>
		/// Calls the named method of a script as a message: with the arguments when it takes them,
		/// without when it takes none. Returns whether the script has such a method.
		/// </summary>
		internal static bool Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo[] candidates = Methods(b.GetType(), name);
			MethodInfo m = candidates.FirstOrDefault(c => c.GetParameters().Length == args.Length) ?? candidates.FirstOrDefault(c => c.GetParameters().Length == 0);
			if (m == null)
			{
				return false;
			}
			Invoke(b, m, m.GetParameters().Length == 0 ? new object[0] : args);
			return true;
		}

		internal static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(b, args) is IEnumerator routine)
				{
					b.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }

		public static float realtimeSinceStartup
		{
			get { return time; }
		}

		public static float smoothDeltaTime
		{
			get { return deltaTime; }
		}
	}

	public static class Application
	{
		public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string loadedLevelName = "";
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static bool isPlaying = true;

		/// <summary>
		/// Destroys every object that is not kept, then runs the scene builder of that name.
		/// </summary>
		public static void LoadLevel(string name)
		{
			foreach (GameObject go in GameObject.scene.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
			{
				go.DestroyNow();
			}
			loadedLevelName = name;
			PlayerLoop.scenes[name]();
			PlayerLoop.Awaken();
		}

		public static void Quit()
		{
			foreach (GameObject go in GameObject.scene.ToList())
			{
				go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
			}
			PlayerLoop.quit = true;
		}

		/// <summary>
		/// No renderer here: writes a blank image of the screen's size.
		/// </summary>
		public static void CaptureScreenshot(string filename)
		{
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + Screen.width * 3];
				for (int y = 0; y < Screen.height; y++)
				{
					z.Write(row, 0, row.Length);
				}
			}
			var png = new BinaryWriter(File.Create(filename));
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", Big(Screen.width).Concat(Big(Screen.height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			png.Close();
		}

		static byte[] Big(int v)
		{
			return new[] { (byte) (v >> 24), (byte) (v >> 16), (byte) (v >> 8), (byte) v };
		}

		static void Chunk(BinaryWriter w, string type, byte[] data)
		{
			byte[] body = type.Select(c => (byte) c).Concat(data).ToArray();
			uint crc = 0xffffffff;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc >> 1) ^ (0xedb88320 & (0 - (crc & 1)));
				}
			}
			w.Write(Big(data.Length));
			w.Write(body);
			w.Write(Big((int) ~crc));
		}
	}

	public static class Screen
	{
		public static bool showCursor = true;
		public const int width = 800;
		public const int height = 600;

		/// <summary>
		/// The desktop's resolution; the game runs in a smaller window of width x height.
		/// </summary>
		public static Resolution currentResolution
		{
			get { return new Resolution { width = 1280, height = 1024 }; }
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Every line and ray drawn for debugging, as from and to points.
		/// </summary>
		public static List<Vector3[]> drawn = new List<Vector3[]>();

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogException(Exception e)
		{
			Console.WriteLine(e);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
			drawn.Add(new[] { start, end });
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
			DrawRay(start, dir, Color.white);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
			drawn.Add(new[] { start, start + dir });
		}
	}

	public enum KeyCode { Return, F1 }

	public static class Input
	{
		internal static HashSet<string> held = new HashSet<string>();
		internal static HashSet<string> down = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; internal set; }

		public static float GetAxis(string name)
		{
			return axes.TryGetValue(name, out float v) ? v : 0f;
		}

		public static bool GetButton(string name)
		{
			return held.Contains(name);
		}

		public static bool GetButtonDown(string name)
		{
			return down.Contains(name);
		}

		public static bool GetKey(KeyCode key)
		{
			return GetButton(key.ToString());
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return GetButtonDown(key.ToString());
		}

		public static void ResetInputAxes()
		{
			held.Clear();
			down.Clear();
			axes.Clear();
		}

		internal static void Reset()
		{
			ResetInputAxes();
			mousePosition = Vector3.zero;
		}
	}

	/// <summary>
	/// The device and screen side that the engine keeps for the player: the host and the tests
	/// press keys, move axes and the mouse, use the GUI controls and read the screen.
	/// </summary>
	public static class Device
	{
		public static void Press(string name)
		{
			Input.held.Add(name);
			Input.down.Add(name);
		}

		public static void Release(string name)
		{
			Input.held.Remove(name);
		}

		public static void SetAxis(string name, float value)
		{
			Input.axes[name] = value;
		}

		public static void SetMouse(Vector3 position)
		{
			Input.mousePosition = position;
		}

		/// <summary>
		/// Clicks the button or toggle that shows the text, or the control that follows a label
		/// with it, in the next GUI pass. "Join#2" is the second control that shows "Join".
		/// </summary>
		public static void Click(string text)
		{
			GUI.actions.Add(new GUI.Action { target = text });
		}

		/// <summary>
		/// Types the text into the text field, or sets the slider, that follows the label (or
		/// carries the control name) in the next GUI pass.
		/// </summary>
		public static void Type(string label, string text)
		{
			GUI.actions.Add(new GUI.Action { target = label, text = text });
		}

		/// <summary>
		/// What the last GUI pass drew, a line a control, then the text of every active GUIText.
		/// </summary>
		public static string screen
		{
			get
			{
				var texts = GameObject.scene.Where(g => g.active).SelectMany(g => g.components.OfType<GUIText>()).Where(t => t.enabled).Select(t => t.text);
				return string.Join("\n", GUI.lines.Concat(texts));
			}
		}
	}
}
