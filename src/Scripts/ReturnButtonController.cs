/*
 * Both handlers fade out to the scene index stored under prev_loaded_scene. OnButtonReturnNPC
 * instead goes to scene 4 when the mate is npc001 and IsFirstMateAssist is false.
 */
using UnityEngine;

public class ReturnButtonController : MonoBehaviour
{
	public void OnButtonReturn ()
	{
		int lastLoadedLevel = PlayerPrefs.GetInt ("prev_loaded_scene"); 
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel (lastLoadedLevel);
	}

	public void OnButtonReturnNPC ()
	{
		string mateID = PlayerPrefs.GetString ("town_mate_sns_id");

		if (mateID == "npc001" && !UserData.IsFirstMateAssist)
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (4);
		}
		else
		{
			int lastLoadedLevel = PlayerPrefs.GetInt ("prev_loaded_scene");
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (lastLoadedLevel);
		}
	}
}
