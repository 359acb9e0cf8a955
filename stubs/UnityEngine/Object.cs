// Stand-in for the Unity 4 engine: the base object with Unity's null, Instantiate, Destroy and the
// object queries, plus the attributes the scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] private string _name = string.Empty;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		private static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return IsNull(this);
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			// Anything that is neither a Component nor a GameObject, such as a Material or
			// Texture2D, fails this cast with an InvalidCastException in this stub, while Unity's
			// Instantiate copies such assets too.
			GameObject root = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = Cloner.Clone(root);
			return map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform t = clone is Component ? ((Component)clone).transform : ((GameObject)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		/// <summary>Destroys the object at the end of the frame, as Unity does.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
				EngineHost.toDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in EngineHost.sceneObjects)
			{
				if (!go.activeInHierarchy)
					continue;
				if (go is T)
					found.Add(go as T);
				foreach (Component c in go.components)
				{
					if (c is T)
						found.Add(c as T);
				}
			}
			return found.ToArray();
		}
	}

	/// <summary>
	/// Instantiate's copy: the whole hierarchy, public fields of serializable types (and those marked
	/// SerializeField) copied, references that point inside the clone remapped; other fields keep
	/// their initializers.
	/// </summary>
	internal static class Cloner
	{
		public static Dictionary<Object, Object> Clone(GameObject root)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.instance);
			List<GameObject> originals = new List<GameObject>();
			GameObject copy = CopyObjects(root, null, map, originals);
			copy.name = root.name + "(Clone)";
			foreach (GameObject original in originals)
			{
				foreach (Component c in original.components)
				{
					if (c is Transform)
						continue;
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					((GameObject)map[original]).Attach(cc);
					map[c] = cc;
				}
			}
			foreach (GameObject original in originals)
			{
				foreach (Component c in original.components)
				{
					if (!(c is Transform))
						CopyFields(c, map[c], map);
				}
			}
			foreach (GameObject original in originals)
				((GameObject)map[original]).WakeUp();
			return map;
		}

		private static GameObject CopyObjects(GameObject original, Transform parent, Dictionary<Object, Object> map, List<GameObject> originals)
		{
			GameObject go = new GameObject(original.name);
			go.activeSelfField = original.activeSelfField;
			Transform t = go.transform;
			t.parentField = parent;
			if (parent != null)
				parent.children.Add(t);
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			map[original] = go;
			map[original.transform] = t;
			originals.Add(original);
			foreach (Transform child in original.transform.children)
				CopyObjects(child.gameObject, t, map, originals);
			return go;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			bool builtIn = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly)
						continue;
					if (engineType)
					{
						// The engine's own parts keep all their state; a script's Behaviour keeps enabled.
						if (!builtIn && f.Name != "enabledField")
							continue;
					}
					else if (!IsSerialized(f))
					{
						continue;
					}
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		private static bool IsSerialized(FieldInfo f)
		{
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
				return false;
			return IsSerializable(f.FieldType);
		}

		private static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			if (type.IsArray)
				return IsSerializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(type.GetGenericArguments()[0]);
			return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IDictionary).IsAssignableFrom(type);
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return value;
			Object obj = value as Object;
			if ((object)obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (value is Array)
			{
				Array array = (Array)value;
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			if (value is IDictionary)
			{
				IDictionary dictionary = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry entry in (IDictionary)value)
					dictionary[entry.Key] = CopyValue(entry.Value, map);
				return dictionary;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && value.GetType().Assembly != typeof(Object).Assembly)
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		private class ReferenceComparer : IEqualityComparer<Object>
		{
			public static ReferenceComparer instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		/// <summary>
		/// The bounds are ignored in this stub, whereas Unity's RangeAttribute keeps them in its
		/// min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	/// <summary>Obfuscator markers; they change nothing here.</summary>
	public class NotRenamedAttribute : Attribute { }

	public class NotConvertedAttribute : Attribute { }

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public enum SpriteAlignment
	{
		Center, TopLeft, TopCenter, TopRight, LeftCenter, RightCenter, BottomLeft, BottomCenter, BottomRight, Custom
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only four keys, numbered 0 to 3 here, so their integer values differ from Unity's
		/// KeyCode, where Escape is 27.
		/// </summary>
		Escape, LeftArrow, RightArrow, F12
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public enum ForceMode
	{
		/// <summary>
		/// Only two modes here, and VelocityChange is 1 in this stub, while Unity's ForceMode has
		/// Impulse and Acceleration too and gives VelocityChange the value 2.
		/// </summary>
		Force, VelocityChange
	}
}
