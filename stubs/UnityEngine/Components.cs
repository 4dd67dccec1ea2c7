// Stand-in for the engine's components the scripts use: rendering state, text, animation,
// audio, particles, camera and the colliders with their look-ups. Nothing is drawn or heard:
// each keeps the state it is given, and audio says on the console what it plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Sprite : Object
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	/// <summary>
	/// A named clip: its length, the scale it leaves its object at (if it changes it) and its
	/// events, each a method name sent to the object's components at a time in the clip.
	/// </summary>
	public class AnimationClip : Object
	{
		public float length;
		public Vector3? endScale;
		internal List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		/// <summary>
		/// Plays the default clip when its object first runs; off unless the scene sets it.
		/// </summary>
		public bool playAutomatically;
		bool autoPlayed;
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		AnimationClip playing;
		float playTime;

		public void AddClip(AnimationClip newClip, string newName)
		{
			newClip.name = newName;
			clips[newName] = newClip;
			if (clip == null) clip = newClip;
		}

		public bool isPlaying { get { return playing != null; } }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			if (!clips.TryGetValue(animation, out AnimationClip c)) return false;
			playing = c;
			playTime = 0f;
			return true;
		}

		public void Stop() { playing = null; }

		/// <summary>
		/// Moves the clip on, sends the events it passes and, at its end, sets its end scale.
		/// </summary>
		internal void Advance(float deltaTime)
		{
			if (playAutomatically && !autoPlayed)
			{
				autoPlayed = true;
				Play();
			}
			if (playing == null || !enabled) return;
			AnimationClip current = playing;
			float from = playTime;
			playTime += deltaTime;
			foreach (AnimationEvent evt in current.events.Where(e => e.time > from && e.time <= playTime || e.time == 0f && from == 0f).ToList())
			{
				if (playing != current) return;
				Engine.SendMessage(gameObject, evt.functionName);
			}
			if (playing == current && playTime >= current.length)
			{
				playing = null;
				if (current.endScale.HasValue) transform.localScale = current.endScale.Value;
			}
		}
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Debug.Log("Audio: " + name + " plays " + (clip != null ? clip.name : "nothing"));
		}

		public void Stop()
		{
			isPlaying = false;
			Debug.Log("Audio: " + name + " stops");
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			Debug.Log("Audio: " + name + " plays once " + (oneShot != null ? oneShot.name : "nothing"));
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		public int emitted { get; private set; }

		public void Play() { isPlaying = true; }
		public void Emit(int count) { emitted += count; }
	}

	/// <summary>
	/// An orthographic camera looking along +z: a screen pixel is 2 * orthographicSize /
	/// Screen.height world units, and the screen's centre is the camera's position.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				return Engine.Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		float unit { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, w.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Collider collider;
		public float distance;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// A sphere whose radius follows its object's largest scale.
	/// </summary>
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest active, enabled sphere the ray (along +z) passes through.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (SphereCollider c in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<SphereCollider>()))
			{
				if (!c.enabled || c.destroyed) continue;
				Vector3 centre = c.transform.position;
				float r = c.worldRadius, dx = centre.x - ray.origin.x, dy = centre.y - ray.origin.y;
				if (dx * dx + dy * dy >= r * r) continue;
				float distance = centre.z - ray.origin.z - (float)Math.Sqrt(r * r - dx * dx - dy * dy);
				if (distance < 0 || found && distance >= hitInfo.distance) continue;
				found = true;
				hitInfo = new RaycastHit { transform = c.transform, collider = c, distance = distance };
			}
			return found;
		}
	}

	public class Collider2D : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// A box of size times its object's scale, centred on the object.
	/// </summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (BoxCollider2D c in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).Reverse())
			{
				if (!c.enabled || c.destroyed) continue;
				Vector3 centre = c.transform.position, scale = c.transform.lossyScale;
				float w = c.size.x * Math.Abs(scale.x), h = c.size.y * Math.Abs(scale.y);
				if (new Rect(centre.x - w / 2f, centre.y - h / 2f, w, h).Contains(point)) return c;
			}
			return null;
		}
	}
}
