/*
 * Runs the avatar closet screen. It finds the avatar list controller and the avatar panel, gives
 * both to an AvatarClosetTopDataAccess component on this object, and starts its list API call. It
 * then builds one popup window that it shares with the list controller. Awake looks up the scene
 * objects by name only when none were set in the inspector, so Start can rely on both. The help
 * button reuses the popup for a web page, and the back buttons fade out to the my-page scenes.
 */
using UnityEngine;

public class AvatarClosetTopController : MonoBehaviour {
	// API
	public const string SET_AVATAR_CLOSET_LISTS_API = "avatar_closet_lists_api";

	// Avatar
	private const string AVATAR_LIST_NAME = "SelfAvatarList";
	[SerializeField]
	private SelfAvatarListController selfAvatarListController;
	private const string AVATAR_PANEL_NAME = "Avatar(Closet)";
	[SerializeField]
	private GameObject AvatarPanel;
	private AvatarClosetTopDataAccess avatarClosetTopDataAccess;

	// ポップアップ
	private GameObject clonePopUp;

	// ************************
	// Awake
	// ************************
	private void Awake() {
		if(null == selfAvatarListController) {
			selfAvatarListController = GameObject.Find(AVATAR_LIST_NAME).GetComponent<SelfAvatarListController>();
		}
		if(AvatarPanel == null) {
			AvatarPanel = GameObject.Find(AVATAR_PANEL_NAME);
		}
	}
	
	// ************************
	// Start
	// ************************
	private void Start() {
		//	******************
		//	API
		//	******************
		avatarClosetTopDataAccess = gameObject.GetComponent<AvatarClosetTopDataAccess>();
		// The data access needs the panel's AvatarController, the list controller and the API name
		// before ApiBegin starts the request, so these assignments must come first.
		avatarClosetTopDataAccess.AvatarController = AvatarPanel.GetComponent<AvatarController>();
		avatarClosetTopDataAccess.ListController = selfAvatarListController;
		avatarClosetTopDataAccess.CallApi = SET_AVATAR_CLOSET_LISTS_API;
		avatarClosetTopDataAccess.ApiBegin(false);

		//	******************
		// ポップアップ用プレハブ作成
		//	******************
		instantiatePopUpWindow();
	}

	// ************************
	// 外部関数
	// ************************
	public void DisplayAllList() {
		// Only z is reset to 0, and x and y are kept, before the full list is shown again.
		AvatarPanel.transform.localPosition = new Vector3(AvatarPanel.transform.localPosition.x, AvatarPanel.transform.localPosition.y, 0);
		selfAvatarListController.SelfAllListButton();
	}
	
	/// <summary>
	/// リロード
	/// </summary>
	public void ReloadDisplayList() {
		// Resets z in the same way as DisplayAllList, then asks the list to reload.
		AvatarPanel.transform.localPosition = new Vector3(AvatarPanel.transform.localPosition.x, AvatarPanel.transform.localPosition.y, 0);
		selfAvatarListController.Reload();
	}
	
	// ************************
	// ポップアップ用プレハブ作成
	// ************************
	private void instantiatePopUpWindow() {
		// Unity's object-to-bool check makes this true when the popup was never built or has been
		// destroyed.
		if(!clonePopUp) {
			// The popup starts at the small size with a close button and sits at z -90 under the
			// scene's Anchor object.
			clonePopUp = Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
			clonePopUp.layer = LayerMask.NameToLayer("Default");
			clonePopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			clonePopUp.transform.localPosition = new Vector3(0.0f, 0.0f, -90.0f);
			clonePopUp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			clonePopUp.SendMessage("SetSize", "Small");
			clonePopUp.SendMessage("CloseButtonCreate");
			
			selfAvatarListController.clonePopUpMessage = clonePopUp;
		}
	}

	private void OnHelpButton() {
		// The popup is enlarged here because it was built small.
		clonePopUp.SendMessage("SetSize", "Large");
		clonePopUp.SendMessage("PUWebview", "http://help.example/page.php?page=m_closet");
		clonePopUp.SendMessage("Active", true);
	}

	private void OnBackButton() {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)Config.SceneList.Mypage );
	}

	private void DalsanixMypageButton() {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)Config.SceneList.DalsanixMypage );
	}
}
