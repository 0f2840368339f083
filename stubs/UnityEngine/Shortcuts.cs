// Stand-in for the Unity engine (UnityEngine): the old shortcut properties of Component (collider).
namespace UnityEngine
{
	public partial class Component
	{
		public Collider collider { get { return GetComponent<Collider>(); } }
	}
}
