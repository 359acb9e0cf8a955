// Stand-in for the Unity 4 engine: 2D colliders for touches, and a minimal 3D rigidbody world
// (velocity, forces, box colliders, OnCollisionEnter and a bounce) for the analytics example.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 center;

		public bool OverlapPoint(Vector2 point)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * ((Vector3)point - transform.position);
			Vector3 scale = transform.lossyScale;
			return Contains(new Vector2(local.x, local.y) - Vector2.Scale(center, scale), scale);
		}

		internal abstract bool Contains(Vector2 local, Vector3 scale);
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override bool Contains(Vector2 local, Vector3 scale)
		{
			float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
			return local.sqrMagnitude <= r * r;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override bool Contains(Vector2 local, Vector3 scale)
		{
			return Mathf.Abs(local.x) <= size.x * Mathf.Abs(scale.x) * 0.5f && Mathf.Abs(local.y) <= size.y * Mathf.Abs(scale.y) * 0.5f;
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		private Vector3 _force;

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: _force += force / mass * Time.deltaTime; break;
				case ForceMode.VelocityChange: _force += force; break;
			}
		}

		/// <summary>
		/// No gravity and no drag are applied here, unlike a Unity Rigidbody, which falls under
		/// gravity by default.
		/// </summary>
		internal void Integrate(float deltaTime)
		{
			velocity += _force;
			_force = Vector3.zero;
			transform.position += velocity * deltaTime;
		}
	}

	/// <summary>An axis-aligned box collider (the only 3D shape the example needs).</summary>
	public class Collider : Component
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Bounds worldBounds
		{
			get { return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), Vector3.Scale(size, transform.lossyScale)); }
		}
	}

	public sealed class BoxCollider : Collider
	{
	}

	public class Collision
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	internal static class Physics
	{
		private static HashSet<string> _contacts = new HashSet<string>();

		/// <summary>Moves the rigidbodies, then for each new touch of two colliders sends
		/// OnCollisionEnter to both and bounces the moving body off the other.</summary>
		internal static void Step()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in EngineHost.sceneObjects)
			{
				if (!go.activeInHierarchy)
					continue;
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body != null)
					body.Integrate(Time.deltaTime);
				Collider collider = go.GetComponent<Collider>();
				if (collider != null)
					colliders.Add(collider);
			}
			HashSet<string> contacts = new HashSet<string>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					Vector3 overlap;
					if (a.destroyed || b.destroyed || !Overlap(a.worldBounds, b.worldBounds, out overlap))
						continue;
					string key = a.GetHashCode() + ":" + b.GetHashCode();
					contacts.Add(key);
					if (_contacts.Contains(key))
						continue;
					Bounce(a, b, overlap);
					// Sent even when neither object has a Rigidbody, and no OnCollisionStay or
					// OnCollisionExit ever follows, whereas Unity needs a rigidbody on one side
					// and also sends those messages.
					EngineHost.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
					EngineHost.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
				}
			}
			_contacts = contacts;
		}

		private static bool Overlap(Bounds a, Bounds b, out Vector3 overlap)
		{
			Vector3 d = a.center - b.center;
			Vector3 e = a.extents + b.extents;
			overlap = new Vector3(e.x - Mathf.Abs(d.x), e.y - Mathf.Abs(d.y), e.z - Mathf.Abs(d.z));
			return overlap.x > 0f && overlap.y > 0f && overlap.z > 0f;
		}

		/// <summary>Reverses the moving bodies' velocity along the axis of least overlap.</summary>
		private static void Bounce(Collider a, Collider b, Vector3 overlap)
		{
			bool alongX = overlap.x < overlap.y;
			foreach (Collider c in new Collider[] { a, b })
			{
				Rigidbody body = c.GetComponent<Rigidbody>();
				if (body == null)
					continue;
				Vector3 v = body.velocity;
				if (alongX)
					v.x = -v.x;
				else
					v.y = -v.y;
				body.velocity = v;
			}
		}
	}
}
