// Stand-in for Unity.Linq (LINQ to GameObject): the game only imports the namespace, which another assembly
// sees only when it holds a type.
namespace Unity.Linq
{
	static class GameObjectExtensions
	{
	}
}
