// Stand-in for the Unity engine (UnityEngine): Camera — a component that keeps its settings and maps screen points to the world; nothing is rendered.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float near { get; set; } = 0.3f;
		public bool orthographic { get; set; }

		/// <summary>The first enabled camera tagged MainCamera; a scene would have held one, so a placeholder is made when there is none.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in World.objects)
				{
					if (go.destroyed || go.asset || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					foreach (Component c in go.components)
						if (c is Camera && !c.destroyed && ((Camera)c).enabled) return (Camera)c;
				}
				GameObject made = World.MakePlaceholder("Main Camera", null)._gameObject;
				made.tag = "MainCamera";
				return made.AddComponent<Camera>();
			}
		}

		/// <summary>Screen pixels to world: the screen's centre is the camera's position, its height spans twice orthographicSize, z is the distance in front.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float k = 2f * orthographicSize / Screen.height;
			Vector3 local = new Vector3((position.x - Screen.width / 2f) * k, (position.y - Screen.height / 2f) * k, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, near)), transform.rotation * Vector3.forward);
		}
	}
}
