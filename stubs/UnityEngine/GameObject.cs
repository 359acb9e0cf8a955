// Stand-in for the Unity 4 engine: GameObject, Component and Transform with a real hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfField = true;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] internal bool isPrefab;
		[NonSerialized] private Transform _transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			Attach(_transform);
			EngineHost.allObjects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed)
					return false;
				Transform parent = _transform.parent;
				return activeSelfField && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		/// <summary>A prefab and everything under it is an asset: kept outside the scene.</summary>
		internal bool isAsset { get { return _transform.root.gameObject.isPrefab; } }

		internal void Attach(Component c)
		{
			c.gameObjectField = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			if (activeInHierarchy && !isAsset)
				EngineHost.Wake(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
			{
				if (c is T)
					return c as T;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : class
		{
			if (!activeInHierarchy && !isAsset)
				return null;
			T found = GetComponent<T>();
			if (found != null)
				return found;
			foreach (Transform child in _transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return null;
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value)
				return;
			bool wasActive = activeInHierarchy;
			activeSelfField = value;
			if (isAsset || wasActive == activeInHierarchy)
				return;
			if (value)
				WakeUp();
			else
				EngineHost.SendDisable(this);
		}

		/// <summary>Awake and OnEnable for every part of this object and its active children.</summary>
		internal void WakeUp()
		{
			if (!activeInHierarchy || isAsset)
				return;
			foreach (Component c in components.ToArray())
				EngineHost.Wake(c);
			foreach (Transform child in _transform.children.ToArray())
				child.gameObject.WakeUp();
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.sceneObjects)
			{
				if (go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectField;

		public GameObject gameObject { get { return gameObjectField; } }
		public Transform transform { get { return gameObjectField.transform; } }

		public override string name
		{
			get { return gameObjectField.name; }
			set { gameObjectField.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObjectField.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			return gameObjectField.GetComponentInChildren<T>();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform parentField;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentField; }
			set
			{
				// Like Unity, the world position, rotation and scale are kept.
				Vector3 position = this.position;
				Quaternion rotation = this.rotation;
				Vector3 scale = lossyScale;
				bool wasActive = gameObject.activeInHierarchy;
				if (parentField != null)
					parentField.children.Remove(this);
				parentField = value;
				if (value != null)
					value.children.Add(this);
				Vector3 parentScale = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
				this.rotation = rotation;
				this.position = position;
				if (!gameObject.isAsset && wasActive != gameObject.activeInHierarchy)
				{
					if (wasActive)
						EngineHost.SendDisable(gameObject);
					else
						gameObject.WakeUp();
				}
			}
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform root { get { return parentField == null ? this : parentField.root; } }

		public Vector3 lossyScale
		{
			get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
		}

		public Quaternion rotation
		{
			get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
			set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}

		public Vector3 position
		{
			get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
			set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}

		internal Vector3 TransformPoint(Vector3 local)
		{
			return position + rotation * Vector3.Scale(lossyScale, local);
		}

		internal Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (world - position);
			Vector3 s = lossyScale;
			return new Vector3(Divide(v.x, s.x), Divide(v.y, s.y), Divide(v.z, s.z));
		}

		public void Translate(float x, float y, float z)
		{
			position += rotation * new Vector3(x, y, z);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}
	}
}
