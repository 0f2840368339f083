/*
 * Runs the town farm screen. Awake gathers the sibling farm components, finds or creates the
 * shared TownKeepData object and starts its farm data transfer. Start queues a delayed cleanup of
 * request rows and a coroutine that waits for that transfer before calling the farm list API.
 * Conversation panels chain through callback method names: tutorial, then CheckEventFarmComment,
 * the event comment, then CheckPromotion. Popups are queued in popUpStack and shown one at a time
 * by PopUpPush, which waits until ClosePopUp is called. SetEventComment and SetPromotionData must
 * run before that chain reaches them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using SmoothMoves;

namespace Town.Farm {
	/// <summary>
	/// 街づくりのファームを管理するクラス
	/// </summary>
	public class TownFarmController : MonoBehaviour
	{
		// API関連
		public const string LIST_API_NAME = "town_farm_list_api";
		public const string EVENT_LIST_API_NAME = "dalsanix_town_farm_list_api";
		/// <summary>
		/// Only the start is anchored, so "Area_012" and "Area_012b" both match, while "Area_12" or
		/// "XArea_012" do not.
		/// </summary>
		private const string SERACH_OBJ_PATTERN = @"^Area_[0-9][0-9][0-9]";
		/// <summary>
		/// Same three-digit rule as above, with an "EventArea_" prefix.
		/// </summary>
		private const string SERACH_OBJ_PATTERN_EVENT = @"^EventArea_[0-9][0-9][0-9]";

		/// <summary>カメラの親 </summary>
		public GameObject MenuCameraObject = null;
		/// <summary> Menuのアンカー </summary>
		public GameObject MenuAnchorObject = null;
		/// <summary> チュートリアルTips</summary>
		public GameObject EventTownFarmTips = null;
		/// <summary> イベントマイページに戻るボタン </summary>
		public GameObject BackEventMypageButton;

		// 自分のユーザーID
		private string selfUserId = string.Empty;
		public string SelfUserId
		{
			get { return selfUserId; }
			set { selfUserId = value; }
		}

		private Regex regularEx;
		
		/// <summary> Event Regularexpression </summary>
		private Regex eventRegularEx;
		/// <summary> エリアコントロール  </summary>
		private TownFarmAreaController areaController = null;
		/// <summary> お世話ペットコントロール </summary>
		private TownFarmPetController petController = null;
		/// <summary> 街データアクセス </summary>
		private TownFarmDataAccess farmDataAccesser;
		/// <summary> DBアクセスユーティリティ</summary>
		private DBAccessUtility dbUtil;

		/// <summary>
		/// ポップアップウィンドウ
		/// </summary>
		private GameObject clonePopUp;
		/// <summary>
		/// ポップアップウィンドウ
		/// </summary>
		private GameObject clonePopUpTimeAgreement;
		/// <summary>
		/// Set only through SetPromotionData; CheckPromotion reads both fields to decide whether to
		/// queue the promotion popup.
		/// </summary>
		private bool isPromotion = false;
		private IList promotionList;
		private bool isEventComment = false;	// イベント会話があるかどうか
		/// <summary>
		/// Conversation data passed to the panel by DisplayEventTownFarmComment when isEventComment
		/// is true.
		/// </summary>
		private IDictionary eventComment;
		/// <summary>
		/// Queue of popup requests. PopUpPush sets it to null once drained, and AddPopUp treats
		/// null as "no popup coroutine running".
		/// </summary>
		private List<IDictionary> popUpStack = new List<IDictionary>();
		/// <summary>
		/// Set by ClosePopUp; PopUpPush polls it each frame to know when the current popup is done.
		/// </summary>
		private bool isClose = false;

		// タウンデータ保持オブジェクト
		private TownKeepData keepData;
		// サウンドプレイヤー
		private static SoundPlayer soundPlayer = null;
		public SoundPlayer SoundPlayer
		{
			get { return soundPlayer; }
			set { soundPlayer = value; }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake () {
			// Both patterns are compiled once here, before any other method of this component
			// runs.
			regularEx = new Regex(
				SERACH_OBJ_PATTERN,
				RegexOptions.None
			);
			eventRegularEx = new Regex(
				SERACH_OBJ_PATTERN_EVENT,
				RegexOptions.None
			);
			areaController = gameObject.GetComponent<TownFarmAreaController>();
			farmDataAccesser = gameObject.GetComponent<TownFarmDataAccess>();
			petController = gameObject.GetComponent<TownFarmPetController>();
			dbUtil = gameObject.GetComponent<DBAccessUtility>();

			// サウンドオブジェクト生成
			if (soundPlayer == null) {
				soundPlayer = global::SoundPlayer.GetInstance();
			}

			// タウンデータオブジェクトがない場合、生成する
			if (GameObject.Find("TownKeepDataObject") == null) {
				// Renaming the clone drops Unity's "(Clone)" suffix, so later
				// GameObject.Find("TownKeepDataObject") calls find this object instead of creating
				// another.
				GameObject keepDataObj = (GameObject)Instantiate(Resources.Load("TownFarm/TownKeepDataObject"), Vector3.zero, Quaternion.identity);
				keepDataObj.name = "TownKeepDataObject";
				keepData = keepDataObj.GetComponent<TownKeepData>();
			} else {
				keepData = GameObject.Find("TownKeepDataObject").GetComponent<TownKeepData>();
			}

			// Starts the DB farm data transfer. ProcessApiData polls IsDoneTranceiveFarmData and
			// does not send the list request until it turns true.
			keepData.TranceiveDbFarmData();

			// チュートリアルで戻ってきた場合チュートリアルファームコメント表示
			if (PlayerPrefs.GetInt("dalsanix_farm_first_view_flag") == 1) {
				Camera.main.transform.localPosition = new Vector3(-854, 0, 0);
				PlayerPrefs.SetInt("dalsanix_farm_first_view_flag", 0);
				EventTownFarmTips.SetActive(true);
			}
			else {
				EventTownFarmTips.SetActive(false);
			}

			// 収穫が1個目の場合見返りアイテム取得コメント表示するように設定
			areaController.IsFirstHarvest = UserData.IsFirstFarmItem;
		}
		
		/// <summary>
		/// 開始
		/// </summary>
		void Start () {
			// 未使用のデータを削除するためメソッド呼出し
			Invoke("deleteUnusedDbData", 1);

			StartCoroutine(ProcessApiData());
		}
		
		/// <summary>
		/// API通信
		/// </summary>
		/// <returns></returns>
		private IEnumerator ProcessApiData() {

			Debug.Log("processApiData Start");

			// Waits one frame per loop until keepData finishes, so the API is never called with
			// stale farm data.
			while (keepData.IsDoneTranceiveFarmData == false) {
				yield return null;
			}

			farmDataAccesser.CallApi = LIST_API_NAME;
			IDictionary send = new Dictionary<string, object>();
			// Local device time in 24-hour format, for example "yyyy-MM-dd HH:mm:ss" gives a
			// 19-character string.
			send["date_time_now"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			farmDataAccesser.SendData = send;
			farmDataAccesser.ApiBegin(false);
		}

		/// <summary>
		/// イベントファーム一覧取得API
		/// </summary>
		/// <returns></returns>
		public IEnumerator RequestEventTownFarmListApi() {
			// Yields one frame before setting up the request.
			yield return 0;
			farmDataAccesser.CallApi = EVENT_LIST_API_NAME;
			IDictionary send = new Dictionary<string, object>();
			send["date_time_now"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			farmDataAccesser.SendData = send;
			farmDataAccesser.ApiBegin(false);
		}

		/// <summary>
		/// タップアクション
		/// </summary>
		/// <param name="gesture">ジェスチャ情報</param>
		private void OnTap(TapGesture gesture) {
			// Tap判定の優先度
			// カメラに近い位置にあるもの優先

			UnityEngine.Ray rayZ = MenuCameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(gesture.Position.x, gesture.Position.y, 0));
			RaycastHit hitInfoZ = new RaycastHit();
			// The fallback of 999 means that if the menu camera ray hits nothing, any pet hit by
			// the main camera passes the depth check.
			float hittingZ = 999.0f;

			if(Physics.Raycast(rayZ, out hitInfoZ, 100)){
				hittingZ = hitInfoZ.collider.gameObject.transform.position.z;
			}

			Ray ray = UnityEngine.Camera.main.ScreenPointToRay(new Vector3(gesture.Position.x, gesture.Position.y, 0));
			RaycastHit hitInfo = new RaycastHit();

			if(Physics.Raycast(ray, out hitInfo, 100)) {
				if (hitInfo.collider.gameObject.GetComponent<BasePetController>() != null) {
					// A pet reacts only if it is at or in front of the menu hit. For example, a
					// menu collider at z -100 and a pet at z 0 give 0 <= -100, which is false, so
					// the tap goes to the menu.
					if (hitInfo.collider.gameObject.transform.position.z <= hittingZ) {
						hitInfo.collider.gameObject.SendMessage("OnTouched");
						// 飛んでいく処理
						petController.OnTouched(hitInfo.collider.gameObject);
					}
				}
			}
		}
		
		/// <summary>
		/// ロングプレスアクション
		/// </summary>
		/// <param name="gesture">ジェスチャ情報</param>
		private void OnLongPress(LongPressGesture gesture) {
			UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(new Vector3(gesture.Position.x, gesture.Position.y, 0));
			RaycastHit hitInfo = new RaycastHit();

			if(Physics.Raycast(ray, out hitInfo, 100)) {
			}
		}

		/// <summary>
		/// DB内の使われていないデータを削除する
		/// </summary>
		private void deleteUnusedDbData() {

			// 強制DELETE
			DBAccessUtility.DeleteCondition dc = new DBAccessUtility.DeleteCondition();
			dc.TableName = "u_request";
			// Deletes only rows of u_request whose request_flag column equals "1".
			dc.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString(), "1");
			dbUtil.DBDelete(dc);
		}

		/// <summary>
		/// 街に戻るボタンを押した時
		/// </summary>
		public void OnBackTownMainButton() {
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(UnitySceneNameDefine.SceneNames_1stHall);
		}

		/// <summary>
		/// イベントマイページに戻るボタンを押した時
		/// </summary>
		public void OnBackEventMypageButton() {
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(UnitySceneNameDefine.SceneNames_Event1000Mypage);
		}

		/// <summary>
		/// 街ハードチュートリアルへ移行
		/// </summary>
		public void DisplayTutorialTownFarmComment() {
			GameObject csp = (GameObject)Instantiate(Resources.Load("RequestMission/CharaConversationPanel"), Vector3.zero, Quaternion.identity);
			csp.name = "CharaConversationPanel";
			csp.layer = 0;
			csp.transform.parent = MenuAnchorObject.transform;
			csp.transform.localPosition = Config.CHARA_CONVERSATION_DEFUALT_POSITION;
			csp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			IDictionary msgDic = TutorialCommentData.GetTutorialTownFarmComment();
			
			// Names CheckEventFarmComment as the method on this object that follows the tutorial
			// conversation, so the event comment and promotion checks run after it.
			csp.GetComponent<CharaConversationController>().SetParam(msgDic, selfUserId, this.gameObject, "CheckEventFarmComment");
		}
		
		/// <summary>
		/// 初回収穫時のチュートリアルコメント表示
		/// </summary>
		public void DisplayTutorialFirstHarvestComment() {
			GameObject csp = (GameObject)Instantiate(Resources.Load("RequestMission/CharaConversationPanel"), Vector3.zero, Quaternion.identity);
			csp.name = "CharaConversationPanel";
			csp.layer = 0;
			csp.transform.parent = MenuAnchorObject.transform;
			csp.transform.localPosition = Config.CHARA_CONVERSATION_DEFUALT_POSITION;
			csp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			IDictionary msgDic = TutorialCommentData.GetTutorialFarmHarvestComment();
			
			// The follow-up FinishTownFarmFirstTimeComment clears UserData.IsFirstFarmItem.
			csp.GetComponent<CharaConversationController>().SetParam(msgDic, selfUserId, this.gameObject, "FinishTownFarmFirstTimeComment");
		}

		/// <summary>
		/// イベントファームコメント表示
		/// </summary>
		public void DisplayEventTownFarmComment() {
			GameObject csp = (GameObject)Instantiate(Resources.Load("RequestMission/CharaConversationPanel"), Vector3.zero, Quaternion.identity);
			csp.name = "CharaConversationPanel";
			csp.layer = 0;
			csp.transform.parent = MenuAnchorObject.transform;
			csp.transform.localPosition = Config.CHARA_CONVERSATION_DEFUALT_POSITION;
			csp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Follows the event comment with CheckPromotion, the same step used when there is no
			// event comment.
			csp.GetComponent<CharaConversationController>().SetParam(eventComment, selfUserId, this.gameObject, "CheckPromotion");
		}

		/// <summary>
		/// イベントの会話があるかどうかセットする
		/// </summary>
		/// <param name="isEventCommentFlag"></param>
		/// <param name="commentData"></param>
		public void SetEventComment(bool isEventCommentFlag, IDictionary commentData) {
			isEventComment = isEventCommentFlag;
			eventComment = commentData;
		}

		/// <summary>
		/// プロモーション関連のデータをセットする
		/// </summary>
		/// <param name="isDailyPromotion">プロモーション表示フラグ</param>
		/// <param name="pList">プロモーション表示内容リスト</param>
		public void SetPromotionData(bool isDailyPromotion, IList pList) {
			this.isPromotion = isDailyPromotion;
			this.promotionList = pList;
		}

		/// <summary>
		/// イベントファームの会話チェック
		/// </summary>
		public void CheckEventFarmComment() {
			// Cleared here and again in CheckPromotion, because CheckPromotion can also be reached
			// directly from the event comment panel.
			UserData.IsFirstFarm = false;

			if (isEventComment) {
				DisplayEventTownFarmComment();
			}
			else {
				CheckPromotion();
			}
		}

		/// <summary>
		/// プロモーション表示チェック
		/// </summary>
		public void CheckPromotion() {
			UserData.IsFirstFarm = false;

			if (this.isPromotion == true) {
				// プロモーションポップアップ表示 GameObjectのLifeCycle問題だけどスタックに突っ込んでる
				Dictionary<string, object> promotionPopUp = new Dictionary<string, object>();
				promotionPopUp.Add("promotion", promotionList);
				// The promotion data is wrapped in a dictionary because AddPopUp and PopUpPush
				// pass an IDictionary to the builder method named here.
				this.AddPopUp(promotionPopUp, "DisplayPromotionPopupForStack", this.gameObject);
			}
			
			// Started explicitly because AddPopUp starts PopUpPush only when popUpStack was null,
			// and the field starts as an empty list.
			StartCoroutine("PopUpPush");
		}

		/// <summary>
		/// プロモーションPopupを表示する
		/// </summary>
		/// <param name="promotionData">表示内容</param>
		public void DisplayPromotionPopup(IList promotionData) {
			// ポップアップウィンドウを作る
			// 作成済みなら、このまま次の処理
			if (!clonePopUp) {
				clonePopUp = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"),Vector3.zero,Quaternion.identity);
				clonePopUp.layer = 0;
				clonePopUp.transform.parent=MenuAnchorObject.gameObject.transform;
				clonePopUp.transform.localPosition = new Vector3(0,0,-100 );
				clonePopUp.transform.localScale = new Vector3(1f,1f,1f);
				clonePopUp.SendMessage("SetSize", "XLarge");
				clonePopUp.SendMessage("CloseButtonCreate");
			}
			

			// This runs whether the window is new or reused, so the image list is refreshed each
			// time.
			clonePopUp.SendMessage("PUDragImageList",promotionData);
		}

		/// <summary>
		/// 街ファーム初回時のメッセージを見たかどうかのフラグを見たに設定
		/// </summary>
		public void FinishTownFarmFirstTimeComment() {
			UserData.IsFirstFarmItem = false;
		}

		/// <summary>
		/// 街ファームタイムアグリーメント表示
		/// </summary>
		public void DisplayTimeAgreement() {
			// ポップアップウィンドウを作る
			// 作成済みなら、このまま次の処理
			if (!clonePopUpTimeAgreement) {
				clonePopUpTimeAgreement = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"),Vector3.zero,Quaternion.identity);
				clonePopUpTimeAgreement.layer = 0;
				clonePopUpTimeAgreement.transform.parent=MenuAnchorObject.gameObject.transform;
				clonePopUpTimeAgreement.transform.localPosition = new Vector3(0,0,-100 );
				clonePopUpTimeAgreement.transform.localScale = new Vector3(1f,1f,1f);
			}

			// Asks the user to set the phone's time automatically to Japan time and access again.
			clonePopUpTimeAgreement.SendMessage("PULabel", "携帯電話端末の時間を日本時間に自動設定してアクセスし直してください。");
			clonePopUpTimeAgreement.SendMessage("PUOkButtonMethodSetter", "OnTimeAgreementOk");
			clonePopUpTimeAgreement.SendMessage("PUOkButton", this.gameObject);
			// The close button is removed, so OK, which leads to OnTimeAgreementOk and the login
			// scene, is the only way out.
			clonePopUpTimeAgreement.SendMessage("CloseButtonDelete");
			clonePopUpTimeAgreement.SendMessage("SetSize", "Small");
			clonePopUpTimeAgreement.SendMessage("Active", true);
		}

		/// <summary>
		/// ログインボタン押したときに作用する。
		/// </summary>
		private void OnTimeAgreementOk() {
			// Reached by name through PUOkButtonMethodSetter in DisplayTimeAgreement.
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(UnitySceneNameDefine.SceneNames_Login);
		}

		/// <summary>
		/// イベントマイページに戻るボタンのアクティブ状態セッター
		/// </summary>
		public void SetBackEventMypageButtonActive(bool flag) {
			BackEventMypageButton.SetActive(flag);
		}

		/// <summary>
		/// PopUp処理を行うスタックして積んでおいて上から順に積んでおいたPopUpの処理を行う
		/// </summary>
		private IEnumerator PopUpPush() {
			int popUpIndex = 0;
			// Count is read again on each pass, so popups added while one is showing are still
			// shown in order.
			while (popUpIndex < popUpStack.Count) {
				this.isClose = false;
				// These keys are written by AddPopUp, so every entry must come through it.
				GameObject popUpBuildObject = popUpStack[popUpIndex]["pop_up_stack_build_object"] as GameObject;
				// The whole entry is passed on, so the builder can read the close method name and
				// the object that owns the stack.
				popUpBuildObject.SendMessage(popUpStack[popUpIndex]["pop_up_stack_build_method"].ToString(), popUpStack[popUpIndex]);
				// Holds the queue on the current popup until ClosePopUp sets isClose.
				while (this.isClose == false) {
					yield return null;
				}

				popUpIndex++;
			}

			// Null signals that no PopUpPush is running, so the next AddPopUp creates a new list
			// and restarts the coroutine.
			popUpStack = null;
		}

		/// <summary>
		/// ポップアップを閉じるべきタイミングで呼び出す
		/// </summary>
		private void ClosePopUp() {
			isClose = true;
		}

		/// <summary>
		/// ポップアップを発火順にスタックに入れて行く。この後[StartCoroutine("PopUpPush");]を呼ぶ
		/// </summary>
		/// <param name="popUpData">ポップアップデータ</param>
		/// <param name="methodName">呼び出すメソッド名、引数はIDictionary</param>
		/// <param name="hasMethodObject">methodを持っているオブジェクト。</param>
		public void AddPopUp(IDictionary popUpData, string methodName, GameObject hasMethodObject) {
			bool isRunCoroutine = false;
			// IDictionary.Add throws if a key already exists, so the same dictionary cannot be
			// queued twice, and callers must not use these four keys themselves.
			popUpData.Add("pop_up_stack_build_method", methodName);
			popUpData.Add("pop_up_stack_build_object", hasMethodObject);
			popUpData.Add("pop_up_stack_close_method", "ClosePopUp");
			popUpData.Add("pop_up_stack_has_stack_object", this.gameObject);
			
			// Only a null stack, left by a finished PopUpPush, starts a new coroutine. Otherwise
			// the entry joins the running queue or waits for an explicit
			// StartCoroutine("PopUpPush").
			if (this.popUpStack == null) {
				this.popUpStack = new List<IDictionary>();
				isRunCoroutine = true;
			}
			
			this.popUpStack.Add(popUpData);
			if (isRunCoroutine) {
				StartCoroutine("PopUpPush");
			}
		}

		/// <summary>
		/// プロモーションPopupを自身をセットして表示する。
		/// </summary>
		/// <param name="data">ポップアップウィンドウで使用するデータセット</param>
		private void DisplayPromotionPopupForStack(IDictionary data) {
			IList promotionData = data["promotion"] as IList;
			this.DisplayPromotionPopup(promotionData);
			// Links the window's close button to ClosePopUp on this controller. This is what lets
			// PopUpPush move on to the next entry.
			clonePopUp.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter(data["pop_up_stack_close_method"].ToString(), data["pop_up_stack_has_stack_object"] as GameObject);
			clonePopUp.SendMessage("Active", true);
		}
	}
}
