// Stand-in for the Unity engine (UnityEngine): Physics, Ray, RaycastHit, Collision, LayerMask — no physics world: a ray meets the colliders where their objects stand (boxes along the world's axes), and nothing moves or collides by itself.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider of an active object that the ray meets within distance: a BoxCollider's box (center, size),
		/// another collider a unit box, scaled by its object's world scale and placed at its world position, rotation left out; a box that
		/// holds the ray's start is not met, as in Unity.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float nearest = distance;
			foreach (GameObject go in World.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					Collider collider = c as Collider;
					float at;
					if (collider != null && !c.destroyed && collider.enabled && Meets(ray, collider, out at) && at <= nearest)
					{
						nearest = at;
						hitInfo.collider = collider;
					}
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance);
		}

		/// <summary>Where along the ray it enters the collider's box (the slab test), if it enters it ahead of its start.</summary>
		static bool Meets(Ray ray, Collider collider, out float at)
		{
			BoxCollider box = collider as BoxCollider;
			Transform t = collider._gameObject.transform;
			Vector3 c = t.TransformPoint(box != null ? box.center : Vector3.zero), size = box != null ? box.size : Vector3.one, scale = t.lossyScale;
			float[] origin = { ray.origin.x - c.x, ray.origin.y - c.y, ray.origin.z - c.z }, way = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] half = { Mathf.Abs(size.x * scale.x) / 2f, Mathf.Abs(size.y * scale.y) / 2f, Mathf.Abs(size.z * scale.z) / 2f };
			float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (way[i] == 0f)
				{
					if (Mathf.Abs(origin[i]) > half[i]) enter = float.PositiveInfinity;
					continue;
				}
				float a = (-half[i] - origin[i]) / way[i], b = (half[i] - origin[i]) / way[i];
				enter = System.Math.Max(enter, System.Math.Min(a, b));
				leave = System.Math.Min(leave, System.Math.Max(a, b));
			}
			at = enter;
			return enter >= 0f && enter <= leave;
		}
	}

	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(builtIn, layerName);
		}
	}
}
