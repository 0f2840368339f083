/*
 * On start, shows the closet tutorial only when UserData.IsFirstCloset is set. It builds a popup
 * through TutorialPopUpController, puts an instance of the tutorial prefab in it, passes the
 * status id and status set in the Inspector, and opens it large.
 */
using UnityEngine;

public class AvatarClosetTutorialController : MonoBehaviour {

	// Tutorial 系定数
	private const string TUTORIAL_UTILITY_NAME = "TutorialUtility";			/// <summary>チュートリアルユーティリティ名</summary>
	private const string TUTORIAL_PREFAB_PATH = "Closet/TutorialCloset";	/// <summary>チュートリアルPrefabのパス</summary>
	
	/// <summary>言語切り替えやTutorialStatus判定用チュートリアルステータスID</summary>
	public string tutorialStatusId;
	
	/// <summary>Tutorial判定用のステータス</summary>
	public int	  tutorialStatus;
	
	// Use this for initialization
	void Start ()
	{
        if (UserData.IsFirstCloset)
        {
			// An object named TutorialUtility carrying this component must exist in the scene.
			TutorialPopUpController tutorialPopUpController = GameObject.Find (TUTORIAL_UTILITY_NAME).GetComponent<TutorialPopUpController> ();
			
			// チュートリアルを初回時に表示するためにPopUpを作成する
			tutorialPopUpController.CreatePopUpWindow();

			// PopUpWindowにTutorialPrefabの付与
			GameObject tutorialClose = Instantiate (Resources.Load (TUTORIAL_PREFAB_PATH), Vector3.zero, Quaternion.identity) as GameObject;
			tutorialPopUpController.SetPopUpWindowGameObject(tutorialClose);

			// TutorialPopUpController
			tutorialPopUpController.SetSendParams(tutorialStatusId, tutorialStatus);
			tutorialPopUpController.ActiveLargePopUpWindow();
        }
	}

}
