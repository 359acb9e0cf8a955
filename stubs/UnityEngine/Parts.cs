// Stand-in for the Unity 4 engine: the plain parts with no drawing or sound. They keep their values
// (renderers, sprites, textures, text, animator parameters, audio time, particle playback) and the
// orthographic camera does the screen/world conversions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		private Material _material;
		private bool _ownMaterial;

		/// <summary>As in Unity, reading it gives this renderer its own copy of the material.</summary>
		public Material material
		{
			get
			{
				if (!_ownMaterial)
				{
					Material shared = _material;
					_material = new Material(shared != null ? shared.name + " (Instance)" : "Default-Material");
					if (shared != null)
						_material.color = shared.color;
					_ownMaterial = true;
				}
				return _material;
			}
			set
			{
				_material = value;
				_ownMaterial = true;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;

		/// <summary>In world space, as in Unity: the box around the scaled and rotated sprite.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.Scale(sprite != null ? sprite.bounds.size : Vector3.zero, transform.lossyScale);
				Vector3 x = transform.rotation * new Vector3(size.x, 0f, 0f);
				Vector3 y = transform.rotation * new Vector3(0f, size.y, 0f);
				Vector3 z = transform.rotation * new Vector3(0f, 0f, size.z);
				return new Bounds(transform.position, new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
					Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z)));
			}
		}
	}

	public sealed class TextMesh : Component
	{
		public string text = string.Empty;
	}

	/// <summary>An asset made by the host (or Resources.Load) as a blank placeholder.</summary>
	public sealed class Texture2D : Object
	{
		public int width;
		public int height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;

		/// <summary>Sprites are 100 pixels to the unit, as Unity imports them.</summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.pivot = pivot;
			return sprite;
		}
	}

	public sealed class Material : Object
	{
		public Color color = Color.white;

		public Material(string name)
		{
			this.name = name;
		}
	}

	public sealed class TextAsset : Object
	{
		public string text;

		public TextAsset(string name, string text)
		{
			this.name = name;
			this.text = text;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public sealed class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	/// <summary>An orthographic camera looking along +z.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>Floats, as the game divides them.</summary>
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.sceneObjects)
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled && go.activeInHierarchy)
						return camera;
				}
				return null;
			}
		}

		private float halfWidth { get { return orthographicSize * pixelWidth / pixelHeight; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x / pixelWidth * 2f - 1f) * halfWidth,
				p.y + (position.y / pixelHeight * 2f - 1f) * orthographicSize, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(((position.x - p.x) / halfWidth + 1f) * 0.5f * pixelWidth,
				((position.y - p.y) / orthographicSize + 1f) * 0.5f * pixelHeight, position.z - p.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController(string name)
		{
			this.name = name;
		}
	}

	/// <summary>Keeps its parameters and the state last played; there are no clips, so no animation events.</summary>
	public sealed class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private Dictionary<string, float> _floats = new Dictionary<string, float>();
		public string playing = string.Empty;

		public void SetBool(string name, bool value) { _bools[name] = value; }
		public bool GetBool(string name) { bool value; return _bools.TryGetValue(name, out value) && value; }
		public void SetFloat(string name, float value) { _floats[name] = value; }
		public float GetFloat(string name) { float value; return _floats.TryGetValue(name, out value) ? value : 0f; }
		public void Play(string stateName) { playing = stateName; }
		public void Play(int stateNameHash) { playing = stateNameHash.ToString(); }
	}

	public sealed class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>Keeps time and whether it is playing; makes no sound.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public float time;
		public bool isPlaying;
		private float _delay;
		/// <summary>Clips started with PlayOneShot, newest last.</summary>
		public List<AudioClip> oneShots = new List<AudioClip>();

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			_delay = delay;
			time = 0f;
			isPlaying = clip != null;
		}

		public void PlayOneShot(AudioClip clip)
		{
			oneShots.Add(clip);
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0f;
		}

		internal void Advance(float deltaTime)
		{
			if (!isPlaying || !enabled)
				return;
			if (_delay > 0f)
			{
				_delay -= deltaTime;
				return;
			}
			time += deltaTime;
			if (time >= clip.length)
			{
				if (loop && clip.length > 0f)
					time %= clip.length;
				else
					Stop();
			}
		}
	}

	/// <summary>Plays for its duration once started; nothing is drawn.</summary>
	public sealed class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float startSpeed = 1f;
		public float duration = 1f;
		private float _time;
		private bool _playing;

		public bool isPlaying { get { return _playing; } }

		public void Play()
		{
			_playing = true;
			_time = 0f;
		}

		public void Stop()
		{
			_playing = false;
		}

		public bool IsAlive()
		{
			return _playing;
		}

		internal void Advance(float deltaTime)
		{
			if (!_playing)
				return;
			_time += deltaTime;
			if (_time >= duration)
				_playing = false;
		}
	}
}
