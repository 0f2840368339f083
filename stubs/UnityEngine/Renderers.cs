// Stand-in for the Unity engine (UnityEngine): Renderer, SpriteRenderer, Collider, BoxCollider, ParticleSystem, ParticleEmitter — components that keep their settings and draw, collide or emit nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;
		int materialOwner;

		/// <summary>This renderer's own material (a copy once the renderer has been cloned).</summary>
		public Material material
		{
			get
			{
				if (materialOwner != GetInstanceID())
				{
					_material = _material == null ? new Material { name = name } : Instantiate(_material);
					materialOwner = GetInstanceID();
				}
				return _material;
			}
			set
			{
				_material = value;
				materialOwner = GetInstanceID();
			}
		}

		public string sortingLayerName { get; set; } = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}
}
