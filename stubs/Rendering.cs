// Stand-in for the Unity engine's drawing, sound and animation, with no screen and no device:
// sprites are blank rectangles, sources record what would play, animators send their events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width;
		public int height;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Rect rect;
		public float pixelsPerUnit = 100f;

		public Bounds bounds { get { return new Bounds(new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			// The pivot is dropped here, unlike Unity, which keeps it on the sprite.
			return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		/// <summary>
		/// The layer name and ID are separate fields here, unlike Unity, where setting either one
		/// changes the other.
		/// </summary>
		public int sortingLayerID;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;

		public Bounds bounds
		{
			get
			{
				Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
				Vector3 scale = transform.lossyScale;
				return new Bounds(new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// Length, channels, frequency and stream are ignored, unlike Unity, whose clip keeps
			// its samples, channels and frequency.
			return new AudioClip { name = name };
		}
	}

	// Plays nothing: it records what would play.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying;
		bool paused;

		public List<AudioClip> oneShots { get; } = new List<AudioClip>();

		public void Play() { isPlaying = true; paused = false; }

		public void Pause()
		{
			if (isPlaying) { paused = true; }
			isPlaying = false;
		}

		public void UnPause()
		{
			if (paused) { isPlaying = true; }
			paused = false;
		}

		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
	}

	// An event of an animation state: Play(stateName) calls functionName after time seconds.
	[Serializable]
	public class AnimationEvent
	{
		public string stateName;
		public string functionName;
		public float time;
	}

	public class Animator : Behaviour
	{
		public AnimationEvent[] events = new AnimationEvent[0];

		public void Play(string stateName)
		{
			Engine.Unschedule(this);
			foreach (AnimationEvent e in events) {
				if (e.stateName == stateName) { Engine.Schedule(this, e.functionName, e.time, 0f); }
			}
		}
	}
}
