// Stand-in for the engine (UnityEngine): cameras, renderers and materials, colliders and ray
// casts, lights, sound, animation, particles, textures and movies. Nothing is drawn or heard:
// what would be drawn keeps its state, and sounds, animations and movies say what they do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return ((Camera[])FindObjectsOfType(typeof(Camera))).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		public static Camera mainCamera { get { return main; } }

		float aspect { get { return (float)Screen.width / Screen.height; } }
		float tanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		Vector2 Ndc(Vector3 screen) { return new Vector2(screen.x / Screen.width * 2f - 1f, screen.y / Screen.height * 2f - 1f); }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector2 n = Ndc(position);
			if (orthographic)
				return new Ray(transform.position + transform.rotation * new Vector3(n.x * orthographicSize * aspect, n.y * orthographicSize, nearClipPlane), transform.forward);
			Vector3 dir = transform.rotation * new Vector3(n.x * tanHalf * aspect, n.y * tanHalf, 1f);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float w = orthographic ? orthographicSize : local.z * tanHalf;
			return new Vector3((local.x / (w * aspect) + 1f) * 0.5f * Screen.width, (local.y / w + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 n = Ndc(position);
			float h = orthographic ? orthographicSize : position.z * tanHalf;
			return transform.position + transform.rotation * new Vector3(n.x * h * aspect, n.y * h, position.z);
		}

		internal bool Sees(Vector3 world)
		{
			Vector3 s = WorldToScreenPoint(world);
			return s.z > 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		[NonSerialized] byte[] rgba;

		public Texture2D(int width, int height)
		{
			SetData(width, height, new byte[width * height * 4]);
		}

		internal void SetData(int width, int height, byte[] data)
		{
			this.width = width;
			this.height = height;
			rgba = data;
		}

		/// <summary>The pixels as red, green, blue and alpha bytes, rows from the top.</summary>
		public byte[] GetRawTextureData() { return rgba; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;
		public int renderQueue = 2000;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			renderQueue = source.renderQueue;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		[NonSerialized] Material instance;

		/// <summary>The renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (instance == null) sharedMaterial = instance = new Material(sharedMaterial);
				return instance;
			}
			set { sharedMaterial = instance = value; }
		}

		/// <summary>
		/// Here the renderer has one material, so this array always has one entry. In Unity it
		/// holds a copy for each material slot.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } }

		/// <summary>Seen when enabled and its position is in view of an enabled camera.</summary>
		public bool isVisible
		{
			// Only the transform's position is tested, not the renderer's bounds, so an object
			// partly in view can count as unseen here. Unity tests the bounds.
			get { return enabled && gameObject.activeInHierarchy && ((Camera[])FindObjectsOfType(typeof(Camera))).Any(c => c.enabled && c.Sees(transform.position)); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// Any collider but a box is never hit in this stub, while Unity tests each collider's own
		/// shape.
		/// </summary>
		internal virtual bool Cast(Ray ray, out float distance, out Vector3 point)
		{
			distance = 0f;
			point = Vector3.zero;
			return false;
		}
	}

	/// <summary>A box in the object's own space, by default the unit box about its origin.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool Cast(Ray ray, out float distance, out Vector3 point)
		{
			distance = 0f;
			point = Vector3.zero;
			Vector3 scale = transform.lossyScale;
			if (scale.x == 0 || scale.y == 0 || scale.z == 0) return false;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin) - center;
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			if (!Slab(o.x, d.x, size.x, ref near, ref far) || !Slab(o.y, d.y, size.y, ref near, ref far) || !Slab(o.z, d.z, size.z, ref near, ref far)) return false;
			if (far < 0) return false;
			// A ray that starts inside the box hits it at distance 0 here. Unity's Raycast does
			// not detect a collider that contains the ray's origin.
			float t = Mathf.Max(near, 0f);
			point = transform.TransformPoint(o + d * t + center);
			distance = Vector3.Distance(ray.origin, point);
			return true;
		}

		static bool Slab(float o, float d, float size, ref float near, ref float far)
		{
			float half = Mathf.Abs(size) * 0.5f;
			if (Mathf.Abs(d) < 1e-9f) return o >= -half && o <= half;
			float a = (-half - o) / d, b = (half - o) / d;
			near = Mathf.Max(near, Mathf.Min(a, b));
			far = Mathf.Min(far, Mathf.Max(a, b));
			return near <= far;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	/// <summary>Ray casts against the enabled colliders of active objects; the nearest hit wins.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray) { RaycastHit hit; return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance) { RaycastHit hit; return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
			{
				float d;
				Vector3 p;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Cast(ray, out d, out p) || d > distance) continue;
				if (found && d >= hitInfo.distance) continue;
				found = true;
				hitInfo = new RaycastHit { collider = c, point = p, distance = d };
			}
			return found;
		}
	}

	public class Light : Behaviour { }

	public class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>A silent clip of the given length, as the player registers its sounds.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>
	/// Plays nothing aloud: says what it plays, and counts as playing for the clip's length. With
	/// playOnAwake it plays when its object becomes active.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		[NonSerialized] float playedAt = -1f;

		public bool isPlaying
		{
			// The clip's length is used as it stands, so pitch does not change how long it counts
			// as playing, as it does in Unity.
			get { return clip != null && playedAt >= 0 && (loop || Time.time < playedAt + clip.length); }
		}

		public void Play()
		{
			playedAt = Time.time;
			if (clip != null) Runtime.Say("Sound: " + name + " plays " + clip.name);
		}

		public void Stop() { playedAt = -1f; }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
	}

	/// <summary>Keeps its clips by name and says which one plays; no curve is evaluated.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public List<AnimationState> states = new List<AnimationState>();
		public string playing;

		public int GetClipCount() { return states.Count; }

		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { clip = clip, name = newName }); }

		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == (object)clip); }

		/// <summary>Walks the states by index as they stand, as the engine does: a state removed on the way shifts the rest.</summary>
		public IEnumerator GetEnumerator() { for (int i = 0; i < states.Count; i++) yield return states[i]; }

		/// <summary>
		/// Plays the first added state, or the component's own name when there is none. Unity plays
		/// the default clip instead.
		/// </summary>
		public bool Play() { return Play(states.Count > 0 ? states[0].name : name); }

		public bool Play(string animation)
		{
			// Any name is accepted and true returned, even one with no state. Unity returns false
			// when no such animation exists.
			playing = animation;
			Runtime.Say("Animation: " + name + " plays " + animation);
			return true;
		}

		public void Stop() { playing = null; }

		public bool isPlaying { get { return playing != null; } }
	}

	/// <summary>No particle is simulated, so there are none to clear; playing says so.</summary>
	public class ParticleSystem : Component
	{
		public void Play() { Runtime.Say("Particles: " + name + " play"); }

		public void Clear() { }
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full); }

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Runtime.Say("Movie: plays " + path + " full screen (" + controlMode + ")");
			return true;
		}
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture)
		{
			Runtime.Say("Draws " + (texture == null ? "nothing" : texture.name) + " at " + screenRect.x + "," + screenRect.y + " size " + screenRect.width + "x" + screenRect.height);
		}
	}
}
