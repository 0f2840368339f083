// Stand-in for the Unity engine (UnityEngine): Component and Behaviour, the parts a GameObject is made of.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject _gameObject;
		internal bool awoken;

		internal override Object Named { get { return (Object)_gameObject ?? this; } }

		public GameObject gameObject
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Only reads from game code, outside this assembly, mark an object made by Find as
				// used, so it stops being tentative. Unity's Component has no such flag.
				if ((object)_gameObject != null && _gameObject.tentative && Assembly.GetCallingAssembly() != typeof(Component).Assembly) _gameObject.tentative = false;
				return _gameObject;
			}
			internal set { _gameObject = value; }
		}

		public Transform transform { get { return _gameObject.transform; } }

		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }

		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }

		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }

		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (awoken && !destroyed && _gameObject.activeInHierarchy)
					World.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
