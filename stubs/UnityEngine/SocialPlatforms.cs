// Stand-in for the Unity engine (UnityEngine.SocialPlatforms.GameCenter): the namespace that the game imports; nothing in it is called.
namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
	}
}
