// Stand-in for the Unity engine (UnityEngine.dll): plain physics. Rigidbodies are integrated each
// fixed step; colliders are axis-aligned boxes whose overlaps send trigger and collision messages;
// there is no collision response. Raycast finds the nearest box a ray meets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.rigidbody != null) return t.rigidbody;
				return null;
			}
		}

		internal virtual void Box(out Vector3 min, out Vector3 max) { min = max = transform.position; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Box(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2;
			Vector3 e = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			min = c - e;
			max = c + e;
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		/// <summary>
		/// This stub always gives the collider's transform. Unity gives the hit rigidbody's
		/// transform when the collider has one.
		/// </summary>
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		static List<Collider> Colliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.scene)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).enabled && !c.destroyed) all.Add((Collider)c);
			return all;
		}

		internal static void Step(float dt)
		{
			foreach (GameObject go in Engine.scene.ToArray())
			{
				Rigidbody body = go.activeInHierarchy ? go.rigidbody : null;
				if (body == null || body.isKinematic) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				go.transform.position += body.velocity * dt;
			}
			List<Collider> all = Colliders();
			HashSet<Collider> live = new HashSet<Collider>(all);
			// A zero-size box (a blank placeholder's) touches nothing, so it stays out of the pair test.
			List<Shape> shapes = new List<Shape>();
			foreach (Collider c in all)
			{
				Shape s = new Shape { collider = c, body = c.attachedRigidbody };
				c.Box(out s.min, out s.max);
				if (s.max.x - s.min.x > 0) shapes.Add(s);
			}
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count; j++)
				{
					Shape sa = shapes[i], sb = shapes[j];
					if ((sa.body == null && sb.body == null) || sa.body == sb.body || !Overlap(sa, sb)) continue;
					Collider a = sa.collider, b = sb.collider;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					bool trigger = a.isTrigger || b.isTrigger;
					if (trigger && touching.Contains(pair)) continue;
					// Every step in which a pair overlaps sends OnCollisionStay, and no
					// OnCollisionEnter is ever sent. A trigger pair hears OnTriggerEnter once and
					// never hears OnTriggerStay. Unity sends OnCollisionEnter on first contact and
					// then OnCollisionStay, and it sends OnTriggerStay for each step a trigger
					// pair stays inside.
					Tell(a, b, trigger ? "OnTriggerEnter" : "OnCollisionStay");
				}
			foreach (KeyValuePair<Collider, Collider> pair in touching)
			{
				Collider a = pair.Key, b = pair.Value;
				if (now.Contains(pair) || !live.Contains(a) || !live.Contains(b)) continue;
				Tell(a, b, a.isTrigger || b.isTrigger ? "OnTriggerExit" : "OnCollisionExit");
			}
			touching = now;
		}

		// Each side hears of the other, on the collider's object and on its rigidbody's object.
		static void Tell(Collider a, Collider b, string message)
		{
			Hear(a, b, message);
			Hear(b, a, message);
		}

		static void Hear(Collider self, Collider other, string message)
		{
			object arg = message.StartsWith("OnTrigger") ? (object)other : new Collision { collider = other };
			HashSet<GameObject> told = new HashSet<GameObject>();
			Rigidbody body = self.attachedRigidbody;
			foreach (GameObject go in new[] { self.gameObject, body == null ? null : body.gameObject })
				if (go != null && told.Add(go) && !self.destroyed && !other.destroyed) Receive(go, message, arg);
		}

		static void Receive(GameObject go, string message, object arg)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && ((MonoBehaviour)c).enabled)
					Engine.InvokeIfPresent((MonoBehaviour)c, message, arg);
		}

		struct Shape { public Collider collider; public Rigidbody body; public Vector3 min, max; }

		static bool Overlap(Shape a, Shape b)
		{
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Colliders())
			{
				Vector3 min, max;
				c.Box(out min, out max);
				if (max.x - min.x <= 0) continue;
				// near starts at 0, so a ray whose origin lies inside a box hits it at distance 0.
				// Unity's Raycast does not report a collider that the ray starts inside.
				float near = 0, far = best;
				if (!Slab(origin.x, d.x, min.x, max.x, ref near, ref far)) continue;
				if (!Slab(origin.y, d.y, min.y, max.y, ref near, ref far)) continue;
				if (!Slab(origin.z, d.z, min.z, max.z, ref near, ref far)) continue;
				best = near;
				hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
			}
			return hitInfo.collider != null;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}
}
