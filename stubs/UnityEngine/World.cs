// Stand-in for the Unity engine (UnityEngine): the player loop behind the stand-in — objects, messages, coroutines, Invoke, destruction, level loads and the blank placeholders of DESIGN.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// World keeps the scene's objects, queued destructions, running coroutines, pending Invoke
	/// calls and tracked tasks in static lists, and Frame runs one frame from them. In a frame it
	/// waits on the tasks, starts woken behaviours, sends FixedUpdate and Update, steps coroutines
	/// whose wait is over and fires due Invoke calls. It then sends LateUpdate, destroys what was
	/// queued, loads a requested level and advances time. Messages are found by reflection and
	/// cached per type and name, and an exception from one is logged with the object's path instead
	/// of thrown. LoadLevel destroys the scene roots, has the host build the new scene, fills null
	/// serialized fields of its placeholders and activates the new roots; Clear drops all of this
	/// state.
	/// </summary>
	internal static class World
	{
		internal class Pending
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Task> tasks = new List<Task>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static bool building;
		internal static int depth;
		internal static int pendingLevel = -1;
		static int filling;
		static Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static void Clear()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			foreach (GameObject go in prefabs.Values) go.destroyed = true;
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			tasks.Clear();
			prefabs.Clear();
			pendingLevel = -1;
			depth = 0;
			building = false;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			foreach (Transform t in go.transform.children) Register(t._gameObject);
		}

		// --- messages ---

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (methods.TryGetValue(key, out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
			return methods[key] = list.ToArray();
		}

		/// <summary>Calls the named method (0 or 1 parameter, any access level; a number widens to the parameter's number type); found tells whether there was one.</summary>
		internal static object Invoke(Component target, string name, object value, out bool found)
		{
			MethodInfo pick = null;
			foreach (MethodInfo m in Methods(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (value != null && ps.Length == 1 && (ps[0].ParameterType.IsInstanceOfType(value) || (ps[0].ParameterType.IsPrimitive && value.GetType().IsPrimitive))) { pick = m; break; }
				if (ps.Length == 0 && (pick == null || value == null)) { pick = m; if (value == null) break; }
				if (ps.Length == 1 && pick == null && value == null) pick = m;
			}
			found = pick != null;
			if (pick == null) return null;
			object[] args = null;
			if (pick.GetParameters().Length == 1)
			{
				Type pt = pick.GetParameters()[0].ParameterType;
				args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			depth++;
			try { return pick.Invoke(target, args); }
			catch (TargetInvocationException e) { Fail(target, name, e.InnerException ?? e); }
			catch (Exception e) { Fail(target, name, e); }
			finally { depth--; }
			return null;
		}

		static void Fail(Component target, string name, Exception e)
		{
			Debug.LogError(target.GetType().Name + "." + name + " (" + Path(target._gameObject) + "): " + e);
		}

		internal static string Path(GameObject go)
		{
			if (go == null) return "";
			Transform p = go.transform.parentT;
			return p == null ? go._name : Path(p._gameObject) + "/" + go._name;
		}

		/// <summary>SendMessage to one component: an IEnumerator result starts as a coroutine.</summary>
		internal static bool Send(Component target, string name, object value, bool coroutine)
		{
			bool found;
			object r = Invoke(target, name, value, out found);
			MonoBehaviour b = target as MonoBehaviour;
			if (coroutine && r is IEnumerator && b != null && !b.destroyed && b._gameObject.activeInHierarchy)
				StartCoroutine(b, (IEnumerator)r);
			return found;
		}

		internal static void Call(Component c, string name)
		{
			Send(c, name, null, false);
		}

		// --- life cycle ---

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Call(c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.enabledFlag && !c.destroyed && c._gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now != was) Propagate(go, now);
		}

		internal static void Activated(GameObject go)
		{
			if (go.activeInHierarchy) Propagate(go, true);
		}

		static void Propagate(GameObject go, bool now)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (now)
				{
					if (!c.awoken) Awaken(c);
					else if (c is Behaviour && ((Behaviour)c).enabledFlag) Call(c, "OnEnable");
				}
				else
				{
					if (c.awoken && c is Behaviour && ((Behaviour)c).enabledFlag) Call(c, "OnDisable");
					if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
				}
				if (go.activeInHierarchy != now) return;
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t._gameObject.activeFlag && !t.destroyed) Propagate(t._gameObject, now);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) Dispose(c, active);
				foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t._gameObject);
				go.destroyed = true;
				Transform p = go.transform.parentT;
				if (p != null) p.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (comp != null && !(comp is Transform))
			{
				Dispose(comp, comp._gameObject.activeInHierarchy);
				comp._gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void Dispose(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c.awoken && active && c is Behaviour && ((Behaviour)c).enabledFlag) Call(c, "OnDisable");
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c);
				invokes.RemoveAll(p => p.owner == c);
			}
		}

		// --- coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				bool more = false;
				depth++;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Fail(c.owner, "coroutine", e); }
				finally { depth--; }
				if (!more) { Finish(c); return; }
				object y = c.routine.Current;
				c.frame = Time.frameCount;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					if (c.owner.destroyed) return;
					y = StartCoroutine(c.owner, (IEnumerator)y);
				}
				if (y is Coroutine && ((Coroutine)y).done) continue;
				c.wait = y;
				if (y is WaitForSeconds) c.due = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			foreach (Coroutine w in coroutines.ToArray())
				if (w.wait == c && !w.done) Step(w);
		}

		static bool Ready(Coroutine c)
		{
			object w = c.wait;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WaitForSeconds) return Time.frameCount > c.frame && Time.time >= c.due;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return Time.frameCount > c.frame;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == owner) { c.done = true; coroutines.Remove(c); }
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner._gameObject.activeInHierarchy)
				{
					c.done = true;
					coroutines.Remove(c);
					continue;
				}
				if (Ready(c)) Step(c);
			}
		}

		// --- the frame ---

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			return list;
		}

		static bool Live(MonoBehaviour b)
		{
			return !b.destroyed && b.enabledFlag && b._gameObject.activeInHierarchy;
		}

		static void Update(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && Live(b)) Call(b, message);
		}

		internal static void WaitTasks()
		{
			// This blocks the frame until the tracked tasks finish, for at most 15 seconds across
			// all of them, whereas Unity never holds a frame for background work. A failing task
			// is ignored, and a task still running at the limit stays in the list.
			DateTime limit = DateTime.UtcNow.AddSeconds(15);
			foreach (Task t in tasks.ToArray())
			{
				TimeSpan left = limit - DateTime.UtcNow;
				try { if (left > TimeSpan.Zero) t.Wait(left); } catch (Exception) { }
			}
			tasks.RemoveAll(t => t.IsCompleted);
		}

		internal static void Frame()
		{
			WaitTasks();
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.awoken && Live(b))
				{
					b.started = true;
					bool found;
					IEnumerator r = Invoke(b, "Start", null, out found) as IEnumerator;
					if (r != null && Live(b)) StartCoroutine(b, r);
				}
			// FixedUpdate is sent exactly once per frame, just before Update. Unity instead calls
			// it zero or more times a frame on its fixed time step.
			Update("FixedUpdate");
			Update("Update");
			RunCoroutines();
			foreach (Pending p in invokes.ToArray())
				if (p.due <= Time.time)
				{
					invokes.Remove(p);
					if (!p.owner.destroyed) Send(p.owner, p.method, null, false);
				}
			Update("LateUpdate");
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
			Time.Advance();
		}

		internal static void LoadLevel(int index)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentT == null && !go.asset && !go.keep) DestroyNow(go);
			bool first = Application.loadedLevel < 0;
			Application.loadedLevel = index;
			int made = objects.Count;
			building = true;
			try
			{
				if (Host.BuildScene != null) Host.BuildScene(index);
				for (int i = made; i < objects.Count; i++)
					if (objects[i].placeholder && !objects[i].asset)
						foreach (Component c in objects[i].components.ToArray()) FillFields(c);
			}
			finally { building = false; }
			foreach (GameObject go in objects.GetRange(made, objects.Count - made))
				if (go.transform.parentT == null) Activated(go);
			if (!first)
				foreach (MonoBehaviour b in Behaviours())
					if (!b.destroyed) Send(b, "OnLevelWasLoaded", index, false);
		}

		internal static bool Waiting()
		{
			if (pendingLevel >= 0 || destroyQueue.Count > 0 || invokes.Count > 0 || coroutines.Count > 0) return true;
			if (tasks.Any(t => !t.IsCompleted)) return true;
			return Behaviours().Any(b => !b.started && b.awoken && Live(b));
		}

		// --- placeholders ---

		internal static bool Addable(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
		}

		internal static Transform MakePlaceholder(string name, Transform parent)
		{
			GameObject go = new GameObject(name, false);
			go.placeholder = true;
			if (parent != null)
			{
				go.transform.parentT = parent;
				parent.children.Add(go.transform);
			}
			objects.Add(go);
			return go.transform;
		}

		internal static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			bool any = false;
			foreach (GameObject go in objects)
			{
				if (go.destroyed || go.asset || go._name != parts[0] || (rooted && go.transform.parentT != null) || !InScene(go)) continue;
				GameObject found = Descend(go, parts);
				if (found == null) continue;
				if (found.activeInHierarchy) return found;
				any = true;
			}
			if (any) return null;
			// Unity returns null when no object matches. Here a miss still gives an object: each
			// missing part of the path is made as a placeholder, under the first active object
			// with the first name or under a new root placeholder.
			Transform t = null;
			foreach (GameObject go in objects)
				if (!go.destroyed && go._name == parts[0] && go.activeInHierarchy && (!rooted || go.transform.parentT == null)) { t = go.transform; break; }
			bool made = t == null;
			if (made) t = MakePlaceholder(parts[0], null);
			for (int i = 1; i < parts.Length; i++)
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.name == parts[i]) { next = c; break; }
				made = next == null;
				t = next ?? MakePlaceholder(parts[i], t);
			}
			if (made && parts.Length == 1) t._gameObject.tentative = true;
			return t._gameObject;
		}

		static bool InScene(GameObject go)
		{
			Transform t = go.transform;
			while (t.parentT != null) t = t.parentT;
			return !t._gameObject.asset;
		}

		static GameObject Descend(GameObject go, string[] parts)
		{
			Transform t = Descend(go.transform, parts, 1);
			return t == null ? null : t._gameObject;
		}

		/// <summary>The object at parts[i..] under t; where children share a name (clones), an active match first.</summary>
		static Transform Descend(Transform t, string[] parts, int i)
		{
			if (i == parts.Length) return t;
			Transform inactive = null;
			foreach (Transform c in t.children)
			{
				if (c.destroyed || c.name != parts[i]) continue;
				Transform found = Descend(c, parts, i + 1);
				if (found != null && found._gameObject.activeInHierarchy) return found;
				if (found != null) inactive = found;
			}
			return inactive;
		}

		/// <summary>Null public/[SerializeField] engine-object fields (and null elements of such arrays) of a scene's or placeholder's component get placeholders named after the field; a field of a game script's type takes the owner's own script of that type when it has one (a scene's scripts are filled once the whole scene is built, so that they find each other).</summary>
		internal static void FillFields(Component c)
		{
			if (filling >= 4) return;
			filling++;
			try
			{
				for (Type t = c.GetType(); t != null && t.Assembly != typeof(World).Assembly; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
						object have = f.GetValue(c);
						Array array = have as Array;
						if (array != null && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
							for (int i = 0; i < array.Length; i++)
								if (array.GetValue(i) == null) array.SetValue(Placeholder(f.FieldType.GetElementType(), f.Name + i, c._gameObject), i);
						GameObject prefab;
						if (f.FieldType == typeof(GameObject[]) && (array == null || array.Length == 0) && prefabs.ContainsKey(t.FullName + "." + f.Name + 0))
						{
							var list = new List<GameObject>();
							while (prefabs.TryGetValue(t.FullName + "." + f.Name + list.Count, out prefab)) list.Add(prefab);
							f.SetValue(c, list.ToArray());
							continue;
						}
						if (have != null) continue;
						// Unity leaves an unassigned reference null. Here the field gets the
						// prefab registered under the declaring type's full name plus the field
						// name, or else a placeholder, which is a child of the owner named after
						// the field, or a new instance for other engine object types.
						object v = f.FieldType == typeof(GameObject) && prefabs.TryGetValue(t.FullName + "." + f.Name, out prefab) && !prefab.destroyed
							? prefab : Placeholder(f.FieldType, f.Name, c._gameObject);
						if (v != null && prefabs.TryGetValue(t.FullName + "." + f.Name, out prefab) && v == (object)prefab) prefab.name = f.Name;
						if (v != null) f.SetValue(c, v);
					}
			}
			finally { filling--; }
		}

		static object Placeholder(Type type, string name, GameObject owner)
		{
			if (type == typeof(Object)) type = typeof(GameObject);
			if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
				return Activator.CreateInstance(type);
			if (!typeof(Object).IsAssignableFrom(type)) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (type != typeof(GameObject) && type != typeof(Transform) && !Addable(type)) return null;
				if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(World).Assembly && owner.Lookup(type, false) != null)
					return owner.Lookup(type, false);
				Transform child = null;
				foreach (Transform t in owner.transform.children)
					if (!t.destroyed && t.name == name) { child = t; break; }
				if (child == null) child = MakePlaceholder(name, owner.transform);
				if (type == typeof(GameObject)) return child._gameObject;
				return child._gameObject.Lookup(type, true);
			}
			if (type.IsAbstract) return null;
			try
			{
				Object o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			catch (Exception) { return null; }
		}

		internal static GameObject Prefab(string path)
		{
			GameObject go;
			if (prefabs.TryGetValue(path, out go) && !go.destroyed) return go;
			go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
			go.asset = true;
			go.placeholder = true;
			objects.Add(go);
			return prefabs[path] = go;
		}

		internal static Type TypeNamed(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type t in all)
					if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			return types[name] = found;
		}
	}
}
