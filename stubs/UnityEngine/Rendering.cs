// Stand-in for the Unity engine (not Unity itself): renderers, sprites, materials, particles, lights, cameras, animator, gizmos and display settings (nothing is drawn: they keep what they are told, and isVisible is worked out from Camera.main's view).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		Bounds m_Bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

		public Sprite() { }

		// read-only in Unity; settable here so the host can size its placeholders
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
	}

	public class Material : Object
	{
		public Material() { }
	}

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController() { }
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// seen while enabled on an active object and its world box overlaps Camera.main's view
		public bool isVisible
		{
			get
			{
				if (!m_Enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
				Camera cam = Camera.main;
				if (cam == null) return false;
				Bounds local = LocalBounds();
				Vector3 lo = local.min, hi = local.max;
				float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
				for (int i = 0; i < 4; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, local.center.z);
					Vector3 v = cam.WorldToViewportPoint(transform.TransformPoint(corner));
					minX = Math.Min(minX, v.x); maxX = Math.Max(maxX, v.x);
					minY = Math.Min(minY, v.y); maxY = Math.Max(maxY, v.y);
				}
				return minX <= 1f && maxX >= 0f && minY <= 1f && maxY >= 0f;
			}
		}

		// the box drawn, in the object's own space: a point at its position when there is nothing to size it
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

		public Material material
		{
			get { if (m_Material == null) m_Material = new Material(); return m_Material; }
			set { m_Material = value; }
		}

		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;

		internal override Bounds LocalBounds() { return sprite != null ? sprite.bounds : base.LocalBounds(); }
	}

	// nothing is drawn and nothing reads the line back: what the game sets goes nowhere
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;

		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
	}

	public class TrailRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		bool m_EmissionEnabled = true;

		public Color startColor = Color.white;

		public EmissionModule emission { get { return new EmissionModule(this); } }

		// a view of its system: setting enabled writes through, as in Unity
		public struct EmissionModule
		{
			ParticleSystem m_ParticleSystem;

			internal EmissionModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

			public bool enabled
			{
				get { return m_ParticleSystem.m_EmissionEnabled; }
				set { m_ParticleSystem.m_EmissionEnabled = value; }
			}
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;

		// the enabled Camera on an active object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		// orthographic view: viewport (0..1, 0..1, distance along the view) to world and back
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
		}
	}

	public class Animator : Behaviour
	{
		[Serializable]
		class Parameter
		{
			public string name;
			public bool boolValue;
			public int intValue;
		}

		List<Parameter> parameters = new List<Parameter>();

		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;

		Parameter Find(string name, bool create)
		{
			foreach (Parameter p in parameters) if (p.name == name) return p;
			if (!create) return null;
			Parameter added = new Parameter { name = name };
			parameters.Add(added);
			return added;
		}

		public void SetBool(string name, bool value) { Find(name, true).boolValue = value; }
		public bool GetBool(string name) { Parameter p = Find(name, false); return p != null && p.boolValue; }
		// nothing reads float parameters back here
		public void SetFloat(string name, float value) { }
		public void SetInteger(string name, int value) { Find(name, true).intValue = value; }
		public int GetInteger(string name) { Parameter p = Find(name, false); return p != null ? p.intValue : 0; }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}
}
