/*
 * Each button handler fades out and loads a scene by build index: 26 on return, and 7, 9 and 41
 * for the still, story and voice collections.
 */
using UnityEngine;

public class CollectionTopController : MonoBehaviour
{
	private void OnButtonReturn()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(26);
	}

	private void StillButton()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(7);
	}

	private void StoryCollectionButton()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(9);
	}

	private void VoiceCollectionButton()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(41);
	}
}
