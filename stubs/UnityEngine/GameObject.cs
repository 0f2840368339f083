// Stand-in for the Unity engine (UnityEngine): GameObject — components, activation, messages, lookup by name/path/tag; blank placeholders where a scene would have held the object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool placeholder;
		internal bool asset;
		internal bool keep;
		/// <summary>Made by GameObject.Find or Transform.Find and not used yet (Object's null rule).</summary>
		internal bool tentative;
		Transform _transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			_name = name;
			_transform = new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			if (register)
			{
				placeholder = World.building && World.depth == 0;
				World.Register(this);
			}
		}

		public Transform transform { get { return _transform; } }

		public GameObject gameObject { get { tentative = false; return this; } }

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; ; t = t.parentT)
				{
					if (!t._gameObject.activeFlag || t._gameObject.destroyed) return false;
					if ((object)t.parentT == null) return !t._gameObject.asset;
				}
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			tentative = false;
			if (activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			World.ActiveChanged(this, was);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in _transform.children) t._gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			tentative = false;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (placeholder && !(World.building && World.depth == 0 && !asset)) World.FillFields(c);
			if (activeInHierarchy && !(World.building && World.depth == 0)) World.Awaken(c);
			return c;
		}

		internal Component Lookup(Type type, bool add)
		{
			if (type == null) return null;
			tentative = false;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			// Where Unity would return null for a missing component, a placeholder object gets a
			// new component of that type, if World.Addable allows it.
			if (add && placeholder && World.Addable(type)) return AddComponent(type);
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)Lookup(typeof(T), true);
		}

		public Component GetComponent(Type type)
		{
			return Lookup(type, true);
		}

		public Component GetComponent(string type)
		{
			return Lookup(World.TypeNamed(type), true);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			if (all.Length > 0) return all[0];
			// When nothing is found in the active hierarchy, this runs a last lookup on this
			// object alone. That lookup may add the component to an active placeholder, where
			// Unity would give null.
			return (T)(object)Lookup(typeof(T), activeInHierarchy);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			tentative = false;
			if (destroyed || (!includeInactive && !activeInHierarchy)) return;
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			foreach (Transform t in _transform.children) t._gameObject.Collect(list, includeInactive);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			tentative = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.destroyed && World.Send(b, methodName, value, true)) received = true;
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name)
		{
			return World.Find(name);
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			if (all.Length > 0) return all[0];
			// When no active object has the tag, Unity returns null. This stub instead makes a
			// placeholder named after the tag and gives it that tag.
			GameObject made = World.MakePlaceholder(tag, null)._gameObject;
			made.tag = tag;
			return made;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in World.objects)
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
