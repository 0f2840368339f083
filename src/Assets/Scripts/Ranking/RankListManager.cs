/*
 * Runs the ranking screen: it switches between the normal and Sp harvest rankings, fetches their
 * lists through the sibling RankListDataAccess component, and builds the popups that show the
 * player's own ranks and other players' ranks. Awake binds the tab buttons, labels and sibling
 * components, and Start then uses stored preferences to pick the first ranking type and to show a
 * one-time partner-assist popup. The shared rankType field is set by the tab handlers. It decides
 * which tab looks selected, which type is passed to every data request, and which point keys and
 * icons the popups use. Popups are created on first use and reused, and most are configured
 * through SendMessage calls to the popup prefab's own scripts. Several handlers are private and
 * are reached only by UI or script messages, such as OnPagerButton, which RankListPager calls with
 * its page number.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// ランキング管理クラス
/// </summary>
public class RankListManager : MonoBehaviour
{
	#region 定数
	// メソッド名
	private const string FunctionNameUpdateTutorialStatus = "UpdateTutorialStatus";
	private const string FunctionNameClosePopUpWindow = "ClosePopUpWindow";
	private const string FunctionNameDemandMate = "DemandMate";
	private const string FunctionNameDissolveMate = "DissolveMate";
	private const string FunctionNameDropMate = "DropMate";
	private const string FunctionNameAcceptMate = "AcceptMate";
	private const string FunctionNameRefuseMate = "RefuseMate";
	private const string FunctionNameLoadSceneStockBox = "LoadSceneStockBox";
	private const string FunctionNameOnMateTabButton = "OnMateTabButton";

	// APIレスポンスキー名
	private const string ApiRecieveDataKeyId = "sns_id";
	private const string ApiRecieveDataKeyFirstName = "first_name";
	private const string ApiRecieveDataKeyAvatarUrl = "avatar_url";
	private const string ApiRecieveDataKeyTotalFarmPoint = "total_farm_point";
	private const string ApiRecieveDataKeyTotalSpecialFarmPoint = "total_special_farm_point";
	private const string ApiRecieveDataKeyMateRank = "mate_ranking_number";
	private const string ApiRecieveDataKeyTotalRank = "total_ranking_number";
	private const string ApiRecieveDataKeyRankList = "rank_list";
	private const string ApiRecieveDataKeyRankNumber = "ranking_number";
	private const string ApiRecieveDataKeyFarmPoint = "farm_point";
	private const string ApiRecieveDataKeySpecialFarmPoint = "special_farm_point";

	// オブジェクト名
	private const string ObjectNameNameAnchor = "Anchor";
	private const string ObjectNameRankListPanel = "RankingListPanel";
	private const string ObjectNameTotalTabButton = "TotalTabButton";
	private const string ObjectNamePageTitlePanel = "PageTitlePanel";
	private const string ObjectNameMessageLabel3 = "MessageLabel3";
	private const string ObjectNameMateRank = "MateRank";
	private const string ObjectNameMateRankIcon = "MateRankIcon";
	private const string ObjectNameMateRankLabel = "MateRankLabel";
	private const string ObjectNameAllRank = "AllRank";
	private const string ObjectNameAllRankIcon = "AllRankIcon";
	private const string ObjectNameAllRankLabel = "AllRankLabel";
	private const string ObjectNameMyIcon = "MyIcon";
	private const string ObjectNameMyImage = "MyImage";
	private const string ObjectNameMyName = "MyName";
	private const string ObjectNameMyNameLabel = "NameLabel";
	private const string ObjectNameMyFarmPoint = "MyFarmPoint";
	private const string ObjectNameMyFarmPointLabel = "FarmPointLabel";
	private const string ObjectNameCloseButton = "CloseButton";
	private const string ObjectNameOtherRankList = "OtherRankList";
	private const string ObjectNameOtherRankGrid = "Grid";
	private const string ObjectNameOtherRankLabel = "RankLabel";
	private const string ObjectNameOtherRankFarmpointLabel = "FarmPointLabel";
	private const string ObjectNameRankingTimeLabel = "RankingTimeLabel";
	private const string ObjectNameMyFarmIcon = "MyFarmPoint/FarmPointIcon";
	
	// リソースファイルパス
	private const string ResourcesPathMatePopUpConfirm    = "Mate/MatePopUpConfirm";
	private const string ResourcesPathMateAssistNoticeBase = "Mate/MateAssistNoticeBase";
	private const string ResourcesPathPopUpWindowDNGUI    = "Prefab/PopUpWindowDNGUI";
	private const string ResourcesPathPopUpMyData         = "Ranking/PopupMyData";
	private const string ResourcesPathPopUpOtherRank      = "Ranking/PopUpOtherRankPanel";
	private const string ResourcesPathOtherRankListObject = "Ranking/OtherRankListObject";

	// テキスト・ラベル
	private const string TextSuffixTabButtonActive    = "G";
	private const string TextInviteFinish             = "特典をGETしました！\n受取BOXへ移動しますか？";
	private const string TextInviteNoData             = "特典を既に受け取っています";
	private const string TextError                    = "エラーが発生しました";
	private const string TextInputNotNumberError      = "数値を正しく入力してください";
	private const string TextInputLengthError         = "文字数が正しくありません";
	private const string TextMateNotExistsError       = "対象のプレイヤーが見つかりませんでした";
	private const string TextInviteError              = "特典を受け取れませんでした";
	private const string TextSpriteNameIconMypagePt     = "IconMypagePt";
	private const string TextSpriteNameIconMypageCoin   = "IconMypageDia";
	private const string TextMateAssistLabelDenominationPt      = " ペロだよ";
	private const string TextMateAssistLabelDenominationCoin    = " 個だよ";
	
	// 数値
	private const int NumberInputTextMinLength = 8;
	private const int NumberInputTextMaxLength = 9;

	// 自分の収穫Ptのテキスト
	private const string TextMyDataFarmPoint = "収穫pt：{0}";
	/// <summary>
	/// Templates where {0} becomes the player's point total, so 1500 turns into "収穫pt：1500" or
	/// "Sp収穫pt：1500".
	/// </summary>
	private const string TextMyDataSpFarmPoint = "Sp収穫pt：{0}";
	// 圏外テキスト
	private const string TextMyDataRankOut = "圏外";
	// 相棒が手伝ってくれたテキスト
	private const string TextMateAssistMessage = "手伝ってくれてありがとう♪\nお礼の収穫pt{0}だよ";
	
	// Spランキング解放条件テキスト
	private const string TextSpecialRankingOpenCondition = "Sp収穫Ptランキングは、\n【Spステージ キャラクター選択】後\n確認できるようになるよ！";
	#endregion

	/// <summary>ランキング表示タイプ</summary>
	public enum RankType
	{
		/// <summary>
		/// Each value is also an index into tabButtonList and the number added as the stage_type
		/// parameter in OnPortalButton, so the tab order under tabListContainer must match this
		/// order.
		/// </summary>
		FarmRank    = 0 ,   /// <summary>収穫Rank</summary>
		SpFarmRank  = 1 ,   /// <summary>Sp収穫Rank</summary>
		/// <summary>
		/// Counts the real types above; no branch handles it as a ranking.
		/// </summary>
		MaxType     = 2 ,
	}

	// Inspector Attributes
	[SerializeField] private Transform tabListContainer;	//！< タブボタン一覧を格納するオブジェクト

	// Private fields
	private RankType rankType;
	/// <summary>
	/// Filled in Awake from the children of tabListContainer in their hierarchy order. Slot 0 is
	/// the normal ranking tab and slot 1 is the Sp tab, matching RankType.
	/// </summary>
	private UIButton[] tabButtonList = new UIButton[2];		//！< タブボタン
	private UIButton spFarmRankTabButton;					//！< Spランキングボタン
	private UIButton farmRankTabButton;						//！< ランキングボタン
	private UILabel pageTitleLabel;							//！< ページタイトルラベル
	private UILabel rankingTimeLabel;						//！ ランキング期間ラベル
	private RankListDataAccess rankListDataAccess;
	private MateUpdateAccess mateUpdateAccess;
	private IDictionary mateParam;
	/// <summary>
	/// Shared by the partner-assist, other-rank and Sp-condition popups. It is created once and
	/// then reconfigured on each use, so every caller must set its own label, buttons and size.
	/// </summary>
	private GameObject popUpWindow;							//！< PopUpWindowのprefabを格納しておく変数
	private GameObject popUpWindowPortal;					//！< PopUpWindowのprefabを格納しておく変数（ポータルサイト転載新規）
	private string selfUserId = string.Empty;				//！< 自分の'sns_id'
	/// <summary>
	/// Instantiated by the first DisplayMyDataPopUp call and destroyed by OnCloseButton, so the
	/// next call builds a fresh copy.
	/// </summary>
	private GameObject popUpMyData;                         //！< 自分の順位表示
	/// <summary>
	/// Set in the Inspector and used as the rank label's effect color by rank: 1 uses color 1, 2
	/// and above use color 2, and 0 or below, shown as out of range, uses color 3.
	/// </summary>
	public Color RankTextColor1;                             //！< 順位色：１位
	public Color RankTextColor2;                             //！< 順位色：2〜９位
	public Color RankTextColor3;                             //！< 順位色：10位〜

	#region プロパティ
	/// <summary>
	/// 現在表示しているランキングの種類を外部公開
	/// </summary>
	/// <value>
	/// The type of the display rank.
	/// </value>
	public RankType displayRankType
	{
		get
		{
			// Holds FarmRank, the enum's zero value, until Start runs one of the tab handlers.
			return this.rankType;
		}
	}

	/// <summary>
	/// ユーザーIDプロパティ
	/// </summary>
	/// <value>
	/// The self user identifier.
	/// </value>
	public string SelfUserId
	{
		get
		{
			return selfUserId;
		}
		set
		{
			selfUserId = value;
		}
	}
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// With three children, the first two fill the array and the third is hidden. With fewer
		// than two children, the remaining slots stay null, and the later loops over tabButtonList
		// would then fail.
		int listIndex = 0;
		foreach (Transform item in tabListContainer)
		{
			if( listIndex < tabButtonList.Length )
			{
				// タブボタンを順番にtabButtonListに格納
				tabButtonList[listIndex] = item.GetComponent<UIButton>();
			}
			else
			{
				// タブボタンの数を超えた場合はボタンは不要なので非表示に変更。
				item.gameObject.SetActive(false);
			}
			listIndex++;
		}

		// ページタイトルの取得
		pageTitleLabel = GameObject.Find(ObjectNamePageTitlePanel).GetComponentInChildren<UILabel>();
		// 配置ランキング開催時間を取得
		rankingTimeLabel = GameObject.Find(ObjectNameRankingTimeLabel).GetComponent<UILabel>();

		// Both components must sit on this same GameObject, because every ranking fetch and pager
		// request is delegated to rankListDataAccess.
		rankListDataAccess  = gameObject.GetComponent<RankListDataAccess>();
		mateUpdateAccess    = gameObject.GetComponent<MateUpdateAccess>();
		
		// ファームSp開放されていない場合は、タブを非表示にする
		if( !PlayerPrefs.HasKey("dalsanix_is_special_stage") || PlayerPrefs.GetInt("dalsanix_is_special_stage") == 0 )
		{
			// Only hides the Sp tab's GameObject. Its array slot stays filled, so
			// ResetAllTabButton still re-enables and restyles it.
			tabButtonList[(int)RankType.SpFarmRank].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 初期化2
	/// </summary>
	private void Start()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so a missing key means no assist popup.
		// The value is read first and passed to CheckMateAssist after the initial tab is chosen,
		// and CheckMateAssist deletes the key once the popup is shown.
		int mateAssistPoint = PlayerPrefs.GetInt("dalsanix_mate_assist_point");
		
		// ファームSpが開放されている場合は、開放画面画面で選択されたステージのランキングを起動時表示する
		if( PlayerPrefs.HasKey("dalsanix_is_special_stage") && 
		    PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1 && 
		    PlayerPrefs.HasKey("dalsanix_play_stage_type") && 
		    PlayerPrefs.GetInt("dalsanix_play_stage_type") == 1 )
		{
			// ファームSp収穫ランクを取得
			OnSpFarmRankTabButton();
		}
		else
		{
			// 収穫ランクを取得する
			OnFarmRankTabButton();
		}
		
		// 相棒ストック団子要求ポップアップ表示処理
		CheckMateAssist(mateAssistPoint);
	}
	
	/// <summary>
	/// 相棒ストック団子要求条件チェック処理
	/// </summary>
	private void CheckMateAssist(int mateAssistPoint)
	{
		// ポップアップを表示
		if( 0 < mateAssistPoint )
		{
			// 団子ストックボックスを開く出現条件を満たした場合
			CreatePopUpWindow();	// 共通アセットでポップアップ作成
			
			// メッセージ取得
			string popupMessage = string.Format(TextMateAssistMessage, mateAssistPoint);
			// With a stored value of 30, the label reads the thanks message with 30 as the reward.
			// The OK button is pointed at the popup itself with the Close method, and the close
			// button that CreatePopUpWindow adds is removed so OK is the only way to dismiss it.
			popUpWindow.SendMessage("PULabel", popupMessage);
			popUpWindow.SendMessage("CloseButtonDelete");
			popUpWindow.SendMessage("PUOkButton", popUpWindow);
			popUpWindow.SendMessage("PUOkButtonMethodSetter", "Close");
			popUpWindow.SendMessage("CloseButtonDelete");
			popUpWindow.SendMessage("SetSize", "Small");	// サイズの設定
			// Activation comes after all configuration, so the popup appears already filled in.
			popUpWindow.SendMessage("Active", true);		// 表示
			
			// 相棒ストック団子要求のデータを削除し、再度表示されないようにする
			PlayerPrefs.DeleteKey("dalsanix_mate_assist_point");
		}
	}


	#region 収穫ランクに関する各メソッド
	/// <summary>
	/// 収穫ランクを表示
	/// </summary>
	public void OnFarmRankTabButton()
	{
		// rankType must be set before the tab styling and OnMateRank, because both read it: it
		// picks the tab index and is passed to the data request.
		rankType = RankType.FarmRank;

		// The reset must come first. It restores the active-suffix sprite name on every tab, and
		// SetActiveTabButton then removes exactly that one character from the chosen tab.
		ResetAllTabButton();

		//　現在開いているタブボタンを選択状態にする処理
		SetActiveTabButton(tabButtonList[(int)rankType]);

		// 収穫相棒ランキングを表示
		OnMateRank();
	}

	/// <summary>
	/// Sp収穫ランクを表示
	/// </summary>
	public void OnSpFarmRankTabButton()
	{
		// Same sequence as OnFarmRankTabButton but with the Sp type, so the Sp tab is selected and
		// the Sp partner ranking is requested.
		rankType = RankType.SpFarmRank;

		ResetAllTabButton();

		//　現在開いているタブボタンを選択状態にする処理
		SetActiveTabButton(tabButtonList[(int)rankType]);

		// Sp収穫相棒ランキングを表示
		OnMateRank();
	}


	/// <summary>
	/// 相棒ランキング表示ボタン
	/// </summary>
	public void OnMateRank()
	{
		// Both tab handlers end here, so switching tabs always shows the partner-only ranking of
		// the new type first.
		rankListDataAccess.OnTargetMateButton(rankType);
	}

	/// <summary>
	/// 全体ランキング表示ボタン
	/// </summary>
	public void OnOverAllRank()
	{
		// Requests the overall ranking for whichever type the current tab selected.
		rankListDataAccess.OnTargetAllButton(rankType);
	}
	#endregion



	/// <summary>TabButtonの選択状態をすべてリセットする処理</summary>
	private void ResetAllTabButton()
	{
		UISprite tabButtonSprite = null;

		// Covers every slot, including a hidden Sp tab, so each slot must hold a button.
		foreach (var item in tabButtonList)
		{
			// 選択可能な状態にする
			item.isEnabled = true;
			// 非表示にしない（エラー回避のため）
			item.GetComponent<Collider>().enabled = true;

			// GetComponentInChildren also checks the button's own GameObject before its children.
			tabButtonSprite = item.GetComponentInChildren<UISprite>();

			// スプライトの名前がアクティブ状態の名前でなければ、アクティブ状態の名前にする
			if (null != tabButtonSprite && 
			    tabButtonSprite.spriteName[tabButtonSprite.spriteName.Length - 1] != TextSuffixTabButtonActive.ToCharArray()[0] )
			{
				// Compares only the last character with "G". A sprite named "TabRank" becomes
				// "TabRankG", while "TabRankG" is left as it is, so repeated resets never stack
				// suffixes.
				tabButtonSprite.spriteName += TextSuffixTabButtonActive;
			}
		}
	}


	/// <summary>TabButtonを選択状態にする処理</summary>
	/// <param name="button"></param>
	private void SetActiveTabButton(UIButton button)
	{
		// 非選択状態にする
		button.enabled = false;
		// Turning off the collider stops the current tab from being clicked again until
		// ResetAllTabButton turns it back on.
		button.GetComponent<Collider>().enabled = false;

		UISprite tabButtonSprite = button.GetComponentInChildren<UISprite>();

		// スプライトを黒背景に
		if (null != tabButtonSprite)
		{
			// Removes the final character without checking it. After ResetAllTabButton that
			// character is the suffix, so "TabRankG" becomes "TabRank".
			tabButtonSprite.spriteName = tabButtonSprite.spriteName.Substring(0, tabButtonSprite.spriteName.Length - 1);
		}
	}
	#region UIのenable制御
	/// <summary>TabButtonの選択可能状態を切り替える処理</summary>
	public void SetTabButtonEnabledFalse()
	{
		// Locks every tab, including the selected one. Only ResetAllTabButton, which runs on the
		// next tab switch, turns them back on.
		foreach (var item in tabButtonList)
		{
			item.isEnabled = false;
			item.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// ページャボタン処理
	/// </summary>
	private void OnPagerButton(int page)
	{
		// Reached through SendMessage from RankListPager with its stored page number, and
		// re-requests the current ranking type at that page.
		rankListDataAccess.ReSearchList(rankType, page);
	}
	#endregion

	#region ランキング画面から相棒ゲーム開始
	/// <summary>
	/// CreateMateButtonメソッド
	/// </summary>
	public void OnVisitButton(IDictionary dictionary)
	{
		// TrialVisit用のデータ保持オブジェクトがある場合は、削除
		if (GameObject.Find("TrialVisitData") != null)
		{
			// The object is found a second time by name and destroyed, so the trial visit scene
			// starts without any earlier visit data.
			GameObject fac = GameObject.Find("TrialVisitData").gameObject;
			Destroy(fac);
		}
		// The dictionary must contain an sns_id entry, and the cast on the next line requires that
		// value to be a string.
		mateParam = dictionary;
		
		// 戻りシーンを当画面に固定
		AppData.ReturnScene = (int)AppDefine.APPSCENENO.RANKLIST;
		// The return scene and the partner id are stored before the fade starts, because the trial
		// visit scene is loaded next and reads them there.
		PlayerPrefs.SetString ("dalsanix_town_mate_sns_id", (string)mateParam[ApiRecieveDataKeyId]);
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)AppDefine.APPSCENENO.TRIAL_VISIT);
	}
	#endregion

	#region パーツ作成・破棄メソッド
	/// <summary>
	/// 閉じるボタン、OkButton付きのポップアップを作成する
	/// </summary>
	private void CreatePopUpWindow()
	{
		// Unity's overloaded bool check also treats a destroyed object as missing, so a
		// closed-and-destroyed popup is instantiated again.
		if( !popUpWindow )
		{
			// ポップアップウィンドウの生成
			popUpWindow = (GameObject)Instantiate( Resources.Load( "Prefab/DalsanixPopUpWindowDNGUI" ), Vector3.zero, Quaternion.identity );
			popUpWindow.layer = 0;
			// パーツ作成準備
			popUpWindow.transform.parent = GameObject.Find( ObjectNameNameAnchor ).gameObject.transform;
			// The popup is parented to the Anchor object and placed at z -100 relative to it, with
			// unit scale so the parent's scale applies unchanged.
			popUpWindow.transform.localPosition = new Vector3( 0, 0, -100 );
			popUpWindow.transform.localScale    = new Vector3( 1, 1, 1 );
		}
		// This runs on every call, including reuse. Callers that want no close button send
		// CloseButtonDelete afterwards, and the label reset stops text from an earlier popup from
		// showing.
		popUpWindow.SendMessage("CloseButtonCreate");	// 閉じるボタンの作成
		
		// 説明のラベル部分の文字列を初期化(前回存在のポップアップが上書きされるケースがある为)
		popUpWindow.SendMessage("PULabelTextReset");
	}
	
	/// <summary>
	/// ポータルサイト転載用リンク設置用ポップアップを作成する
	/// </summary>
	private void CreatePopUpWindowPortal()
	{
		// A separate window from popUpWindow, so the web view popup does not replace the other
		// popup's contents. Unlike CreatePopUpWindow, it adds no close button and resets no label.
		if( !popUpWindowPortal )
		{
			// ポップアップウィンドウの生成(スモールサイズ)
			popUpWindowPortal = (GameObject)Instantiate( Resources.Load( ResourcesPathPopUpWindowDNGUI ), Vector3.zero, Quaternion.identity );
			popUpWindowPortal.layer = 0;
			// パーツ作成準備
			popUpWindowPortal.transform.parent = GameObject.Find( ObjectNameNameAnchor ).gameObject.transform;
			popUpWindowPortal.transform.localPosition = new Vector3( 0, 0, -100 );
			popUpWindowPortal.transform.localScale    = new Vector3( 1, 1, 1 );
		}
	}
	#endregion

	#region ポタトク(ポップアップを別ウィンドウで開く)処理
	/// <summary>
	/// OnPortalButtonメソッド
	/// </summary>
	private void OnPortalButton()
	{
		CreatePopUpWindowPortal();

		// ポータルサイト転載用URLを設定
		if( rankType == RankType.FarmRank )
		{
			// The rank type's number is appended as the stage_type value: 0 in this branch and 1
			// in the Sp branch. A rankType matching neither branch sets no address, but the window
			// is still activated.
			popUpWindowPortal.SendMessage( "PUWebview", "http://room.portal.example/webview/portal_dalsanix_ranking.php?stage_type=" + ((int)RankType.FarmRank).ToString() );
		}
		else if( rankType == RankType.SpFarmRank )
		{
			popUpWindowPortal.SendMessage( "PUWebview", "http://room.portal.example/webview/portal_dalsanix_ranking.php?stage_type=" + ((int)RankType.SpFarmRank).ToString() );
		}
		popUpWindowPortal.SendMessage("Active", true);		// 表示
	}
	#endregion

	#region 自分の順位　Cシャープ化
	/// <summary>
	/// パーツ削除
	/// </summary>
	private void ClosePopUpWindow()
	{
		// Closes the shared popup, so it needs popUpWindow to have been created by
		// CreatePopUpWindow beforehand.
		popUpWindow.SendMessage("Close");
	}

	/// <summary>
	/// 受取BOXへ移動
	/// </summary>
	private void LoadSceneStockBox()
	{
		// Fades out and loads the stock box scene.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)AppDefine.APPSCENENO.STOCK_BOX);
	}

	/// <summary>
	/// 自分の収穫ランキング順位表示
	/// </summary>
	private void OnMyDataButton()
	{
		// Requests the player's own ranking data for the ranking type currently shown.
		rankListDataAccess.MyDataApi(rankType);
	}

	/// <summary>
	/// 自分の順位をポップアップ表示
	/// </summary>
	/// <param name="myData"></param>
	public void DisplayMyDataPopUp(IDictionary myData ){

		// Unity's null comparison also holds after OnCloseButton destroys the popup, so the prefab
		// is instantiated again in that case.
		if ( popUpMyData == null ) {
			popUpMyData = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpMyData), Vector3.zero, Quaternion.identity);
			popUpMyData.layer = 0;
			
			popUpMyData.transform.parent = GameObject.Find( ObjectNameNameAnchor ).gameObject.transform;
			popUpMyData.transform.localPosition = new Vector3( 0, 0, -100 );
			popUpMyData.transform.localScale    = new Vector3( 1, 1, 1 );
		}
		
		// アイコン
		GameObject myIcon    = popUpMyData.transform.FindChild(ObjectNameMyIcon).transform.FindChild(ObjectNameMyImage).gameObject;
		// 名前
		UILabel myName       = popUpMyData.transform.FindChild(ObjectNameMyName).transform.FindChild(ObjectNameMyNameLabel).gameObject.GetComponent<UILabel>();
		// 自身の収穫Pt
		UILabel myFarmPoint  = popUpMyData.transform.FindChild(ObjectNameMyFarmPoint).transform.FindChild(ObjectNameMyFarmPointLabel).gameObject.GetComponent<UILabel>();
		// 相棒限定内順位背景
		GameObject mateRank  = popUpMyData.transform.FindChild(ObjectNameMateRank).transform.FindChild(ObjectNameMateRankIcon).gameObject;
		// 相棒ランキング順位
		UILabel mateRankText = popUpMyData.transform.FindChild(ObjectNameMateRank).transform.FindChild(ObjectNameMateRankLabel).gameObject.GetComponent<UILabel>();
		// 全体でのランキング順位背景
		GameObject allRank   = popUpMyData.transform.FindChild(ObjectNameAllRank).transform.FindChild(ObjectNameAllRankIcon).gameObject;
		// 全体ランキング順位
		UILabel allRankText  = popUpMyData.transform.FindChild(ObjectNameAllRank).transform.FindChild(ObjectNameAllRankLabel).gameObject.GetComponent<UILabel>();
		// 閉じるボタン
		UIButtonMessage closeButtonMessage = popUpMyData.transform.FindChild(ObjectNameCloseButton).gameObject.GetComponent<UIButtonMessage>();
		// 収穫アイコンへ変更
		UISprite myFarmIconMy = popUpMyData.transform.FindChild(ObjectNameMyFarmIcon).GetComponent<UISprite>();
		
		// アイコン画像取得
		string iconURL = Convert.ToString(myData[ApiRecieveDataKeyAvatarUrl]);
		// The avatar loads in a coroutine, so the rest of the popup is filled in without waiting
		// for the image. The icon's current position and scale are passed in for both the start
		// and end values.
		StartCoroutine( NGUIImageSetter.ImgSetUrl(iconURL, myIcon, myIcon.transform.localPosition, myIcon.transform.localPosition, myIcon.transform.localScale) );
		
		// Convert.ToInt32 turns a null value into 0, so a missing rank falls into the out-of-range
		// branch below.
		int mateRankNumber = Convert.ToInt32( myData[ApiRecieveDataKeyMateRank] );        // 相棒ランキング順位を取得
		int totalRankNumber = Convert.ToInt32( myData[ApiRecieveDataKeyTotalRank] );      // 全体ランキング順位を取得
		
		// ユーザー名設定
		myName.text = PlayerPrefs.GetString ("last_name") + PlayerPrefs.GetString (ApiRecieveDataKeyFirstName);

		//　順位テキストの設定
		mateRankText.text = mateRankNumber.ToString();
		// These numeric texts are overwritten with the out-of-range text when the rank is 0 or
		// below.
		allRankText.text  = totalRankNumber.ToString();

		// 自分の収穫Pt設定
		int holdFarmPoint = 0;
		// Casting both sides to int gives the same result as comparing the enum values directly.
		if( (int)rankType == (int)RankType.FarmRank )
		{
			// 収穫アイコンへ変更(CF-112)
			myFarmIconMy.spriteName = "IconEveRankingEvePt";
			// A total_farm_point of 1500 gives "収穫pt：1500". A missing or null value shows 0.
			holdFarmPoint = myData != null && myData[ApiRecieveDataKeyTotalFarmPoint] != null ? 
				Convert.ToInt32(myData[ApiRecieveDataKeyTotalFarmPoint]) : 0;
			myFarmPoint.text = string.Format(TextMyDataFarmPoint, holdFarmPoint.ToString());
		}
		else if( rankType == RankType.SpFarmRank )
		{
			// Sp収穫アイコンへ変更(CF-112)
			myFarmIconMy.spriteName = "IconEvePickUpPt_p";
			holdFarmPoint = myData != null && myData[ApiRecieveDataKeyTotalSpecialFarmPoint] != null ? 
				Convert.ToInt32(myData[ApiRecieveDataKeyTotalSpecialFarmPoint]) : 0;
			myFarmPoint.text = string.Format(TextMyDataSpFarmPoint, holdFarmPoint.ToString());
		}
		
		// 順位の表示(相棒)
		if ( mateRankNumber == 1 ) {
			// Rank 1 gets sprite 01 at scale 45. Rank 7 gets sprite 02 at scale 45, and rank 12
			// gets sprite 02 at scale 26, so two-digit numbers fit. Rank 0 or below gets sprite 03
			// and the out-of-range text.
			mateRank.GetComponent<UISprite>().spriteName = "IconEveRanking01";
			mateRankText.effectColor = RankTextColor1;
			mateRankText.transform.localScale = new Vector3(45, 45, 1);
		}
		else if ( mateRankNumber > 1 ) {
			mateRank.GetComponent<UISprite>().spriteName = "IconEveRanking02";
			mateRankText.effectColor = RankTextColor2;
			if ( mateRankNumber < 10 ) {
				mateRankText.transform.localScale = new Vector3(45, 45, 1);
			}
			else {
				mateRankText.transform.localScale = new Vector3(26, 26, 1);
			}
		}
		else {
			mateRank.GetComponent<UISprite>().spriteName = "IconEveRanking03";
			mateRankText.text = TextMyDataRankOut;
			mateRankText.effectColor = RankTextColor3;
			mateRankText.transform.localScale = new Vector3(26, 26, 1);
		}
		
		// 順位の表示(総合)
		if ( totalRankNumber == 1 ) {
			// Applies the same rank rules as the partner rank above, this time to the overall
			// rank.
			allRank.GetComponent<UISprite>().spriteName = "IconEveRanking01";
			allRankText.effectColor = RankTextColor1;
			allRankText.transform.localScale = new Vector3(45, 45, 1);
		}
		else if ( totalRankNumber > 1 ) {
			allRank.GetComponent<UISprite>().spriteName = "IconEveRanking02";
			allRankText.effectColor = RankTextColor2;
			if ( totalRankNumber < 10 ) {
				allRankText.transform.localScale = new Vector3(45, 45, 1);
			}
			else {
				allRankText.transform.localScale = new Vector3(26, 26, 1);
			}
		}
		else {
			allRank.GetComponent<UISprite>().spriteName = "IconEveRanking03";
			allRankText.text = TextMyDataRankOut;
			allRankText.effectColor = RankTextColor3;
			allRankText.transform.localScale = new Vector3(26, 26, 1);
		}

		// 閉じるボタンの送信先はここに指定
		closeButtonMessage.target = gameObject;
	}


	/// <summary>
	/// OnCloseButtonメソッド
	/// </summary>
	public void OnCloseButton()
	{
		// Destroys the popup instead of hiding it, so popUpMyData becomes Unity-null and
		// DisplayMyDataPopUp rebuilds it next time.
		Destroy (popUpMyData);
	}
	
	/// <summary>
	/// OnOtherRankButtonメソッド
	/// </summary>
	public void OnOtherRankButton()
	{
		// Requests other players' rankings for the current ranking type.
		rankListDataAccess.OtherRankApi(rankType);
	}
	#endregion
	
	#region 他プレイヤーランキングランキング表示
	/// <summary>
	/// 他プレイヤーランキング表示セット
	/// </summary>
	/// <param name="otherRankData"></param>
	public void DisplayOtherRankPopUp( IDictionary otherRankData )
	{
		// ポップアップウィンドウの作成
		CreatePopUpWindow();
		
		// リスト表示部分の作成
		GameObject listPanel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(ResourcesPathPopUpOtherRank), Vector3.zero, Quaternion.identity);
		// The panel is not parented here. It is handed to the popup through PUGameObject, which
		// places it inside the popup.
		listPanel.transform.localPosition = new Vector3(0, 0, -10);
		
		// オブジェクト取得
		GameObject gridObject = listPanel.transform.FindChild(ObjectNameOtherRankList).transform.FindChild(ObjectNameOtherRankGrid).gameObject;
		// The rank_list value must be a list of dictionaries. rankIndex counts from 1 in list
		// order and is used only to name the objects; the displayed rank comes from each entry's
		// ranking_number.
		IList rankList = (IList)otherRankData[ApiRecieveDataKeyRankList];
		
		// リスト部分API結果表示
		int rankIndex = 1;
		AotSafe.ForEach<IDictionary>( rankList, rankData => {
			// オブジェクト追加
			AddOtherRankListObject(rankIndex, gridObject, rankData, rankType);
			// 番号用追加
			rankIndex++;
		} );
		
		// グリッドを並べ直す
		UIGrid grid = gridObject.GetComponent<UIGrid>();
		// A sorted UIGrid orders its children by name, and the two-digit padding keeps
		// "OtherRankListObject_10" after "_09". repositionNow lays the rows out again after all
		// entries have been added.
		grid.sorted = true;
		grid.repositionNow = true;

		// ポップアップにパーツセット
		popUpWindow.SendMessage("PUGameObject", listPanel);
		popUpWindow.SendMessage("SetSize", "large");	// サイズの設定
		popUpWindow.SendMessage("Active", true);		// 表示(ScrollView使用為最後に表示させる)
		
		// 相棒が手伝ってくれた時のポップアップで使用したキー削除
		PlayerPrefs.DeleteKey("mate_assist_item_count");
		PlayerPrefs.DeleteKey("mate_assist_item_type");
	}


	/// <summary>
	/// ランキングパーツを作成し、表示するメソッド
	/// </summary>
	private void AddOtherRankListObject(int rankIndex, GameObject gridObject, IDictionary rankData, RankType type)
	{
		// One row is instantiated for each list entry, and every row becomes a child of the grid.
		GameObject rankObject = (GameObject)Instantiate(Resources.Load(ResourcesPathOtherRankListObject), Vector3.zero, Quaternion.identity);
		
		// 名前設定
		rankObject.name = "OtherRankListObject_" + rankIndex.ToString("D2");
		
		// 位置設定（親のGridの子に）
		rankObject.transform.parent = gridObject.transform;
		// Each row sits one unit below the grid's own local z.
		rankObject.transform.localPosition = new Vector3(0, 0, gridObject.transform.localPosition.z - 1);
		rankObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		// 順位オブジェクト取得
		UILabel rankLabel = rankObject.transform.FindChild(ObjectNameOtherRankLabel).GetComponent<UILabel>();
		// 収穫pオブジェクト取得
		UILabel farmPointLabel = rankObject.transform.FindChild(ObjectNameOtherRankFarmpointLabel).GetComponent<UILabel>();
		
		// 順位設定
		rankLabel.text = string.Format("{0}位", Convert.ToInt32(rankData[ApiRecieveDataKeyRankNumber]));
		
		// If the type does not match or the point key is empty, the point label keeps the prefab's
		// default text.
		string holdPointText = string.Empty;
		
		// 表示収穫Pt
		if( (int)type == (int)RankType.FarmRank && !Helper.IsEmpty(rankData, ApiRecieveDataKeyFarmPoint))
		{
			holdPointText = "収穫pt {0}";
			// A farm_point of 820 shows "収穫pt 820". Values pass through Convert.ToInt32, so they
			// must be numeric.
			farmPointLabel.text = string.Format(holdPointText, Convert.ToInt32(rankData[ApiRecieveDataKeyFarmPoint]));
		}
		else if( type == RankType.SpFarmRank && !Helper.IsEmpty(rankData,ApiRecieveDataKeySpecialFarmPoint))
		{
			holdPointText = "Sp収穫pt {0}";
			farmPointLabel.text = string.Format(holdPointText, Convert.ToInt32(rankData[ApiRecieveDataKeySpecialFarmPoint]));
		}
	}
	#endregion

	#region 相棒限定を表示
	/// <summary>
	/// OnSearchMateButtonメソッド
	/// </summary>
	public void OnSearchMateButton()
	{
		// The search flag is stored before the scene change, so the partner view scene can read it
		// when it loads.
		PlayerPrefs.SetInt("dalsanix_event_mate_view_search_flag", (int)AppDefine.MateEventSearchState.SEARCH);	// 相棒検索画面を相棒限定かどうか

		// [url:FirstMeet/MateStockBox]画面を[cc:MateViewScene]へ変更(CF-112)
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)AppDefine.APPSCENENO.MATE_VIEW);
	}
	#endregion

	/// <summary>
	/// ランキング期間をセットする
	/// </summary>
	/// <param name="limitTime">Limit time.</param>
	public void SetRankingTimeLabel(DateTime limitTime)
	{
		// Compared with the device's local time, so limitTime must also be local. The label is
		// cleared before the new text is chosen.
		TimeSpan leftTimeSpan = limitTime - System.DateTime.Now;
		rankingTimeLabel.text = string.Empty;
		
		// 期限が切れた場合も考慮しなければならない
		if ( leftTimeSpan.Days > 0 ) {
			// 1 day 3 hours 20 minutes uses this branch, 0 days 5 hours uses the hours branch, and
			// 45 minutes uses the minutes branch. A past deadline gives a negative span, whose
			// parts are all zero or below, so it shows 0 minutes, as does any time under one
			// minute.
			rankingTimeLabel.text = String.Format("残り:{0}日{1}時間{2}分", 
			                                      leftTimeSpan.Days,
			                                      leftTimeSpan.Hours,
			                                      leftTimeSpan.Minutes);
		}
		else if ( leftTimeSpan.Hours > 0 ) {
			rankingTimeLabel.text = String.Format("残り:{0}時間{1}分", 
			                                      leftTimeSpan.Hours, 
			                                      leftTimeSpan.Minutes);
		}
		else if ( leftTimeSpan.Minutes > 0 ) {
			rankingTimeLabel.text = String.Format("残り:{0}分", leftTimeSpan.Minutes);
		}
		else {
			//　なければ値をセットする
			rankingTimeLabel.text = "残り:0分";
		}
	}

	#region Spランキングの表示解放条件を表示
	/// <summary>
	///  Spランキング解放条件を表示
	/// </summary>
	private void DisplaySpecialRankingCondition()
	{
		// 開放条件ポップアップを表示
		CreatePopUpWindow();							// 共通アセットでポップアップ作成
		// Removes the close button that CreatePopUpWindow just added, so the OK button, set to
		// Close the popup itself, is the only way to dismiss it.
		popUpWindow.SendMessage("CloseButtonDelete");	// 閉じるボタンを削除する
		popUpWindow.SendMessage("PUOkButton", popUpWindow);
		popUpWindow.SendMessage("PUOkButtonMethodSetter", "Close");
		
		// メッセージ取得
		popUpWindow.SendMessage("PULabel", TextSpecialRankingOpenCondition);
		popUpWindow.SendMessage("SetSize", "Small");	// サイズの設定
		popUpWindow.SendMessage("Active", true);		// 表示
	}
	#endregion
}
