/*
 * On Start, shows the room tutorial popup when UserData.IsFirstCharaRoom is true and the
 * PlayerPrefs key "town_mate_sns_id" is empty or missing. The panel prefab is handed to
 * TutorialPopUpController together with this component's status id and value, and then shown
 * large.
 */
using System;
using System.Text;
using UnityEngine;

public class TownHisRoomTutorialController : MonoBehaviour 
{
	private const string ResourcePathHisRoomTutorialPanel = "TownHisRoom/HisRoomTutorialPanel";
	
	/// <summary>
	/// The tutorial status identifier.
	/// </summary>
	public string tutorialStatusId = "13";
	
	/// <summary>
	/// The tutorial status.
	/// </summary>
	public int tutorialStatus = 1;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// GetString returns an empty string for a missing key, so a missing key and an empty value
		// both pass this check.
		if (UserData.IsFirstCharaRoom && String.IsNullOrEmpty (PlayerPrefs.GetString ("town_mate_sns_id"))) 
		{
			GameObject _HisRoomTutorialPanel = (GameObject)Instantiate (Resources.Load (ResourcePathHisRoomTutorialPanel), Vector3.zero, Quaternion.identity);
			
			TutorialPopUpController _TutorialPopUpController = GameObject.Find ("TutorialUtility").GetComponent<TutorialPopUpController> ();
			_TutorialPopUpController.CreatePopUpWindow ();
			_TutorialPopUpController.SetPopUpWindowGameObject (_HisRoomTutorialPanel);
			_TutorialPopUpController.SetSendParams (tutorialStatusId, tutorialStatus);
			_TutorialPopUpController.ActiveLargePopUpWindow ();
			
			//ポップアップの位置調整
			GameObject.Find ("Anchor/PopUpWindowDNGUI(Clone)/HisRoomTutorialPanel(Clone)").transform.localPosition = new Vector3 (-36.0f, 45.0f, -20.0f);
		}
	}
}
