/*
 * Runs the my-page screen: Awake creates one shared popup window, and Start shows the story,
 * mission or route-select button from saved PlayerPrefs before calling the mypage API. The API
 * call goes through dataTranceive, which clones the DataTranceiver prefab and waits on it; the
 * _CallApi field picks how the response is read. The mypage response is written into PlayerPrefs,
 * AppData, badges, banners, the hunt and bingo controllers and the avatar image. It also starts
 * popup coroutines that all run at once but wait on each other's isDone checks or flags. The popup
 * order is comeback bonus, login bonus, message card bonus, mate assist history, promotion,
 * portal, bingo promotion and then beginner bingo. Button handlers fade out to scenes by number,
 * or call the story start API through the same transfer path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;


namespace Mypage
{
	/// <summary>
	/// MonoBehaviour for the my-page scene; it expects the named scene objects below to exist when
	/// Start runs, because every GameObject.Find result is used without a null check.
	/// </summary>
	public class MypageController : MonoBehaviour
	{

		//マイページからスタート
		private const string START_BTN_NAME_BASE = "BtnMypageStory";
		//マイページボタンバッチラベル
		private const string BadgeLabelName = "BadgeLabel";
		/// <summary>
		/// Resources path of the popup prefab; the one instance made from it in Awake is reused for
		/// every dialog on this screen.
		/// </summary>
		private const string PopupObjPath = "Prefab/PopUpWindowNGUI";
		/// <summary>
		/// Resources path of the ticket refill prefab that MakeFillupTicketWindow places inside the
		/// shared popup.
		/// </summary>
		private const string FillUpTicketPath = "Story/FillupStoryTicket";


		/// <summary>
		/// Scene object names looked up with GameObject.Find; renaming one in the scene makes Find
		/// return null and the later member access throws.
		/// </summary>
		private const string ObjAnchorName = "Anchor";
		private const string ObjMypageName = "Mypage";
		private const string ObjStartBtnName = "StartButton";
		private const string ObjMissionBtnName = "MissionButton";
		private const string ObjRouteSelectBtnName = "RouteSelectButton";
		private const string ObjMateInfoBtnName = "MateInformationButton";
		private const string ObjLoginBonusName = "LoginBonus";
		private const string ObjComebackBonusName = "ComebackBonus";
		private const string ObjMateAssistHistName = "MateAssistHistory";

		private const string ObjAvatarName = "MyAvatar";
		private const string ObjAssetBundle = "_ASSETBUNDLE_LOADER";
		private const string ObjBaseControllerName = "BaseWindowController";
		private const string ObjBannerBaseName = "BannerBase";
		private const string ObjTutorialContllerName = "MypageTutorialController";

		/// <summary>
		/// The two values that dataTranceive compares _CallApi against to decide which response
		/// branch to run.
		/// </summary>
		private const string ApiStoryStart = "story_start_api";
		private const string ApiMypage = "mypage_api";

		private const string ObjNameRecieveBoxButton = "RecieveBoxButton";

		/// <summary>
		/// Resources path of the hunt popup controller, instantiated only when the mypage response
		/// carries a nonzero hunt id.
		/// </summary>
		private const string ObjHuntControllerPath = "Hunt/HuntPopUpController";

		//通信
		public GameObject _DataTranceiverPref = null;
		/// <summary>
		/// Set by the caller just before dataTranceive or testStoryDataTranceive starts; it is both
		/// the API passed to the transceiver and the selector for response handling.
		/// </summary>
		public string _CallApi = null;

		private GameObject _decoCircle = null;

		private GameObject _objMypage;
		private GameObject _objStartButton;
		private GameObject _objMissionButton;
		private GameObject _objRouteSelectButton;

		private GameObject _objPopUpMessageClone = null;
		private GameObject _batch = null;
		private GameObject _objMateInformationButton;
		/// <summary>
		/// Number of new information items; set from newest_count in the mypage response and
		/// lowered by MateRequestCountUpdate.
		/// </summary>
		private int mateRequestCount = 0;
		/// <summary>
		/// Receivable stock count, taken from the mypage response and replaced by
		/// StockBoxCountUpdate; drives the receive-box badge.
		/// </summary>
		private int stockReceivableCount = 0;
		/// <summary>
		/// Collection count from the mypage response; GachaButton picks its target scene from it
		/// and stays 0 if the response has no count.
		/// </summary>
		private int AvailableCollectionCnt = 0;

		private GameObject _objLoginBonus;
		public MypageButterflyController ButterflyController;
		private GameObject _myAvatar;
		private GameObject _loadImage = null;
		private GameObject _objPopup = null;
		private GameObject recieveBoxButton;


		/// <summary>
		/// Avatar image URL from the mypage response; null until that response is handled, and used
		/// by both avatar download paths.
		/// </summary>
		private string		_url = null;
		private Texture2D 	_myAvatarTexture = null;
		private UIPanel 	_batchUIPanel = null;
		private UILabel 	_batchUILabel = null;
		private UISprite	SpriteStartButton = null;
		/// <summary>
		/// Folder for the current avatar image under the persistent data path; set in Start.
		/// </summary>
		private string AvatarSavePath = null;
		/// <summary>
		/// Staging folder that prepareSaveAvatar downloads into before it swaps it in as the avatar
		/// folder.
		/// </summary>
		private string AvatarTmpSavePath = null;
		/// <summary>
		/// Cached receive-box badge label; StockBoxCountUpdate treats a non-null value as "badge
		/// already shown" and only changes its text.
		/// </summary>
		private UILabel stockBoxBadgeLabel;

		/// <summary>
		/// From the mypage response; when true, the later popup coroutines also wait for the mate
		/// assist history controller to finish.
		/// </summary>
		private bool KeepMateAssistDisplayFlag;

		/// <summary>
		/// Request payload shared by both transfer coroutines; created once in Start, filled before
		/// each send and cleared after a response arrives.
		/// </summary>
		private IDictionary send_data_arr = null;
		private IList KeepMateAssistList;

		private LoginBonus _loginBonus = null;
		private ComebackBonus _comebackBonus = null;
		private MateAssistHistoryController _mateAssistHistoryController = null;

		private readonly string[] TelopType = {
			"彼の部屋に遊びにいこう♪",
			"彼が遊びにきてるよ♪",
			"彼の部屋に誰か来てるよ♪"
		};

		private MoveObjectHandler  _myAvatarMoveHandler;
		/// <summary>
		/// Live transceiver clone; while it exists, a new transfer does not start and the existing
		/// clone's result is read instead.
		/// </summary>
		private GameObject _dataTranceiverPrefClone = null;

		private BoxCollider _informationButtonCollider;
		private UISprite	_informationButtonBg;
		private GameObject	_infoBadge;
		private GameObject	_infoBadgeLabelObj;

		public GameObject	_testStoryButton;
		public GameObject	_testRankingButton;


		/// <summary>
		/// 複数ポップアップ表示制御用 ゲームオブジェクトの排他がとれないための対処
		/// ポップアップ表示が完了したかを各判定する変数群
		/// </summary>
		private bool isDoneComebackBonus;   // カムバックボーナスポップアップ

		/// <summary>
		/// Starts false; set true directly when there is no daily promotion, or by
		/// DisplayPromotionDone when the promotion popup is closed.
		/// </summary>
		private bool isDonePromotion;       // プロモーションポップアップ
		/// <summary>
		/// Set true directly when the information flag is off, otherwise by DisplayPortalDone; the
		/// bingo popups wait on it.
		/// </summary>
		private bool isDonePortal;          // ポータルポップアップ
		/// <summary>
		/// Set true in dataTranceive when the bingo promotion was already shown;
		/// DisplayBeginnerBingo waits on it.
		/// </summary>
		private bool isDoneBingoPromotion;  // ビンゴプロモーションポップアップ

		/// <summary>
		/// Message card bonus component on this same GameObject; Start fetches it, and most popup
		/// coroutines poll its isDone.
		/// </summary>
		private MessageCardBonusController _messageCardBonus = null;

		/// <summary>
		/// Popup button handler that closes the shared popup.
		/// </summary>
		public void OnClickNoButton()
		{
			_objPopup.SendMessage("Close");
		}

		/// <summary>
		/// The popup is made here, before Start, so it exists before any Start code or coroutine
		/// sends messages to it.
		/// </summary>
		void Awake()
		{
			//ポップアップウィンドウ初期化
			_objPopup = (GameObject)Instantiate(Resources.Load(PopupObjPath), Vector3.zero, Quaternion.identity);
			// Setting transform.parent keeps the world transform, so the local position and scale
			// are set again after parenting to Anchor.
			_objPopup.layer = 0;
			_objPopup.transform.parent = GameObject.Find(ObjAnchorName).gameObject.transform;
			_objPopup.transform.localPosition = new Vector3(0, 0, -100);
			_objPopup.transform.localScale = new Vector3 (1, 1, 1);
		}

		/// <summary>
		/// Runs as a coroutine so it can wait for the mypage request at the end; object lookups and
		/// path setup must finish first, because the response handler uses them.
		/// </summary>
		private IEnumerator Start()
		{
			_objMypage = GameObject.Find(ObjMypageName);

			_objStartButton = GameObject.Find(ObjStartBtnName);
			_objMissionButton = GameObject.Find(ObjMissionBtnName);
			_objRouteSelectButton = GameObject.Find(ObjRouteSelectBtnName);
			_objMateInformationButton = GameObject.Find(ObjMateInfoBtnName);
			// Both badges stay hidden until the response supplies a count greater than zero.
			_objMateInformationButton.transform.Find("Badge").gameObject.SetActive(false);
			_objMateInformationButton.transform.Find(BadgeLabelName).gameObject.SetActive(false);
			_objLoginBonus = GameObject.Find(ObjLoginBonusName);


			recieveBoxButton = GameObject.Find(ObjNameRecieveBoxButton);
			recieveBoxButton.transform.Find("Badge").gameObject.SetActive(false);
			recieveBoxButton.transform.Find(BadgeLabelName).gameObject.SetActive(false);

			_loginBonus = _objLoginBonus.GetComponent<LoginBonus>();

			_mateAssistHistoryController = GameObject.Find(ObjMateAssistHistName).GetComponent<MateAssistHistoryController>();
			_messageCardBonus = GetComponent<MessageCardBonusController>();

			_myAvatar = _objMypage.transform.FindChild(ObjAvatarName).gameObject;
			_myAvatarMoveHandler = _myAvatar.GetComponent<MoveObjectHandler>();
			// ComebackBonus is added at runtime, so it exists before the response handler sends it
			// bonus data.
			gameObject.AddComponent<ComebackBonus>();
			_comebackBonus = gameObject.GetComponent<ComebackBonus>();

			Debug.Log("Config.MISSION_FLAG=" + Config.MISSION_FLAG);

			Debug.Log("PlayerPrefs.GetInt( Config.PREFSKEYS_IS_MISSION )=" +
					  PlayerPrefs.GetInt(Config.PREFSKEYS_IS_MISSION));

			// Exactly one of the three story buttons ends up active. The mission flag wins over
			// the route-clear flag, and the start button is the fallback. For example, mission
			// flag unset with route clear equal to Config.True shows only the route-select button.
			if (PlayerPrefs.GetInt(Config.PREFSKEYS_IS_MISSION) == Config.MISSION_FLAG)
			{
				//キャンセルはない 必ずミッションから
				_objStartButton.SetActive(false);
				_objMissionButton.SetActive(true);
				_objRouteSelectButton.SetActive(false);

				//フェーズ3（＝最終ミッションが終了していて未クリア）
				if (PlayerPrefs.GetInt(Config.PREFSKEYS_MISSION_TYPE) == (int)Config.MissionType.Ending)
				{
					// When the mission type is Ending, only the mission button's background sprite
					// changes.
					_objMissionButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "BtnMypageEnding";
				}
			}
			else if (PlayerPrefs.GetInt(Config.PREFSKEYS_IS_ROUTE_CLEAR) == Config.True)
			{
				_objStartButton.SetActive(false);
				_objMissionButton.SetActive(false);
				_objRouteSelectButton.SetActive(true);
			}
			else
			{
				_objStartButton.SetActive(true);
				_objMissionButton.SetActive(false);
				_objRouteSelectButton.SetActive(false);
			}

			_informationButtonCollider = _objMateInformationButton.GetComponent<BoxCollider>();
			_informationButtonBg = _objMateInformationButton.transform.FindChild("Background").GetComponent<UISprite>();
			_infoBadge = _objMateInformationButton.transform.FindChild("Badge").gameObject;
			_infoBadgeLabelObj = _objMateInformationButton.transform.FindChild(BadgeLabelName).gameObject;

			// Both avatar folders sit under the platform-specific persistent path returned here.
			var persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath();
			this.AvatarSavePath = string.Format("{0}/{1}", persistentDataPath, DownloadImageSavePath.AvatarDirName);
			this.AvatarTmpSavePath = string.Format("{0}/{1}", persistentDataPath, DownloadImageSavePath.AvatarTmpDirName);

			// Must be created before HouseUpdateCheck, because dataTranceive writes into it.
			send_data_arr = new Dictionary<string, object>();

			var self_avatar_normal = string.Format("{0}/{1}/{2}{3}", persistentDataPath,
			                                       DownloadImageSavePath.AvatarDirName, Config.avatar_self_normal, Config.picture_file_ext);

			// Start does not finish until the mypage response, including its one-second avatar
			// delay, has been handled.
			yield return StartCoroutine(HouseUpdateCheck());
		}
		/// <summary>
		/// Called with the ticket count from the mypage response; a missing count reaches here as 0
		/// because Convert.ToInt32(null) returns 0, which plays the non-lovepass animation.
		/// </summary>
		void UpdateTicket(int TicketCount)
		{
			if(TicketCount == 0)
			{
				ButterflyController.PlayNonLovepassAnimation();
			}else
			{
				ButterflyController.PlayLovepassAnimation();
			}
		}

		/// <summary>
		/// 自分のアバター取得
		/// html側からダウンロードして保存したアバターたちを取得
		/// </summary>
		/// <returns>The status.</returns>
		public IEnumerator AvatarSetter(string path)
		{
			// Loads from disk when the file exists; otherwise downloads from _url, saves to path
			// and reads it back. wwwErrorFlag stays true unless that download fails, and only then
			// is the texture built and shown.
			byte[] imageByte = new byte[0];

			bool wwwErrorFlag = true;

			if(!File.Exists(path))
			{
				WWW www = new WWW(_url);
				yield return www;


				var persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath();
				// Local copy of the avatar folder path; the folder is created so that
				// WriteAllBytes into a path under it has a directory to write to.
				var AvatarSavePath = string.Format("{0}/{1}", persistentDataPath, DownloadImageSavePath.AvatarDirName);
				DirectoryInfo dir = new DirectoryInfo(AvatarSavePath);
				if(!dir.Exists)
				{
					dir.Create();
				}

				if(www.error == null && _url != null)
				{
					// Reading the file back means imageByte holds exactly the bytes written to
					// disk.
					File.WriteAllBytes(path, www.bytes);
					imageByte = File.ReadAllBytes(path);
				}
				else
				{
					wwwErrorFlag = false;
					Debug.Log("[MypageController]AvatarImage Nothing : " + www.error);
				}
			}
			else
			{
				imageByte = File.ReadAllBytes(path);
			}

			// A cached file, or a URL that was tried, reaches this check; the texture is built
			// only when the download did not fail.
			if(File.Exists(path) || _url != null)
			{
				if(wwwErrorFlag)
				{
					// LoadImage replaces the texture's size and format with those of the decoded
					// image, so these constructor values only serve until it runs.
					_myAvatarTexture = new Texture2D(480, 480, TextureFormat.DXT1, false);

					_myAvatarTexture.LoadImage(imageByte);

					NGUIImageSetter.ImgSet(_myAvatarTexture, _myAvatar, -185f, -6f, 50f);
					// Start and end positions are the same, so the visible change is the alpha
					// going from 0 to 1.
					_myAvatarMoveHandler.SetMovePosition(new Vector3(-185, -6, 50), new Vector3(-185, -6, 50), 500);
					_myAvatarMoveHandler.SetScale(480, 480);
					_myAvatarMoveHandler.SetAlpha(0.0f, 1.0f, 500, 0);
					_myAvatarMoveHandler.MoveStart();

					BoxCollider collider = _myAvatar.GetComponent<BoxCollider>();
					// The collider is narrowed and shifted so that only part of the avatar image
					// reacts to taps.
					collider.size = new Vector3(0.3f, 1f, 1f);
					collider.center = new Vector3(-0.15f, 0f, -1f);
				}
			}

			Destroy(_loadImage);
		}

		/// <summary>
		/// When the mission pref equals Config.True, it goes straight to a scene: 21 if the
		/// must-play mission animation pref is set to true, else 20. Otherwise it requests the
		/// story start API and lets dataTranceive choose the scene.
		/// </summary>
		public IEnumerator StartButton()
		{
			if(PlayerPrefs.GetInt(Config.PREFSKEYS_IS_MISSION) == Config.True)
			{
				int nextSceneId = PlayerPrefs.HasKey(Config.PREFSKEYS_MUST_PLAY_STORY_MISSION_ANIMATION) &&
								  PlayerPrefs.GetInt(Config.PREFSKEYS_MUST_PLAY_STORY_MISSION_ANIMATION) == Config.True
									  ? 21
									  : 20;
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel (nextSceneId);
			}
			else
			{
				_CallApi = ApiStoryStart;
				yield return StartCoroutine(dataTranceive());
			}
		}

		/// <summary>
		/// AvailableCollectionCnt of 0 or 1 goes to scene 23; 2 or more goes to scene 22.
		/// </summary>
		void GachaButton()
		{
			if(AvailableCollectionCnt <= 1)
			{
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel (23);
			}
			else
			{
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel (22);
			}
		}

		/// <summary>
		/// Fades out to a fixed scene number, like the other one-line button handlers below.
		/// </summary>
		void ClosetButton()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (14);
		}

		void AvatarRoomButton()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (37);
		}

		void RecieveBoxButton()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (12);
		}

		void PortalButton()
		{
			// Loads a web page into the shared popup, then shows it; the page must be set before
			// the popup is activated.
			_objPopup.SendMessage("PUWebview", "http://portal.example/webview/portal_top.php");
			_objPopup.SendMessage ("Active", true);
		}

		void OnMyAvatar()
		{
			// The status popup comes from MyStatusController on this same GameObject; if that
			// component is missing the call throws.
			MyStatusController _mysController = GetComponent<MyStatusController>();
			_mysController.DisplayStatusPopUp();
		}


		private void CheckBtnActiveFromRegStep()
		{
			if(PlayerPrefs.GetInt(Config.PREFSKEYS_REG_STEP) < 10)
			{
			}
		}

		/// <summary>
		/// Sets _CallApi first, because dataTranceive uses it both to build the request and to
		/// choose the mypage branch for the response.
		/// </summary>
		private IEnumerator HouseUpdateCheck()
		{
			_CallApi = ApiMypage;
			yield return StartCoroutine(dataTranceive());
		}

		/// <summary>
		/// A nonzero avatar-update pref forces a fresh download through the staging folder;
		/// otherwise AvatarSetter reads the cached file and downloads only when it is missing.
		/// </summary>
		private void CheckInnerAvatarData()
		{
			var self_avatar_normal = string.Format("{0}{1}", Config.avatar_self_normal, Config.picture_file_ext);

			if(PlayerPrefs.GetInt (Config.PREFSKEYS_AVATAR_UPDATE) != 0)
			{
				StartCoroutine(prepareSaveAvatar());
			}
			else
			{
				StartCoroutine(AvatarSetter(string.Format("{0}/{1}", this.AvatarSavePath, self_avatar_normal)));
			}
		}

		/// <summary>
		/// Downloads into the staging folder, then swaps folders only if the file arrived. On
		/// success the old folder is deleted, staging is renamed to it, the avatar is shown and the
		/// update pref is cleared. On failure the old files stay, nothing is shown, and the pref
		/// remains set, so the next visit tries again.
		/// </summary>
		private IEnumerator prepareSaveAvatar()
		{
			var self_avatar_normal = string.Format("{0}{1}", Config.avatar_self_normal, Config.picture_file_ext);
			var get_self_normal_url = _url;

			// avatar保存用のディレクトリ作成
			// AvatarSavePath => persistentDataPath/Avatar フォルダが無ければ作成
			DirectoryInfo dir = new DirectoryInfo (this.AvatarSavePath);
			if (!dir.Exists) {
				dir.Create ();
			}

			// tmpフォルダを作成し、画像保存
			// AvatarTmpSavePath => persistentDataPath/Avatar_tmp
			DirectoryInfo dir_tmp = new DirectoryInfo (this.AvatarTmpSavePath);
			if (!dir_tmp.Exists) {
				dir_tmp.Create ();
			}
			yield return StartCoroutine (saveAvatar(self_avatar_normal, get_self_normal_url));

			if(File.Exists(string.Format("{0}/{1}", this.AvatarTmpSavePath, self_avatar_normal)))
			{
				// DirectoryInfo.MoveTo fails if the destination exists, so the old avatar folder
				// is removed recursively first.
				dir.Delete(true);
				dir_tmp.MoveTo(this.AvatarSavePath);
				yield return StartCoroutine (AvatarSetter(string.Format("{0}/{1}", this.AvatarSavePath, self_avatar_normal)));

				PlayerPrefs.DeleteKey (Config.PREFSKEYS_AVATAR_UPDATE);
			}
			else
			{
				yield return null;
			}
		}

		/// <summary>
		/// On a download error it only logs, so no staging file is written, and prepareSaveAvatar
		/// reads that absence as failure.
		/// </summary>
		private IEnumerator saveAvatar (string save_file_name, string request_url) {

			var pic_save_path = string.Format("{0}/{1}", this.AvatarTmpSavePath, save_file_name);

			//APIから連携してきたURLを使って画像を取得
			WWW pic_getter = new WWW (request_url);
			yield return pic_getter;

			if (pic_getter.error != null) {
				Debug.Log (string.Format ("load error : {0} \nerror : {1}", request_url, pic_getter.error));
			} else {
				//tmp用フォルダ作成
				DirectoryInfo dir_tmp = new DirectoryInfo (this.AvatarTmpSavePath);
				if (!dir_tmp.Exists) {
					dir_tmp.Create ();
				}

				File.WriteAllBytes (pic_save_path, pic_getter.bytes);

				Debug.Log (pic_save_path + " Download OK");
			}
		}

		/// <summary>
		/// Waits for the login bonus and then the message card bonus, then shows the kept mate
		/// assist list, but only when the response asked for it.
		/// </summary>
		public IEnumerator SetMateAssistHistory()
		{
			while(!_loginBonus.isDone())
			{
				yield return null;
			}
			while (!_messageCardBonus.isDone())
			{
				yield return null;
			}

			if(KeepMateAssistDisplayFlag)
			{
				_mateAssistHistoryController.DisplayMateAssistHistory(KeepMateAssistList);
			}
		}

		/// <summary>
		/// Waits for the login bonus, the message card bonus and, when flagged, the mate assist
		/// history, then shows the promotion list. Closing the popup calls DisplayPromotionDone,
		/// which releases the portal and bingo coroutines.
		/// </summary>
		private IEnumerator DisplayPromotionPopup(IList promotionData)
		{
			while(!_loginBonus.isDone())
			{
				yield return null;
			}

			while (!_messageCardBonus.isDone())
			{
				yield return null;
			}

			if(KeepMateAssistDisplayFlag)
			{
				while(!_mateAssistHistoryController.isDone())
				{
					yield return null;
				}
			}

			_objPopup.SendMessage ("SetSize", "xlarge");
			_objPopup.SendMessage ("PUDragImageList", promotionData);
			_objPopup.GetComponent <NGUIPopUpWindowController>().PUCloseButtonMethodSetter("DisplayPromotionDone", this.gameObject);
		}

		private void DisplayPromotionDone()
		{
			this.isDonePromotion = true;
			// The close callback is cleared so that closing later dialogs in the shared popup does
			// not run DisplayPromotionDone again.
			_objPopup.GetComponent <NGUIPopUpWindowController>().PUCloseButtonMethodSetter(string.Empty, null);
		}

		/// <summary>
		/// Waits for the same chain as the promotion plus isDonePromotion, then triggers the news
		/// handler on this GameObject. isDonePortal is left for DisplayPortalDone to set.
		/// </summary>
		private IEnumerator DisplayPortalPopUp()
		{
			while (!_loginBonus.isDone())
			{
				yield return null;
			}

			while (!_messageCardBonus.isDone())
			{
				yield return null;
			}

			if (KeepMateAssistDisplayFlag)
			{
				while (!_mateAssistHistoryController.isDone())
				{
					yield return null;
				}
			}

			while (!this.isDonePromotion)
			{
				yield return null;
			}

			// ニュースボタン動作が不安定だったので、ボタン処理を実行
			gameObject.SendMessage("OnNews");
		}

		/// <summary>
		/// Releases the bingo coroutines that wait on isDonePortal.
		/// </summary>
		private void DisplayPortalDone()
		{
			this.isDonePortal = true;
		}


		/// <summary>
		/// Waits through the portal step, then shows the bingo promotion image in the shared popup.
		/// The image is a new UISprite object whose texture is fetched from bingoUrl.
		/// </summary>
		private IEnumerator DisplayBingoPromotionPop(string bingoUrl)
		{
			while (!_loginBonus.isDone())
			{
				yield return null;
			}

			while (!_messageCardBonus.isDone())
			{
				yield return null;
			}

			if (KeepMateAssistDisplayFlag)
			{
				while (!_mateAssistHistoryController.isDone())
				{
					yield return null;
				}
			}

			while (!this.isDonePromotion)
			{
				yield return null;
			}

			while (!this.isDonePortal)
			{
				yield return null;
			}

			_objPopup.SendMessage ("SetSize", "xlarge");
			_objPopup.SendMessage("CloseButtonCreate");

			GameObject objSprite = new GameObject();
			objSprite.name = "Sprite";
			objSprite.AddComponent<UISprite>();
			_objPopup.SendMessage("PUGameObject", objSprite);
			_objPopup.SendMessage("Active", true);

			StartCoroutine(NGUIImageSetter.ImgSetUrl(bingoUrl, objSprite,
												   objSprite.transform.localPosition,
												   objSprite.transform.localPosition));
			// The pref is marked right after the image load starts, not when the popup closes, so
			// the promotion is not offered again until a new bingo id clears it.
			PlayerPrefs.SetInt(Config.PREFSKEYS_BINGO_PROMOTION, Config.True);
		}

		/// <summary>
		/// ビンゴ初回起動時 ビンゴを開く
		/// </summary>
		/// <param name="bingoController"></param>
		/// <returns></returns>
		private IEnumerator DisplayBeginnerBingo(BingoController bingoController)
		{
			// Waits for every earlier popup step, including the bingo promotion flag, then opens
			// bingo through the controller; a null controller is skipped.
			while (!_loginBonus.isDone())
			{
				yield return null;
			}

			while (!_messageCardBonus.isDone())
			{
				yield return null;
			}

			if (KeepMateAssistDisplayFlag)
			{
				while (!_mateAssistHistoryController.isDone())
				{
					yield return null;
				}
			}

			while (!this.isDonePromotion)
			{
				yield return null;
			}

			while (!this.isDonePortal)
			{
				yield return null;
			}

			while (!this.isDoneBingoPromotion)
			{
				yield return null;
			}


			if (bingoController != null)
			{
				bingoController.OnBingoButton();
			}
		}

		/// <summary>
		/// メッセージカードボーナスポップアップ
		/// </summary>
		/// <param name="MessageCardBonusList"></param>
		/// <returns></returns>
		private IEnumerator DisplayMessageCardBonus(IList MessageCardBonusList)
		{
			// Waits only for the login bonus. When AppData.CardItemData is set, the list is moved
			// to AppData.CardBonusList and null is passed on instead.
			while(!_loginBonus.isDone())
			{
				yield return null;
			}

			// 撮影ミニゲームから遷移してきた場合 待たない
			if (AppData.CardItemData != null)
			{
				AppData.CardBonusList = MessageCardBonusList;
				MessageCardBonusList = null;
			}

			StartCoroutine(_messageCardBonus.MessageCardBonusMypagePopup(MessageCardBonusList));
		}

		/// <summary>
		/// ログインボーナスポップアップ
		/// </summary>
		/// <param name="stampData"></param>
		/// <returns></returns>
		public IEnumerator DisplayLoginPopup(IDictionary stampData)
		{
			// カムバックボーナス済みでなければ
			if(!this.isDoneComebackBonus)
			{
				// カムバックボーナスが終わるまで待つ
				while (!_comebackBonus.isDone())
				{
					yield return null;
				}
			}

			// Runs only after the comeback bonus has finished, or straight away when the response
			// had no comeback bonus and isDoneComebackBonus was set.
			_loginBonus.SendMessage("SetLoinBonusStatus", stampData);

		}

		private IEnumerator dataTranceive()
		{
			// With no clone, it builds one, fills and sends the request, and polls until done.
			// With a clone already present, it skips sending and reads that clone's result.
			if(!_dataTranceiverPrefClone)
			{
				_dataTranceiverPrefClone = Instantiate(_DataTranceiverPref) as GameObject;

				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(_CallApi);

				// Scene type and asset bundle type are both sent as 1 on every request from this
				// screen.
				send_data_arr[Config.ApiSendDataKeySceneType] = 1;
				send_data_arr[Config.ApiSendDataKeyAssetbundleType] = 1;

				// Echoes back the clear date that the previous mypage response stored after
				// clearing prefs.
				send_data_arr[Config.ApiSendDataKeyLastPrefsClearDate] = PlayerPrefs.GetString (Config.ApiSendDataKeyLastPrefsClearDate);

				// The saved bingo id is sent only when one exists; the bingo branch below writes
				// or deletes it.
				if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_ID))
				{
					send_data_arr[ApiConfig.BingoId] = PlayerPrefs.GetInt(Config.PREFSKEYS_BINGO_ID);
				}

				//要送信データを渡す
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);

				//データを送信し、返ってくるまでループ
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
				while (!_dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
				{
					yield return null;
				}
			}

			//返ってきたデータを上手く処理できるかは分かりませんが、こんなかんじ
			IDictionary receive_data_arr = _dataTranceiverPrefClone ?
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() :
				null;
			if(receive_data_arr != null)
			{
				//通信用オブジェクト削除
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
				// Destroying the clone here lets the next call to either transfer coroutine start
				// a new transfer.
				Destroy(_dataTranceiverPrefClone);
				if((bool)receive_data_arr["result"])
				{
					// Story start response: the ticket counts are saved first. If the pet
					// registration flag is set, it goes to scene 40; otherwise the story status
					// picks the next step.
					if(_CallApi == ApiStoryStart)
					{
						PlayerPrefs.SetInt(Config.PREFSKEYS_TICKET_COUNT,int.Parse(receive_data_arr[Config.ApiReceiveDataKeyTicketCount].ToString()));
						PlayerPrefs.SetInt(Config.PREFSKEYS_CHARGE_TICKET_COUNT,int.Parse(receive_data_arr[Config.ApiReceiveDataKeyChargeTicketCount].ToString()));

						Debug.Log("Convert.ToBoolean( receive_data_arr[ StoryPlayConfig.ApiReceiveDataKeyIsPetRegist ]=" + Convert.ToBoolean(receive_data_arr[Config.ApiReceiveDataKeyIsPetRegist]));
						if(Convert.ToBoolean(receive_data_arr[Config.ApiReceiveDataKeyIsPetRegist]))
						{
							NGUIFadeInAndOut.FadeOutApplicationLoadLevel (40);
						}
						else
						{
							switch(int.Parse(receive_data_arr[Config.ApiReceiveDataKeyStoryStatus].ToString()))
							{
							case (int)Config.StoryStatus.Heel:
								int serverStoryId = int.Parse(receive_data_arr[Config.ApiReceiveDataKeyStoryId].ToString());
								// The MainStory tmp.dat file is deleted only when the server's
								// story id differs from the saved one; the same id keeps it.
								if(serverStoryId != PlayerPrefs.GetInt(Config.PREFSKEYS_MAIN_STORY_ID))
								{
									PlayerPrefs.SetInt(Config.PREFSKEYS_STORY_PLAY_STATUS, (int)Config.StoryPlayStatus.Heel);

									var persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath();
									var _file_path = string.Format("{0}/{1}/", persistentDataPath, "MainStory");
									string file = _file_path + "tmp.dat";
									if (System.IO.File.Exists(file))
									{
										System.IO.File.Delete(file);
										UnityEngine.Debug.Log("File Deleted");
									}
								}
								AppData.StoryFilePath = (string)receive_data_arr[Config.ApiReceiveDataKeyStoryFilePath];
								PlayerPrefs.SetInt(Config.PREFSKEYS_MAIN_STORY_ID, int.Parse(receive_data_arr[Config.ApiReceiveDataKeyStoryId].ToString()));
								PlayerPrefs.SetString("story_scenario_name", receive_data_arr[Config.ApiReceiveDataKeyStoryScenarioName].ToString());
								AppData.StoryFileID = System.Convert.ToInt32(receive_data_arr[Config.ApiReceiveDataKeyStoryFileName]);
								PlayerPrefs.SetInt("total_story_game_score", int.Parse(receive_data_arr[Config.ApiReceiveDataKeyTotalStoryGameScore].ToString()));

								AppData.StoryPlayMode = Config.StoryPlayMode.Original;

								NGUIFadeInAndOut.FadeOutApplicationLoadLevel (17);
								break;

							// Not enough lovepass: either the refill window or the shop prompt,
							// depending on the saved charge ticket count.
							case (int)Config.StoryStatus.NotLovePass:
								Debug.Log("not love pass !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
								MakeFillupTicketWindow();
								break;

							case (int)Config.StoryStatus.Mission:
								Debug.Log("Mission !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
								NGUIFadeInAndOut.FadeOutApplicationLoadLevel (20);
								break;

							case (int)Config.StoryStatus.NotRouteSelect:
								Debug.Log("not route select !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
								NGUIFadeInAndOut.FadeOutApplicationLoadLevel (15);
								break;

							// Unknown story status: the popup shows two error labels with a yes
							// button and no close button.
							default:
								Debug.Log("error : return story_status = " + receive_data_arr[Config.ApiReceiveDataKeyStoryStatus].ToString());
								_objPopup.SendMessage ("PULabel", Config.ERR_MSG001);
								_objPopup.SendMessage ("PULabel", Config.ERR_MSG002);
								_objPopup.SendMessage ("PUYesButtonMethodSetter", "OnClickTopButton");
								_objPopup.SendMessage ("CloseButtonDelete");
								_objPopup.SendMessage ("PUYNButton", this.gameObject);
								_objPopup.SendMessage ("Active", true);
								_objPopup.GetComponent <NGUIPopUpWindowController>().default_on = true;
								break;
							}
						}

					}
					else if(_CallApi == ApiMypage)
					{
						// ログインボーナスのステータスを取得
						var stampStatus = receive_data_arr[ApiConfig.stamp] as IDictionary;

						// ログイン回数
						int loginStampStatus = Convert.ToInt32( stampStatus[ApiConfig.stamp_id] );

						// Mypage response starts here. The mate assist list is kept only when the
						// display flag is on, and popup coroutines read it later.
						KeepMateAssistDisplayFlag = Convert.ToBoolean( receive_data_arr[ApiConfig.mate_assist_display_flag] );
						bool MateAssistLevelUpFlag = Convert.ToBoolean( receive_data_arr[ApiConfig.level_up_flag] );

						if(KeepMateAssistDisplayFlag)
						{
							KeepMateAssistList = receive_data_arr[ApiConfig.mate_assist_list] as IList;
						}

						if(MateAssistLevelUpFlag)
						{
							PlayerPrefs.SetInt(Config.PREFSKEYS_TOWN_LEVELUP_FLAG, Config.True);
						}

						// For each town part id, a finish time after now schedules a grade-up
						// notification, and any other time cancels it. A finish time that fails to
						// parse stays DateTime.MinValue and so cancels. The cleaning notification
						// is also reset from each entry's next tap date.
						if(receive_data_arr[Config.ApiReceiveDataKeyUpdateGradeUpFinishList] != null)
						{
							var updateGradeUpFinishList = receive_data_arr[Config.ApiReceiveDataKeyUpdateGradeUpFinishList] as IDictionary;

							AotSafe.ForEach(updateGradeUpFinishList.Keys, (string u_town_parts_id) =>
							{
								var data = (IDictionary)updateGradeUpFinishList[u_town_parts_id];
								DateTime finishDate;
								DateTime.TryParse(data[ApiConfig.finishDate].ToString(), out finishDate);

								if(finishDate > System.DateTime.Now)
								{
									LocalNotificationUtility.UpdateLocalNotificationGradeUp(
										Convert.ToInt32(u_town_parts_id),
										finishDate,
										data[ApiConfig.name].ToString()
										);
								}
								else
								{
									LocalNotificationPlugin.cancelLocalPush(Convert.ToInt32(u_town_parts_id));
								}

								DateTime nextTapDate = Convert.ToDateTime(data[ApiConfig.nextTapDate]);
								LocalNotificationUtility.UpdateLocalNotificationCleaning(nextTapDate, true);
							});
						}

						// The server pet name is stored when there is no local one. When a local
						// one exists, it is replaced only by a non-empty, different name, so an
						// empty server name keeps the local value.
						if(receive_data_arr.Contains(Config.ApiReceiveDataKeyPetName)
						   && receive_data_arr[Config.ApiReceiveDataKeyPetName] != null)
						{
							var petName = Convert.ToString(receive_data_arr[Config.ApiReceiveDataKeyPetName]);
							if(PlayerPrefs.HasKey(Config.PREFSKEYS_PET_NAME))
							{
								var localPetName = PlayerPrefs.GetString(Config.PREFSKEYS_PET_NAME);
								if(! petName.Equals(string.Empty) && ! petName.Equals(localPetName))
								{
									PlayerPrefs.SetString(Config.PREFSKEYS_PET_NAME, petName);
								}
							}
							else
							{
								PlayerPrefs.SetString(Config.PREFSKEYS_PET_NAME, petName);
							}
						}

						//ハント中のポップアップ制御
						int huntId = Convert.ToInt32(receive_data_arr[ApiConfig.HuntId]);
						// A nonzero hunt id creates the hunt controller and reskins the hunt
						// button with an image for that id. This yield pauses everything after it
						// in this response, including popups and the avatar, until the image load
						// reports done.
						if(huntId != 0)
						{
							//ハント情報をユーザーデータへ登録
							UserData.HuntId = huntId;
							GameObject HuntObj = (GameObject)Instantiate(Resources.Load(ObjHuntControllerPath), Vector3.zero, Quaternion.identity);
							HuntObj.name = "HuntPopUpController";
							GameObject huntStatusBtn = GameObject.Find("HuntStatusButton");

							//ボタンの画像を変える
							GameObject huntStatusBtnBg = huntStatusBtn.transform.FindChild("Background").gameObject;
							//背景差し替え
							WebBaseSceneCreater webBaseSceneCreater = gameObject.AddComponent<WebBaseSceneCreater>();
							string huntStatusBtnBgUrl = "img/hunt/" + UserData.HuntId.ToString() + "/BtnMypageHuntStatus.png";
							webBaseSceneCreater.AddSpriteObjectsInfoList( huntStatusBtnBgUrl, huntStatusBtnBg, true, true );

							//画像のセット
							StartCoroutine (webBaseSceneCreater.CreateStart ());
							while (!webBaseSceneCreater.isDone ())
							{
								yield return null;
							}
							Destroy (gameObject.GetComponent<WebBaseSceneCreater>());
							//ボタンにスクリプトをセットする

							huntStatusBtn.GetComponent<UIButtonMessage>().target = HuntObj;
							huntStatusBtn.GetComponent<UIButtonMessage>().functionName = "BeginHuntStatusApi";
							HuntObj.GetComponent<HuntPopUpController>().MypageController = this;
							HuntObj.GetComponent<HuntPopUpController>().ReceiveBoxBadgeCount = System.Convert.ToInt32(receive_data_arr[ApiConfig.StockReceivableCount]);
						}
						else
						{
							// With no hunt, the button is deactivated, and GameObject.Find cannot
							// locate it again afterwards.
							GameObject.Find("HuntStatusButton").SetActive(false);
						}

						// Fes1stボタンON
						if((bool)receive_data_arr[ApiConfig.DalsanixEntry])
						{
							// An entry of true shows the button and stores Config.True; any other
							// value stores Config.False and leaves the button as in the scene.
							_objMypage.transform.FindChild("DalsanixMypageButton").gameObject.SetActive(true);
							PlayerPrefs.SetInt(Config.PREFSKEYS_DALSANIX_ENTRY, Config.True);
						}
						else
						{
							PlayerPrefs.SetInt(Config.PREFSKEYS_DALSANIX_ENTRY, Config.False);
						}

						//ビンゴ開催中チェック
						if (receive_data_arr.Contains(ApiConfig.BingoId))
						{
							int bingoId = Convert.ToInt32(receive_data_arr[ApiConfig.BingoId]);
							if (0 < bingoId)
							{
								string urlBingo = Convert.ToString(receive_data_arr[ApiConfig.BingoStoryFileUrl]);
								//ビンゴが変わった場合、保持する情報をクリアする
								if(!PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_ID)
								    || PlayerPrefs.GetInt(Config.PREFSKEYS_BINGO_ID) != bingoId)
								{
									PlayerPrefs.SetInt(Config.PREFSKEYS_BINGO_ID, bingoId);
									// The id was just saved, so only the read-story check decides
									// whether that key is deleted.
									if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_ID)
									   && PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_READ_STORY))
									{
										PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_READ_STORY);
									}

									if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_PROMOTION))
									{
										PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_PROMOTION);
									}
								}
								AppData.IsBingoTerm = true;

								GameObject bingoControllerObject = Instantiate(Resources.Load(Config.BingoPrefabControllerPath)) as GameObject;

								var endDate = Convert.ToDateTime(receive_data_arr[ApiConfig.BingoEndDate]);

								var bingoController = bingoControllerObject.GetComponent<BingoController>();

								bingoController.InitBingoController(this,
																	bingoId,
																	Convert.ToBoolean(receive_data_arr[ApiConfig.IsFirstBingo]),
																	endDate,
																	Convert.ToInt32(receive_data_arr[ApiConfig.BingoReceiveStock]),
																	Convert.ToString(receive_data_arr[ApiConfig.BingoStoryFileUrl]),
																	Convert.ToInt32(receive_data_arr[ApiConfig.BingoStoryFileName]));

								// ビンゴのプロモーションポップアップ文言を条件判定を掛け表示する
								if(!PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_PROMOTION) ||
								   PlayerPrefs.GetInt(Config.PREFSKEYS_BINGO_PROMOTION) == Config.False)
								{
									// The promotion popup runs only while the promotion pref is
									// missing or false; otherwise its step is marked done so
									// DisplayBeginnerBingo does not wait on it.
									StartCoroutine(DisplayBingoPromotionPop(urlBingo + DownLoadUrlConfig.BingoPromotion));
								}
								else
								{
									this.isDoneBingoPromotion = true;
								}

								// Time left until the bingo end; for example, an end two hours
								// ahead gives 7200 TotalSeconds, which passes the check below.
								var endSpan = endDate - System.DateTime.Now;

								// ビンゴが始まっていることとポーズ中ではない場合、ビンゴストーリーの遊び方を開く
								if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_READ_STORY) &&
								   PlayerPrefs.GetInt(Config.PREFSKEYS_BINGO_READ_STORY) != Config.False &&
								   endSpan.TotalSeconds > 0)
								{
									StartCoroutine(DisplayBeginnerBingo(bingoController));
								}
								else
								{
									if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_READ_STORY))
									{
										PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_READ_STORY);
									}
								}
							}
							else
							{
								AppData.IsBingoTerm = false;
								if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_READ_STORY))
								{
									PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_READ_STORY);
								}
								if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_ID))
								{
									PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_ID);
								}
								if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_PROMOTION))
								{
									PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_PROMOTION);
								}
							}
						}
						else
						{
							AppData.IsBingoTerm = false;
							if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_READ_STORY))
							{
								PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_READ_STORY);
							}
							if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_ID))
							{
								PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_ID);
							}
							if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_PROMOTION))
							{
								PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_PROMOTION);
							}
						}

						// ビンゴイベント用チェック
						if(receive_data_arr.Contains(ApiConfig.BingoClearCheckFlag))
						{
							AppData.isBingoMissionCount = Convert.ToBoolean (receive_data_arr[ApiConfig.BingoClearCheckFlag]);
						}
						else
						{
							if(PlayerPrefs.HasKey(Config.PREFSKEYS_CLOSET_EXTEND_COUNT))
							{
								PlayerPrefs.DeleteKey(Config.PREFSKEYS_CLOSET_EXTEND_COUNT);
							}
							if(PlayerPrefs.HasKey(Config.PREFSKEYS_PARTY_COUNT))
							{
								PlayerPrefs.DeleteKey(Config.PREFSKEYS_PARTY_COUNT);
							}
							if(PlayerPrefs.HasKey(Config.PREFSKEYS_DIA_GACHA_COUNT))
							{
								PlayerPrefs.DeleteKey(Config.PREFSKEYS_DIA_GACHA_COUNT);
							}
							if(PlayerPrefs.HasKey(Config.PREFSKEYS_BINGO_READ_STORY))
							{
								PlayerPrefs.DeleteKey(Config.PREFSKEYS_BINGO_READ_STORY);
							}
						}

						if(receive_data_arr[ApiConfig.AssetbundleAtlasVersion] != null && GameObject.Find(ObjAssetBundle))
						{
							// The atlas version is sent to the loader as a double truncated to an
							// int, so 3.0 becomes 3; this is skipped when the loader object is not
							// in the scene.
							GameObject.Find(ObjAssetBundle).SendMessage("LoadStart",(int)(Convert.ToDouble(receive_data_arr[ApiConfig.AssetbundleAtlasVersion])));
						}
						// Each value below is written only when present, so a missing key keeps
						// the previously saved pref.
						if(receive_data_arr[ApiConfig.appli_point] != null)
						{
							PlayerPrefs.SetInt(Config.PREFSKEYS_APPLIPOINT, Convert.ToInt32(receive_data_arr[ApiConfig.appli_point]));
						}
						if(receive_data_arr[ApiConfig.exchange_coin] != null)
						{
							PlayerPrefs.SetInt(Config.PREFSKEYS_EXCHANGECOIN, Convert.ToInt32(receive_data_arr[ApiConfig.exchange_coin]));
						}
						if(receive_data_arr[ApiConfig.ticketCount] != null)
						{
							PlayerPrefs.SetInt(Config.PREFSKEYS_TICKET_COUNT, Convert.ToInt32(receive_data_arr[ApiConfig.ticketCount]));
						}
						if(receive_data_arr[ApiConfig.reg_step] != null)
						{
							PlayerPrefs.SetInt(Config.REGISTAR_STEP_KEY, Convert.ToInt32(receive_data_arr[ApiConfig.reg_step]));
						}
						if(receive_data_arr[ApiConfig.charge_ticket_count] != null)
						{
							PlayerPrefs.SetInt(Config.PREFSKEYS_CHARGE_TICKET_COUNT,Convert.ToInt32(receive_data_arr[ApiConfig.charge_ticket_count]));
						}

						// Status update runs after the point and ticket prefs are written, so the
						// base window reads the new values.
						GameObject.Find(ObjBaseControllerName).GetComponent<BaseWindowController>().StatusUpdate();

						if(receive_data_arr[ApiConfig.Banner.BannerList] != null)
						{
							GameObject.Find(ObjBannerBaseName).SendMessage("BannerListSet", (IList)receive_data_arr[ApiConfig.Banner.BannerList]);
						}
						else
						{
							// With no banner list, the banner base is deactivated, and later
							// GameObject.Find calls cannot locate it.
							GameObject.Find(ObjBannerBaseName).SetActive(false);
						}

						UpdateTicket(Convert.ToInt32(receive_data_arr[ApiConfig.ticketCount]));

						#region コメバックボーナス表示
						// The comeback bonus is keyed on the item list. When present, info and
						// items are sent before the popup opens; when absent, the flag lets
						// DisplayLoginPopup skip its wait.
						if(receive_data_arr[ApiConfig.comeback_bonus_item_list] != null)
						{
							_comebackBonus.SendMessage("SetComebakcBonusInfo", (IDictionary)receive_data_arr[ApiConfig.comeback_bonus_info]);
							_comebackBonus.SendMessage("SetComebakcBonusItemList", (IList)receive_data_arr[ApiConfig.comeback_bonus_item_list]);
							_comebackBonus.SendMessage("GetComebackBonusPopup");
						}
						else
						{
							// カムバックボーナスがない場合は、オフにする
							this.isDoneComebackBonus = true;
						}
						#endregion

						//カードタウンボーナス
						//assetbundleとフレームに依存するのでボーナス表示の前に処理をかます
						StartCoroutine(DisplayLoginPopup((IDictionary)receive_data_arr[ApiConfig.stamp]));

						StartCoroutine(DisplayMessageCardBonus((IList)(receive_data_arr[ApiConfig.card_item_bonus_list])));

						// AppParty ならびに ポータルボーナスポップアップの表示タイミングを後続にする
						StartCoroutine(SetMateAssistHistory());

						// isDonePromotion is set before any coroutine reads it; without a daily
						// promotion it is true at once, so the portal and bingo steps do not wait.
						if(Convert.ToBoolean(receive_data_arr[ApiConfig.is_daily_promotion]))
						{
							this.isDonePromotion = false;
							IList promotionData = receive_data_arr[Config.ApiReceiveDataKeyPromotionList] as IList;
							StartCoroutine(DisplayPromotionPopup(promotionData));
						}
						else
						{
							this.isDonePromotion = true;
						}
						PlayerPrefs.SetInt(Config.PREFSKEYS_STOCK_RECEIVABLE_COUNT, Convert.ToInt32(receive_data_arr[ApiConfig.StockReceivableCount]));
						// A count of 0, or no count, turns the gacha button flag off; a positive
						// count leaves that flag as it was.
						if(receive_data_arr[Config.ApiReceiveDataKeyCollectionCount] != null)
						{
							AvailableCollectionCnt = Convert.ToInt32(receive_data_arr[Config.ApiReceiveDataKeyCollectionCount]);
							if(AvailableCollectionCnt == 0)
							{
								UserData.IsBtnGachaEnable = false;
							}
						}
						else
						{
							UserData.IsBtnGachaEnable = false;
						}
						if(GameObject.Find(ObjTutorialContllerName))
						{
							GameObject.Find(ObjTutorialContllerName).SendMessage("StartTutorial", receive_data_arr);
						}
						// A positive newest count enables the information button and shows the
						// count badge. A count of 0 changes nothing. A missing list disables the
						// button and greys its background.
						if(receive_data_arr[ApiConfig.newest_list] != null)
						{
							var newestData = receive_data_arr[ApiConfig.newest_list] as IDictionary;
							int newestCount = Convert.ToInt32(newestData[ApiConfig.newest_count]);
							if(newestCount > 0)
							{
								_informationButtonCollider.enabled = true;
								_infoBadge.SetActive(true);
								_infoBadgeLabelObj.SetActive(true);
								_informationButtonBg.spriteName = "BtnMypageNewinfo";
								mateRequestCount = newestCount;
								UILabel badgeLabel = _infoBadgeLabelObj.GetComponent<UILabel>();
								badgeLabel.text = string.Format("{0}", mateRequestCount.ToString());
							}
						}
						else
						{
							_informationButtonCollider.enabled = false;
							_infoBadge.SetActive(false);
							_infoBadgeLabelObj.SetActive(false);
							_informationButtonBg.spriteName = "BtnMypageNewinfoG";
						}
						stockReceivableCount = Convert.ToInt32(receive_data_arr[ApiConfig.StockReceivableCount]);

						//宝箱開封数
						if(0 < stockReceivableCount)
						{
							recieveBoxButton.transform.Find("Badge").gameObject.SetActive(true);
							recieveBoxButton.transform.Find(BadgeLabelName).gameObject.SetActive(true);
							string receieveCount = stockReceivableCount.ToString();
							stockBoxBadgeLabel = recieveBoxButton.transform.Find(BadgeLabelName).GetComponent<UILabel>();
							stockBoxBadgeLabel.text = string.Format("{0}", receieveCount);
						}

						// A route-not-selected story status overrides the button choice made in
						// Start and shows only the route-select button.
						if(receive_data_arr[ApiConfig.story_status] != null && Convert.ToInt32(receive_data_arr[ApiConfig.story_status]) == (int)Config.StoryStatus.NotRouteSelect)
						{
							_objRouteSelectButton.SetActive(true);
							_objMissionButton.SetActive(false);
							_objStartButton.SetActive(false);
						}

						// _url must be set before CheckInnerAvatarData, because both avatar paths
						// download from it.
						_url = receive_data_arr[ApiConfig.avatar_url].ToString();

						yield return new WaitForSeconds(1f);

						// 自分アバター表示
						CheckInnerAvatarData();

						bool pending_status = Convert.ToBoolean(receive_data_arr[ApiConfig.PendingStatus]);
						PendingStatusUpdate(pending_status);

						// playerPrefsのキーを削除
						IList key_list = (IList)receive_data_arr[ApiConfig.PlayerPrefsKeyClearList];
						if(key_list != null)
						{
							ClearPlayerPrefsKey(key_list);
							PlayerPrefs.SetString(Config.ApiSendDataKeyLastPrefsClearDate, System.Convert.ToString(receive_data_arr[ApiConfig.PlayerPrefsClearDateKey]));
						}

						// The portal popup is enabled only when the information flag key is
						// present, non-null and true; otherwise the bingo steps are released at
						// once.
						if(receive_data_arr.Contains(Information.InformationConfig.KeyDisplayInformationFlag)
						   && receive_data_arr[Information.InformationConfig.KeyDisplayInformationFlag] != null
						   && Convert.ToBoolean(receive_data_arr[Information.InformationConfig.KeyDisplayInformationFlag]))
						{
							// ポータルポップアップを有効にする
							this.isDonePortal = false;
							StartCoroutine(DisplayPortalPopUp());
						}
						else
						{
							// ポータルポップアップを無効にする
							this.isDonePortal = true;
						}
					}
				}
				// The payload is cleared only when a response arrived, so the next request starts
				// from an empty dictionary.
				send_data_arr.Clear();
				receive_data_arr = null;
			}
		}

		private void PendingStatusUpdate(bool status)
		{
		}

		/// <summary>
		/// Deletes each listed key by its string form; an empty list changes nothing.
		/// </summary>
		private void ClearPlayerPrefsKey(IList keyList)
		{
			for (int i = 0; i < keyList.Count; i++)
			{
				PlayerPrefs.DeleteKey(keyList[i].ToString());
			}
		}

		/// <summary>
		/// With charge tickets left, the refill prefab is shown inside the popup, which is moved
		/// under Mypage and stays there for later dialogs. With none left, a yes/no prompt offers
		/// the shop (OpenShopTop) or closing (OnClickClose).
		/// </summary>
		private void MakeFillupTicketWindow()
		{
			if(PlayerPrefs.GetInt(Config.PREFSKEYS_CHARGE_TICKET_COUNT) != 0)
			{
				GameObject fillupTicketClone = (GameObject)Instantiate(Resources.Load(FillUpTicketPath), Vector3.zero, Quaternion.identity);

				_objPopup.transform.parent = _objMypage.transform;
				_objPopup.transform.localScale = new Vector3 (1, 1, 1);
				
				_objPopup.SendMessage("PUGameObject", fillupTicketClone);
				_objPopup.SendMessage ("Active", true);
				
				_objPopup.GetComponent <NGUIPopUpWindowController>().default_on = true;
			}
			else
			{
				_objPopup.SendMessage ("Close");
				_objPopup.SendMessage ("PULabel", string.Format("{0}ラブパスが不足しています。\nショップでラブパスを購入しますか？", Config.BASE_FONT_COLOR));
				_objPopup.SendMessage ("PUYesButtonMethodSetter", "OpenShopTop");
				_objPopup.SendMessage ("PUNoButtonMethodSetter", "OnClickClose");
				_objPopup.SendMessage ("PUYNButton", this.gameObject);
				_objPopup.SendMessage ("SetSize", "Small");
				_objPopup.SendMessage ("Active", true);
			}
		}

		/// <summary>
		/// Closes the prompt first, then opens the shop through the status bar, if that object is
		/// found.
		/// </summary>
		private void OpenShopTop()
		{
			_objPopup.SendMessage ("Close");
			if( GameObject.Find(Config.OBJ_STATUSBAR) )
			{
				GameObject.Find(Config.OBJ_STATUSBAR).SendMessage("OnShopBtn");
			}
		}
		private void OnClickClose()
		{
			_objPopup.SendMessage ("Close");
		}


		/// <summary>
		/// Each call lowers the count by one; at 0 it does nothing. For example, 2 becomes 1 and
		/// the badge shows 1; 1 becomes 0, which hides the badge, disables the button and greys its
		/// background.
		/// </summary>
		public void MateRequestCountUpdate()
		{
			if(0 < mateRequestCount)
			{
				mateRequestCount--;
				if(mateRequestCount <= 0)
				{
					_informationButtonCollider.enabled = false;
					_infoBadge.SetActive(false);
					_infoBadgeLabelObj.SetActive(false);
					_informationButtonBg.spriteName = "BtnMypageNewinfoG";
				}
				else
				{
					_infoBadge.SetActive(true);
					_infoBadgeLabelObj.SetActive(true);
					UILabel badgeLabel = _infoBadgeLabelObj.GetComponent<UILabel>();
					badgeLabel.text = string.Format("{0}", mateRequestCount.ToString());
				}
			}
		}

		/// <summary>
		/// A count of 0 or less hides the badge. A positive count updates the cached label; if no
		/// label is cached, it shows the badge first and caches the label.
		/// </summary>
		public void StockBoxCountUpdate(int stockReceivableCountNew)
		{
			stockReceivableCount = stockReceivableCountNew;
			if(stockReceivableCount <= 0)
			{
				recieveBoxButton.transform.Find(BadgeLabelName).gameObject.SetActive(false);
				recieveBoxButton.transform.Find("Badge").gameObject.SetActive(false);
			}
			else
			{
				var receieveCount = stockReceivableCount.ToString();

				if(stockBoxBadgeLabel)
				{
					stockBoxBadgeLabel.text = receieveCount;
				}
				else
				{
					recieveBoxButton.transform.Find(BadgeLabelName).gameObject.SetActive(true);
					recieveBoxButton.transform.Find("Badge").gameObject.SetActive(true);
					stockBoxBadgeLabel = recieveBoxButton.transform.Find(BadgeLabelName).GetComponent<UILabel>();
					stockBoxBadgeLabel.text = string.Format("{0}", receieveCount);
				}
			}
		}

		public int GetStockReceivableCount()
		{
			return stockReceivableCount;
		}

		void TestRankingButton()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (55);
		}

		/// <summary>
		/// When the pref for the Dalsanix mission equals Config.True, it goes straight to scene 51;
		/// otherwise it requests the Dalsanix start API.
		/// </summary>
		void TestStoryButton()
		{
			if(PlayerPrefs.GetInt(Config.PREFSKEYS_DALSANIX_MISSION) == Config.True)
			{
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel (51);
			}
			else
			{
				_CallApi = Config.ApiDalsanixStart;
				StartCoroutine(testStoryDataTranceive());
			}
		}

		void DalsanixMypageButton()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (44);
		}

		/// <summary>
		/// Same transfer pattern as dataTranceive, but without the clear date or bingo id, and
		/// every successful response is handled as a story start. The pet registration flag is only
		/// logged, and the Heel case stores story data under the Dalsanix prefs before loading
		/// scene 48.
		/// </summary>
		private IEnumerator testStoryDataTranceive()
		{
			if(!_dataTranceiverPrefClone)
			{
				_dataTranceiverPrefClone = Instantiate(_DataTranceiverPref) as GameObject;

				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(_CallApi);

				send_data_arr[Config.ApiSendDataKeySceneType] = 1;
				send_data_arr[Config.ApiSendDataKeyAssetbundleType] = 1;

				//要送信データを渡す
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);

				//データを送信し、返ってくるまでループ
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
				while (!_dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
				{
					yield return null;
				}
			}

			//返ってきたデータを上手く処理できるかは分かりませんが、こんなかんじ
			IDictionary receive_data_arr;
			// As in dataTranceive, a destroyed or missing clone counts as false here, so there is
			// no result and nothing is handled.
			receive_data_arr = _dataTranceiverPrefClone ? _dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;
			if(receive_data_arr != null)
			{
				//通信用オブジェクト削除
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
				Destroy(_dataTranceiverPrefClone);
				if((bool)receive_data_arr["result"])
				{

					PlayerPrefs.SetInt(Config.PREFSKEYS_TICKET_COUNT,int.Parse(receive_data_arr[Config.ApiReceiveDataKeyTicketCount].ToString()));
					PlayerPrefs.SetInt(Config.PREFSKEYS_CHARGE_TICKET_COUNT,int.Parse(receive_data_arr[Config.ApiReceiveDataKeyChargeTicketCount].ToString()));

					Debug.Log("Convert.ToBoolean( receive_data_arr[ StoryPlayConfig.ApiReceiveDataKeyIsPetRegist ]=" + Convert.ToBoolean(receive_data_arr[Config.ApiReceiveDataKeyIsPetRegist]));
					switch(int.Parse(receive_data_arr[Config.ApiReceiveDataKeyStoryStatus].ToString()))
					{
					case (int)Config.StoryStatus.Heel:
						AppData.StoryFilePath = (string)receive_data_arr[Config.ApiReceiveDataKeyStoryFilePath];
						PlayerPrefs.SetInt(Config.PREFSKEYS_DALSANIX_STORY_ID, int.Parse(receive_data_arr[Config.ApiReceiveDataKeyStoryId].ToString()));
						PlayerPrefs.SetString(Config.PREFSKEYS_DALSANIX_STORY_FILENAME, receive_data_arr[Config.ApiReceiveDataKeyStoryScenarioName].ToString());
						AppData.StoryFileID = System.Convert.ToInt32(receive_data_arr[Config.ApiReceiveDataKeyStoryFileName]);
						AppData.StoryPlayMode = Config.StoryPlayMode.DalsanixStory;
						PlayerPrefs.SetInt(Config.PREFSKEYS_DALSANIX_STORY_CHOICE_TYPE, System.Convert.ToInt32(receive_data_arr[Config.ApiReceiveDataKeyStroyChoiceType]));

						NGUIFadeInAndOut.FadeOutApplicationLoadLevel (48);

						break;
					case (int)Config.StoryStatus.NotLovePass:
						Debug.Log("not love pass !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
						MakeFillupTicketWindow();
						break;
					case (int)Config.StoryStatus.Mission:
						Debug.Log("Mission !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
						NGUIFadeInAndOut.FadeOutApplicationLoadLevel (51);
						break;
					case (int)Config.StoryStatus.NotRouteSelect:
						Debug.Log("not route select !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
						NGUIFadeInAndOut.FadeOutApplicationLoadLevel (46); 
						break;
					default:
						Debug.Log("error : return story_status = " + receive_data_arr[Config.ApiReceiveDataKeyStoryStatus].ToString());
						_objPopup.SendMessage ("PULabel", Config.ERR_MSG001);
						_objPopup.SendMessage ("PULabel", Config.ERR_MSG002);
						_objPopup.SendMessage ("PUYesButtonMethodSetter", "OnClickTopButton");
						_objPopup.SendMessage ("CloseButtonDelete");
						_objPopup.SendMessage ("PUYNButton", this.gameObject);
						_objPopup.SendMessage ("Active", true);
						_objPopup.GetComponent <NGUIPopUpWindowController>().default_on = true;
						break;
					}
				}

				// The shared payload is emptied so that the next dataTranceive call does not send
				// these values again.
				send_data_arr.Clear();
				receive_data_arr = null;
			}
		}
	}

}
