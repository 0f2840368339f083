// Stand-in for the Unity engine (UnityEngine): MonoBehaviour — the game's scripts; coroutines and Invoke run by the frame loop (World).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (destroyed || !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return World.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			bool found;
			return StartCoroutine(World.Invoke(this, methodName, value, out found) as IEnumerator);
		}

		public void StopAllCoroutines()
		{
			World.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			World.invokes.Add(new World.Pending { owner = this, method = methodName, due = Time.time + time });
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
