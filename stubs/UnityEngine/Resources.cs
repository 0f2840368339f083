// Stand-in for the Unity engine (UnityEngine): Resources — there are no assets, so a load gives a blank placeholder named after the path (a GameObject "prefab", cached per path).
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			return World.Prefab(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object)) return World.Prefab(path);
			if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return World.Prefab(path).Lookup(systemTypeInstance, true);
			if (systemTypeInstance.IsAbstract || !typeof(Object).IsAssignableFrom(systemTypeInstance)) return null;
			Object o = (Object)Activator.CreateInstance(systemTypeInstance, true);
			o.name = path.Substring(path.LastIndexOf('/') + 1);
			return o;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}
}
