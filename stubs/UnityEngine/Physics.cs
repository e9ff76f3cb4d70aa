// Stand-in for the Unity engine (UnityEngine physics): Rigidbody (forces kept, not simulated),
// box/sphere/capsule colliders with world bounds from their transforms, Physics.Raycast and
// Linecast, and the overlap pass that sends OnTrigger… and OnCollision… messages each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeRotationX = 16,
		FreezeRotationZ = 64
	}

	/// <summary>A holder: forces and torques added are summed in addedForce / addedTorque.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		/// <summary>Stand-in only: the sum of every force added.</summary>
		public Vector3 addedForce;
		/// <summary>Stand-in only: the sum of every torque added.</summary>
		public Vector3 addedTorque;

		public void AddForce(Vector3 force) { addedForce += force; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
		public void AddTorque(Vector3 torque) { addedTorque += torque; }
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The Rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_Parent)
				{
					Rigidbody r = t.go.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}

		internal virtual PhysicsShape Shape() { return PhysicsShape.Point(transform.position); }

		internal float MaxScale(params int[] axes)
		{
			Vector3 s = transform.lossyScale;
			float m = 0;
			foreach (int a in axes)
				m = Math.Max(m, Math.Abs(s[a]));
			return m;
		}
	}

	/// <summary>An axis-aligned box around the rotated, scaled box.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override PhysicsShape Shape()
		{
			Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
			Quaternion q = transform.rotation;
			Vector3 r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
			Vector3 e = new Vector3(
				Math.Abs(r.x * s.x) + Math.Abs(u.x * s.y) + Math.Abs(f.x * s.z),
				Math.Abs(r.y * s.x) + Math.Abs(u.y * s.y) + Math.Abs(f.y * s.z),
				Math.Abs(r.z * s.x) + Math.Abs(u.z * s.y) + Math.Abs(f.z * s.z));
			return PhysicsShape.Box(new Bounds(transform.TransformPoint(center), e * 2f));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override PhysicsShape Shape()
		{
			Vector3 c = transform.TransformPoint(center);
			return PhysicsShape.Capsule(c, c, radius * MaxScale(0, 1, 2));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The axis: 0 X, 1 Y, 2 Z.</summary>
		public int direction = 1;

		internal override PhysicsShape Shape()
		{
			Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
			float r = radius * MaxScale((direction + 1) % 3, (direction + 2) % 3);
			float half = Math.Max(0f, height * Math.Abs(transform.lossyScale[direction]) * 0.5f - r);
			Vector3 c = transform.TransformPoint(center);
			Vector3 d = transform.rotation * axis * half;
			return PhysicsShape.Capsule(c - d, c + d, r);
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point;

		public Vector3 point { get { return m_Point; } }
	}

	/// <summary>What the other side of a collision looks like to one side.</summary>
	public class Collision
	{
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;

		public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
		/// <summary>The other Rigidbody's object if it has one, else the other collider's.</summary>
		public GameObject gameObject { get { Rigidbody r = rigidbody; return r != null ? r.gameObject : m_Collider.gameObject; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point;
		internal float m_Distance;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		/// <summary>The hit Rigidbody's transform if there is one, else the collider's.</summary>
		public Transform transform
		{
			get
			{
				Rigidbody r = rigidbody;
				return r != null ? r.transform : m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public static class Physics
	{
		/// <summary>All layers but Ignore Raycast.</summary>
		public const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Cast(start, end - start, (end - start).magnitude, layerMask, out hitInfo);
		}

		/// <summary>
		/// The nearest enabled collider on an active object whose layer is in the mask; triggers are
		/// hit too, and a collider the ray starts inside is not.
		/// </summary>
		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
				return false;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Engine.colliders)
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.gameObject.activeInHierarchy)
					continue;
				if (c.Shape().Ray(origin, dir, out float t) && t <= best)
				{
					best = t;
					found = true;
					hit.m_Collider = c;
					hit.m_Distance = t;
					hit.m_Point = origin + dir * t;
				}
			}
			return found;
		}

		// The overlap pass: pairs of colliders seen in the last fixed step, keyed by both ids.
		static Dictionary<long, bool> lastPairs = new Dictionary<long, bool>();
		static Dictionary<long, Collider[]> pairColliders = new Dictionary<long, Collider[]>();

		internal static void ResetPairs()
		{
			lastPairs.Clear();
			pairColliders.Clear();
		}

		/// <summary>
		/// One fixed step: new overlaps send Enter, lasting ones Stay, ended ones Exit. A pair counts
		/// when at least one side has a Rigidbody: with a trigger on either side it sends
		/// OnTrigger…; with none, OnCollision… when one Rigidbody is not kinematic.
		/// </summary>
		internal static void Step()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Engine.colliders)
				if (c.enabled && c.gameObject.activeInHierarchy)
					live.Add(c);
			int n = live.Count;
			PhysicsShape[] shapes = new PhysicsShape[n];
			Rigidbody[] bodies = new Rigidbody[n];
			int[] order = new int[n];
			for (int i = 0; i < n; i++)
			{
				shapes[i] = live[i].Shape();
				bodies[i] = live[i].attachedRigidbody;
				order[i] = i;
			}
			Array.Sort(order, (a, b) => shapes[a].box.min.x.CompareTo(shapes[b].box.min.x));

			Dictionary<long, bool> pairs = new Dictionary<long, bool>();
			for (int oi = 0; oi < n; oi++)
			{
				int i = order[oi];
				float maxX = shapes[i].box.max.x;
				for (int oj = oi + 1; oj < n && shapes[order[oj]].box.min.x <= maxX; oj++)
				{
					int j = order[oj];
					Rigidbody ri = bodies[i], rj = bodies[j];
					if ((ri == null && rj == null) || ReferenceEquals(ri, rj))
						continue;
					bool trigger = live[i].isTrigger || live[j].isTrigger;
					if (!trigger && !(ri != null && !ri.isKinematic) && !(rj != null && !rj.isKinematic))
						continue;
					if (!shapes[i].box.Intersects(shapes[j].box) || !shapes[i].Overlaps(shapes[j]))
						continue;
					Collider a = live[i], b = live[j];
					if (a.id > b.id)
					{
						Collider t = a;
						a = b;
						b = t;
					}
					long key = ((long)a.id << 32) | (uint)b.id;
					pairs[key] = trigger;
					pairColliders[key] = new[] { a, b };
				}
			}

			foreach (KeyValuePair<long, bool> old in lastPairs)
			{
				if (pairs.ContainsKey(old.Key))
					continue;
				Collider[] ab = pairColliders[old.Key];
				pairColliders.Remove(old.Key);
				if (live.Contains(ab[0]) && live.Contains(ab[1]))
					Send(ab[0], ab[1], old.Value, old.Value ? "OnTriggerExit" : "OnCollisionExit");
			}
			foreach (KeyValuePair<long, bool> p in pairs)
			{
				Collider[] ab = pairColliders[p.Key];
				bool isNew = !lastPairs.ContainsKey(p.Key);
				if (p.Value)
					Send(ab[0], ab[1], true, isNew ? "OnTriggerEnter" : "OnTriggerStay");
				else
					Send(ab[0], ab[1], false, isNew ? "OnCollisionEnter" : "OnCollisionStay");
			}
			lastPairs = pairs;
		}

		static void Send(Collider a, Collider b, bool trigger, string message)
		{
			SendTo(a, b, trigger, message);
			SendTo(b, a, trigger, message);
		}

		/// <summary>To the scripts on self's object and on its Rigidbody's object, disabled ones too.</summary>
		static void SendTo(Collider self, Collider other, bool trigger, string message)
		{
			object arg = other;
			if (!trigger)
			{
				Vector3 p = other.Shape().box.ClosestPoint(self.Shape().box.center);
				ContactPoint cp = new ContactPoint { m_Point = p };
				arg = new Collision { m_Collider = other, m_Contacts = new[] { cp } };
			}
			Engine.SendMessage(self.gameObject, message, arg);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.gameObject, self.gameObject))
				Engine.SendMessage(body.gameObject, message, arg);
		}
	}

	/// <summary>A collider in world space: an axis-aligned box, or a segment with a radius (sphere, capsule).</summary>
	internal struct PhysicsShape
	{
		public bool isBox;
		public Bounds box;
		public Vector3 p0, p1;
		public float r;

		public static PhysicsShape Point(Vector3 p) { return Capsule(p, p, 0); }

		public static PhysicsShape Box(Bounds b) { return new PhysicsShape { isBox = true, box = b }; }

		public static PhysicsShape Capsule(Vector3 p0, Vector3 p1, float r)
		{
			Bounds b = new Bounds((p0 + p1) * 0.5f, Vector3.zero);
			b.extents = Vector3.Max(p0, p1) - b.center + Vector3.one * r;
			return new PhysicsShape { box = b, p0 = p0, p1 = p1, r = r };
		}

		public bool Overlaps(PhysicsShape o)
		{
			if (isBox && o.isBox)
				return box.Intersects(o.box);
			if (isBox)
				return o.Overlaps(this);
			PhysicsShape other = o;
			float d = MinAlong(p0, p1, q => other.Distance(q));
			return d <= r;
		}

		/// <summary>Distance from a point to this shape's surface (0 inside).</summary>
		float Distance(Vector3 q)
		{
			if (isBox)
				return (box.ClosestPoint(q) - q).magnitude;
			return Math.Max(0f, (ClosestOnSegment(p0, p1, q) - q).magnitude - r);
		}

		static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 q)
		{
			Vector3 ab = b - a;
			float l = ab.sqrMagnitude;
			return l < 1E-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(q - a, ab) / l);
		}

		/// <summary>Minimum of a convex function along the segment a-b (ternary search).</summary>
		static float MinAlong(Vector3 a, Vector3 b, Func<Vector3, float> f)
		{
			if ((b - a).sqrMagnitude < 1E-12f)
				return f(a);
			float lo = 0, hi = 1;
			for (int i = 0; i < 40; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (f(Vector3.LerpUnclamped(a, b, m1)) <= f(Vector3.LerpUnclamped(a, b, m2)))
					hi = m2;
				else
					lo = m1;
			}
			return f(Vector3.LerpUnclamped(a, b, (lo + hi) * 0.5f));
		}

		/// <summary>Where a ray (unit dir) first enters the shape; false if it starts inside.</summary>
		public bool Ray(Vector3 o, Vector3 d, out float t)
		{
			t = 0;
			if (isBox)
			{
				if (box.Contains(o))
					return false;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(d[i]) < 1E-9f)
					{
						if (o[i] < box.min[i] || o[i] > box.max[i])
							return false;
						continue;
					}
					float t1 = (box.min[i] - o[i]) / d[i], t2 = (box.max[i] - o[i]) / d[i];
					if (t1 > t2)
					{
						float s = t1;
						t1 = t2;
						t2 = s;
					}
					if (t1 > tmin)
						tmin = t1;
					tmax = Math.Min(tmax, t2);
				}
				if (tmin > tmax || tmin < 0)
					return false;
				t = tmin;
				return true;
			}
			if (Distance(o) <= 0)
				return false;
			bool hit = false;
			float best = float.PositiveInfinity;
			foreach (Vector3 c in new[] { p0, p1 })
			{
				if (SphereRay(c, o, d, out float ts) && ts < best)
				{
					best = ts;
					hit = true;
				}
			}
			Vector3 axisV = p1 - p0;
			float len = axisV.magnitude;
			if (len > 1E-6f)
			{
				Vector3 ax = axisV / len, m = o - p0;
				Vector3 dp = d - ax * Vector3.Dot(d, ax), mp = m - ax * Vector3.Dot(m, ax);
				float qa = Vector3.Dot(dp, dp), qb = 2f * Vector3.Dot(mp, dp), qc = Vector3.Dot(mp, mp) - r * r;
				float disc = qb * qb - 4f * qa * qc;
				if (qa > 1E-12f && disc >= 0)
				{
					float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
					float h = Vector3.Dot(m + d * tc, ax);
					if (tc >= 0 && h >= 0 && h <= len && tc < best)
					{
						best = tc;
						hit = true;
					}
				}
			}
			t = best;
			return hit;
		}

		bool SphereRay(Vector3 c, Vector3 o, Vector3 d, out float t)
		{
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
			float disc = b * b - cc;
			t = -b - (float)Math.Sqrt(Math.Max(0, disc));
			return disc >= 0 && t >= 0;
		}
	}
}
