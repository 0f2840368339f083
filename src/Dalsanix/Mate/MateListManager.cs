/*
 * Drives the mate list screen. At startup it finds the six tab buttons. Each tab press sets the
 * page title, the highlighted tab and DisplayType, then calls a search method on the
 * DalsanixMateListDataAccess component on the same object. Row buttons store the chosen player's
 * dictionary in mateParam and open a shared yes/no popup that is given the name of a private
 * method here for its Yes button. That method passes mateParam to MateUpdateAccess, and the
 * matching *Finish method reads the returned status and shows a result popup. It also shows a
 * one-time assist thank-you popup from PlayerPrefs, checks ID-search input, updates the approval
 * badge and starts scene changes for visits.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;
using Dalsanix.Mate.Common;

namespace Dalsanix.Mate {

public class MateListManager : MonoBehaviour
{

    // コメション仲間イベント用（スタート）
	public int DisplayType{ get; set; }

    /// <summary>
    /// Player dictionary from the last row button pressed; the later Yes callback and *Finish
    /// method read it, so a second row press before a Finish replaces the player whose name that
    /// Finish shows.
    /// </summary>
    private IDictionary mateParam = null;

    /// <summary>
    /// Method names handed to the popup as strings; the popup calls them back on this GameObject
    /// through SendMessage, which can reach private methods, so renaming any of those methods needs
    /// the matching constant changed too.
    /// </summary>
    private const string FunctionNameClosePopUpWindow       = "ClosePopUpWindow";   // ポップアップ画面を非表示にする関数名
    private const string FunctionNameDemandMate             = "DemandMate";         // 仲間申請を送信する関数名
    private const string FunctionNameDissolveMate           = "DissolveMate";       // 仲間解除を行う関数名
    private const string FunctionNameDropMate               = "DropMate";           // 仲間申請の取り下げを行う関数名
    private const string FunctionNameAcceptMate             = "AcceptMate";         // 仲間申請を了承する関数名
    private const string FunctionNameRefuseMate             = "RefuseMate";         // 仲間申請を拒否する関数名
    private const string FunctionNameLoadSceneStockBox      = "LoadSceneStockBox";  // ストックボックス画面に遷移する関数名
    private const string FunctionNameOnMateTabButton        = "OnMateTabButton";    // 自分の仲間一覧画面に遷移する関数名
    
    /// <summary>
    /// Keys read from each player dictionary; the id must hold a string because OnVisitButton and
    /// OnTrialVisitButton cast it with (string), which throws for any other type.
    /// </summary>
    private const string ApiRecieveDataKeyId                = "sns_id";             // 相手IDのキー
    private const string ApiRecieveDataKeyFirstName         = "first_name";         // 相手名のキー
    
    /// <summary>
    /// Exact scene object names used with GameObject.Find and FindChild; a missing or renamed
    /// object makes the lookup return null and the following .gameObject access throw.
    /// </summary>
    private const string ObjectNameNameAnchor           	= "Anchor";             // ポップアップ画面の描画アンカー
    private const string ObjectNameMateListPanel            = "MateListPanel";      // 仲間一覧画面のパネル
    private const string ObjectNameTabPanel                 = "TabPanel";           // タブのボタンを保持したパネルのオブジェクト名
	private const string ObjectNameMateTabButton            = "MateTabButton";      // 「仲間一覧」ボタンのオブジェクト名
	private const string ObjectNameSearchTabButton          = "SearchTabButton";    // 「仲間検索」ボタンのオブジェクト名
	private const string ObjectNameApplyRequestTabButton    = "ApplyRequestTabButton";      // 「申請中」ボタンのオブジェクト名
    private const string ObjectNameApproveRequestTabButton  = "ApproveRequestTabButton";    // 「承認待ち」ボタンのオブジェクト名
    private const string ObjectNameMainMateTabButton        = "MainMateTabButton";          // 「本編仲間」ボタンのオブジェクト名
    private const string ObjectNameHelpHistoryTabButton     = "HelpHistoryTabButton";       // 「ヘルプ」ボタンのオブジェクト名
    private const string ObjectNameBadgePanel               = "BadgePanel";                 // バッジの数のオブジェクト名
    private const string ObjectNamePageTitlePanel           = "PageTitlePanel";             // ページタイトルのパネルのオブジェクト名
    private const string ObjectNameMessageLabel3           = "MessageLabel3";             // メッセージラベルのオブジェクト名

    /// <summary>
    /// Resources.Load paths; CreatePopUpWindow loads its prefab from a literal path rather than
    /// from these.
    /// </summary>
    private const string ResourcesPathMatePopUpConfirm      = "Dalsanix/Mate/MatePopUpConfirm"; // 確認ポップアップのプレハブパス
    private const string ResourcesPathPopUpWindowDNGUI      = "Prefab/PopUpWindowDNGUI"; // ポップアップ画面のプレハブパス
    
    /// <summary>
    /// Page titles written to pageTitleLabel, one for each tab handler and for the trial-visit
    /// entry.
    /// </summary>
    private const string TextPageTitleMateList              = "イベント仲間";
    private const string TextPageTitleMateSearch            = "仲間検索";
    private const string TextPageTitleMateApply             = "申請中";
    private const string TextPageTitleMateApprove           = "承認待ち";
    private const string TextPageTitleMainMate              = "本編仲間";
    private const string TextPageTitleHelpHistory           = "お手伝い履歴";
    
    /// <summary>
    /// One-character suffix kept on the sprite name of every unselected tab; SetActiveTabButton
    /// removes exactly one trailing character and ResetAllTabButton appends this again.
    /// </summary>
    private const string TextSuffixTabButtonActive          = "G";  // タブのオンオフ表示　
    /// <summary>
    /// Confirm and finish texts that start with "さん" are shown after the player's first_name; the
    /// others are shown as they stand.
    /// </summary>
    private const string TextDissolveConfirm                = "さんを仲間解除します\nよろしいですか？"; // 「仲間解除」確認ポップアップの表示
    private const string TextDissolveFinish                 = "仲間解除が完了しました"; // 「仲間解除」完了ポップアップの表示
    private const string TextDissolveNoData                 = "仲間ではありません";     // 「仲間解除」完了ポップアップの表示
    
    private const string TextDemandConfirm                  = "さんに仲間申請します\nよろしいですか？";     // 「仲間申請」確認ポップアップの表示
    private const string TextDemandFinish                   = "仲間申請が完了しました"; // 「仲間申請」完了ポップアップの表示
    private const string TextDemandNoData                   = "さんは既に仲間です"; // 「仲間申請」完了ポップアップの表示


    private const string TextDropConfirm                    = "さんへの仲間申請を\n本当に取り下げますか？";    // 「申請取り下げ」確認ポップアップの表示
    private const string TextDropFinish                     = "さんへの仲間申請を\n取り下げました"; // 「申請取り下げ」取り下げ完了ポップアップの表示
    private const string TextDropNoData                     = "申請中ではありません";       // 「申請取り下げ」取り下げ完了ポップアップの表示
    
    private const string TextAcceptConfirm                  = "さんからの\n仲間申請を承認しますか？"; // 「仲間申請の承認」確認ポップアップの表示
    private const string TextAcceptFinish                   = "さんからの\n仲間申請を承認しました"; // 「仲間申請の承認」承認完了ポップアップの表示
    private const string TextAcceptNoData                   = "申請を既に取り消しています";     // 「仲間申請の承認」完了ポップアップの表示
    private const string TextAcceptMaxOverOwn               = "自分の仲間人数が上限いっぱいです";     // 「仲間申請の承認」完了ポップアップの表示
    private const string TextAcceptMaxOverTarget            = "相手の仲間人数が上限いっぱいです"; // 「仲間申請の承認」完了ポップアップの表示
    private const string TextAcceptAlreadyMate              = "さんは既に仲間です"; // 「仲間申請」完了ポップアップの表示


    private const string TextRefuseConfirm                  = "さんからの\n仲間申請を拒否しますか？"; // 「仲間申請の拒否」確認ポップアップの表示
    private const string TextRefuseFinish                   = "さんからの\n仲間申請を拒否しました"; // 「仲間申請の拒否」拒否完了ポップアップの表示
    private const string TextRefuseNoData                   = "申請を既に取り消しています"; // 「仲間申請の拒否」完了ポップアップの表示



    
    private const string TextInviteFinish                   = "特典をGETしました！\n受取BOXへ移動しますか？"; // ポータルの特典受取完了ポップアップの表示
    
    private const string TextInviteNoData                   = "特典を既に受け取っています"; // ポータルの特典受取済みポップアップの表示
    
    private const string TextError                          = "エラーが発生しました";             // エラーポップアップの表示
    
    /// <summary>
    /// Messages for the two ways ID-search input can be rejected and for a search with no result.
    /// </summary>
    private const string TextInputNotNumberError            = "数値を正しく入力してください";
    private const string TextInputLengthError               = "文字数が正しくありません";
    private const string TextMateNotExistsError             = "対象のプレイヤーが見つかりませんでした";   // 仲間が見つからない場合のポップアップの表示
    private const string TextInviteError                    = "特典を受け取れませんでした"; // ポータルのエラーポップアップの表示
    // pt/個の画像を切り替えるための情報
    private const string TextSpriteNameIconMypagePt         = "IconMypagePt";                     // スプライト名
    private const string TextSpriteNameIconMypageCoin       = "IconMypageDia";                    // スプライト名
    private const string TextMateAssistLabelDenominationPt  = " ペロだよ";       // お手伝い後のポップアップラベル
    private const string TextMateAssistLabelDenominationCoin= " 個だよ";       // お手伝い後のポップアップラベル
    /// <summary>
    /// Format string with one {0} slot filled by the assist point count in CheckMateAssist.
    /// </summary>
    private const string TextMateAssistMessage              = "手伝ってくれてありがとう♪\nお礼の収穫pt{0}だよ"; // お手伝い後のポップアップメッセージ
    

    /// <summary>
    /// Accepted ID length range, inclusive: 8 or 9 characters pass, 7 or 10 fail.
    /// </summary>
    private const int NumberInputTextMinLength = 8; // 入力テキストの最小文字数
    private const int NumberInputTextMaxLength = 9; // 入力テキストの最大文字数

    /// <summary>
    /// Tab buttons and their background sprites, filled once in Awake and used by every tab
    /// handler.
    /// </summary>
    private GameObject tabPanel;			// タブ部分の画像
    private GameObject badgePanel;			// バッジのパネル
    private UIButton mateTabButton;			// 「仲間一覧」ボタン
	private UIButton searchTabButton;		// 「仲間検索」ボタン
	private UIButton applyRequestTabButton;		// 「申請中」ボタン
	private UIButton approveRequestTabButton;	// 「承認待ち」ボタン
	private UIButton mainMateTabButton;			// 「本編仲間」ボタン
	private UIButton assistHistoryTabButton;		// 「お手伝い履歴」ボタン
	private UISprite mateTabButtonBackground;			// 「仲間一覧」ボタン
	private UISprite searchTabButtonBackground;		// 「仲間検索」ボタン
	private UISprite applyRequestTabButtonBackground;		// 「申請中」ボタン
	private UISprite approveRequestTabButtonBackground;	// 「承認待ち」ボタン
	private UISprite mainMateTabButtonBackground;			// 「本編仲間」ボタン
	private UISprite assistHistoryTabButtonBackground;		// 「お手伝い履歴」ボタン
    private UILabel pageTitleLabel;         // ページのタイトルのラベル
    /// <summary>
    /// Both components are taken from this same GameObject in Awake; if either is missing, every
    /// search or update call made through it fails.
    /// </summary>
    private DalsanixMateListDataAccess mateListDataAccess;   // 仲間検索通信クラスのインスタンス
    private MateUpdateAccess mateUpdateAccess;   // 仲間更新通信クラスのインスタンス
    /// <summary>
    /// Created on first use by CreatePopUpWindow and reused afterwards; the *Finish methods send to
    /// it without creating it, so they depend on the window from the confirm step still existing.
    /// </summary>
    private GameObject popUpWindow;                 // 共通処理を保持したポップアップウィンドウオブジェクト
    private GameObject popUpWindowPortal;           // ポータル仲間招待が入ったポップアップウィンドウオブジェクト
    /// <summary>
    /// Holds the player's own sns_id; this class only stores it through the property and never
    /// reads it itself.
    /// </summary>
    private string selfUserId = string.Empty;       // 自分のsns_id


    public string SelfUserId {
       get { return selfUserId; }
       set { selfUserId = value; }
    }

    /// <summary>
    /// All lookups run by exact object name, with the buttons and badge searched only under
    /// TabPanel. Each sprite is the first UISprite in the button or its children, since
    /// GetComponentInChildren also checks the object itself.
    /// </summary>
    void Awake()
    {
        // コメション仲間用（スタート）↓
        GameObject tabPanelMateList = GameObject.Find(ObjectNameMateListPanel).gameObject;
	// The tab buttons and badge are looked up under this panel, so it must be a direct child of
	// MateListPanel.
	tabPanel = tabPanelMateList.transform.FindChild(ObjectNameTabPanel).gameObject;
	// 「仲間一覧」ボタンのオブジェクト取得
	GameObject gameObjectTabMateList = tabPanel.transform.FindChild (ObjectNameMateTabButton).gameObject;
	// 「仲間検索」ボタンのオブジェクト取得
	GameObject gameObjectTabSearch = tabPanel.transform.FindChild (ObjectNameSearchTabButton).gameObject;
	// 「申請中」ボタンのオブジェクト取得
	GameObject gameObjectTabApply = tabPanel.transform.FindChild (ObjectNameApplyRequestTabButton).gameObject;
       	// 「承認待ち」ボタンのオブジェクト取得
	GameObject gameObjectTabApprove = tabPanel.transform.FindChild (ObjectNameApproveRequestTabButton).gameObject;
    	// 「本編仲間」ボタンのオブジェクト取得
	GameObject gameObjectTabMain = tabPanel.transform.FindChild (ObjectNameMainMateTabButton).gameObject;
    	// 「お手伝い履歴」ボタンのオブジェクト取得
	GameObject gameObjectTabHelp = tabPanel.transform.FindChild (ObjectNameHelpHistoryTabButton).gameObject;
	// 「仲間一覧」のボタンを取得
	mateTabButton			= gameObjectTabMateList.GetComponent<UIButton>();
	// 「仲間検索」のボタンを取得
	searchTabButton			= gameObjectTabSearch.GetComponent<UIButton>();
	// 「申請中」のボタンを取得
	applyRequestTabButton		= gameObjectTabApply.GetComponent<UIButton>();
    	// 「承認待ち」のボタンを取得
	approveRequestTabButton		= gameObjectTabApprove.GetComponent<UIButton>();
    	// 「本編仲間」のボタンを取得
	mainMateTabButton		= gameObjectTabMain.GetComponent<UIButton>();
	// 「お手伝い履歴」のボタンを取得
	assistHistoryTabButton		= gameObjectTabHelp.GetComponent<UIButton>();
	// 「仲間一覧」のボタンの背景画像を取得
	mateTabButtonBackground		= gameObjectTabMateList.GetComponentInChildren<UISprite>();
	// 「仲間検索」のボタンの背景画像を取得
	searchTabButtonBackground	= gameObjectTabSearch.GetComponentInChildren<UISprite>();
	// 「申請中」のボタンの背景画像を取得
	applyRequestTabButtonBackground		= gameObjectTabApply.GetComponentInChildren<UISprite>();
    	// 「承認待ち」のボタンの背景画像を取得
	approveRequestTabButtonBackground	= gameObjectTabApprove.GetComponentInChildren<UISprite>();
    	// 「本編仲間」のボタンの背景画像を取得
	mainMateTabButtonBackground	= gameObjectTabMain.GetComponentInChildren<UISprite>();
    	// 「お手伝い履歴」のボタンの背景画像を取得
	assistHistoryTabButtonBackground	= gameObjectTabHelp.GetComponentInChildren<UISprite>();
    	// バッジ部分
    	    badgePanel = tabPanel.transform.FindChild (ObjectNameBadgePanel).gameObject;
    	// ページタイトルのラベル部分　
        pageTitleLabel = GameObject.Find(ObjectNamePageTitlePanel).GetComponentInChildren<UILabel>();
    	// コメション仲間用（エンド）↑
        mateListDataAccess	= gameObject.GetComponent<DalsanixMateListDataAccess>();
        // Must run before Start, which immediately calls tab handlers that use these components.
        mateUpdateAccess    = gameObject.GetComponent<MateUpdateAccess>();
    }

  /// <summary>
  /// Reads the assist count before choosing a view, so the thank-you popup is shown whichever tab
  /// opens first.
  /// </summary>
  void Start()
    {
      // コメション仲間イベント用（スタート）
      // お手伝い数を取得
      int mateAssistPoint = PlayerPrefs.GetInt ("dalsanix_mate_assist_point");
      // An object named TrialVisitData marks a return from a trial visit; that case rebuilds the
      // list from it instead of running a search.
      if (GameObject.Find("TrialVisitData") == null) {
          // コメション仲間
          if (PlayerPrefs.HasKey("dalsanix_event_mate_view_search_flag") && PlayerPrefs.GetInt("dalsanix_event_mate_view_search_flag") == 1) {
              // The flag is read once and then set back to 0, so only the next entry to this
              // screen opens on the search tab and later entries open on the mate tab.
              Debug.Log("search!");
              OnSearchTabButton();    // 仲間検索タブで表示
              PlayerPrefs.SetInt("dalsanix_event_mate_view_search_flag", 0);
          } else {
              Debug.Log("default!");
              OnMateTabButton();      // 初期状態は仲間一覧タブで表示
          }
          // コメション仲間イベント用（エンド）
      } else {
        // Selects the search tab and fills the list from the trial-visit data (see
        // LoadTrialVisitMateData).
        LoadTrialVisitMateData(); 
      }
      // お手伝いポップアップ表示
      CheckMateAssist (mateAssistPoint);
    }

    /// <summary>
    /// お手伝いのお礼があればポップアップを表示する
    /// </summary>
    private void CheckMateAssist(int mateAssistPoint)
    {
        // PlayerPrefs.GetInt returns 0 when the key is absent, so with no saved count nothing is
        // shown. For 30, the label reads TextMateAssistMessage with {0} replaced by 30.
        if (0 < mateAssistPoint)
        {
            CreatePopUpWindow();
            string message = string.Format(TextMateAssistMessage, mateAssistPoint);
            popUpWindow.SendMessage("PULabel",                  message);
            // The OK button targets the popup itself and its own Close method rather than this
            // manager.
            popUpWindow.SendMessage("PUOkButton",               popUpWindow);
            popUpWindow.SendMessage("PUOkButtonMethodSetter",   "Close");
            popUpWindow.SendMessage("SetSize",                  "Small");
            popUpWindow.SendMessage("CloseButtonDelete");
            
            popUpWindow.SendMessage("Active", true);
            // Removing the key stops the popup from appearing again on the next visit to this
            // screen.
            PlayerPrefs.DeleteKey("dalsanix_mate_assist_point");
        }
    }

        public enum ERouteType
        {
                Normal                                          = 0,
                Generic                                         = 1,
                Complex                                         = 2,
        }

    /// <summary>
    /// 表示中のタブ（DisplayType の値）
    /// </summary>
    public static class ListDisplayType
    {
        /// <summary>
        /// Integer copies of the tab enum: Mate 1, MateSearch 2, MateApply 3, MateApprove 4,
        /// MainMate 5, AssistHistory 6, the same numbers stored in DisplayType.
        /// </summary>
        public const int Mate           = (int)MateCommonConfig.EMateTabButton.DalsanixMate;
        public const int MateSearch     = (int)MateCommonConfig.EMateTabButton.Search;
        public const int MateApply      = (int)MateCommonConfig.EMateTabButton.Apply;
        public const int MateApprove    = (int)MateCommonConfig.EMateTabButton.Approve;
        public const int MainMate       = (int)MateCommonConfig.EMateTabButton.MainMate;
        public const int AssistHistory  = (int)MateCommonConfig.EMateTabButton.AssistHistory;
    }

    /// <summary>
    /// 仲間オブジェクトから見たタブ（DisplayType の値）
    /// </summary>
    public static class ListType
    {
        /// <summary>
        /// Maps the five list kinds a row can belong to onto those tab numbers; assist history has
        /// no entry here.
        /// </summary>
        public const int PublicMate              = ListDisplayType.Mate;          // 仲間
        public const int OtherPublicInDemandMate = ListDisplayType.MateSearch;    // 検索結果
        public const int MyPublicInDemandMate    = ListDisplayType.MateApply;     // 申請中
        public const int PublicInRequestMate     = ListDisplayType.MateApprove;   // 承認待ち
        public const int OtherMate               = ListDisplayType.MainMate;      // 本編仲間
    }

    /// <summary>
    /// 画面右上の通常の仲間画面に遷移できるボタンを押下した際の処理
    /// </summary>
    public void OnMateTabButton()
    {
        // Every tab handler follows the same order: title, DisplayType, reset all tabs, highlight
        // the chosen one, then start the search.
        pageTitleLabel.text = TextPageTitleMateList;
        DisplayType         = (int)MateCommonConfig.EMateTabButton.DalsanixMate;
        
        // Reset must come before SetActiveTabButton so that the previously chosen tab is
        // re-enabled and gets its suffix back before this one loses its suffix.
        ResetAllTabButton();
        SetActiveTabButton(mateTabButton, mateTabButtonBackground);

        mateListDataAccess.DefaultSearch();
    }

    /// <summary>
    /// 「仲間検索」ボタンを押下した際の処理
    /// </summary>
    public void OnSearchTabButton()
    {
        pageTitleLabel.text = TextPageTitleMateSearch;
        
	DisplayType = (int)MateCommonConfig.EMateTabButton.Search;
        ResetAllTabButton();
        SetActiveTabButton(searchTabButton, searchTabButtonBackground);

        // Unlike the other tabs, the search tab opens with a recommendation search instead of
        // DefaultSearch.
        mateListDataAccess.OnSearchRecommendButton();
    }

    /// <summary>
    /// 「申請中」ボタンを押下した際の処理
    /// </summary>
    public void OnApplyRequestTabButton()
    {
        pageTitleLabel.text = TextPageTitleMateApply;
        
	DisplayType = (int)MateCommonConfig.EMateTabButton.Apply;
        ResetAllTabButton();
        SetActiveTabButton(applyRequestTabButton, applyRequestTabButtonBackground);
        
        // Apply, approve, main-mate and assist-history all use the same DefaultSearch call and
        // differ only in the DisplayType set just before it.
        mateListDataAccess.DefaultSearch();
    }

    /// <summary>
    /// 「承認待ち」ボタンを押下した際の処理
    /// </summary>
    public void OnApproveRequestTabButton()
    {
        pageTitleLabel.text = TextPageTitleMateApprove;
        
	DisplayType = (int)MateCommonConfig.EMateTabButton.Approve;
        ResetAllTabButton();
        SetActiveTabButton(approveRequestTabButton, approveRequestTabButtonBackground);
        
        mateListDataAccess.DefaultSearch();
    }

    /// <summary>
    /// 「本編仲間」ボタンを押下した際の処理
    /// </summary>
    public void OnMainMateTabButton()
    {
        pageTitleLabel.text = TextPageTitleMainMate;
        
	DisplayType = (int)MateCommonConfig.EMateTabButton.MainMate;
        ResetAllTabButton();
        SetActiveTabButton(mainMateTabButton, mainMateTabButtonBackground);
        
        mateListDataAccess.DefaultSearch();
    }

    /// <summary>
    /// 「お手伝い履歴」ボタンを押下した際の処理
    /// </summary>
    public void OnHelpHistoryTabButton()
    {
        pageTitleLabel.text = TextPageTitleHelpHistory;
        
	DisplayType = (int)MateCommonConfig.EMateTabButton.AssistHistory;
        ResetAllTabButton();
        SetActiveTabButton(assistHistoryTabButton, assistHistoryTabButtonBackground);
        
        mateListDataAccess.DefaultSearch();
    }

    /// <summary>
    /// 全てのボタンのステータスをリセットする
    /// </summary>
    private void ResetAllTabButton()
    {
	// 念のためすべてのボタンを元に戻す
        if (!mateTabButton.isEnabled) {
            // Each tab found not enabled gets its button and collider turned back on and the
            // suffix appended to its sprite name; tabs already enabled are left untouched, so
            // their names never gain a second suffix.
            mateTabButton.isEnabled = true; 
            mateTabButton.GetComponent<Collider>().enabled = true;
            mateTabButtonBackground.spriteName += TextSuffixTabButtonActive;
        }
        if (!searchTabButton.isEnabled) {
            searchTabButton.isEnabled = true; 
            searchTabButton.GetComponent<Collider>().enabled = true;
            searchTabButtonBackground.spriteName += TextSuffixTabButtonActive;
        }
        if (!applyRequestTabButton.isEnabled) {
            applyRequestTabButton.isEnabled = true; 
            applyRequestTabButton.GetComponent<Collider>().enabled = true;
            applyRequestTabButtonBackground.spriteName += TextSuffixTabButtonActive;
        }
        if (!approveRequestTabButton.isEnabled) {
            approveRequestTabButton.isEnabled = true; 
            approveRequestTabButton.GetComponent<Collider>().enabled = true;
            approveRequestTabButtonBackground.spriteName += TextSuffixTabButtonActive;
        }
        if (!mainMateTabButton.isEnabled) {
            mainMateTabButton.isEnabled = true; 
            mainMateTabButton.GetComponent<Collider>().enabled = true;
            mainMateTabButtonBackground.spriteName += TextSuffixTabButtonActive;
        }
        if (!assistHistoryTabButton.isEnabled) {
            assistHistoryTabButton.isEnabled = true; 
            assistHistoryTabButton.GetComponent<Collider>().enabled = true;
            assistHistoryTabButtonBackground.spriteName += TextSuffixTabButtonActive;
        }
    }
    
    /// <summary>
    /// 引数のボタンのステータスを選択中にする
    /// </summary>
    private void SetActiveTabButton(UIButton button, UISprite sprite)
    {
        // Disables both the button and its collider, so the selected tab cannot be pressed again.
        button.enabled = false;
        button.GetComponent<Collider>().enabled = false;
        // Drops the last character unconditionally, so the name must still end with the suffix;
        // for example "XG" becomes "X". A second call without a reset in between would cut a real
        // character.
        sprite.spriteName = sprite.spriteName.Substring(0, sprite.spriteName.Length - 1);
    }

    /// <summary>
    /// 全てのボタンを非アクティブにする
    /// 仲間一覧API通信中に呼び出し
    /// </summary>
    public void SetTabButtonEnabledFalse()
    {
        // Turns off every tab's button and collider but leaves the sprite names unchanged.
        mateTabButton.enabled                   = false;
        mateTabButton.GetComponent<Collider>().enabled          = false;
        searchTabButton.enabled                 = false;
        searchTabButton.GetComponent<Collider>().enabled        = false;
        applyRequestTabButton.enabled           = false;
        applyRequestTabButton.GetComponent<Collider>().enabled  = false;
        approveRequestTabButton.enabled         = false;
        approveRequestTabButton.GetComponent<Collider>().enabled = false;
        mainMateTabButton.enabled               = false;
        mainMateTabButton.GetComponent<Collider>().enabled      = false;
        assistHistoryTabButton.enabled          = false;
        assistHistoryTabButton.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// ページャで使用するボタンを押下した時の挙動
    /// </summary>
    private void OnPagerButton(int page)
    {
    	
        // Private, and reached by name from MateListPager through SendMessage with that pager's
        // page number.
        mateListDataAccess.ReSearchList(page);
    }


    /// <summary>
    /// 「仲間申請」ボタンを押下した際の処理
    /// </summary>
    public void OnDemandButton(IDictionary dictionary)
    {
        // Demand and Accept show the name through PULabel, while Drop, Refuse and Dissolve build a
        // separate confirm object through CreatePopUpConfirmParts.
        mateParam = dictionary;
        CreatePopUpWindow();
        
        popUpWindow.SendMessage("PULabel",                  mateParam[ApiRecieveDataKeyFirstName] + TextDemandConfirm);
        popUpWindow.SendMessage("PUYesButtonMethodSetter",  FunctionNameDemandMate);
        popUpWindow.SendMessage("PUNoButtonMethodSetter",   FunctionNameClosePopUpWindow);
        // The GameObject passed here is where the popup sends the Yes and No method names set just
        // above.
        popUpWindow.SendMessage("PUYNButton",               this.gameObject);
        popUpWindow.SendMessage("SetSize",                  "Medium");
        
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// 「申請取り下げ」ボタンを押下した際の処理
    /// </summary>
    public void OnDropButton(IDictionary dictionary)
    {
        mateParam = dictionary;
        CreatePopUpWindow();
        // Needs mateParam set and popUpWindow created first, because it reads first_name and sends
        // the new object to the popup.
        CreatePopUpConfirmParts(TextDropConfirm);

        popUpWindow.SendMessage("PUYesButtonMethodSetter",  FunctionNameDropMate);
        popUpWindow.SendMessage("PUNoButtonMethodSetter",   FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUYNButton",               this.gameObject);
        popUpWindow.SendMessage("SetSize",                  "Medium");
        
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// 「仲間申請の承認」ボタンを押下した際の処理
    /// </summary>
    public void OnAcceptButton(IDictionary dictionary)
    {
        mateParam = dictionary;
        CreatePopUpWindow();
                
        popUpWindow.SendMessage("PULabel",                  mateParam[ApiRecieveDataKeyFirstName] + TextAcceptConfirm);
        popUpWindow.SendMessage("PUYesButtonMethodSetter",  FunctionNameAcceptMate);
        popUpWindow.SendMessage("PUNoButtonMethodSetter",   FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUYNButton",               this.gameObject);
        popUpWindow.SendMessage("SetSize",                  "Medium");
        
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// 「仲間申請の拒否」ボタンを押下した際の処理
    /// </summary>
    public void OnRefuseButton(IDictionary dictionary)
    {
        mateParam = dictionary;
        CreatePopUpWindow();
        CreatePopUpConfirmParts(TextRefuseConfirm);

        popUpWindow.SendMessage("PUYesButtonMethodSetter", FunctionNameRefuseMate);
        popUpWindow.SendMessage("PUNoButtonMethodSetter", FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUYNButton", this.gameObject);
        popUpWindow.SendMessage("SetSize", "Medium");
        
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// 「仲間解除」ボタンを押下した際の処理
    /// </summary>
    public void OnDissolveButton(IDictionary dictionary)
    {
        mateParam = dictionary;
        CreatePopUpWindow();
        CreatePopUpConfirmParts(TextDissolveConfirm);

        popUpWindow.SendMessage("PUYesButtonMethodSetter",  FunctionNameDissolveMate);
        popUpWindow.SendMessage("PUNoButtonMethodSetter",   FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUYNButton",               this.gameObject);
        popUpWindow.SendMessage("SetSize",                  "Medium");
        
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// 「お手伝い」ボタンを押下した際の処理
    /// </summary>
    public void OnVisitButton(IDictionary dictionary)
    {
        // お試し仲間訪問中であれば削除する
        if (GameObject.Find("TrialVisitData") != null)
        {
            // Destroying the trial marker keeps the next entry to this screen from taking the
            // trial branch in Start.
            GameObject trialData = GameObject.Find("TrialVisitData").gameObject;
            Destroy(trialData);
        }

        mateParam = dictionary;
        // ReturnScene is set before leaving, and the id is saved under its own PlayerPrefs key,
        // before fading to the visit scene.
        AppData.ReturnScene = (int)SceneIndex.MateList;
        PlayerPrefs.SetString("dalsanix_town_mate_sns_id", (string)mateParam[ApiRecieveDataKeyId]);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)SceneIndex.VisitMate);
    }

    /// <summary>
    /// 「お試しお手伝い」ボタンを押下した際の処理
    /// </summary>
    public void OnTrialVisitButton(IDictionary dictionary)
    {
        // The data is saved before mateParam is replaced and the scene changes. The id goes under
        // a different PlayerPrefs key than in OnVisitButton, and the target scene is TownMain.
        mateListDataAccess.SaveTrialVisitData();
        mateParam = dictionary;
        PlayerPrefs.SetString("town_mate_sns_id", (string)mateParam[ApiRecieveDataKeyId]);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)SceneIndex.TownMain);
    }

    /// <summary>
    /// 「仲間申請」で処理の分岐を行う
    /// </summary>
    private void DemandMate()
    {
        // Gives the update component this manager before the request. The *Finish methods are
        // public and have no caller in this class, so that reference is how they can be reached.
        mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        
        mateUpdateAccess.MateRequestDemandApi(mateParam);
        // Only the confirm popup is closed here; the result popup is built later in
        // DemandMateFinish from the stored status.
        popUpWindow.SendMessage("Close");
    }

    /// <summary>
    /// 「仲間申請」完了時に使用するポップアップの表示
    /// </summary>
    public void DemandMateFinish()
    {
        // The status comes from the update component as an int and is compared with EMateStatus
        // values; Complete is 1 and NoData is 2.
        int demandStatus = mateUpdateAccess.DemandStatus;
        popUpWindow.SendMessage("PULabelTextReset");
        
        switch (demandStatus)
        {
            // 承認成功のコールバック
            case (int)MateCommonConfig.EMateStatus.Complete:
                popUpWindow.SendMessage("PULabel", TextDemandFinish);
                break;
            // 登録エラー
            case (int)MateCommonConfig.EMateStatus.NoData:
                popUpWindow.SendMessage("PULabel", mateParam[ApiRecieveDataKeyFirstName] + "さんは既に仲間です");
                break;
            // Error and every value not listed above get the generic error text.
            default:
                popUpWindow.SendMessage("PULabel", TextError);
                break;
        }
        
        // The result popup's OK button calls ClosePopUpWindow here, and Small size is used for
        // these one-line results.
        popUpWindow.SendMessage("PUOkButtonMethodSetter",   FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUOkButton",   this.gameObject);
        popUpWindow.SendMessage("SetSize",      "Small");
        
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// 「申請取り下げ」で処理の分岐を行う
    /// </summary>
    private void DropMate()
    {
        mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        
        mateUpdateAccess.MateRequestDropApi(mateParam);
        popUpWindow.SendMessage("Close");
    }

    /// <summary>
    /// 「申請取り下げ」完了時に使用するポップアップの表示
    /// </summary>
    public void DropMateFinish()
    {
        int DropStatus = mateUpdateAccess.DropStatus;
        popUpWindow.SendMessage("PULabelTextReset");
        
        switch (DropStatus)
        {
            // 取り下げ成功のコールバック
            case (int)MateCommonConfig.EMateStatus.Complete:
                popUpWindow.SendMessage("PULabel", mateParam[ApiRecieveDataKeyFirstName] + TextDropFinish);
                // The list is reloaded with ReSearchList(0) only after a successful withdrawal;
                // the NoData and error cases leave it as it is.
                mateListDataAccess.ReSearchList(0);
                break;
            // 申請中でない場合
            case (int)MateCommonConfig.EMateStatus.NoData:
                popUpWindow.SendMessage("PULabel", TextDropNoData);
                break;
            default:
                popUpWindow.SendMessage("PULabel", TextError);
                break;
        }
        
        popUpWindow.SendMessage("PUOkButtonMethodSetter",   FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUOkButton",   this.gameObject);
        popUpWindow.SendMessage("SetSize",      "Small");
        
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// 「仲間申請の承認」で処理の分岐を行う
    /// </summary>
    private void AcceptMate()
    {
        mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        
        mateUpdateAccess.MateRequestAcceptApi(mateParam);
        popUpWindow.SendMessage("Close");
    }

    /// <summary>
    /// 「仲間申請の承認」完了時に使用するポップアップの表示
    /// </summary>
    public void AcceptMateFinish()
    {
        // Of the *Finish methods, only this one handles the two capacity statuses and AlreadyMate.
        int AcceptStatus = mateUpdateAccess.AcceptStatus;
        popUpWindow.SendMessage("PULabelTextReset");
        
        switch (AcceptStatus)
        {
            // 承認成功のコールバック
            case (int)MateCommonConfig.EMateStatus.Complete:
                popUpWindow.SendMessage("PULabel", mateParam[ApiRecieveDataKeyFirstName] + TextAcceptFinish);
                mateListDataAccess.ReSearchList(0);
                break;
            // 申請取り消し済みのコールバック
            case (int)MateCommonConfig.EMateStatus.NoData:
                popUpWindow.SendMessage("PULabel", TextAcceptNoData);
                break;
            case (int)MateCommonConfig.EMateStatus.MaxOverOwn:
                popUpWindow.SendMessage("PULabel", TextAcceptMaxOverOwn);
                break;
            case (int)MateCommonConfig.EMateStatus.MaxOverTarget:
                popUpWindow.SendMessage("PULabel", TextAcceptMaxOverTarget);
                break;
            // 承認済みのコールバック
            case (int)MateCommonConfig.EMateStatus.AlreadyMate:
                // AlreadyMate also reloads the list, like Complete, since the player is already a
                // mate either way.
                popUpWindow.SendMessage("PULabel", mateParam[ApiRecieveDataKeyFirstName] + TextAcceptAlreadyMate);
                mateListDataAccess.ReSearchList(0);
                break;
            default:
                popUpWindow.SendMessage("PULabel", TextError);
                break;
        }

        popUpWindow.SendMessage("PUOkButtonMethodSetter",   FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUOkButton",               this.gameObject);
        popUpWindow.SendMessage("SetSize",                  "Small");
        
        // After the popup, the approval badge is refreshed from the update component's
        // MateWaitCount, as in RefuseMateFinish.
        popUpWindow.SendMessage("Active", true);

        // バッジ表示更新
        BadgeUpdate(mateUpdateAccess.MateWaitCount);
    }

    /// <summary>
    /// 「仲間申請の拒否」で処理の分岐を行う
    /// </summary>
    private void RefuseMate()
    {
        // Same order as DemandMate: set the back reference, send the request, then close the
        // confirm popup.
        mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        
        mateUpdateAccess.MateRequestRefuseApi(mateParam);
        popUpWindow.SendMessage("Close");
    }

    /// <summary>
    /// 「仲間申請の拒否」完了時に使用するポップアップの表示
    /// </summary>
    public void RefuseMateFinish()
    {
        int RefuseStatus = mateUpdateAccess.RefuseStatus;
        popUpWindow.SendMessage("PULabelTextReset");
        
        switch (RefuseStatus)
        {
            // 拒否成功のコールバック
            case (int)MateCommonConfig.EMateStatus.Complete:
                popUpWindow.SendMessage("PULabel", mateParam[ApiRecieveDataKeyFirstName] + TextRefuseFinish);
                mateListDataAccess.ReSearchList(0);
                break;
            // 拒否済みのコールバック
            case (int)MateCommonConfig.EMateStatus.NoData:
                popUpWindow.SendMessage("PULabel", TextRefuseNoData);
                break;
            default:
                popUpWindow.SendMessage("PULabel", TextError);
                break;
        }
        
        popUpWindow.SendMessage("PUOkButtonMethodSetter",   FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUOkButton",               this.gameObject);
        popUpWindow.SendMessage("SetSize",                  "Small");
        
        popUpWindow.SendMessage("Active", true);

        // バッジ表示更新
        BadgeUpdate(mateUpdateAccess.MateWaitCount);
    }

    /// <summary>
    /// 「仲間解除」で処理の分岐を行う
    /// </summary>
    private void DissolveMate()
    {
        // Dissolving uses the update component's Reject API, and DissolveMateFinish reads
        // RejectStatus.
        mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        
        mateUpdateAccess.MateRequestRejectApi(mateParam);
        popUpWindow.SendMessage("Close");
    }
    /// <summary>
    /// 「仲間解除」完了時に使用するポップアップの表示
    /// </summary>
    public void DissolveMateFinish()
    {
        int DissolveStatus = mateUpdateAccess.RejectStatus;
        popUpWindow.SendMessage("PULabelTextReset");
        
        switch (DissolveStatus)
        {
            // 解除成功のコールバック
            case (int)MateCommonConfig.EMateStatus.Complete:
                popUpWindow.SendMessage("PULabel", TextDissolveFinish);
                mateListDataAccess.ReSearchList(0);
                break;
            // 解除済みのコールバック
            case (int)MateCommonConfig.EMateStatus.NoData:
                popUpWindow.SendMessage("PULabel", TextDissolveNoData);
                break;
            default:
                popUpWindow.SendMessage("PULabel", TextError);
                break;
        }
        
        popUpWindow.SendMessage("PUOkButtonMethodSetter",   FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUOkButton",               this.gameObject);
        popUpWindow.SendMessage("SetSize",                  "Small");
        
        popUpWindow.SendMessage("Active", true);
    }
    /// <summary>
    /// ID検索を行うボタンを押下した際の処理
    /// </summary>
    private void OnIdSearchSubmitButton()
    {
        // Always creates or resets the popup first, even when the input is valid and no popup is
        // shown.
        CreatePopUpWindow();
        
        string inputText = mateListDataAccess.GetInputText();
        int intInputNumber;
        // Two checks run in order: null or non-numeric text gets the number error, then numeric
        // text outside 8 to 9 characters gets the length error. A 10-digit value such as
        // "9999999999" is over int.MaxValue, so TryParse fails and the number error is shown
        // instead of the length error.
        if (inputText != null && int.TryParse(inputText, out intInputNumber))
        {
            if (inputText.Length < NumberInputTextMinLength || NumberInputTextMaxLength < inputText.Length)
            {
                popUpWindow.SendMessage("PULabel",                  TextInputLengthError);
                popUpWindow.SendMessage("PUOkButtonMethodSetter",   FunctionNameClosePopUpWindow);
                popUpWindow.SendMessage("PUOkButton",               this.gameObject);
                popUpWindow.SendMessage("SetSize",                  "Small");
                
                popUpWindow.SendMessage("Active", true);
                return;
            }
            
            // 「仲間検索」タブの場合のみ
            if (DisplayType == (int)MateCommonConfig.EMateTabButton.Search)
            {
                // Valid input starts a search only on the search tab; on any other tab nothing
                // happens and no popup is shown.
                mateListDataAccess.ExecuteIdSearch();
            }
        }
        else
        {
            // 数値が入力されていない場合
            popUpWindow.SendMessage("PULabel",                  TextInputNotNumberError);
            popUpWindow.SendMessage("PUOkButtonMethodSetter",   FunctionNameClosePopUpWindow);
            popUpWindow.SendMessage("PUOkButton",               this.gameObject);
            popUpWindow.SendMessage("SetSize",                  "Small");
            
            popUpWindow.SendMessage("Active", true);
        }
    }

    /// <summary>
    /// 仲間が見つからないポップアップウィンドウを表示する
    /// </summary>
    public void DisplayPopUpWindowMateNotExists()
    {
        // Public so that other components can show the not-found message; it uses the same small
        // OK-only layout as the input errors.
        CreatePopUpWindow();
        
        popUpWindow.SendMessage("PULabel", TextMateNotExistsError);
        popUpWindow.SendMessage("PUOkButtonMethodSetter", FunctionNameClosePopUpWindow);
        popUpWindow.SendMessage("PUOkButton", this.gameObject);
        popUpWindow.SendMessage("SetSize", "Small");
        
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// 承認待ちのバッジの表示更新
    /// </summary>
    public void BadgeUpdate(int mateWaitCount)
    {
        // The panel is checked first so a missing badge is skipped. A count of 3 shows the panel
        // with "3", and 0 or any negative count hides it.
        if (badgePanel)
        {
            if (0 < mateWaitCount)
            {
                badgePanel.SetActive(true);
                badgePanel.GetComponentInChildren<UILabel>().text = Convert.ToString(mateWaitCount);
            }
            else
            {
                badgePanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// ポップアップ画面のPrefabを読み込み
    /// </summary>
    private void CreatePopUpWindow()
    {
        // Unity's bool test is false for both null and destroyed objects, so a destroyed window is
        // rebuilt here.
        if (!popUpWindow)
        {
            popUpWindow = (GameObject)Instantiate(
                            Resources.Load("Prefab/DalsanixPopUpWindowDNGUI"),
                            Vector3.zero,
                            Quaternion.identity);
            popUpWindow.layer                   = 0;
            // The window is placed under the object named Anchor at z -100 with unit scale, in
            // front of the list.
            popUpWindow.transform.parent        = GameObject.Find(ObjectNameNameAnchor).gameObject.transform;
            popUpWindow.transform.localPosition = new Vector3(0, 0, -100);
            popUpWindow.transform.localScale    = new Vector3(1, 1, 1);
            
            // The close button is added only when the window is first built; CheckMateAssist later
            // removes it for the assist popup.
            popUpWindow.SendMessage("CloseButtonCreate");
        }
        // The label is cleared on every call, so a reused window does not keep the previous
        // message.
        popUpWindow.SendMessage("PULabelTextReset");
    }

    /// <summary>
    /// ポータル用のポップアップ画面のPrefabを読み込み
    /// </summary>
    private void CreatePopUpWindowPortal()
    {
        // A second popup instance, separate from popUpWindow, built from the prefab path constant
        // and without the close-button setup.
        if (!popUpWindowPortal)
        {
            popUpWindowPortal = (GameObject)Instantiate(
                            Resources.Load(ResourcesPathPopUpWindowDNGUI),
                            Vector3.zero,
                            Quaternion.identity);
            popUpWindowPortal.layer                   = 0;
            popUpWindowPortal.transform.parent        = GameObject.Find(ObjectNameNameAnchor).gameObject.transform;
            popUpWindowPortal.transform.localPosition = new Vector3(0, 0, -100);
            popUpWindowPortal.transform.localScale    = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// 確認ポップアップを作成
    /// </summary>
    private void CreatePopUpConfirmParts(string textSuffix)
    {
        // A new confirm object is created on every call and handed to the popup through
        // PUGameObject; it shows first_name followed by the given suffix.
        GameObject instantiateObject = (GameObject) Instantiate(
            Resources.Load(ResourcesPathMatePopUpConfirm),
            Vector3.zero,
            Quaternion.identity
        );
        
        // Set before the object is handed to the popup; the y of 50 and z of -10 position it
        // within the popup.
        instantiateObject.transform.localPosition = new Vector3(0, 50, -10);
        UILabel label = instantiateObject.transform.GetComponentInChildren<UILabel>();
        label.text    = mateParam[ApiRecieveDataKeyFirstName] + textSuffix;
        
        popUpWindow.SendMessage("PUGameObject", instantiateObject);
    }

    /// <summary>
    /// ポータル用のポップアップを作成
    /// </summary>
    private void OnPortalButton()
    {
        // Creates or reuses the portal popup, loads a web page into it and shows it.
        CreatePopUpWindowPortal();
        
        popUpWindowPortal.SendMessage("PUWebview", "http://portal.example/webview/invite_top.php");
        popUpWindowPortal.SendMessage("Active", true);
    }

    /// <summary>
    /// ポップアップ画面を閉じる
    /// </summary>
    private void ClosePopUpWindow()
    {
        // Used as the No and OK callback of every popup that names this GameObject as its target.
        popUpWindow.SendMessage("Close");
    }
    
    /// <summary>
    /// ストックボックスへ画面遷移
    /// </summary>
    private void LoadSceneStockBox()
    {
        // Target of the LoadSceneStockBox method-name constant; it fades out to the stock box
        // scene.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)SceneIndex.StockBoxMain);
    }

    /// <summary>
    /// お試し訪問時に別シーンから遷移されてくるとき
    /// 引数のキーに保持されているデータを元に仲間一覧表示を行う
    /// </summary>
    public void LoadTrialVisitMateData()
    {
        // Same steps as OnSearchTabButton except the last, which fills the list from trial-visit
        // data instead of a recommendation search; Start calls it when TrialVisitData exists.
        pageTitleLabel.text = TextPageTitleMateSearch;
        
	DisplayType = (int)MateCommonConfig.EMateTabButton.Search;
        ResetAllTabButton();
        SetActiveTabButton(searchTabButton, searchTabButtonBackground);

        mateListDataAccess.TrialVisitDataSetMateList();
    }
}
}
