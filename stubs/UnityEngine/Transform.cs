// Stand-in for the Unity engine (UnityEngine.Transform): the hierarchy with local and world
// position, rotation and scale, child lookup and enumeration, and the usual moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		/// <summary>World position, rotation and scale in one walk up the parents.</summary>
		void World(out Vector3 p, out Quaternion r, out Vector3 s)
		{
			if ((object)m_Parent == null)
			{
				p = m_LocalPosition;
				r = m_LocalRotation;
				s = m_LocalScale;
				return;
			}
			m_Parent.World(out Vector3 pp, out Quaternion pr, out Vector3 ps);
			p = pp + pr * Vector3.Scale(ps, m_LocalPosition);
			r = pr * m_LocalRotation;
			s = Vector3.Scale(ps, m_LocalScale);
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.normalized; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { World(out Vector3 p, out _, out _); return p; }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { World(out _, out Quaternion r, out _); return r; }
			set { m_LocalRotation = ((object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value).normalized; }
		}

		public Vector3 lossyScale { get { World(out _, out _, out Vector3 s); return s; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>Setting it keeps the world pose, like SetParent(value, true).</summary>
		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public Transform GetChild(int index) { return m_Children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			for (Transform t = p; (object)t != null; t = t.m_Parent)
				if (ReferenceEquals(t, this))
					return;
			if (ReferenceEquals(p, m_Parent))
				return;
			World(out Vector3 wp, out Quaternion wr, out Vector3 ws);
			if ((object)m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if ((object)p != null)
				p.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.Refresh(go);
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		/// <summary>A child by name, or a path such as "a/b" below this one; inactive ones too.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_Children)
				{
					if (c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string n) { return Find(n); }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public void Translate(Vector3 translation) { position += TransformDirection(translation); }

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1E-10f)
				rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 TransformPoint(Vector3 p)
		{
			World(out Vector3 wp, out Quaternion wr, out Vector3 ws);
			return wp + wr * Vector3.Scale(ws, p);
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			World(out Vector3 wp, out Quaternion wr, out Vector3 ws);
			Vector3 l = Quaternion.Inverse(wr) * (p - wp);
			return new Vector3(Div(l.x, ws.x), Div(l.y, ws.y), Div(l.z, ws.z));
		}
	}
}
