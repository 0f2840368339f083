/*
 * Drives the hunt ranking screen. Tab buttons and the pager build a page request, and SendRequest
 * hands it to the HuntRankingDataAccess on the same GameObject. The response comes back through
 * CallBackRankingList, CallBackMyData or CallBackOtherRank. The list callback stores the hunt and
 * ranking end dates, hunt id and item name; later views and the per-frame countdown in Update read
 * these. Once the ranking end passes, isRankingPeriod turns false, further requests are refused,
 * and one out-of-period popup offers OnBackButton. A single lazily created popup window is shared
 * by the bonus page, other users' ranks, the out-of-period notice and the mate assist notice.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Scene.DataContainer.SceneNext;
using System.Linq;

namespace Hunt
{
	/// <summary>
	/// Expects a HuntRankingDataAccess on the same GameObject, which Awake looks up. The UI
	/// references below are set in the Inspector.
	/// </summary>
	public class HuntRankingController : MonoBehaviour {

		/// <summary>
		/// タブの種類。
		/// </summary>
		private enum TabState
		{
			/// <summary>
			/// These values are only compared, never sent. OnPager uses them to pick the list API.
			/// </summary>
			Mate = 1,
			Overall = 2
		}

		/// <summary>
		/// ポップアップで表示するリソースのPath。
		/// </summary>
		private const string ResourcePopUpWindow = "Prefab/PopUpWindowDNGUI";

		/// <summary>
		/// ミートアシスト表示ノーティスのリソースのPath。
		/// </summary>
		private const string ResourcesPathMateAssistNoticeBase = "Mate/MateAssistNoticeBase";

		/// <summary>
		/// ミートアシスト獲得数を表示するLabelのオブジェクト名。
		/// </summary>
		private const string ObjectNameMessageLabel3 = "MessageLabel3";

		/// <summary>
		/// ミートアシスト表示ノーティス内部で表示するメッセージ。
		/// </summary>
		private const string TextMateAssistLabelDenominationPt = " ペロだよ";

		/// <summary>
		/// ミートアシスト表示ノーティス内部で表示するメッセージ。
		/// </summary>
		private const string TextMateAssistLabelDenominationCoin = " 個だよ";

		/// <summary>
		/// ミートアシスト表示ノーティス内部で表示するスプライト名。
		/// </summary>
		private const string TextSpriteNameIconMypagePt = "IconMypagePt";

		/// <summary>
		/// ミートアシスト表示ノーティス内部で表示するスプライト名。
		/// </summary>
		private const string TextSpriteNameIconMypageCoin = "IconMypageDia";

		/// <summary>
		/// 王冠アイコンのスプライト名。
		/// </summary>
		private const string SpriteNameIconRanking = "IconEveRanking0";

		/// <summary>
		/// 圏外時に表示するテキスト。
		/// </summary>
		private const string TextRankOutRange = "圏外";

		/// <summary>
		/// ランキング当日の時に表示するテキスト。
		/// </summary>
		private const string TextRankingPeriod = "ランキング表示期間";

		/// <summary>
		/// ハント期間中に表示するテキスト。
		/// </summary>
		private const string TextHuntPeriod = "ハント期間";

		/// <summary>
		/// 見出しのテキスト。(仲間内)
		/// </summary>
		private const string TextTitleMateList = "仲間内ランキング";

		/// <summary>
		/// 見出しのテキスト。(全体)
		/// </summary>
		private const string TextTitleOverallList = "全体ランキング";

		/// <summary>
		/// ランキング表示期限のテキストの下地の余白。
		/// </summary>
		private const float marginEndDateText = 25;

		/// <summary>
		/// Fixed local x given to each point label in BuildOtherRankList. It replaces the prefab's
		/// x and keeps its y and z.
		/// </summary>
		private const float OffsetPosXOthersRankingPointLabel = -80;

		/// <summary>
		/// Fixed local x given to each rank label in the other-users popup.
		/// </summary>
		private const float OffsetPosXOthersRankingRankLabel = -200;

		/// <summary>
		/// スクロールバーを表示する件数の閾値。
		/// </summary>
		private const int thresholdScrollBar = 5;

		/// <summary>
		/// SetRanking shrinks the rank label as the digit count grows: 7 gets 45, 42 gets 36 and
		/// 250 gets 26. The out-of-range text also uses the two-digit size of 36.
		/// </summary>
		private readonly Vector3 labelScaleOneColumn = new Vector3(45, 45, 1);		//　一桁のラベルのScale

		private readonly Vector3 labelScaleTwoColumn = new Vector3(36, 36, 1);		//　二桁のラベルのScale

		private readonly Vector3 labelScaleThreeColumn = new Vector3(26, 26, 1);	//　三桁のラベルのScale

		/// <summary>
		/// 1位のラベルのEffectColor
		/// </summary>
		[SerializeField]
		private Color EffectiveColorRank1;

		/// <summary>
		/// 2位以降のラベルのEffectColor
		/// </summary>
		[SerializeField]
		private Color EffectiveColorRank2;

		/// <summary>
		/// 圏外のラベルのEffectColor
		/// </summary>
		[SerializeField]
		private Color EffectiveColorRankOutRange;

		/// <summary>
		/// 仲間内ランキングタブのBoxCollider。
		/// </summary>
		[SerializeField]
		private BoxCollider colliderMateRanking;

		/// <summary>
		/// 全体ランキングタブのBoxCollider。
		/// </summary>
		[SerializeField]
		private BoxCollider colliderOverallRanking;

		/// <summary>
		/// ランキング一覧が表示されるGridが格納されるTransform。
		/// </summary>
		[SerializeField]
		private Transform anchor;

		/// <summary>
		/// ランキング一覧が表示されるGrid。
		/// </summary>
		[SerializeField]
		private Transform rankingGrid;

		/// <summary>
		/// Pagerスクリプト。
		/// </summary>
		[SerializeField]
		private Pager pager;

		/// <summary>
		/// ランキング期限が表示されるテキスト。
		/// </summary>
		[SerializeField]
		private UILabel labelEndDate;

		/// <summary>
		/// ランキング期限が表示されるテキストの下地。
		/// </summary>
		[SerializeField]
		private Transform transformEndDateBackground;

		/// <summary>
		/// ランキング内の見出しテキスト。
		/// </summary>
		[SerializeField]
		private UILabel labelTitle;

		/// <summary>
		/// 該当する仲間がいないとき表示するオブジェクト。
		/// </summary>
		[SerializeField]
		private GameObject labelNoneMate;

		/// <summary>
		/// 指定したタブの状態。
		/// 初期はMate状態。
		/// </summary>
		private TabState tabState = TabState.Mate;

		/// <summary>
		/// 現在ランキング表示期間中かどうか。
		/// </summary>
		private bool isRankingPeriod = true;

		/// <summary>
		/// 時間制限の終了日時。
		/// </summary>
		private DateTime huntEndDate = DateTime.Now;

		/// <summary>
		/// ランキングの開始時間。
		/// </summary>
		private DateTime rankingStartDate = DateTime.Now;

		/// <summary>
		/// ランキングの終了時間。
		/// </summary>
		private DateTime rankingEndDate = DateTime.Now;

		/// <summary>
		/// ランキング期限切れの旨のポップアップが表示されているかどうか。
		/// </summary>
		private bool isDisplayOutOfPeriodPopUp;

		/// <summary>
		/// リソースキャッシュ。
		/// </summary>
		private IDictionary resourceCatche = new Dictionary<string, UnityEngine.Object>();

		/// <summary>
		/// APIデータアクセススクリプト。
		/// </summary>
		private HuntRankingDataAccess dataAccess;

		/// <summary>
		/// 自分のランキング表示用のポップアップ。
		/// </summary>
		private GameObject myDataPopUp;

		/// <summary>
		/// ポップアップスクリプト。
		/// </summary>
		private GameObject popUpWindow;

		/// <summary>
		/// ハントID。
		/// </summary>
		private int huntId;

		/// <summary>
		/// 選択中のページ番号。
		/// </summary>
		private int pageIndex;

		/// <summary>
		/// ランキングを表示するDraggablePanelのデフォルトの座標。
		/// </summary>
		private Vector3 defaultDraggablePanelPosition;

		/// <summary>
		/// ランキングを表示するDraggablePanelのデフォルトClipRange。
		/// </summary>
		private Vector4 defaultDraggablePanelClipRange;

		/// <summary>
		/// ハントアイテム名。
		/// </summary>
		private string huntItemName = string.Empty;

		/// <summary>
		/// Points the pager at OnPager on this object. Records the draggable panel's starting
		/// position and clip range before any scrolling, so CallBackRankingList can restore them
		/// whenever a new list arrives.
		/// </summary>
		void Awake()
		{
			pager.Target = this.gameObject;
			pager.FunctioName = "OnPager";
			UIPanel panel = rankingGrid.parent.GetComponent<UIPanel>();
			defaultDraggablePanelPosition = panel.transform.localPosition;
			defaultDraggablePanelClipRange = panel.clipRange;
			dataAccess = gameObject.GetComponent<HuntRankingDataAccess>();
		}

		// Use this for initialization
		void Start ()
		{
			// The mate tab is the first view. This first response also supplies the end dates that
			// Update counts down.
			OnMateRankingButton();
		}

        void Update()
        {
			// Polling stops once the ranking end has passed, so the countdown stays at the zero
			// text that PeriodCheckProc wrote last.
			if (isRankingPeriod)
			{
                PeriodCheckProc();
            }
        }

		#region 外部メソッド

		/// <summary>
		/// タブを切り替える。
		/// </summary>
		/// <param name="selectTab"></param>
		private void SwitchngTab(TabState selectTab)
		{
			// 仲間内ランキング
			UISprite spriteMate = colliderMateRanking.GetComponentInChildren<UISprite>();
			// The selected tab gets the active sprite and a disabled collider, so it cannot be
			// pressed again, while the other tab stays pressable. This is called only from
			// CallBackRankingList, so the tab look changes when data arrives, not on the press.
			if (selectTab == TabState.Mate)
			{
				spriteMate.spriteName = "BtnFriendBase";
				colliderMateRanking.enabled = false;
                labelTitle.text = TextTitleMateList;
            }
			else
			{
				spriteMate.spriteName = "BtnFriendBaseG";
				colliderMateRanking.enabled = true;
			}

			// 全体ランキング
			UISprite spriteOverall = colliderOverallRanking.GetComponentInChildren<UISprite>();
			if (selectTab == TabState.Overall)
			{
				spriteOverall.spriteName = "BtnFriendBase";
				colliderOverallRanking.enabled = false;
                labelTitle.text = TextTitleOverallList;
            }
			else
			{
				spriteOverall.spriteName = "BtnFriendBaseG";
				colliderOverallRanking.enabled = true;				
			}
		}

		/// <summary>
		/// 仲間内ランキングボタン押下時のイベント。
		/// </summary>
		public void OnMateRankingButton()
		{
			// Switching tabs restarts at page 1. tabState is set before the request so that
			// OnPager and CallBackRankingList see the new tab.
			pageIndex = 1;

			tabState = TabState.Mate;

			IDictionary sendData = new Dictionary<string, object>();
			sendData.Add ("page", pageIndex);
			SendRequest("hunt_ranking_mate_list_api", sendData);
		}

		/// <summary>
		/// 全体ランキングボタン押下時のイベント。
		/// </summary>
		public void OnOverallRankingButton()
		{
			pageIndex = 1;

			tabState = TabState.Overall;

			IDictionary sendData = new Dictionary<string, object>();
			sendData.Add("page", pageIndex);
			SendRequest("hunt_ranking_all_list_api", sendData);
		}

		/// <summary>
		/// ページャーから次ページに移動する際に呼ばれる。
		/// 引数のページ数をインスタンスのメンバへ格納。
		/// </summary>
		/// <param name="nextViewPage">次ページ</param>
		public void setPage(int nextViewPage){
			// Only stores the page. The request goes out when OnPager runs and reads this value.
			pageIndex = nextViewPage;
		}

		/// <summary>
		/// 他ユーザーのランキングを表示するAPIを呼ぶ。
		/// </summary>
		public void OnOthersRankingButton()
		{
			// No page parameter is sent: the other-users list comes as one set and is shown in a
			// popup, not in the pager grid.
			IDictionary sendData = new Dictionary<string, object>();
			SendRequest("hunt_ranking_other_list_api", sendData);
		}

		/// <summary>
		/// 自身のランキングを表示するAPIを呼ぶ。
		/// </summary>
		public void OnMyDataButton()
		{
			IDictionary sendData = new Dictionary<string, object>();
			SendRequest("hunt_my_ranking_api", sendData);
		}

		/// <summary>
		/// ページャー送信イベント
		/// </summary>
		public void OnPager ()
		{
			IDictionary sendData = new Dictionary<string, object> ();
			sendData.Add ("page", pageIndex);

			string apiName = string.Empty;
			// If tabState matched neither value, apiName would stay empty and SendRequest would
			// keep the data access's previous CallApi.
			if(tabState == TabState.Mate)
			{
				apiName = "hunt_ranking_mate_list_api";
			}
			else if (tabState == TabState.Overall)
			{
				apiName = "hunt_ranking_all_list_api";
			}
			SendRequest (apiName, sendData);
		}

		/// <summary>
		/// ランキング報酬詳細ボタン押下時のイベント。
		/// </summary>
		public void OnBonusDetailButton()
		{
			// Outside the period, the out-of-period notice (shown at most once) takes the place of
			// the bonus page.
			if (!isRankingPeriod)
			{
				OutOfPeriodPopUp();
				return;
			}

			popUpWindow = GetPopUp(popUpWindow);
			
			// The window is shared with the other popups in this class. It is closed, sized,
			// loaded with the bonus page for the current huntId and then shown, in that order.
			// huntId is 0 if the last list response had none.
			popUpWindow.SendMessage ("Close");
			popUpWindow.SendMessage("SetSize", "xlarge");
			popUpWindow.SendMessage("PUWebview", "http://room.game.example/hunt_page.php?page=ranking_bonus&hunt_id=" + huntId.ToString());
			popUpWindow.SendMessage("Active", true);
		}

		/// <summary>
		/// 戻るボタン押下時のイベント。
		/// </summary>
		public void OnBackButton()
		{
			// Loads scene index 4 with a fade. This is also the OK target of the out-of-period
			// popup.
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
		}
		#endregion

		#region 自己参照メソッド

		/// <summary>
		/// WebAPIのリクエストの送信。
		/// </summary>
		/// <param name="setCallAPI">呼び出すAPI</param>
		/// <param name="setSendData">送信データ</param>
		private void SendRequest(string setCallAPI, IDictionary setSendData)
		{
			// Gate for every button and the pager: once isRankingPeriod is false, no API call is
			// made.
			if (!isRankingPeriod)
			{
				OutOfPeriodPopUp();
				return;
			}

			// A null or empty name keeps whatever API the data access used last. The send data is
			// replaced in either case.
			if (setCallAPI != null && !setCallAPI.Equals(string.Empty))
			{
				dataAccess.CallApi = setCallAPI;
			}
			dataAccess.SendData = setSendData;
			dataAccess.API_Start();
		}
		#endregion

		#region APIから受け取った値のセット

		/// <summary>
		/// nullチェック
		/// </summary>
		/// <param name="data">チェックするデータ</param>
		/// <param name="key">キー値</param>
		/// <returns>判定結果。</returns>
		private bool IsEmpty(IDictionary data, string key)
		{
			// A null dictionary, a missing key and a key mapped to null all count as empty. Used
			// both for API responses and for the resource cache.
			if (data != null)
			{
				if (data.Contains ((object)key) && data [(object)key] != null)
					return false;
			}
			return true;
		}

		/// <summary>
		/// ランキングリストをAPIから受け取ったデータから表示する。
		/// </summary>
		/// <param name="receiveData">受け取ったデータ。</param>
		public void CallBackRankingList(IDictionary receiveData)
		{
			// Rows are cleared first, so an out-of-period response leaves the grid empty.
			DeleteChildren (rankingGrid.transform);

			// ランキングの終了日時を読み込む。
			if (!IsEmpty(receiveData, "ranking_end_date"))
			{
				// A missing end date falls back to now, which leaves no remaining time.
				rankingEndDate = Convert.ToDateTime(receiveData["ranking_end_date"]);
			}
			else
			{
				rankingEndDate = DateTime.Now;
			}

			// ハントの終了日時を読み込む。
			if (!IsEmpty(receiveData, "hunt_end_date"))
			{
				huntEndDate = Convert.ToDateTime(receiveData["hunt_end_date"]);
			}
			else
			{
				huntEndDate = DateTime.Now;
			}

			// Set back to true because Update may have cleared it while the end dates still held
			// their DateTime.Now defaults. The check below decides again from the new date.
			isRankingPeriod = true;
			// Example: an end date 90 seconds ahead gives 00:01:30, and the list is built. An end
			// date 5 seconds past gives -00:00:05, and the popup is shown instead.
			TimeSpan rankSpan = rankingEndDate - DateTime.Now;

			// ランキング期間外の場合の処理
			if (IsPeriod(rankSpan) == false)
			{
				OutOfPeriodPopUp();
				return;
			}

			// ハントIDを保持しておく。
			if (!IsEmpty(receiveData, "hunt_id"))
			{
				huntId = Convert.ToInt32(receiveData["hunt_id"]);
			}
			else
			{
				// Falls back to 0 when missing, and OnBonusDetailButton then sends 0 in the bonus
				// page request.
				huntId = 0;
			}

			// DraggablePanel取得
			UIPanel panel = rankingGrid.parent.GetComponent<UIPanel>();
			// 前のタブで変更された表示位置を元に戻す。
			panel.transform.localPosition = defaultDraggablePanelPosition;
			// Undoes the scrolling from the previous tab or page. This must happen before new rows
			// are added.
			panel.clipRange = defaultDraggablePanelClipRange;

			// ハントアイテム名を保持しておく
			if (!IsEmpty(receiveData, "hunt_item_name"))
			{
				// Kept for CallBackMyData and BuildOtherRankList, which label points with the item
				// name from the latest list response.
				huntItemName = Convert.ToString(receiveData["hunt_item_name"]);
			}
			else
			{
				huntItemName = string.Empty;
			}

			// ランキングリストを取得
			if (!IsEmpty(receiveData, "rank_list"))
			{
				IList rankList = (IList)receiveData["rank_list"];
				// An empty list shows the no-mates label only on the mate tab. When rank_list is
				// missing altogether, the label and grid are left as they are.
				if (rankList != null && rankList.Count > 0)
				{
					if (labelNoneMate.activeSelf)
					{
						labelNoneMate.SetActive(false);
					}

					BuildRankingList(rankList, huntItemName);
				}
				else if (tabState == TabState.Mate)
				{
					labelNoneMate.SetActive(true);
				}
				else
				{
					labelNoneMate.SetActive(false);
				}
            }

			// pagerのセット
			pager.gameObject.SendMessage("setMaxPage", Convert.ToInt32(receiveData["page_max"]));
			// pageIndex is 1 after a tab press, or else whatever setPage stored. The pager gets
			// its max and current page before setPagerInfo runs.
			pager.gameObject.SendMessage("setCurrentPage", pageIndex);
			pager.gameObject.SendMessage("setPagerInfo");

			// 選択中のタブのスプライトを変更。
			SwitchngTab(tabState);
		}

		/// <summary>
		/// ランキングリストを削除する。
		/// </summary>
		/// <param name="parent">削除するリストの親Transform。</param>
		public void DeleteChildren(Transform parent)
		{
			// Unity's Destroy is deferred to the end of the frame, so the old rows still exist
			// while the new ones are parented in the same callback.
			if (parent == null || parent.childCount <= 0)
			{
				return;
			}

			foreach (Transform child in parent)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// インスタンスの生成。
		/// </summary>
		/// <param name="path">プレハブのパス。</param>
		/// <returns></returns>
		private GameObject GetInstance(string path)
		{
			// Each prefab is loaded from Resources once per path and kept in resourceCatche. Each
			// call still returns a new instance.
			if (IsEmpty(resourceCatche, path))
			{
				resourceCatche.Add(path, Resources.Load(path));
			}
			return Instantiate((UnityEngine.Object)resourceCatche[path]) as GameObject;
		}

		/// <summary>
		/// ランキングリストを表示する。
		/// </summary>
		/// <param name="rankList">取得したランキング情報のリスト</param>
		/// <param name="itemName">表示するアイテム名。</param>
		private void BuildRankingList(IList rankList, string itemName)
		{
			UIDraggablePanel draggablepanel = rankingGrid.parent.GetComponent<UIDraggablePanel>();

			foreach (IDictionary rankItem in rankList)
			{
				GameObject obj = GetInstance("Hunt/HuntRankListObject");
				obj.transform.parent = rankingGrid;
				obj.transform.localPosition = new Vector3(0.0f, 0.0f, -10f);
				obj.transform.localScale = Vector3.one;
				HuntRankingObject huntRankingObject = obj.GetComponent<HuntRankingObject>();
				// Each row gets the draggable panel, this controller, its own entry dictionary and
				// the item name. UIGrid lays the rows out after repositionNow is set.
				huntRankingObject.Initialize(draggablepanel, this, rankItem, itemName);
			}

			// データに合わせて表示を更新する。
			rankingGrid.GetComponent<UIGrid>().repositionNow = true;
		}

		/// <summary>
		/// 自身のランキングを取得し、ポップアップ上に表示する。
		/// </summary>
		/// <param name="receiveData">取得したデータ。</param>
		public void CallBackMyData(IDictionary receiveData)
		{
			// Created once under anchor, in front of the list at z -100, and only reactivated
			// afterwards. CloseMyDataPopUp hides it rather than destroying it.
			if(myDataPopUp == null)
			{
				myDataPopUp = Instantiate(Resources.Load("Ranking/PopupMyData")) as GameObject;
				myDataPopUp.transform.parent = anchor;
				myDataPopUp.transform.localPosition = new Vector3(0.0f, 0.0f, -100f);
				myDataPopUp.transform.localScale = Vector3.one;
			}
			else
			{
				myDataPopUp.SetActive(true);
			}

			Transform panel = myDataPopUp.transform;
			
			// A missing rank stays 0, which SetRanking shows as the out-of-range text.
			int totalRank = 0;
			if(!IsEmpty(receiveData, "total_rank"))
			{
				totalRank = Convert.ToInt32(receiveData["total_rank"]);
			}

			Transform totalRanking = panel.FindChild("AllRank");
			Transform totalRankingIcon = totalRanking.FindChild("AllRankIcon");
			Transform totalRankingLabel = totalRanking.FindChild("AllRankLabel");
			SetRanking(totalRankingLabel.GetComponent<UILabel>(), totalRankingIcon.GetComponent<UISprite>(), totalRank);

			int mateRank = 0;
			if(!IsEmpty(receiveData, "mate_rank"))
			{
				mateRank = Convert.ToInt32(receiveData["mate_rank"]);
			}

			Transform mateRanking = panel.FindChild("MateRank");
			Transform mateRankingIcon = mateRanking.FindChild("MateRankIcon");
			Transform mateRankingLabel = mateRanking.FindChild("MateRankLabel");
			SetRanking(mateRankingLabel.GetComponent<UILabel>(), mateRankingIcon.GetComponent<UISprite>(), mateRank);

			Transform huntPoint = panel.FindChild("MyFarmPoint");

			Transform huntPointIcon = huntPoint.FindChild("FarmPointIcon");
			// The point icon is hidden; the label shows the item name instead.
			if(huntPointIcon != null && huntPointIcon.gameObject.activeSelf)
			{
				huntPointIcon.gameObject.SetActive(false);
			}

			int myHuntPoint = 0;
			if(!IsEmpty(receiveData, "hunt_point"))
			{
				myHuntPoint = Convert.ToInt32(receiveData["hunt_point"]);
				// Negative points are shown as 0: -3 becomes "0pt" under the item name.
				if(myHuntPoint < 0)
				{
					myHuntPoint = 0;
				}
			}

            Transform huntPointLabel = huntPoint.FindChild("FarmPointLabel");
            huntPointLabel.GetComponent<UILabel>().text = huntItemName + "\n" + myHuntPoint.ToString() + "pt";

			Transform name = panel.FindChild("MyName");
			Transform nameLabel = name.FindChild("NameLabel");
			// The name comes from local PlayerPrefs, not from the response.
			nameLabel.GetComponent<UILabel>().text = PlayerPrefs.GetString("last_name") + " " + PlayerPrefs.GetString("first_name");

			Transform closeButton = panel.FindChild("CloseButton");
			UIButtonMessage closeButtonMessage = closeButton.GetComponent<UIButtonMessage>();
			// The close button calls back into this controller, which only deactivates the popup.
			closeButtonMessage.target = this.gameObject;
			closeButtonMessage.functionName = "CloseMyDataPopUp";

			// 自分のアバター表示。
			Transform icon = panel.FindChild("MyIcon");
			Transform image = icon.FindChild("MyImage");
			string avatarUrl = string.Empty;
			if(!IsEmpty(receiveData, "avatar_url"))
			{
				avatarUrl = Convert.ToString (receiveData ["avatar_url"]);
			}
			// Without an avatar URL the image is left as it is. This return is the last step, so
			// all labels are already set.
			if (avatarUrl.Equals (string.Empty))
			{
				return;
			}
			StartCoroutine (NGUIImageSetter.ImgSetUrl (avatarUrl, image.gameObject, image.localPosition, image.localPosition, image.localScale));
		}

		/// <summary>
		/// ランキング情報をセットする。
		/// </summary>
		/// <param name="labelNumber">順位を表示するラベル。</param>
		/// <param name="spriteCrown">王冠のスプライト。</param>
		/// <param name="rankNumber">現在のランキング。</param>
		private void SetRanking(UILabel labelNumber, UISprite spriteCrown, int rankNumber)
		{
			// Rank 1 gets a crown sprite built from the constant plus "1" and the first-place
			// color. Rank 2 or higher gets the second sprite and color. 0 or below gets the
			// out-of-range text, sprite and color.
			if(rankNumber > 0)
			{
				labelNumber.text = rankNumber.ToString();
				if(rankNumber == 1)
				{
					spriteCrown.spriteName = SpriteNameIconRanking + rankNumber.ToString();
					labelNumber.effectColor = EffectiveColorRank1;
				}
				else if (rankNumber > 1)
				{
					spriteCrown.spriteName = "IconEveRanking02";
					labelNumber.effectColor = EffectiveColorRank2;
				}
				else
				{
					spriteCrown.spriteName = "IconEveRanking03";
					labelNumber.effectColor = EffectiveColorRankOutRange;
				}

				// The scale depends on the digit count, and every rank from 100 up shares the
				// smallest size.
				if(rankNumber < 10)
				{
					labelNumber.transform.localScale = labelScaleOneColumn;
				}
				else if (rankNumber < 100)
				{
					labelNumber.transform.localScale = labelScaleTwoColumn;
				}
				else
				{
					labelNumber.transform.localScale = labelScaleThreeColumn;
				}
			}
			else
			{
				spriteCrown.spriteName = "IconEveRanking03";
				labelNumber.effectColor = EffectiveColorRankOutRange;
				labelNumber.text = TextRankOutRange;
				labelNumber.transform.localScale = labelScaleTwoColumn;
			}
		}

		/// <summary>
		/// 自分のランキングポップアップを閉じる。
		/// </summary>
		public void CloseMyDataPopUp()
		{
			myDataPopUp.SetActive(false);
		}

		/// <summary>
		/// ポップアップを取得。
		/// </summary>
		/// <param name="popUp">取得するポップアップ。</param>
		/// <returns></returns>
		private GameObject GetPopUp(GameObject popUp)
		{
			// Created on first use under anchor at z -100. The caller must keep the returned
			// object, as every caller here does through popUpWindow.
			if(popUp == null)
			{
				popUp = Instantiate(Resources.Load(ResourcePopUpWindow)) as GameObject;
				popUp.transform.parent = anchor;
				popUp.transform.localPosition = new Vector3(0.0f, 0.0f, -100f);
				popUp.transform.localScale = Vector3.one;
			}

			return popUp;
		}

		/// <summary>
		/// 他ユーザーのランキングの表示。
		/// </summary>
		/// <param name="receiveData"></param>
		public void CallBackOtherRank(IDictionary receiveData)
		{
			// Each call instantiates a fresh panel from the cached prefab and hands it to the
			// shared window.
			popUpWindow = GetPopUp(popUpWindow);
			
			popUpWindow.SendMessage ("SetSize", "middle");
			popUpWindow.SendMessage ("CloseButtonCreate");
			
			
			GameObject othersRank = GetInstance("Ranking/PopUpOtherRankPanel");
			// Rows go under the first child of OtherRankList, whose parent holds the
			// UIDraggablePanel with the scrollbar.
			Transform othersRankList = othersRank.transform.FindChild("OtherRankList").GetChild(0);
			popUpWindow.SendMessage ("PUGameObject", othersRank);			
			
			// Starts as an empty list, so a missing rank_list still opens the popup, with no rows.
			IList rankList = new List<Dictionary<string,object>>();
			if (!IsEmpty(receiveData, "rank_list"))
			{
				rankList = (IList)receiveData["rank_list"];
			}
			
			if(rankList != null && rankList.Count > 0)
			{
				BuildOtherRankList(rankList, othersRankList);
				
				othersRankList.GetComponent<UIGrid>().repositionNow = true;
				
				// The scrollbar shows only above 5 entries: 6 rows show it, 5 hide it.
				if(rankList.Count > thresholdScrollBar)
				{
					othersRankList.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.gameObject.SetActive(true);
				}
				else
				{
					othersRankList.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.gameObject.SetActive(false);
				}
			}
			
			popUpWindow.SendMessage("Active", true);
		}
		
		/// <summary>
		/// 他ユーザーのランキングリストを構築する。
		/// </summary>
		/// <param name="setRankList">ランキング情報のリスト。</param>
		/// <param name="setParent">リストの親Transform。</param>
		private void BuildOtherRankList(IList setRankList, Transform setParent)
		{
			foreach (IDictionary item in setRankList)
			{
				// Each entry must be a Dictionary<string, object>, or this cast throws.
				IDictionary rankItem = (Dictionary<string, object>)item;
				GameObject RankItemObj = GetInstance("Ranking/OtherRankListObject");
				RankItemObj.transform.parent = setParent;
				RankItemObj.transform.localPosition = Vector3.zero;
				RankItemObj.transform.localScale = Vector3.one;
				
				// A missing rank shows as "0位". Unlike SetRanking, there is no out-of-range text
				// here.
				int rankNumber = 0;
				if(!IsEmpty(rankItem, "ranking_number"))
				{
					rankNumber = Convert.ToInt32 (rankItem["ranking_number"]);
				}
				
				UILabel labelRankNumber = RankItemObj.transform.FindChild("RankLabel").GetComponent<UILabel>();
				labelRankNumber.text = rankNumber.ToString() + "位";			
				labelRankNumber.transform.localPosition = new Vector3(
					OffsetPosXOthersRankingRankLabel,
					labelRankNumber.transform.localPosition.y,
					labelRankNumber.transform.localPosition.z);

				int huntPoint = 0;
				if(!IsEmpty(rankItem, "hunt_point"))
				{
					huntPoint = Convert.ToInt32 (rankItem["hunt_point"]);
				}
				
				UILabel markLabel = RankItemObj.transform.FindChild("FarmPointLabel").GetComponent<UILabel>();
                //	Pt表示
                markLabel.text = huntItemName + "　" + huntPoint.ToString() + "pt";
				
				markLabel.transform.localPosition = new Vector3(
					OffsetPosXOthersRankingPointLabel,
					markLabel.transform.localPosition.y,
					markLabel.transform.localPosition.z);
			}
		}
		#endregion

		/// <summary>
		/// 期間の残り時間をチェック，表示。
		/// 期間外なら、ポップアップを出す。
		/// </summary>
		private void PeriodCheckProc()
		{
			// Runs every frame while in period. Inside the ranking period, the hunt countdown is
			// shown while the hunt lasts, then the ranking countdown. Example: with the hunt
			// ending in 2 hours and the ranking in 26, the hunt header shows 2 hours left. After
			// the ranking end, a zero display is written and polling stops.
			TimeSpan rankSpan = rankingEndDate - DateTime.Now;	// 残り時間をチェック

			// ランキング期間内の場合
			if (IsPeriod (rankSpan))
			{
                // ハント期間のチェック
                TimeSpan huntSpan = huntEndDate - DateTime.Now;
				// ハント期間内である場合
				if(IsPeriod(huntSpan))
				{
					// ハント期間で表示
					UpdateTimeLimit(huntSpan, TextHuntPeriod);
				}
				// ハント期間外である場合
				else
				{
					// ランキング期間で表示
					UpdateTimeLimit (rankSpan, TextRankingPeriod);
				}
			}
			// ランキング期間外の場合
			else
			{
				// ランキング期間で表示
				UpdateTimeLimit (TimeSpan.Zero, TextRankingPeriod);
				// ランキング期間外となった旨を保持しておく
				isRankingPeriod = false;
			}
		}

		/// <summary>
		/// ランキング期間内かどうかをチェック。
		/// </summary>
		/// <param name="setEndSpan">期間の残り時間。</param>
		/// <returns>ランキング期間内かどうか。</returns>
		public bool IsPeriod(TimeSpan setEndSpan)
		{
			// True when the span is zero or positive: 0 s and +1 s count as inside, -1 s as
			// outside.
			return !(setEndSpan != TimeSpan.Zero && (0 > setEndSpan.TotalSeconds));
		}

		/// <summary>
		/// ランキング期間を更新する。
		/// </summary>
		/// <param name="setEndSpan">更新する日時。</param>
		/// <param name="setHeaderText">見出しのテキスト。</param>
		private void UpdateTimeLimit(TimeSpan setEndSpan, string setHeaderText)
		{
			// Unity's overloaded bool test skips the update if the label is unassigned or
			// destroyed.
			if (!labelEndDate)
			{
				return;
			}

			// Collects the colon and digits that appear in the text. The background calculation
			// below counts them at half width.
			string backgroundAddSpriteWidth = ":";
			// Spans here are never negative, because PeriodCheckProc passes only spans that
			// IsPeriod accepted, or TimeSpan.Zero. The largest nonzero unit picks the format: 1
			// day 3 h 4 min shows days, hours and minutes, while 45 s shows seconds only.
			if(setEndSpan.Days > 0)
			{
				labelEndDate.text = setHeaderText + string.Format("残り:{0}日{1}時間{2}分", setEndSpan.Days,setEndSpan.Hours,setEndSpan.Minutes);
				backgroundAddSpriteWidth += setEndSpan.Days.ToString() + setEndSpan.Hours.ToString() + setEndSpan.Minutes.ToString();
			}
			else if (setEndSpan.Hours > 0)
			{
				labelEndDate.text =  setHeaderText + string.Format("残り:{0}時間{1}分", setEndSpan.Hours,setEndSpan.Minutes);
				backgroundAddSpriteWidth += setEndSpan.Hours.ToString() + setEndSpan.Minutes.ToString();
			}
			else if (setEndSpan.Minutes > 0)
			{
				labelEndDate.text =  setHeaderText + string.Format("残り:{0}分{1}秒", setEndSpan.Minutes,setEndSpan.Seconds);
				backgroundAddSpriteWidth += setEndSpan.Minutes.ToString() + setEndSpan.Seconds.ToString();
			}
			else if (setEndSpan.TotalSeconds > 0)
			{
				labelEndDate.text =  setHeaderText + string.Format("残り:{0}秒", setEndSpan.Seconds);
				backgroundAddSpriteWidth += setEndSpan.Seconds.ToString();
			}
			else if (setEndSpan.TotalSeconds == 0)
			{
				labelEndDate.text =  setHeaderText + "残り:0秒";
				backgroundAddSpriteWidth = ":0";
			}

			// Example: header "ハント期間" (5 chars) plus "残り:2日3時間4分" (10 chars) is 15 characters, and
			// the digit string ":234" is 4. With scale x 20, the width is 15×20 − 4×20×0.5 + 25 =
			// 285.
			float addSpriteWidth = (labelEndDate.text.Length * 	labelEndDate.transform.localScale.x) - 
									 (backgroundAddSpriteWidth.Length * labelEndDate.transform.localScale.x * 0.5f) + marginEndDateText;

			transformEndDateBackground.localScale = 
				new Vector3(addSpriteWidth, transformEndDateBackground.localScale.y, transformEndDateBackground.localScale.z);
		}

		/// <summary>
		/// 期間外の際にポップアップを出す。
		/// </summary>
		private void OutOfPeriodPopUp()
		{
			// The flag latches: nothing in this class resets it, so the notice appears at most
			// once per controller instance.
			if (isDisplayOutOfPeriodPopUp)
			{
				return;
			}
			popUpWindow = GetPopUp(popUpWindow);
			popUpWindow.SendMessage("SetSize", "small");
			popUpWindow.SendMessage("CloseButtonDelete");
			popUpWindow.SendMessage("PULabel", "期間外のため表示できません。");
			// OK calls OnBackButton on this object, so dismissing the notice leaves the ranking
			// screen.
			popUpWindow.SendMessage("PUOkButton", this.gameObject);
			popUpWindow.SendMessage("PUOkButtonMethodSetter", "OnBackButton");
			popUpWindow.SendMessage("Active", true);

			isDisplayOutOfPeriodPopUp = true;
		}

		/// <summary>
		/// ビジットボタンイベント
		/// </summary>
		/// <param name="setSnsId"></param>
		public void OnVisitButton(string setSnsId)
		{
			// Removes a TrialVisitData object if one exists, then records the ranking scene as the
			// return point. The target user id reaches the town scene through PlayerPrefs.
			if (GameObject.Find("TrialVisitData") != null)
			{
				GameObject trialVisitData = GameObject.Find("TrialVisitData").gameObject;
				Destroy(trialVisitData);
			}
			AppData.ReturnScene = (int)SceneDefine.huntRankingScene;
			
			// 対象のsnsIDをセットする
			PlayerPrefs.SetString("town_mate_sns_id", setSnsId);
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)SceneDefine.townScene);			
		}

		/// <summary>
		/// 獲得したメイトアシストアイテムをポップアップで表示する。
		/// </summary>
		/// <param name="mateAssistItemCount">獲得したメイトアシストアイテムの数</param>
		public void CheckMateAssist (int mateAssistItemCount)
		{

			// 獲得ミートアシストアイテムの表示チェック
			if (0 < mateAssistItemCount)
			{
				popUpWindow = GetPopUp(popUpWindow);
				popUpWindow.SendMessage ("SetSize", "small");
				popUpWindow.SendMessage ("CloseButtonCreate");
				// Created at the world origin and given its local position here. It is handed to
				// the popup afterwards through PUGameObject.
				GameObject mateAssistObj = (GameObject)Instantiate (Resources.Load (ResourcesPathMateAssistNoticeBase), Vector3.zero, Quaternion.identity);
				mateAssistObj.transform.localPosition = new Vector3 (0.0f, 50.0f, -10.0f);

				// Message
				UILabel messageLabel = mateAssistObj.transform.FindChild (ObjectNameMessageLabel3).GetComponent<UILabel>();
				UISprite spriteMate = mateAssistObj.GetComponentInChildren<UISprite>();
				int mateAssistItemTypePt = PlayerPrefs.GetInt ("mate_assist_item_type");
				// Type 1 shows the coin wording and icon. Any other value, including 0 when the
				// key is missing, shows the point wording.
				if (mateAssistItemTypePt == 1)
				{
					messageLabel.text = mateAssistItemCount.ToString() + TextMateAssistLabelDenominationCoin;
					spriteMate.spriteName = TextSpriteNameIconMypageCoin;
				}
				else
				{
					messageLabel.text = mateAssistItemCount.ToString() + TextMateAssistLabelDenominationPt;
					spriteMate.spriteName = TextSpriteNameIconMypagePt;
				}
				
				popUpWindow.SendMessage ("PUGameObject", mateAssistObj);
				popUpWindow.SendMessage ("SetSize", "Small");
				popUpWindow.SendMessage ("Active", true);
				// Both stored keys are cleared once the notice has been sent to the popup.
				PlayerPrefs.DeleteKey ("mate_assist_item_count");
				PlayerPrefs.DeleteKey ("mate_assist_item_type");
			}
		}
	}
}
