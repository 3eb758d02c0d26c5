// Stand-in for the Unity engine (not Unity itself): Object, the base of every engine object, with
// Instantiate, Destroy and the "destroyed objects compare equal to null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_id = ++s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		public Object() { }

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- null semantics ----
		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && m_destroyed;
		}
		public override int GetHashCode() { return m_id; }

		// ---- Instantiate ----
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{ return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{ return (T)Instantiate((Object)original, position, rotation); }

		// ---- Destroy ----
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component c) go = c.gameObject;
			if ((object)go == null) return;
			go.transform.root.gameObject.m_dontDestroy = true;
		}

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			List<Object> list = Engine.FindObjects(type, true);
			return list.Count > 0 ? list[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> list = Engine.FindObjects(typeof(T), false);
			T[] arr = new T[list.Count];
			for (int i = 0; i < arr.Length; i++) arr[i] = (T)list[i];
			return arr;
		}

		internal Object CloneAsset()
		{
			// MemberwiseClone makes a shallow copy, so lists, arrays and other reference fields of
			// the asset stay shared with the original, whereas Unity's Instantiate copies an
			// asset's serialized fields through its serializer.
			Object copy = (Object)MemberwiseClone();
			copy.m_id = ++s_nextId;
			copy.m_destroyed = false;
			return copy;
		}
	}

	// Instantiate: clones a whole hierarchy. Fields are copied by reflection; references to objects
	// inside the cloned hierarchy point at the copies, other Unity objects stay shared; arrays and
	// List<T> are copied; [Serializable] classes and UnityEvents are deep-copied. Like Unity, a game
	// script's clone gets only the fields Unity serializes (public or [SerializeField], of a
	// serializable type); its other fields keep what its constructor gave them. The stand-in's own
	// components copy every field.
#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] flags are what Unity's serializer reads
	internal static class Cloner
	{
		enum Kind { Keep, UnityObject, ValueArray, Array, List, Deep, Struct }

		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_plans = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, Kind> s_kinds = new Dictionary<Type, Kind>();

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component comp) src = comp.m_GameObject;
			if ((object)src == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = Build(src, null, map, pairs);
			foreach (var kv in pairs) CopyFields(kv.Key, kv.Value, Plan(kv.Key.GetType()), map);
			root.name = src.name + "(Clone)";

			Transform rt = root.m_transform, st = src.m_transform;
			if (position.HasValue)
			{
				rt.position = position.Value;
				rt.rotation = rotation.Value;
			}
			else
			{
				rt.position = st.position;
				rt.rotation = st.rotation;
				if (st.m_parent != null) rt.m_localScale = st.lossyScale;
			}

			Register(root);
			if (root.activeInHierarchy) Engine.Activate(root);
			return original is Component c ? (Object)map[c] : root;
		}

		static GameObject Build(GameObject src, GameObject parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			Transform t = go.m_transform, st = src.m_transform;
			map[st] = t;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			if (parent != null)
			{
				t.m_parent = parent.m_transform;
				parent.m_transform.m_children.Add(t);
			}
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component nc = go.AddComponentRaw(c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in st.m_children) Build(child.m_GameObject, go, map, pairs);
			return go;
		}

		static void Register(GameObject go)
		{
			Engine.RegisterLive(go);
			foreach (Transform child in go.m_transform.m_children) Register(child.m_GameObject);
		}

		static void CopyFields(object src, object dst, FieldInfo[] plan, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in plan) f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}

		// The fields copied for a type: up to (not including) the engine's base classes.
		static FieldInfo[] Plan(Type type)
		{
			if (s_plans.TryGetValue(type, out FieldInfo[] plan)) return plan;
			var list = new List<FieldInfo>();
			for (Type k = type; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component)
				&& k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
			{
				bool engine = k.Assembly == s_engine || type.IsValueType;
				foreach (FieldInfo f in k.GetFields(Flags))
				{
					if (engine || (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						&& Serializable(f.FieldType)))
						list.Add(f);
				}
			}
			plan = list.ToArray();
			s_plans[type] = plan;
			return plan;
		}

		// Whether Unity would store a field of this type.
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t) || t.Assembly == s_engine) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			return !IsSystem(t) && IsMarkedSerializable(t);
		}

		static bool IsMarkedSerializable(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }
		static bool IsSystem(Type t) { return t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System"); }

		static Kind KindOf(Type t)
		{
			if (s_kinds.TryGetValue(t, out Kind k)) return k;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Delegate).IsAssignableFrom(t)) k = Kind.Keep;
			else if (typeof(Object).IsAssignableFrom(t)) k = Kind.UnityObject;
			else if (t.IsArray)
			{
				Type e = t.GetElementType();
				k = t.GetArrayRank() != 1 ? Kind.Keep : (e.IsValueType && KindOf(e) == Kind.Keep) || e == typeof(string) ? Kind.ValueArray : Kind.Array;
			}
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) k = Kind.List;
			else if (t.IsValueType)
			{
				k = Kind.Keep;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.FieldType.IsValueType || KindOf(f.FieldType) == Kind.Struct) { k = Kind.Struct; break; }
			}
			else if (IsUnityEvent(t) || (!IsSystem(t) && IsMarkedSerializable(t))) k = Kind.Deep;
			else k = Kind.Keep;
			s_kinds[t] = k;
			return k;
		}

		static bool IsUnityEvent(Type t)
		{
			for (; t != null; t = t.BaseType)
				if (t.Name.StartsWith("UnityEvent") || t.Namespace == "UnityEngine.Events") return true;
			return false;
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			// A null field of a [Serializable] class type stays null in the clone, whereas Unity's
			// serializer has no null for such classes and gives the clone a new instance.
			if (v == null) return null;
			// The copy follows the value's runtime type, so a field that holds a subclass keeps
			// the subclass; Unity's serializer, without SerializeReference, stores only the
			// field's declared type.
			Type t = v.GetType();
			Kind k = KindOf(t);
			if (k == Kind.Keep) return v;
			if (k == Kind.Struct)
			{
				object copy = v;   // a boxed copy; its reference fields are remapped in place
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.FieldType.IsPrimitive) f.SetValue(copy, CloneValue(f.GetValue(v), map));
				return copy;
			}
			// The map keeps shared references shared: two fields that point at one [Serializable]
			// object or list point at one copy, whereas Unity's serializer gives each field its
			// own copy.
			if (map.TryGetValue(v, out object done)) return done;
			if (k == Kind.UnityObject) return v;
			switch (k)
			{
				case Kind.ValueArray:
				{
					object a = ((Array)v).Clone();
					map[v] = a;
					return a;
				}
				case Kind.Array:
				{
					var src = (Array)v;
					Array a = Array.CreateInstance(t.GetElementType(), src.Length);
					map[v] = a;
					for (int i = 0; i < src.Length; i++) a.SetValue(CloneValue(src.GetValue(i), map), i);
					return a;
				}
				case Kind.List:
				{
					var src = (IList)v;
					var l = (IList)Activator.CreateInstance(t, src.Count);
					map[v] = l;
					foreach (object e in src) l.Add(CloneValue(e, map));
					return l;
				}
				default:
				{
					object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
						? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
					map[v] = o;
					CopyFields(v, o, Plan(t), map);
					return o;
				}
			}
		}
	}
}
