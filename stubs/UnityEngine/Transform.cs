// Stand-in for the Unity engine (not Unity itself): Transform, the position/rotation/scale of a
// GameObject and its place in the parent/child hierarchy. World values follow the parent chain.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		internal Transform() { }

		// ---- local values ----
		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		// ---- world values ----
		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : Mul(m_parent.rotation, m_localRotation); }
			set { m_localRotation = m_parent == null ? value : Mul(Inv(m_parent.rotation), value); }
		}
		public Vector3 lossyScale
		{
			// This stub multiplies the local scales along the parent chain and ignores rotation;
			// Unity derives lossyScale from the world matrix, so the two differ under rotated
			// parents with non-uniform scale.
			get { return m_parent == null ? m_localScale : Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 right { get { return Rot(rotation, new Vector3(1f, 0f, 0f)); } }
		public Vector3 up { get { return Rot(rotation, new Vector3(0f, 1f, 0f)); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = m_localPosition + Rot(m_localRotation, Scale(m_localScale, p));
			return m_parent == null ? r : m_parent.TransformPoint(r);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			Vector3 d = Rot(Inv(m_localRotation), l - m_localPosition);
			return new Vector3(Div(d.x, m_localScale.x), Div(d.y, m_localScale.y), Div(d.z, m_localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return Rot(rotation, d); }

		// ---- movement ----
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World) position = position + translation;
			else position = position + TransformDirection(translation);
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) { RotateBy(Quaternion.Euler(eulerAngles), relativeTo); }
		void RotateBy(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self) m_localRotation = Mul(m_localRotation, q);
			else rotation = Mul(q, rotation);
		}

		// ---- hierarchy ----
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}
		public Transform root
		{
			get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; }
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot parent a transform to its own child."); return; }
			GameObject go = m_GameObject;
			bool wasActive = go.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool nowActive = go.activeInHierarchy;
			if (wasActive != nowActive)
			{
				if (nowActive) Engine.Activate(go);
				else Engine.Deactivate(go);
			}
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true;
			return false;
		}

		// Direct child by name; a path with '/' walks down.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		[System.Obsolete("FindChild has been deprecated. Use Transform.Find instead.")]
		public Transform FindChild(string name) { return Find(name); }

		// ---- helpers (rotation about any axis through the Quaternion type) ----
		static bool IsIdentity(Quaternion q) { return q.x == 0f && q.y == 0f && q.z == 0f; }
		internal static Vector3 Rot(Quaternion q, Vector3 v) { return IsIdentity(q) ? v : q * v; }
		static Quaternion Mul(Quaternion a, Quaternion b)
		{
			if (IsIdentity(a)) return b;
			if (IsIdentity(b)) return a;
			return a * b;
		}
		static Quaternion Inv(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
