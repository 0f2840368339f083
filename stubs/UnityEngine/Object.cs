// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object (names, Instantiate, Destroy, Unity's null rule).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		internal string _name = "";
		internal bool destroyed;

		internal virtual Object Named { get { return this; } }

		public string name
		{
			get { return Named._name; }
			set { Named._name = value; }
		}

		public int GetInstanceID() { return id; }

		public override int GetHashCode() { return id; }

		public override bool Equals(object o)
		{
			Object other = o as Object;
			if (o != null && (object)other == null) return false;
			return IsNull(this) || IsNull(other) ? IsNull(this) && IsNull(other) : ReferenceEquals(this, other);
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		/// <summary>A placeholder that GameObject.Find made for a bare name (or Transform.Find for a child's name) and the game tests, or its Transform, before using it is not there: it goes (kept-data objects and icons are made by the game).</summary>
		static void Tested(Object a, Object b, Assembly caller)
		{
			foreach (GameObject go in new[] { Made(a), Made(b) })
				if ((object)go != null && go.tentative && caller != typeof(Object).Assembly) World.DestroyNow(go);
		}

		static GameObject Made(Object o) { Transform t = o as Transform; return (object)t != null ? t._gameObject : o as GameObject; }

		static bool Tentative(Object o) { GameObject go = Made(o); return (object)go != null && go.tentative; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(Object a, Object b)
		{
			// Unlike Unity, where comparing objects has no side effect, a comparison on a
			// tentative placeholder destroys it. A call from this stub's own assembly does not,
			// which is why the caller's assembly is taken and inlining is turned off.
			if (Tentative(a) || Tentative(b)) Tested(a, b, Assembly.GetCallingAssembly());
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(Object a, Object b)
		{
			if (Tentative(a) || Tentative(b)) Tested(a, b, Assembly.GetCallingAssembly());
			return !(IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator bool(Object o)
		{
			if (Tentative(o)) Tested(o, null, Assembly.GetCallingAssembly());
			return !IsNull(o);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, t => { t.position = position; t.rotation = rotation; });
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null);
		}

		static Object Clone(Object original, Action<Transform> place)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.id = ++lastId;
				return copy;
			}
			if (go == null) go = comp._gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(go, map);
			clone._name = go._name + "(Clone)";
			if (place != null) place(clone.transform);
			foreach (var pair in map)
			{
				Component c = pair.Value as Component;
				if (c != null && !(c is Transform)) CopyFields(pair.Key, c, map);
			}
			World.Register(clone);
			World.Activated(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src._name, false);
			map[src] = dst;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.activeFlag = src.activeFlag;
			dst.placeholder = src.placeholder;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
				((Object)n).id = ++lastId;
				n.gameObject = dst;
				if (c is Behaviour) ((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
				dst.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children)
			{
				if (child.destroyed) continue;
				GameObject cc = CloneTree(child._gameObject, map);
				cc.transform.parentT = dt;
				dt.children.Add(cc.transform);
			}
			return dst;
		}

		static void CopyFields(Object src, Component dst, Dictionary<Object, Object> map)
		{
			// Every instance field of the types below Component is copied, public or private.
			// Unity copies only serialized fields and leaves the others at their defaults.
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object m;
			if (o != null) return map.TryGetValue(o, out m) ? m : o;
			Array a = v as Array;
			if (a != null)
			{
				Array n = (Array)a.Clone();
				if (a.Rank == 1)
					for (int i = 0; i < n.Length; i++)
						if (n.GetValue(i) is Object) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			IList l = v as IList;
			if (l != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(Remap(e, map));
				return n;
			}
			return v;
		}

		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			World.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			World.DestroyNow(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// allowDestroyingAssets is ignored here, whereas Unity uses it to decide whether an
			// asset may be destroyed.
			DestroyImmediate(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target)._gameObject;
			if (go != null) go.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in World.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
	}
}
