/*
 * Handles a tap on a mission start icon. It resets one PlayerPrefs key for the icon's mission
 * category and asks the scene's mission check controller to open the request mission popup for
 * that category. It then refreshes the town avatar's icon check and destroys the icon.
 */
using UnityEngine;

public class MissionStartIconController : MonoBehaviour
{
	
	public int missionCategoryType = 1;
	public Town.Main.TownAvatarController townAvatarController;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// アイコンがタップされた時
	/// </summary>
	void OnMissionStartIcon ()
	{
		// Categories 1 to 4 each reset their own key. Any other value resets nothing, but the
		// popup request below still receives that value.
		switch (this.missionCategoryType) {
		case 1:
			PlayerPrefs.SetInt ("reqeust_mission_comment_end", 0);
			break;
		case 2:
			PlayerPrefs.SetInt ("reqeust_mission_comment_end_tutorial", 0);
			break;
		case 3:
			PlayerPrefs.SetInt ("reqeust_mission_comment_end_daily", 0);
			break;
		case 4:
			PlayerPrefs.SetInt ("reqeust_mission_comment_end_hunt", 0);
			break;
		}
		
		GameObject requestMissionController = null;
		// The controller is looked up by its plain scene name first, then by the name Unity gives
		// an instantiated copy. If neither exists, no popup is requested.
		if (GameObject.Find ("MissionCheckController") != null) {
			requestMissionController = GameObject.Find ("MissionCheckController").gameObject;
		} else if (GameObject.Find ("MissionCheckController(Clone)") != null) {
			requestMissionController = GameObject.Find ("MissionCheckController(Clone)").gameObject;
		}
		
		if (requestMissionController != null) {
			requestMissionController.GetComponent<Story.Mission.StoryMissionCheckController> ().DisplayRequestMissionPopUp (this.missionCategoryType);

		}

		if (this.missionCategoryType == 2) {
			PlayerPrefs.SetInt ("tutorial_request_mission_step", 1);
		}
		
		if (this.townAvatarController != null) {
			this.townAvatarController.CheckRequestMissionStartIcon ();
		}
		
		// The icon is destroyed last, after the avatar controller has been told to re-check it.
		Object.Destroy (this.gameObject);
	}
}
