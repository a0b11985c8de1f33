// Stand-in for the Unity engine's built-in components and assets. Physics, animation, audio and
// rendering are not rebuilt: each member keeps its state and does the small part the game needs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public enum WrapMode { Default, Once, Loop }

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Below = 4 }

	public class Collider : Component
	{
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class BoxCollider : Collider
	{
	}

	/// <summary>
	/// The ground is the plane y = 0: a move ends on or above it.
	/// </summary>
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center;
		public Vector3 velocity;
		public bool isGrounded;

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0f;
			p.y = Mathf.Max(p.y, 0f);
			velocity = Time.deltaTime > 0 ? (p - transform.position) * (1f / Time.deltaTime) : Vector3.zero;
			transform.position = p;
			return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public bool freezeRotation;

		public void AddForce(Vector3 force)
		{
			velocity = velocity + force * (0.02f / mass);
		}
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public GameObject gameObject;
	}

	public static class Physics
	{
		/// <summary>
		/// Pairs of colliders that ignore each other.
		/// </summary>
		public static List<Collider[]> ignored = new List<Collider[]>();

		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
		{
			ignored.RemoveAll(p => p[0] == a && p[1] == b);
			if (ignore)
			{
				ignored.Add(new[] { a, b });
			}
		}

		/// <summary>
		/// Only the ground plane y = 0 is there to hit, on every layer.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d.y >= 0f || origin.y < 0f || -origin.y / d.y > distance)
			{
				return false;
			}
			hit.distance = -origin.y / d.y;
			hit.point = origin + d * hit.distance;
			hit.normal = Vector3.up;
			return true;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
		}
	}

	public class Camera : Behaviour
	{
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public static Camera main
		{
			get { return GameObject.scene.Where(g => g.active && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); }
		}

		/// <summary>
		/// A 60 degree vertical field of view over the screen, from the camera's transform.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float h = Mathf.Tan(30f * Mathf.PI / 180f);
			float x = (position.x / Screen.width * 2f - 1f) * h * Screen.width / Screen.height;
			float y = (position.y / Screen.height * 2f - 1f) * h;
			return new Ray(transform.position, transform.TransformDirection(new Vector3(x, y, 1f)));
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>
	/// Plays nothing: a clip is playing until its length has passed, unless it loops.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float rolloffFactor = 1f;
		public bool loop;
		float end = -1f;

		public bool isPlaying
		{
			get { return end >= 0f && (loop || Time.time < end); }
		}

		public void Play()
		{
			end = Time.time + (clip ? clip.length : 0f);
		}

		public void Stop()
		{
			end = -1f;
		}
	}

	public class AnimationClip : Object
	{
		public float length;

		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public float speed = 1f;
		internal float start = -1f;

		internal bool playing
		{
			get { return start >= 0f && (wrapMode != WrapMode.Once || Time.time < start + clip.length / speed); }
		}
	}

	/// <summary>
	/// A state per clip name; CrossFade starts one, a WrapMode.Once state stops after its length.
	/// </summary>
	public class Animation : Behaviour
	{
		internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		internal AnimationClip sampled;

		public AnimationState this[string name]
		{
			get { return states.TryGetValue(name, out AnimationState s) ? s : null; }
		}

		public void AddClip(AnimationClip clip, string name)
		{
			states[name] = new AnimationState { clip = clip };
		}

		public bool isPlaying
		{
			get { return states.Values.Any(s => s.playing); }
		}

		public bool IsPlaying(string name)
		{
			return this[name] != null && this[name].playing;
		}

		public void CrossFade(string name, float fadeLength)
		{
			// No blending: fadeLength is ignored, every state is stopped and the named one starts
			// at once, while Unity fades the new clip in over fadeLength.
			Stop();
			states[name].start = Time.time;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
			{
				s.start = -1f;
			}
		}

		internal override Component Clone()
		{
			var a = (Animation) base.Clone();
			a.states = states.ToDictionary(p => p.Key, p => new AnimationState { clip = p.Value.clip, wrapMode = p.Value.wrapMode, speed = p.Value.speed });
			return a;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal int holders;

		public Color GetColor(string propertyName)
		{
			return propertyName == "_Color" ? color : colors.GetValueOrDefault(propertyName);
		}

		public void SetColor(string propertyName, Color value)
		{
			if (propertyName == "_Color")
			{
				color = value;
			}
			colors[propertyName] = value;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material held;

		/// <summary>
		/// This renderer's own material: reading it while another renderer holds the same one
		/// gives this renderer a copy first.
		/// </summary>
		public Material material
		{
			get
			{
				// Unity copies the material on the first read of material; here a copy is made
				// only while more than one renderer holds it. A renderer from Clone shares its
				// source's material, with holders at 2. Its first read gives it a copy, and both
				// counts drop back to 1.
				if (held && held.holders > 1)
				{
					material = new Material { name = held.name, color = held.color, mainTexture = held.mainTexture, colors = new Dictionary<string, Color>(held.colors) };
				}
				return held;
			}
			set
			{
				if (held)
				{
					held.holders--;
				}
				held = value;
				if (held)
				{
					held.holders++;
				}
			}
		}

		internal override Component Clone()
		{
			var r = (Renderer) base.Clone();
			r.held = null;
			r.material = held;
			return r;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material();
		public Vector2 pixelOffset;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public int emitted;

		public void Emit(int count)
		{
			// Emit only adds to a count and no particles exist, where Unity spawns count
			// particles.
			emitted += count;
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;
		public static Color ambientLight;
		public static float haloStrength;
		public static float flareStrength;
	}

	/// <summary>
	/// Gizmos are drawn nowhere: every call is kept in drawn, as a line of text.
	/// </summary>
	public static class Gizmos
	{
		public static Color color;
		public static List<string> drawn = new List<string>();

		public static void DrawLine(Vector3 from, Vector3 to)
		{
			drawn.Add("line " + from + " " + to);
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
			drawn.Add("sphere " + center + " " + radius);
		}

		public static void DrawIcon(Vector3 center, string name)
		{
			drawn.Add("icon " + center + " " + name);
		}
	}

	/// <summary>
	/// Reads file:// addresses and fetches others over http(s); error is set on failure. The
	/// texture takes its size from the PNG or GIF header.
	/// </summary>
	public class WWW
	{
		public string url;
		public string error;
		byte[] data = new byte[0];
		System.Threading.Tasks.Task load;
		static HttpClient http = new HttpClient();

		public WWW(string url)
		{
			this.url = url;
			load = System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					data = url.StartsWith("file://") ? File.ReadAllBytes(new Uri(url).LocalPath) : await http.GetByteArrayAsync(url);
				}
				catch (Exception e)
				{
					error = e.Message;
				}
			});
		}

		public bool isDone
		{
			get { return load.IsCompleted; }
		}

		public Texture2D texture
		{
			get
			{
				// Pixels are never decoded, only the size, whereas Unity decodes the image. PNG
				// width and height are the big-endian words at bytes 16 and 20, and GIF's are the
				// little-endian pairs at 6 and 8, so GIF bytes 6 and 7 of 64 and 1 give width 320.
				// Anything else gives 8 by 8.
				bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
				bool gif = data.Length >= 10 && data[0] == 'G' && data[1] == 'I' && data[2] == 'F';
				int width = png ? data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19] : gif ? data[6] | data[7] << 8 : 8;
				int height = png ? data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23] : gif ? data[8] | data[9] << 8 : 8;
				return new Texture2D(width, height) { name = url };
			}
		}
	}
}
