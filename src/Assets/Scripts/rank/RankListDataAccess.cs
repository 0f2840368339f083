/*
 * Requests ranking data from the server and shows it: rank lists for mates or for all generations,
 * the player's own ranking, and an other ranking. Each request method fills the base class's
 * CallApi, SendData and CallbackFunction and then calls ApiBegin. The chosen callback stores the
 * shared ticket and point values in PlayerPrefs and asks BaseWindowController to refresh its
 * status. It then either builds list rows under a grid or hands the data to RankListManager for a
 * popup. targetConditionType and selectPage carry over between calls, so ReSearchList can repeat
 * the last list request for another page. userCount lets the next response delete the rows the
 * previous one made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankListDataAccess : BaseDataAccess
{
	// API名
	private const string ApiNameMateRankList = "dalsanix_ranking_mate_list_api";	//メイトランキング獲得数リスト一覧取得API
	private const string ApiNameAllRankList = "dalsanix_ranking_all_list_api";	//全世代ランキング獲得数リスト一覧取得API
	private const string ApiNameMyData = "dalsanix_my_ranking_api";				//自己ステージランキング獲得数取得API
	private const string ApiNameOtherRank = "dalsanix_ranking_other_list_api";	//その他ランキング獲得数リスト一覧取得API

	// 送信キー
	private const string PostKeyStageType = "stage_type";

	// 受信キー
	private const string ApiRecieveDataKeyId = "sns_id";
	private const string ApiRecieveDataKeyPetType = "pet_type";
	private const string ApiRecieveDataKeyRankId = "m_rank_id";
	private const string ApiRecieveDataKeyLastName = "last_name";
	private const string ApiRecieveDataKeyFirstName = "first_name";
	private const string ApiRecieveDataKeyLastLogin = "last_login";
	private const string ApiRecieveDataKeyLastGiftSendDate = "last_gift_send_date";
	private const string ApiRecieveDataKeyEnableSendMessage = "enable_send_message";
	private const string ApiRecieveDataKeyInviteCodeDisplay = "invite_code_display";
	private const string ApiRecieveDataKeyInviteCampaignTerm = "invite_campaign_term";
	private const string ApiRecieveDataKeyInviteCampaignTermDisplay = "invite_campaign_term_display";
	private const string ApiRecieveDataKeyInviteCount = "invite_count";
	private const string ApiRecieveDataKeyPageMax = "page_max";
	private const string ApiRecieveDataKeyMateCount = "mate_count";
	private const string ApiRecieveDataKeyMateCountMax = "mate_count_max";
	private const string ApiRecieveDataKeyMRouteId = "m_route_id";


	// リソースパス
	private const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";
	private const string ResourcesPathRankListBase = "Ranking/RankListBase";
	private const string ResourcesPathRankListObject = "Ranking/RankListObject";
	private const string ResourcesPathButtonTargetPanel = "Ranking/ButtonTargetPanel";
	private const string ResourceNameBtnFriendBase = "BtnFriendBase";
	private const string ResourceNameBtnFriendBaseG = "BtnFriendBaseG";

	// オブジェクト名
	private const string ObjectNameRankListController = "RankListController";
	private const string ObjectNameRankListPanel = "RankingListPanel";
	private const string ObjectNameNoMateLabel = "NoMateLabel";
	private const string ObjectNameDraggablePanel = "DraggablePanel";
	private const string ObjectNameGrid = "Grid";
	private const string ObjectNameListLabel1 = "ListLabel1";
	private const string ObjectNameListLabel2 = "ListLabel2";
	private const string ObjectNamePagerPanel = "PagerPanel";
	private const string ObjectNamePager = "Pager";
	private const string ObjectNameMateCountPanel = "MateCountPanel";
	private const string ObjectNameButtonTargetPanel = "ButtonTargetPanel";
	private const string ObjectNameTargetMateButton = "TargetMateButton";						// メイト
	private const string ObjectNameTargetAllButton = "TargetAllButton";							// 全世代
	private const string ObjectNameCountLabel = "CountLabel";
	private const string ObjectNamePortalButton = "PortalButton";
	private const string ObjectNameRankListBase = "RankListBase";

	// その他
	private const string ApiRecieveDataKeyList = "rank_list";
	private const string TextListLabelMateList1 = "ラ";
	private const string TextListLabelMateList2 = "ンクイン目指そう！";
	private const int MateListDisplayMaxCount = 10;

	private RankListManager rankListManager = null;

	// オブジェクト
	private GameObject rankListController = null;
	private GameObject rankListPanel = null;
	private GameObject noMateLabel = null;
	private GameObject rankListBase = null;
	private GameObject draggablePanel = null;
	private GameObject grid = null;
	private GameObject pagerPanel = null;
	private GameObject pager = null;
	private UIPanel uiDraggablePanel = null;
	private UILabel listLabel1 = null;
	private UILabel listLabel2 = null;
	/// <summary>
	/// The scroll position and clip range are captured in Awake, and each list response restores
	/// them so that a new list starts at the top.
	/// </summary>
	private Vector3 defaultLocalPosition;
	private Vector4 defaultScrollListUIPanelclipRange;
	private UIButton targetMateButton = null;
	private UIButton targetAllButton = null;
	private UISprite targetMateButtonBackground = null;
	private UISprite targetAllButtonBackground = null;
	private IDictionary rankParam = null;

	// ペットボタン拡縮サイズ
	private Vector3 DefaultPetButtonSize = new Vector3(21f, 21f, 1f);
	private Vector3 ActivePetButtonSize = new Vector3(16f, 16f, 1f);

	/// <summary>
	/// Chooses which list API ReSearchList calls and which tab button is shown as selected.
	/// </summary>
	private int targetConditionType = (int)RankConfig.ETargetConditionType.Mate;
	/// <summary>
	/// The number of rows created so far. Rows are named User_00, User_01 and so on from this
	/// count, which is how RankListApiFinish finds them to delete.
	/// </summary>
	private int userCount = 0;
	private int selectPage = 0;
	private string callBackFunctionName = string.Empty;
	private GameObject callBackObject = null;
	private bool specialRankingOpenFlag = false;
	public bool SpecialRankingOpenFlag { get { return specialRankingOpenFlag; } }

	private void Awake()
	{
		// Every object looked up here must be present in the scene when this component wakes, or
		// the chained member access throws.
		rankListController = GameObject.Find( ObjectNameRankListController).gameObject;
		rankListPanel = GameObject.Find( ObjectNameRankListPanel).gameObject;
		noMateLabel = rankListPanel.transform.FindChild( ObjectNameNoMateLabel ).gameObject;
		rankListBase = GameObject.Find( ObjectNameRankListBase ).gameObject;
		draggablePanel = rankListBase.transform.FindChild( ObjectNameDraggablePanel ).gameObject;
		uiDraggablePanel = draggablePanel.GetComponent<UIPanel>();
		grid = draggablePanel.transform.FindChild( ObjectNameGrid ).gameObject;
		defaultLocalPosition = draggablePanel.transform.localPosition;
		defaultScrollListUIPanelclipRange = uiDraggablePanel.clipRange;
		listLabel1 = rankListBase.transform.FindChild( ObjectNameListLabel1 ).GetComponent<UILabel>();
		listLabel2 = rankListBase.transform.FindChild( ObjectNameListLabel2 ).GetComponent<UILabel>();
		pagerPanel = rankListBase.transform.FindChild( ObjectNamePagerPanel ).gameObject;
		pager = pagerPanel.transform.FindChild( ObjectNamePager ).gameObject;

		GameObject buttonTargetPanel = GameObject.Find( ObjectNameButtonTargetPanel ) as GameObject;
		GameObject targetMateButton = buttonTargetPanel.transform.FindChild( ObjectNameTargetMateButton ).gameObject;	// メイト
		GameObject targetAllButton = buttonTargetPanel.transform.FindChild( ObjectNameTargetAllButton ).gameObject;		// 全世代
		// Both tab buttons deliver their click messages to the RankListController object.
		targetMateButton.GetComponent<UIButtonMessage>().target = rankListController;
		targetAllButton.GetComponent<UIButtonMessage>().target = rankListController;

		this.targetMateButton = targetMateButton.GetComponent<UIButton>();
		this.targetAllButton = targetAllButton.GetComponent<UIButton>();

		this.targetMateButtonBackground = targetMateButton.GetComponentInChildren<UISprite>();
		this.targetAllButtonBackground = targetAllButton.GetComponentInChildren<UISprite>();

		this.targetConditionType = (int)RankConfig.ETargetConditionType.Mate;
		this.rankListManager = GetComponent<RankListManager>();
	}

	// ランキングデータ取得(メイト)
	public void MateRankListApi(RankListManager.RankType type)
	{
		// A newly chosen target always starts at page 1.
		this.selectPage = 1;
		this.targetConditionType = (int)RankConfig.ETargetConditionType.Mate;
		SetSubButton();
		this.CallbackFunction = RankListApiFinish;
		this.CallApi = ApiNameMateRankList;
		IDictionary postData = new Dictionary<string, object>();
		postData["page"] = this.selectPage;
		postData[PostKeyStageType] = (int)type;
		this.SendData = postData;
		this.ApiBegin(true);
	}

	// ランキングデータ取得(全世代)
	public void AllRankListApi(RankListManager.RankType type)
	{
		this.selectPage = 1;
		this.targetConditionType = (int)RankConfig.ETargetConditionType.All;
		SetSubButton();
		this.CallbackFunction = RankListApiFinish;
		this.CallApi = ApiNameAllRankList;
		IDictionary postData = new Dictionary<string, object>();
		postData["page"] = this.selectPage;
		postData[PostKeyStageType] = (int)type;
		this.SendData = postData;
		this.ApiBegin(true);
	}

	// ランキング再取得
	public void ReSearchList(RankListManager.RankType type, int page = 0)
	{
	    // A page of 0 or less keeps the current selectPage, so ReSearchList(type) reloads the page
	    // already shown.
	    if( 0 < page )
	    {
	        this.selectPage = page;
	    }
	    switch( this.targetConditionType )
	    {
	    case ( int )RankConfig.ETargetConditionType.Mate:
	        this.CallApi = ApiNameMateRankList;
	        break;
	    case ( int )RankConfig.ETargetConditionType.All:
	        this.CallApi = ApiNameAllRankList;
	        break;
	    // For Other and for unknown values CallApi is not set here, so the request goes to
	    // whatever API the previous call left in CallApi.
	    case (int)RankConfig.ETargetConditionType.Other:
		    Debug.Log("ranking call api : Other");
		    break;
	    default:
		    Debug.Log("ETargetConditionType Error : " + this.targetConditionType.ToString());
			break;
	    }
	    this.CallbackFunction = RankListApiFinish;
		IDictionary postData = new Dictionary<string, object>();
		postData["page"] = this.selectPage;
		postData[PostKeyStageType] = (int)type;
		this.SendData = postData;
	    this.ApiBegin(true);
	}

	// 自己ランキング情報取得
	public void MyDataApi(RankListManager.RankType type)
	{
		this.CallbackFunction = MyDataApiFinish;
		this.CallApi = ApiNameMyData;
		IDictionary postData = new Dictionary<string, object>();
		postData[PostKeyStageType] = (int)type;
		this.SendData = postData;
		this.ApiBegin(true);
	}

	// その他ランキング情報取得
	public void OtherRankApi(RankListManager.RankType type)
	{
		this.CallbackFunction = OtherRankApiFinish;
		this.CallApi = ApiNameOtherRank;
		IDictionary postData = new Dictionary<string, object>();
		postData[PostKeyStageType] = (int)type;
		this.SendData = postData;
		this.ApiBegin(true);
	}

	/// <summary>
	/// Left empty; each request instead installs its own handler through CallbackFunction.
	/// </summary>
	protected override void ApiFinish(IDictionary receiveData)
	{
	}

	// ランキングリスト取得完了
	private void RankListApiFinish(IDictionary receiveData)
	{
		if (receiveData != null)
		{
			// Converting through double accepts values that arrive as doubles, longs or numeric
			// strings; the int cast then truncates, so 12.9 is stored as 12.
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData["appli_point"]));

			// Stored only when the response carries the key; otherwise the earlier saved value
			// stays.
			if (! Helper.IsEmpty(receiveData, "total_special_farm_point"))
			{
				PlayerPrefs.SetInt("dalsanix_sp_farm_effect_point", Convert.ToInt32( receiveData["total_special_farm_point"]));
			}

			GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");

			// ステージ選択時はメイトランキングの場合特別ランキングかどうか確認する
			if ( this.callApi.Equals( ApiNameMateRankList ) )
			{
				// 特別ランキング開放フラグチェック
				if (!Helper.IsEmpty(receiveData, "special_ranking_open_flag") && Convert.ToInt32(receiveData["special_ranking_open_flag"]) != 0)
				{
					// 特別ランキング開催中
					this.specialRankingOpenFlag = true;
				}
				else
				{
					// 特別ランキングではない
					this.specialRankingOpenFlag = false;

					// リクエストパラメータのstage_typeが1(ステージ選択ハート)だった場合、ハートランキングへ切り替え
					if( ( ! Helper.IsEmpty( this.sendData, PostKeyStageType ) ) && Convert.ToInt32( this.sendData[PostKeyStageType] ) == 1 )
					{
						// When the mate list has no special ranking and stage_type was 1, the
						// manager switches to the farm ranking tab instead. Returning here skips
						// storing the data, rebuilding the list and setting the end time.
						this.rankListManager.SendMessage( "DisplaySpecialRankingCondition" );
						this.rankListManager.SendMessage( "OnFarmRankTabButton" );
						return;
					}
				}
			}

			// データ保持
			this.rankParam = receiveData;

			// 既存のランキングリストを削除
			if (this.userCount > 0 && this.grid != null)
			{
				// Rows are found by the same zero-padded names AddUserList gives them: i = 3
				// matches User_03.
				for( int i = 0 ; i < this.userCount ; i++ )
				{
					if (this.grid.transform.FindChild( "User_" + i.ToString("D2") ))
					{
						// Destroy takes effect at the end of the frame, so the old rows still
						// exist while the new ones are added below.
						Destroy( this.grid.transform.FindChild( "User_" + i.ToString("D2") ).gameObject );
					}
				}
			}
			// Reset so that new rows are numbered from User_00 again.
			this.userCount = 0;

			// 表示位置を初期化する
			this.draggablePanel.transform.localPosition = this.defaultLocalPosition;	// ランキングリストを表示開始位置に戻す
			this.uiDraggablePanel.clipRange = this.defaultScrollListUIPanelclipRange;	// ランキングリストの表示領域を戻す

			// ランキングユーザ表示追加
			IList list = (IList)this.rankParam[ApiRecieveDataKeyList];
			// With a null or empty list, no rows are added, the pager is left as it was and the
			// no-mate label is not hidden.
			if ( (( list != null ) && ( list.Count > 0 )) )
			{
				AotSafe.ForEach<IDictionary>(list, userData =>
				{
					this.AddUserList(userData);
				});
				// page_max goes through Convert.ToInt16, so a value beyond 32767 throws an
				// OverflowException.
				int maxPage = Convert.ToInt16(this.rankParam[ApiRecieveDataKeyPageMax]);
				// ページャ表示
				if (this.pagerPanel && this.pagerPanel.activeSelf)
				{
					// The pager is reinitialised with Start and then given the max page, the
					// current page and a refresh, in that order. This is skipped while the pager
					// panel is inactive.
					this.pager.SendMessage("Start") ;
					this.pager.SendMessage("setMaxPage", maxPage);
					this.pager.SendMessage("setCurrentPage", this.selectPage);
					this.pager.SendMessage("setPagerInfo");
				}
				// 表示後のリストをソートして表示更新
				UIGrid uiGrid = this.grid.GetComponent<UIGrid>();
				// UIGrid sorts its children by name, and the D2 padding makes name order match
				// arrival order for up to 100 rows, so the server's order is kept.
				uiGrid.sorted = true;
				uiGrid.repositionNow = true;

				// ランキング一件以上存在した場合は、未登録ラベルを非表示する
				if( (this.noMateLabel ) && ( this.noMateLabel.activeSelf ) )
				{
					this.noMateLabel.SetActive(false);
				}
			}
			
			// This runs whenever data arrived, even when the list was empty.
			this.rankListManager.SetRankingTimeLabel(Convert.ToDateTime(receiveData["ranking_end_date"]));
		}
	}

	// 自己ランキング情報取得完了
	private void MyDataApiFinish(IDictionary receiveData)
	{
		if (receiveData != null)
		{
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData["appli_point"]));

			GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");
			// The whole response goes to RankListManager to be shown as a popup; no rows are
			// built.
			this.rankListManager.DisplayMyDataPopUp(receiveData);
		}
	}

	// その他ランキング情報取得完了
	private void OtherRankApiFinish(IDictionary receiveData)
	{
		if (receiveData != null)
		{
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData["appli_point"]));

			GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");
			// As with the player's own data, the response is shown by RankListManager and not
			// added to the grid.
			this.rankListManager.DisplayOtherRankPopUp(receiveData);
		}
	}

	#region Table Contents
	// 指定の位置に情報を追加
	private void AddUserList( IDictionary user)
	{
		GameObject listUser = Instantiate(Resources.Load(ResourcesPathRankListObject), Vector3.zero, Quaternion.identity) as GameObject;
		// The row is named before userCount increments, so the first row is User_00.
		listUser.name = "User_" + this.userCount.ToString("D2");
		listUser.transform.parent = this.grid.transform;
		// Setting the parent keeps world values, so position and scale are set again in local
		// space, placing the row one unit nearer than the grid on z.
		listUser.transform.localPosition = new Vector3(0, 0, this.grid.transform.localPosition.z - 1);
		listUser.transform.localScale = new Vector3(1, 1, 1);
	    // Each row receives its user data together with the manager and the rank type currently
	    // displayed.
	    listUser.GetComponent<RankObjectController>().SetParam( user, GetComponent<RankListManager>(), rankListManager.displayRankType );
		this.userCount++;
	}

	// サブボタン設定
	private void SetSubButton()
	{
		// ターゲットボタン
		SetTargetButton();
	}

	// ターゲットボタン表示
	public void SetTargetButton()
	{
		// Both tabs are first made clickable with the unselected sprite, and then the current tab
		// is disabled; for Other, neither tab ends up selected.
		ResetAllTargetButton();

		switch(this.targetConditionType)
		{
		case (int)RankConfig.ETargetConditionType.Mate:
		    SetActiveButton(this.targetMateButton, this.targetMateButtonBackground);
			break;
		case (int)RankConfig.ETargetConditionType.All:
		    SetActiveButton(this.targetAllButton, this.targetAllButtonBackground);
			break;
		}
	}

	// ターゲットボタンのステータスをリセットする
	private void ResetAllTargetButton()
	{
		// メイトボタン
		this.targetMateButton.isEnabled = true;
		this.targetMateButton.GetComponent<Collider>().enabled = true;
		this.targetMateButtonBackground.spriteName = ResourceNameBtnFriendBaseG;

		// 全世代ボタン
		this.targetAllButton.isEnabled = true;
		this.targetAllButton.GetComponent<Collider>().enabled = true;
		this.targetAllButtonBackground.spriteName = ResourceNameBtnFriendBaseG;
	}

	// 選択されたボタンは無効状態にする
	private void SetActiveButton(UIButton button, UISprite sprite)
	{
		// Disabling the UIButton component and its collider stops clicks on the tab already shown;
		// ResetAllTargetButton turns the collider back on.
		button.enabled = false;
		button.GetComponent<Collider>().enabled = false;
		sprite.spriteName = ResourceNameBtnFriendBase;
	}

	#region Button Event
	// サブボタン：メイトボタン押下
	public void OnTargetMateButton(RankListManager.RankType type)
	{
		// A tab press always reloads the list from page 1.
		MateRankListApi(type);
	}

	// サブボタン：全世代ボタン押下
	public void OnTargetAllButton(RankListManager.RankType type)
	{
		AllRankListApi(type);
	}
	#endregion Button Event
	#endregion Table Contents
}
