using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Pop.Host
{
	/// <summary>
	/// What a scene file would hold: objects placed in the world, parts wired as the inspector would,
	/// and blank placeholder assets (sprites, clips, materials) named as the code looks them up.
	/// World units: the camera shows x -5..5 and y -7.5..7.5; nearer objects have a lower z.
	/// </summary>
	public static class Build
	{
		private static Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		public static GameObject Object(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static GameObject Object(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
		{
			return Object(name, parent != null ? parent.transform : null, x, y, z);
		}

		public static T Add<T>(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f) where T : Component
		{
			return Object(name, parent, x, y, z).AddComponent<T>();
		}

		/// <summary>An object drawn with a blank sprite of its own name.</summary>
		public static GameObject Image(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, bool active = true)
		{
			GameObject go = Object(name, parent, x, y, z);
			go.AddComponent<SpriteRenderer>().sprite = Sprite(name);
			go.SetActive(active);
			return go;
		}

		/// <summary>A tappable object: a sprite and a box collider.</summary>
		public static GameObject Button(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, float width = 2f, float height = 0.8f)
		{
			GameObject go = Image(name, parent, x, y, z);
			go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
			return go;
		}

		public static T Button<T>(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, float width = 2f, float height = 0.8f) where T : Component
		{
			return Button(name, parent, x, y, z, width, height).AddComponent<T>();
		}

		public static TextMesh Text(string name, GameObject parent = null, float x = 0f, float y = 0f, string text = "", float z = 0f)
		{
			TextMesh mesh = Add<TextMesh>(name, parent, x, y, z);
			mesh.text = text;
			return mesh;
		}

		/// <summary>A prefab: an asset kept outside the scene, copied by Instantiate.</summary>
		public static GameObject Prefab(string name)
		{
			return EngineHost.CreatePrefab(name);
		}

		public static Sprite Sprite(string name)
		{
			return Asset(name, delegate
			{
				Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
				sprite.name = name;
				return sprite;
			});
		}

		public static List<Sprite> Sprites(params string[] names)
		{
			List<Sprite> sprites = new List<Sprite>();
			foreach (string name in names)
				sprites.Add(Sprite(name));
			return sprites;
		}

		public static AudioClip Clip(string name, float length = 1f)
		{
			return Asset(name, delegate { return new AudioClip(name, length); });
		}

		public static List<AudioClip> Clips(params string[] names)
		{
			List<AudioClip> clips = new List<AudioClip>();
			foreach (string name in names)
				clips.Add(Clip(name));
			return clips;
		}

		public static Material Material(string name)
		{
			return Asset(name, delegate { return new Material(name); });
		}

		public static RuntimeAnimatorController Controller(string name)
		{
			return Asset(name, delegate { return new RuntimeAnimatorController(name); });
		}

		/// <summary>A file of src/Data, which the build copies beside the program.</summary>
		public static TextAsset Data(string file)
		{
			return Asset(file, delegate
			{
				string path = Path.Combine(System.AppContext.BaseDirectory, "Data", file);
				return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(path));
			});
		}

		/// <summary>An audio source with a placeholder clip, as a sound effect on a scene object.</summary>
		public static AudioSource Sound(string name, GameObject parent = null)
		{
			AudioSource source = Add<AudioSource>(name, parent);
			source.clip = Clip(name);
			return source;
		}

		private static T Asset<T>(string name, System.Func<T> create) where T : Object
		{
			string key = typeof(T).Name + "/" + name;
			Object asset;
			if (!_assets.TryGetValue(key, out asset))
			{
				asset = create();
				_assets[key] = asset;
			}
			return (T)asset;
		}
	}
}
