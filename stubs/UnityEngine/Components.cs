// Stand-in for the Unity engine's built-in components and assets: renderers, materials, colliders and triggers, rigidbodies, animation, audio, particles, cameras, textures.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object { }

	/// <summary>
	/// A downloaded bundle. No real assets are in it: a bundle file may hold the JSON of a resource file (a class and its
	/// field values), or {"assets": {name: that JSON, ...}} for several assets; each asset it describes is built from
	/// that, and any other asset asked of it is a blank placeholder of the asked type.
	/// </summary>
	public class AssetBundle : Object
	{
		internal string content = "";
		public Object Load(string name) { return Load(name, typeof(GameObject)); }
		public Object Load(string name, System.Type type)
		{
			if (!content.TrimStart().StartsWith("{")) return Resources.Placeholder(name, type);
			using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(content))
			{
				if (!doc.RootElement.TryGetProperty("assets", out System.Text.Json.JsonElement assets))
					return Resources.FromJson(name, content, type);
				return assets.TryGetProperty(name, out System.Text.Json.JsonElement asset)
					? Resources.FromJson(name, asset.GetRawText(), type) : Resources.Placeholder(name, type);
			}
		}
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class TextAsset : Object
	{
		internal string content = "";
		internal byte[] data = new byte[0];
		public string text { get { return content; } }
		public byte[] bytes { get { return data; } }
	}

	/// <summary>A blank image: no pixels are kept, only the size.</summary>
	public class Texture : Object
	{
		internal int w = 2, h = 2;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}
	public class Texture2D : Texture { }
	public class Sprite : Object { }
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled { get; set; } = true;
		public Material material
		{
			get { return mat ?? (mat = new Material { name = gameObject.name }); }
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	/// <summary>
	/// A box around the transform, one unit on each side before scaling; on a placeholder, which stands in for a prefab
	/// whose sprite the box would fit, PlaceholderSize units (this game's sprites are sized in screen pixels).
	/// </summary>
	public class Collider : Component
	{
		internal const float PlaceholderSize = 200f;
		internal Vector3 center = Vector3.zero, size = Vector3.one;
		public bool enabled { get; set; } = true;
		/// <summary>The world-aligned box around the collider's box as its transform moves, scales and turns it.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, size);
				Quaternion r = transform.rotation;
				Vector3 x = r * new Vector3(s.x, 0f, 0f), y = r * new Vector3(0f, s.y, 0f), z = r * new Vector3(0f, 0f, s.z);
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
					Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z)));
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
	}
	public class BoxCollider : Collider { }
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
	}

	/// <summary>Moves rigidbodies by their velocity and raises OnTriggerEnter when two colliders start to overlap.</summary>
	static class Physics
	{
		internal static void Step(float dt, HashSet<(Collider, Collider)> touching)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Engine.SnapshotObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c is Rigidbody rb && Object.Alive(rb) && rb.velocity != Vector3.zero) rb.transform.position += rb.velocity * dt;
					if (c is Collider col && Object.Alive(col) && col.enabled) colliders.Add(col);
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.transform.root == b.transform.root || !a.bounds.Intersects(b.bounds)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					Trigger(a, b);
					Trigger(b, a);
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		/// <summary>To the collider's object and, for a collider on a rigidbody's child, to the rigidbody's object too, as Unity does.</summary>
		static void Trigger(Collider a, Collider b)
		{
			if (Object.Alive(a) && Object.Alive(b) && a.enabled && b.enabled) Messages.Send(a.gameObject, "OnTriggerEnter", b);
			for (Transform t = a.transform; t != null; t = t.parent)
				if (t.gameObject.components.Any(c => c is Rigidbody))
				{
					if (t != a.transform && Object.Alive(a) && Object.Alive(b) && a.enabled && b.enabled) Messages.Send(t.gameObject, "OnTriggerEnter", b);
					break;
				}
		}
	}

	/// <summary>
	/// Keeps the state and triggers it is given; no animation is drawn. A trigger enters the state of its name: the
	/// events a scene gave that state (Engine.AddAnimatorEvent) are sent to the object at their times over speed.
	/// </summary>
	public class Animator : Behaviour
	{
		internal readonly HashSet<string> triggers = new HashSet<string>();
		internal string state = "";
		/// <summary>Each state's events, as a clip by the state's name.</summary>
		internal Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		float playSpeed = 1f;
		public float speed
		{
			get { return playSpeed; }
			set
			{
				if (value > 0f && playSpeed > 0f) Engine.RescaleInvokes(this, playSpeed / value);
				playSpeed = value;
			}
		}
		public void SetTrigger(string name) { triggers.Add(name); Play(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void Play(string stateName)
		{
			state = stateName;
			AnimationClip.SendEvents(this, clips, stateName, playSpeed);
		}
	}

	/// <summary>No keys are authored here: every curve is the straight line from (0,0) to (1,1).</summary>
	[System.Serializable]
	public class AnimationCurve
	{
		public float Evaluate(float time) { return time; }
	}

	public class AnimationClip : Object
	{
		/// <summary>No clip data here: every clip lasts one second.</summary>
		public float length { get { return 1f; } }
		/// <summary>The clip's animation events, which a scene sets: at each time, the function sent to the animated object.</summary>
		internal readonly List<(float time, string function)> events = new List<(float, string)>();

		/// <summary>Plays the named clip's events on the animated object from now, at that speed; what was pending stops.</summary>
		internal static void SendEvents(Behaviour animated, Dictionary<string, AnimationClip> clips, string name, float speed)
		{
			Engine.CancelInvokes(animated);
			if (speed > 0f && clips.TryGetValue(name, out AnimationClip clip))
				foreach ((float time, string function) e in clip.events) Engine.AddInvoke(animated, e.function, e.time / speed, -1f);
		}
	}

	public class AnimationState
	{
		public float speed { get; set; } = 1f;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationClip defaultClip;
		internal string playing;
		/// <summary>The clips a scene gives this animation by name; a clip not named here plays without events.</summary>
		internal Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public AnimationClip clip { get { return defaultClip ?? (defaultClip = new AnimationClip { name = gameObject.name }); } }
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
				return s;
			}
		}
		public bool Play(string animation)
		{
			playing = animation;
			AnimationClip.SendEvents(this, clips, animation, this[animation].speed);
			return true;
		}
	}

	public class AudioClip : Object
	{
		/// <summary>A blank clip lasts one second.</summary>
		internal float length = 1f;
	}

	/// <summary>Plays nothing aloud; keeps the clip, volume and whether a clip is still running in game time.</summary>
	public class AudioSource : Behaviour
	{
		bool playing;
		float startedAt;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get { return playing ? Time.realtimeSinceStartup - startedAt : 0f; } }
		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); }
		}
		public void Play()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}
		public void Stop() { playing = false; }
	}

	public class ParticleSystem : Component
	{
		internal int emitted;
		public bool enableEmission { get; set; } = true;
		public void Emit(int count) { emitted += count; }
	}

	public struct Particle
	{
		public Vector3 position { get; set; }
		public Color color { get; set; }
	}

	/// <summary>The Unity-4 particle emitter: the particle array is copied out and back in.</summary>
	public class ParticleEmitter : Component
	{
		Particle[] current = new Particle[0];
		public Particle[] particles
		{
			get { return current.ToArray(); }
			set { current = value == null ? new Particle[0] : value.ToArray(); }
		}
	}

	/// <summary>An orthographic view over the screen's 640x1136, one world unit to a pixel.</summary>
	public class Camera : Behaviour
	{
		internal float orthographicSize = Screen.height / 2f;
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * Aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / (2f * orthographicSize * Aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}
	}
}

namespace UnityEngine.UI
{
	public class RawImage : Behaviour
	{
		public Texture texture { get; set; }
	}

	public class Image : Behaviour
	{
		public Sprite sprite { get; set; }
	}
}
