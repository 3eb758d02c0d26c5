// Stand-in for the Unity engine (not Unity itself): 2D physics without contact solving. Colliders
// (box, circle), rigidbodies moved by their velocity, trigger messages, raycasts and masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Impulse exists in this stub; Unity also has ForceMode2D.Force, with the value 0.
	/// </summary>
	public enum ForceMode2D { Impulse = 1 }

	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public bool isKinematic;

		// an impulse on a body of mass 1: the velocity changes by the force
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (isKinematic) return;
			// The mode and any mass are not used, so the velocity changes by the whole force at
			// once, whereas Unity divides by the body's mass and, in Force mode, applies the force
			// over the step.
			velocity = velocity + force;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_parent)
				{
					Rigidbody2D rb = t.m_GameObject.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				Shape s = GetShape();
				return new Bounds(new Vector3((s.minX + s.maxX) * 0.5f, (s.minY + s.maxY) * 0.5f, transform.position.z),
					new Vector3(s.maxX - s.minX, s.maxY - s.minY, 0f));
			}
		}

		// World-space shape: an axis-aligned box, or a circle with its box.
		internal struct Shape
		{
			public float minX, minY, maxX, maxY, cx, cy, r;
			public bool circle;

			public bool Contains(float x, float y)
			{
				if (circle) { float dx = x - cx, dy = y - cy; return dx * dx + dy * dy <= r * r; }
				return x >= minX && x <= maxX && y >= minY && y <= maxY;
			}
		}

		internal virtual Shape GetShape()
		{
			Vector3 p = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
			return new Shape { minX = p.x, maxX = p.x, minY = p.y, maxY = p.y, cx = p.x, cy = p.y };
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override Shape GetShape()
		{
			Transform t = transform;
			Quaternion rot = t.rotation;
			Vector3 pos = t.position, sc = t.lossyScale;
			float hx = size.x * 0.5f, hy = size.y * 0.5f;
			var s = new Shape();
			if (rot.x == 0f && rot.y == 0f && rot.z == 0f)
			{
				float cx = pos.x + offset.x * sc.x, cy = pos.y + offset.y * sc.y;
				float ex = Math.Abs(hx * sc.x), ey = Math.Abs(hy * sc.y);
				s.minX = cx - ex; s.maxX = cx + ex; s.minY = cy - ey; s.maxY = cy + ey;
			}
			else
			{
				// A rotated box is replaced by the axis-aligned box around its four corners, so
				// triggers and raycasts meet that larger box, whereas Unity tests the rotated box
				// itself.
				s.minX = s.minY = float.MaxValue; s.maxX = s.maxY = float.MinValue;
				for (int i = 0; i < 4; i++)
				{
					float lx = offset.x + ((i & 1) == 0 ? -hx : hx), ly = offset.y + ((i & 2) == 0 ? -hy : hy);
					Vector3 w = pos + Transform.Rot(rot, new Vector3(lx * sc.x, ly * sc.y, 0f));
					s.minX = Math.Min(s.minX, w.x); s.maxX = Math.Max(s.maxX, w.x);
					s.minY = Math.Min(s.minY, w.y); s.maxY = Math.Max(s.maxY, w.y);
				}
			}
			s.cx = (s.minX + s.maxX) * 0.5f; s.cy = (s.minY + s.maxY) * 0.5f;
			return s;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape GetShape()
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(new Vector3(offset.x, offset.y, 0f));
			Vector3 sc = t.lossyScale;
			float r = radius * Math.Max(Math.Abs(sc.x), Math.Abs(sc.y));
			return new Shape { circle = true, cx = c.x, cy = c.y, r = r, minX = c.x - r, maxX = c.x + r, minY = c.y - r, maxY = c.y + r };
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		static bool Eligible(Collider2D c)
		{
			return c.Live && c.m_enabled && c.m_GameObject.activeInHierarchy;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = default(RaycastHit2D);
			foreach (Collider2D c in Engine.s_colliders)
			{
				if (!Hit(c, origin, direction, distance, layerMask, out RaycastHit2D h)) continue;
				if (best.collider == null || h.distance < best.distance) best = h;
			}
			return best;
		}

		static bool Hit(Collider2D c, Vector2 o, Vector2 dir, float maxDist, int mask, out RaycastHit2D hit)
		{
			hit = default(RaycastHit2D);
			if (!Eligible(c) || (mask & (1 << c.m_GameObject.layer)) == 0) return false;
			float len = (float)Math.Sqrt(dir.x * dir.x + dir.y * dir.y);
			if (len == 0f) return false;
			float dx = dir.x / len, dy = dir.y / len;
			Collider2D.Shape s = c.GetShape();
			float t, nx = 0f, ny = 0f;
			if (s.Contains(o.x, o.y))
			{
				t = 0f; nx = -dx; ny = -dy;
			}
			else if (s.circle)
			{
				float fx = o.x - s.cx, fy = o.y - s.cy;
				float b = fx * dx + fy * dy, cc = fx * fx + fy * fy - s.r * s.r;
				float disc = b * b - cc;
				if (disc < 0f) return false;
				t = -b - (float)Math.Sqrt(disc);
				if (t < 0f) return false;
				float px = o.x + dx * t - s.cx, py = o.y + dy * t - s.cy;
				float pl = (float)Math.Sqrt(px * px + py * py);
				if (pl > 0f) { nx = px / pl; ny = py / pl; }
			}
			else
			{
				// slab test against the box
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				float enterNx = 0f, enterNy = 0f;
				if (dx != 0f)
				{
					float t1 = (s.minX - o.x) / dx, t2 = (s.maxX - o.x) / dx;
					float n = -1f;
					if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; n = 1f; }
					if (t1 > tmin) { tmin = t1; enterNx = n; enterNy = 0f; }
					if (t2 < tmax) tmax = t2;
				}
				else if (o.x < s.minX || o.x > s.maxX) return false;
				if (dy != 0f)
				{
					float t1 = (s.minY - o.y) / dy, t2 = (s.maxY - o.y) / dy;
					float n = -1f;
					if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; n = 1f; }
					if (t1 > tmin) { tmin = t1; enterNx = 0f; enterNy = n; }
					if (t2 < tmax) tmax = t2;
				}
				else if (o.y < s.minY || o.y > s.maxY) return false;
				if (tmin > tmax || tmin < 0f) return false;
				t = tmin; nx = enterNx; ny = enterNy;
			}
			if (t > maxDist) return false;
			hit.collider = c;
			hit.distance = t;
			hit.point = new Vector2(o.x + dx * t, o.y + dy * t);
			hit.normal = new Vector2(nx, ny);
			return true;
		}
	}

	public static partial class Engine
	{
		// Colliders touching since the last fixed step, by pair key.
		sealed class Contact { public Collider2D a, b; public int step; }
		static readonly Dictionary<long, Contact> s_contacts = new Dictionary<long, Contact>();
		static int s_physicsStep;
		static Collider2D[] s_cols = new Collider2D[64];
		static Collider2D.Shape[] s_shapes = new Collider2D.Shape[64];
		static Rigidbody2D[] s_rbs = new Rigidbody2D[64];
		static int[] s_order = new int[64];
		static float[] s_keys = new float[64];
		static readonly List<Contact> s_enter = new List<Contact>(), s_stay = new List<Contact>(), s_exit = new List<Contact>();
		static readonly List<long> s_gone = new List<long>();

		static bool Overlaps(Collider2D.Shape a, Collider2D.Shape b)
		{
			if (a.minX > b.maxX || b.minX > a.maxX || a.minY > b.maxY || b.minY > a.maxY) return false;
			if (a.circle && b.circle)
			{
				float dx = a.cx - b.cx, dy = a.cy - b.cy, r = a.r + b.r;
				return dx * dx + dy * dy <= r * r;
			}
			if (a.circle || b.circle)
			{
				Collider2D.Shape c = a.circle ? a : b, box = a.circle ? b : a;
				float px = Math.Max(box.minX, Math.Min(c.cx, box.maxX)), py = Math.Max(box.minY, Math.Min(c.cy, box.maxY));
				float dx = c.cx - px, dy = c.cy - py;
				return dx * dx + dy * dy <= c.r * c.r;
			}
			return true;
		}

		/// <summary>
		/// Gravity is this fixed value along y only, and no drag slows the bodies, whereas Unity
		/// reads the settable Physics2D.gravity, whose default has the same value.
		/// </summary>
		const float Gravity = -9.81f;

		// One fixed step: move the bodies, then find trigger overlaps and send their messages.
		static void PhysicsStep()
		{
			float dt = Time.fixedDeltaTime;
			int nb = s_bodies.Count;
			for (int i = 0; i < nb; i++)
			{
				Rigidbody2D rb = s_bodies[i];
				if (!rb.Live || !rb.m_GameObject.activeInHierarchy) continue;
				if (!rb.isKinematic)
					rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y + Gravity * rb.gravityScale * dt);
				if (rb.velocity.x != 0f || rb.velocity.y != 0f)
				{
					Transform t = rb.transform;
					Vector3 p = t.position;
					t.position = new Vector3(p.x + rb.velocity.x * dt, p.y + rb.velocity.y * dt, p.z);
				}
			}
			Triggers();
		}

		static void Triggers()
		{
			s_physicsStep++;
			// eligible colliders, their shapes and bodies
			int n = 0;
			foreach (Collider2D c in s_colliders)
			{
				if (!c.Live || !c.m_enabled || !c.m_GameObject.activeInHierarchy) continue;
				if (n == s_cols.Length)
				{
					Array.Resize(ref s_cols, n * 2); Array.Resize(ref s_shapes, n * 2); Array.Resize(ref s_rbs, n * 2);
					Array.Resize(ref s_order, n * 2); Array.Resize(ref s_keys, n * 2);
				}
				s_cols[n] = c;
				s_shapes[n] = c.GetShape();
				s_rbs[n] = c.attachedRigidbody;
				s_order[n] = n;
				s_keys[n] = s_shapes[n].minX;
				n++;
			}
			// sweep along x
			Array.Sort(s_keys, s_order, 0, n);
			for (int i = 0; i < n; i++)
			{
				int a = s_order[i];
				for (int j = i + 1; j < n; j++)
				{
					int b = s_order[j];
					if (s_shapes[b].minX > s_shapes[a].maxX) break;
					Collider2D ca = s_cols[a], cb = s_cols[b];
					// Only pairs with a trigger go on, so no collision messages are sent and solid
					// colliders pass through each other, unlike Unity.
					if (!ca.isTrigger && !cb.isTrigger) continue;
					if (s_rbs[a] == null && s_rbs[b] == null) continue;
					if (s_rbs[a] == (object)s_rbs[b]) continue;
					if (!Overlaps(s_shapes[a], s_shapes[b])) continue;
					long key = ca.m_id < cb.m_id ? ((long)ca.m_id << 32) | (uint)cb.m_id : ((long)cb.m_id << 32) | (uint)ca.m_id;
					if (s_contacts.TryGetValue(key, out Contact ct)) { ct.step = s_physicsStep; s_stay.Add(ct); }
					else
					{
						ct = new Contact { a = ca, b = cb, step = s_physicsStep };
						s_contacts[key] = ct;
						s_enter.Add(ct);
					}
				}
			}
			Array.Clear(s_cols, 0, n);
			Array.Clear(s_rbs, 0, n);
			foreach (KeyValuePair<long, Contact> kv in s_contacts)
				if (kv.Value.step != s_physicsStep) { s_gone.Add(kv.Key); s_exit.Add(kv.Value); }
			foreach (long k in s_gone) s_contacts.Remove(k);
			s_gone.Clear();

			foreach (Contact ct in s_enter) SendTrigger(ct, 0);
			foreach (Contact ct in s_stay) SendTrigger(ct, 1);
			foreach (Contact ct in s_exit) SendTrigger(ct, 2);
			s_enter.Clear(); s_stay.Clear(); s_exit.Clear();
		}

		// Sends the message to the scripts on both objects, each getting the other collider.
		static void SendTrigger(Contact ct, int kind)
		{
			SendTrigger(ct.a.m_GameObject, ct.b, kind);
			SendTrigger(ct.b.m_GameObject, ct.a, kind);
		}

		static readonly object[] s_triggerArg = new object[1];

		static void SendTrigger(GameObject go, Collider2D other, int kind)
		{
			if (!go.activeInHierarchy) return;
			List<Component> comps = go.m_components;
			for (int i = 0; i < comps.Count; i++)
			{
				Component c = comps[i];
				Messages m = c.m_msgs;
				System.Reflection.MethodInfo mi = kind == 0 ? m.TriggerEnter : kind == 1 ? m.TriggerStay : m.TriggerExit;
				if (mi == null || c.m_destroyed) continue;
				bool arg = kind == 0 ? m.TriggerEnterArg : kind == 1 ? m.TriggerStayArg : m.TriggerExitArg;
				if (arg) s_triggerArg[0] = other;
				Call(c, mi, arg ? s_triggerArg : null);
				s_triggerArg[0] = null;
				if (!go.activeInHierarchy) return;
			}
		}
	}
}
