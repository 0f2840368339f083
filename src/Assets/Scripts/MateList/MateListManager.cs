using System.Collections;
using UnityEngine;

public class MateListManager : MonoBehaviour
{
	public string TutorialStatusId;
	public int    TutorialStatus;
	
	public int DisplayType { get; set; }
	/// <summary>
	/// 仲間オブジェクトから見た DisplayType の値
	/// </summary>
	public enum MateDisplayType
	{
		MateList = 1,		// 仲間リスト
		RecommendList,		// 推薦リスト
		SearchList,			// 申請中（取り下げ）
		ApplyForMateList	// 仲間申請リスト
	}
	private const string FunctionNameUpdateTutorialStatus  = "UpdateTutorialStatus";
	private const string FunctionNameClosePopUpWindow      = "ClosePopUpWindow";
	private const string FunctionNameDemandMate            = "DemandMate";
	private const string FunctionNameDissolveMate          = "DissolveMate";
	private const string FunctionNameDropMate              = "DropMate";
	private const string FunctionNameAcceptMate            = "AcceptMate";
	private const string FunctionNameRefuseMate            = "RefuseMate";
	private const string FunctionNameLoadSceneStockBox     = "LoadSceneStockBox";
	private const string FunctionNameOnMateTabButton       = "OnMateTabButton";
	private const string ApiRecieveDataKeyId                = "sns_id";
	private const string ApiRecieveDataKeyFirstName        = "first_name";
	private const string ObjectNameNameAnchor              = "Anchor";
	private const string ObjectNameMateListPanel           = "MateListPanel";
	private const string ObjectNameTabPanel                = "TabPanel";
	private const string ObjectNameMateTabButton           = "MateTabButton";
	private const string ObjectNameSearchTabButton         = "SearchTabButton";
	private const string ObjectNameApplyRequestTabButton   = "ApplyRequestTabButton";
	private const string ObjectNameApproveRequestTabButton = "ApproveRequestTabButton";
	private const string ObjectNameInviteTabButton         = "InviteTabButton";
	private const string ObjectNameBadgePanel              = "BadgePanel";
	private const string ObjectNamePageTitlePanel          ="PageTitlePanel";
	private const string ObjectNameMessageLabel3           = "MessageLabel3";	
	private const string ResourcesPathMatePopUpConfirm     = "Mate/MatePopUpConfirm";
	private const string ResourcesPathMateAssistNoticeBase = "Mate/MateAssistNoticeBase";
	private const string ResourcesPathPopUpWindowDNGUI     = "Prefab/PopUpWindowDNGUI";
	private const string TextPageTitleMateList             = "仲間";
	private const string TextPageTitleMateSearch           = "仲間検索";
	private const string TextPageTitleMateApply            = "申請中";
	private const string TextPageTitleMateApprove          = "承認待ち";
	private const string TextPageTitleMateInvite           = "友達招待";
	private const string TextSuffixTabButtonActive         = "G";
	private const string TextDissolveConfirm               = "さんを仲間解除します\nよろしいですか？";
	private const string TextDissolveFinish                = "仲間解除が完了しました";
	private const string TextDissolveNoData                = "仲間ではありません";
	private const string TextDemandConfirm                 = "さんに仲間申請します\nよろしいですか？";
	private const string TextDemandFinish                  = "仲間申請が完了しました";
	private const string TextDemandNoData                  = "さんは既に仲間です";
	private const string TextDropConfirm                   = "さんへの仲間申請を\n本当に取り下げますか？";
	private const string TextDropFinish                    = "さんへの仲間申請を\n取り下げました";
	private const string TextDropNoData                    = "申請中ではありません";
	private const string TextAcceptConfirm                 = "さんからの\n仲間申請を承認しますか？";
	private const string TextAcceptFinish                  = "さんからの\n仲間申請を承認しました";
	private const string TextAcceptNoData                  = "申請を既に取り消しています";
	private const string TextAcceptMaxOverOwn              = "自分の仲間人数が上限いっぱいです";
	private const string TextAcceptMaxOverTarget           = "相手の仲間人数が上限いっぱいです";
	private const string TextAcceptAlreadyMate             = "さんは既に仲間です";
	private const string TextRefuseConfirm                 = "さんからの\n仲間申請を拒否しますか？";
	private const string TextRefuseFinish                  = "さんからの\n仲間申請を拒否しました";
	private const string TextRefuseNoData                  = "申請を既に取り消しています";
	private const string TextInviteFinish                  = "特典をGETしました！\n受取BOXへ移動しますか？";
	private const string TextInviteNoData                  = "特典を既に受け取っています";
	private const string TextError                         = "エラーが発生しました";
	private const string TextInputNotNumberError           = "数値を正しく入力してください";
	private const string TextInputLengthError              = "文字数が正しくありません";
	private const string TextMateNotExistsError            = "対象のプレイヤーが見つかりませんでした";
	private const string TextInviteError                   = "特典を受け取れませんでした";
	private const string TextIdCopyMessage                 = "IDをコピーしたよ";
	private const string TextSpriteNameIconMypagePt        = "IconMypagePt";
	private const string TextSpriteNameIconMypageCoin      = "IconMypageDia";
	private const string TextMateAssistLabelDenominationPt   = " ペロだよ";
	private const string TextMateAssistLabelDenominationCoin = " 個だよ";
	private const int  NumberInputTextMinLength            = 8;
	private const int  NumberInputTextMaxLength            = 9;
	private IDictionary mateParam;
	
    private GameObject tabPanel;
    private GameObject badgePanel;
	
    private UIButton mateTabButton;
    private UIButton searchTabButton;
    private UIButton applyRequestTabButton;
    private UIButton approveRequestTabButton;
    private UIButton inviteTabButton;
	
	private UISprite mateTabButtonBackground;
	private UISprite searchTabButtonBackground;
	private UISprite applyRequestTabButtonBackground;
	private UISprite approveRequestTabButtonBackground;
	private UISprite inviteTabButtonBackground;
	
	private UILabel pageTitleLabel;

	private MateListDataAccess mateListDataAccess;
	private MateUpdateAccess mateUpdateAccess;
	
    private GameObject popUpWindow;
	private GameObject popUpWindowPortal;
	private GameObject popUpWindowcopy;
	
    private void Awake()
    {
	    GameObject mateListPanel = GameObject.Find( ObjectNameMateListPanel ).gameObject;
        tabPanel = mateListPanel.transform.FindChild( ObjectNameTabPanel ).gameObject;
	    GameObject tabMate = tabPanel.transform.FindChild( ObjectNameMateTabButton ).gameObject;
	    GameObject tabSearch = tabPanel.transform.FindChild( ObjectNameSearchTabButton ).gameObject;
	    GameObject tabApplyRequest = tabPanel.transform.FindChild( ObjectNameApplyRequestTabButton ).gameObject;
	    GameObject tabApproveRequest = tabPanel.transform.FindChild( ObjectNameApproveRequestTabButton ).gameObject;
	    GameObject tabInvite = tabPanel.transform.FindChild( ObjectNameInviteTabButton ).gameObject;
	    
	    this.mateTabButton = tabMate.GetComponent<UIButton>();
	    this.searchTabButton = tabSearch.GetComponent<UIButton>();
	    this.applyRequestTabButton = tabApplyRequest.GetComponent<UIButton>();
	    this.approveRequestTabButton = tabApproveRequest.GetComponent<UIButton>();
	    this.inviteTabButton = tabInvite.GetComponent<UIButton>();
		 
	    this.mateTabButtonBackground = tabMate.GetComponentInChildren<UISprite>();
	    this.searchTabButtonBackground = tabSearch.GetComponentInChildren<UISprite>();
	    this.applyRequestTabButtonBackground = tabApplyRequest.GetComponentInChildren<UISprite>();
	    this.approveRequestTabButtonBackground = tabApproveRequest.GetComponentInChildren<UISprite>();
	    this.inviteTabButtonBackground = tabInvite.GetComponentInChildren<UISprite>();
	    
	    this.badgePanel = tabPanel.transform.FindChild( ObjectNameBadgePanel ).gameObject;
		this.pageTitleLabel = GameObject.Find( ObjectNamePageTitlePanel ).GetComponentInChildren<UILabel>();	    
	    this.mateListDataAccess = this.gameObject.GetComponent<MateListDataAccess>();
	    this.mateUpdateAccess = this.gameObject.GetComponent<MateUpdateAccess>();
        
        ActiveFunctionCheck( tabInvite );
    }
    
    private void Start()
    {
		int mateAssistItemCount = PlayerPrefs.GetInt("mate_assist_item_count");
		if(mateAssistItemCount == 0 || !UserData.IsFirstMateAssist){
			// 遊びに来てる客人の情報引き継ぎ
			if(GameObject.Find("TrialVisitData") == null)
			{
		        this.OnMateTabButton();
			}else{
				this.LoadTrialVisitMateData();
			}
		}
    }
	
	/// <summary>
	/// チュートリアルでサーバーから楽園報酬額を获取した時、メッセージ表示とフォーカス。
	/// </summary>
	/// <param name='mateAssistItemCount'>Mate assist item count.</param>
	public void CheckMateAssist(int mateAssistItemCount)
	{
		if(mateAssistItemCount > 0){
	        if (UserData.IsFirstMateAssist)
	        {
	            this.DisplayTutorialMateAssistDoneComment ();
	            this.UpdateTutorialStatus();
	        }
	        CreatePopUpWindow ();
			GameObject MateAssistNoticeBase = ( GameObject )Instantiate( Resources.Load( ResourcesPathMateAssistNoticeBase ), Vector3.zero, Quaternion.identity );
			MateAssistNoticeBase.transform.localPosition = new Vector3 (0f, 50f, -10f);
			UILabel messageLabel1 = MateAssistNoticeBase.transform.FindChild(ObjectNameMessageLabel3).GetComponent<UILabel>();
			UISprite itemIcon = MateAssistNoticeBase.GetComponentInChildren<UISprite>();
			int mateAssistItemType = PlayerPrefs.GetInt("mate_assist_item_type");
			if(mateAssistItemType == 1){
				messageLabel1.text = mateAssistItemCount + TextMateAssistLabelDenominationCoin;
				itemIcon.spriteName = TextSpriteNameIconMypageCoin;
			}else{
				messageLabel1.text = mateAssistItemCount + TextMateAssistLabelDenominationPt;
				itemIcon.spriteName = TextSpriteNameIconMypagePt;
			}
			popUpWindow.SendMessage( "PUGameObject", MateAssistNoticeBase );
			popUpWindow.SendMessage( "SetSize", "Small" );
			popUpWindow.SendMessage( "Active", true );
			PlayerPrefs.DeleteKey("mate_assist_item_count");
			PlayerPrefs.DeleteKey("mate_assist_item_type");
		}
	}


    public void DisplayTutorialMateAssistDoneComment()
    {
        var chara = ( GameObject ) Instantiate( Resources.Load( "RequestMission/CharaConversationPanel" ), Vector3.zero, Quaternion.identity );
        chara.layer = 0;
        chara.transform.parent = GameObject.Find( ObjectNameNameAnchor ).transform;
        chara.transform.localPosition = Config.CHARA_CONVERSATION_DEFUALT_POSITION;
        chara.transform.localScale = Vector3.one;
        var param = TutorialCommentData.GetTutorialMateAssistDoneComment();
        chara.GetComponent<CharaConversationController>().SetParam( param, PlayerPrefs.GetString( ApiRecieveDataKeyId ), null, string.Empty );
    }
    
    public void UpdateTutorialStatus()
    {
        var tutorialAccess = this.GetComponent<TutorialDataAccess>();
        tutorialAccess.CallBackObject = this.gameObject;
        tutorialAccess.CallBackFunctionName = FunctionNameOnMateTabButton;
        tutorialAccess.TutorialStatusUpdateApi( this.TutorialStatusId, this.TutorialStatus );
    }

    public void OnMateTabButton()
    {
        this.pageTitleLabel.text = TextPageTitleMateList;
        this.DisplayType = ( int )MateListDataAccess.ApiDisplayType.MateList;
        this.ResetAllTabButton();
		this.SetActiveTabButton( this.mateTabButton, mateTabButtonBackground );
        this.mateListDataAccess.DefaultSearch();
        
    }
    
    public void OnSearchTabButton()
    {
        this.pageTitleLabel.text = TextPageTitleMateSearch;
        this.DisplayType = ( int )MateListDataAccess.ApiDisplayType.Search;
        this.ResetAllTabButton();
		this.SetActiveTabButton( this.searchTabButton, searchTabButtonBackground );
        this.mateListDataAccess.OnSearchRecommendButton();
    }
    
    public void OnApplyRequestTabButton()
    {
        this.pageTitleLabel.text = TextPageTitleMateApply;
        this.DisplayType = ( int )MateListDataAccess.ApiDisplayType.ApplyRequest;
        this.ResetAllTabButton();
		this.SetActiveTabButton( this.applyRequestTabButton, applyRequestTabButtonBackground );
        this.mateListDataAccess.DefaultSearch();
    }
    
    public void OnApproveRequestTabButton()
    {
        this.pageTitleLabel.text = TextPageTitleMateApprove;
        this.DisplayType = ( int )MateListDataAccess.ApiDisplayType.ApproveRequest;
        this.ResetAllTabButton();
		this.SetActiveTabButton( this.approveRequestTabButton, approveRequestTabButtonBackground );
        this.mateListDataAccess.DefaultSearch();
    }
    
    public void OnInviteTabButton()
    {
        this.pageTitleLabel.text = TextPageTitleMateInvite;
        this.DisplayType = ( int )MateListDataAccess.ApiDisplayType.Invite;
        this.ResetAllTabButton();
		this.SetActiveTabButton( this.inviteTabButton, inviteTabButtonBackground );
        this.mateListDataAccess.OnInviteButton();
    }
    
    private void ResetAllTabButton()
    {
        if( !this.mateTabButton.isEnabled ) {
            this.mateTabButton.isEnabled = true;
            this.mateTabButton.GetComponent<Collider>().enabled = true;
            this.mateTabButtonBackground.spriteName = this.mateTabButtonBackground.spriteName + TextSuffixTabButtonActive;
        }
        if( !this.searchTabButton.isEnabled ) {
            this.searchTabButton.isEnabled = true;
            this.searchTabButton.GetComponent<Collider>().enabled = true;
            this.searchTabButtonBackground.spriteName = this.searchTabButtonBackground.spriteName + TextSuffixTabButtonActive;
        }
        if( !this.applyRequestTabButton.isEnabled ) {
            this.applyRequestTabButton.isEnabled = true;
            this.applyRequestTabButton.GetComponent<Collider>().enabled = true;
            this.applyRequestTabButtonBackground.spriteName = this.applyRequestTabButtonBackground.spriteName + TextSuffixTabButtonActive;
        }
        if( !this.approveRequestTabButton.isEnabled ) {
            this.approveRequestTabButton.isEnabled = true;
            this.approveRequestTabButton.GetComponent<Collider>().enabled = true;
            this.approveRequestTabButtonBackground.spriteName = this.approveRequestTabButtonBackground.spriteName + TextSuffixTabButtonActive;
        }
        if( !this.inviteTabButton.isEnabled ) {
            this.inviteTabButton.isEnabled = true;
            this.inviteTabButton.GetComponent<Collider>().enabled = true;
            this.inviteTabButtonBackground.spriteName = this.inviteTabButtonBackground.spriteName + TextSuffixTabButtonActive;
        }
    }
    
	private void SetActiveTabButton( UIButton button, UISprite sprite ) {
		button.enabled = false;
		button.GetComponent<Collider>().enabled = false;
		sprite.spriteName = sprite.spriteName.Substring( 0, sprite.spriteName.Length - 1 );
	}

	public void SetTabButtonEnabledFalse() {

		// Tabボタンを無効にする
		this.mateTabButton.enabled = false;
		this.mateTabButton.GetComponent<Collider>().enabled = false;

		this.searchTabButton.enabled = false;
		this.searchTabButton.GetComponent<Collider>().enabled = false;

		this.applyRequestTabButton.enabled = false;
		this.applyRequestTabButton.GetComponent<Collider>().enabled = false;

		this.approveRequestTabButton.enabled = false;
		this.approveRequestTabButton.GetComponent<Collider>().enabled = false;

		this.inviteTabButton.enabled = false;
		this.inviteTabButton.GetComponent<Collider>().enabled = false;
	}

    private void OnPagerButton( int page )
    {
        this.mateListDataAccess.ReSearchList( page );
    }
    
    public void OnDemandButton( IDictionary dictionary )
    {
        this.mateParam = dictionary;
        
        this.CreatePopUpWindow();
        popUpWindow.SendMessage( "PULabel", ( ( string )this.mateParam[ApiRecieveDataKeyFirstName] ) + TextDemandConfirm );
        popUpWindow.SendMessage( "PUYesButtonMethodSetter", FunctionNameDemandMate );
        popUpWindow.SendMessage( "PUNoButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUYNButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Medium" );
        popUpWindow.SendMessage( "Active", true );
    }
    
    public void OnDropButton( IDictionary dictionary )
    {
        this.mateParam = dictionary;
        
        this.CreatePopUpWindow();
        this.CreatePopUpConfirmParts( TextDropConfirm );
        popUpWindow.SendMessage( "PUYesButtonMethodSetter", FunctionNameDropMate );
        popUpWindow.SendMessage( "PUNoButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUYNButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Medium" );
        popUpWindow.SendMessage( "Active", true );
    }
    
    public void OnAcceptButton( IDictionary dictionary )
    {
        this.mateParam = dictionary;
        
        this.CreatePopUpWindow();
        popUpWindow.SendMessage( "PULabel", ( ( string )this.mateParam[ApiRecieveDataKeyFirstName] ) + TextAcceptConfirm );
        popUpWindow.SendMessage( "PUYesButtonMethodSetter", FunctionNameAcceptMate );
        popUpWindow.SendMessage( "PUNoButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUYNButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Medium" );
        popUpWindow.SendMessage( "Active", true );
    }
    
    public void OnRefuseButton( IDictionary dictionary )
    {
        this.mateParam = dictionary;
        
        this.CreatePopUpWindow();
        this.CreatePopUpConfirmParts( TextRefuseConfirm );
        popUpWindow.SendMessage( "PUYesButtonMethodSetter", FunctionNameRefuseMate );
        popUpWindow.SendMessage( "PUNoButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUYNButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Medium" );
        popUpWindow.SendMessage( "Active", true );
    }
    
    public void OnDissolveButton( IDictionary dictionary )
    {
        this.mateParam = dictionary;
        
        this.CreatePopUpWindow();
        this.CreatePopUpConfirmParts( TextDissolveConfirm );
        popUpWindow.SendMessage( "PUYesButtonMethodSetter", FunctionNameDissolveMate );
        popUpWindow.SendMessage( "PUNoButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUYNButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Medium" );
        popUpWindow.SendMessage( "Active", true );
    }
    
    public void OnVisitButton( IDictionary dictionary )
    {
		if(GameObject.Find("TrialVisitData") != null )
		{
			GameObject trialVisitData = GameObject.Find("TrialVisitData").gameObject;
			Destroy(trialVisitData);
		}
        this.mateParam = dictionary;
        AppData.ReturnScene = ( int )Config.SCENE_CODE.SCENE_MATE_LIST;
        PlayerPrefs.SetString( "town_mate_sns_id", ( string )this.mateParam[ApiRecieveDataKeyId] );
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel( ( int )Config.SCENE_CODE.SCENE_TOWN );
    }
	
    /// <summary>
    /// TrialVisitDateの保存して遊びに来てるお客さんの情報を更新を処理する関数
    /// </summary>
    /// <param name='dictionary'>
    /// Dictionary.
    /// </param>       
    public void OnTrialVisitButton( IDictionary dictionary )
    {
        this.mateListDataAccess.SaveTrialVisitData();
        this.mateParam = dictionary;
        PlayerPrefs.SetString( "town_mate_sns_id", ( string )this.mateParam[ApiRecieveDataKeyId] );
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel( ( int )Config.SCENE_CODE.SCENE_TOWN );
    }
    
    private void DemandMate()
    {
        this.mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        this.mateUpdateAccess.MateRequestDemandApi( mateParam );
        
        popUpWindow.SendMessage( "Close" );
    }
    
    public void DemandMateFinish()
    {
        int demandStatus = this.mateUpdateAccess.DemandStatus;
        
        popUpWindow.SendMessage( "PULabelTextReset" );
        switch( demandStatus )
        {
            case ( int )MateUpdateAccess.MateRequestDemandResult.Success :
                popUpWindow.SendMessage( "PULabel", TextDemandFinish );
            break;
            case ( int )MateUpdateAccess.MateRequestDemandResult.AlreadyMate :
                popUpWindow.SendMessage( "PULabel", ( ( string )this.mateParam[ApiRecieveDataKeyFirstName] ) + TextDemandNoData );
            break;
            default :
                popUpWindow.SendMessage( "PULabel", TextError );
            break;
        }
        popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUOkButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Small" );
        popUpWindow.SendMessage( "Active", true );
    }
    
    private void DropMate()
    {
        this.mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        this.mateUpdateAccess.MateRequestDropApi( mateParam );
        
        popUpWindow.SendMessage( "Close" );
    }
    
    public void DropMateFinish()
    {
        int dropStatus = this.mateUpdateAccess.DropStatus;
        
        popUpWindow.SendMessage( "PULabelTextReset" );
        switch( dropStatus )
        {
            case ( int )MateUpdateAccess.MateRequestDropResult.Success :
                popUpWindow.SendMessage( "PULabel", ( ( string )this.mateParam[ApiRecieveDataKeyFirstName] ) + TextDropFinish );
                this.mateListDataAccess.ReSearchList( 0 );
            break;
            case ( int )MateUpdateAccess.MateRequestDropResult.NotExits :
                popUpWindow.SendMessage( "PULabel", TextDropNoData );
            break;
            default :
                popUpWindow.SendMessage( "PULabel", TextError );
            break;
        }
        popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUOkButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Small" );
        popUpWindow.SendMessage( "Active", true );
    }
    
    private void AcceptMate()
    {
        this.mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        this.mateUpdateAccess.MateRequestAcceptApi( mateParam );
        
        popUpWindow.SendMessage( "Close" );
    }
    
    public void AcceptMateFinish()
    {
        int acceptStatus = this.mateUpdateAccess.AcceptStatus;
        
        popUpWindow.SendMessage( "PULabelTextReset" );
        switch( acceptStatus )
        {
            case ( int )MateUpdateAccess.MateRequestAcceptResult.Success :
                popUpWindow.SendMessage( "PULabel", ( ( string )this.mateParam[ApiRecieveDataKeyFirstName] ) + TextAcceptFinish );
                this.mateListDataAccess.ReSearchList( 0 );
            break;
            case ( int )MateUpdateAccess.MateRequestAcceptResult.NotExits :
                popUpWindow.SendMessage( "PULabel", TextAcceptNoData );
            break;
            case ( int )MateUpdateAccess.MateRequestAcceptResult.OverOwn :
                popUpWindow.SendMessage( "PULabel", TextAcceptMaxOverOwn );
            break;
            case ( int )MateUpdateAccess.MateRequestAcceptResult.OverTarget :
                popUpWindow.SendMessage( "PULabel", TextAcceptMaxOverTarget );
            break;
            case ( int )MateUpdateAccess.MateRequestAcceptResult.AlreadyMate :
                popUpWindow.SendMessage( "PULabel", ( ( string )this.mateParam[ApiRecieveDataKeyFirstName] ) + TextAcceptAlreadyMate );
                this.mateListDataAccess.ReSearchList( 0 );
            break;
            default :
                popUpWindow.SendMessage( "PULabel", TextError );
            break;
        }
        popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUOkButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Small" );
        popUpWindow.SendMessage( "Active", true );
        this.BadgeUpdate( this.mateUpdateAccess.MateWaitCount );
    }
    
    private void RefuseMate()
    {
        this.mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        this.mateUpdateAccess.MateRequestRefuseApi( mateParam );
        
        popUpWindow.SendMessage( "Close" );
    }
    
    public void RefuseMateFinish()
    {
        int refuseStatus = this.mateUpdateAccess.RefuseStatus;
        
        popUpWindow.SendMessage( "PULabelTextReset" );
        switch( refuseStatus )
        {
            case ( int )MateUpdateAccess.MateRequestRefuseResult.Success :
                popUpWindow.SendMessage( "PULabel", ( ( string )this.mateParam[ApiRecieveDataKeyFirstName] ) + TextRefuseFinish );
                this.mateListDataAccess.ReSearchList( 0 );
            break;
            case ( int )MateUpdateAccess.MateRequestRefuseResult.NotExits :
                popUpWindow.SendMessage( "PULabel", TextRefuseNoData );
            break;
            default :
                popUpWindow.SendMessage( "PULabel", TextError );
            break;
        }
        popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUOkButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Small" );
        popUpWindow.SendMessage( "Active", true );
        this.BadgeUpdate( this.mateUpdateAccess.MateWaitCount );
    }
    
    private void DissolveMate()
    {
        this.mateUpdateAccess.MateListManager = this.gameObject.GetComponent<MateListManager>();
        this.mateUpdateAccess.MateRequestRejectApi( mateParam );
        
        popUpWindow.SendMessage( "Close" );
    }
    
    public void DissolveMateFinish()
    {
        int rejectStatus = this.mateUpdateAccess.RejectStatus;
        
        popUpWindow.SendMessage( "PULabelTextReset" );
        switch( rejectStatus )
        {
            case ( int )MateUpdateAccess.MateRequestRejectResult.Success :
                popUpWindow.SendMessage( "PULabel", TextDissolveFinish );
                this.mateListDataAccess.ReSearchList( 0 );
            break;
            case ( int )MateUpdateAccess.MateRequestRejectResult.NotExits :
                popUpWindow.SendMessage( "PULabel", TextDissolveNoData );
            break;
            default :
                popUpWindow.SendMessage( "PULabel", TextError );
            break;
        }
        
        popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUOkButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Small" );
        popUpWindow.SendMessage( "Active", true );
    }

    private void OnIdSearchSubmitButton()
    {
		this.CreatePopUpWindow();
		string inputText = this.mateListDataAccess.GetInputText();
		int inputNumber;
		if(inputText != null && int.TryParse(inputText, out inputNumber)){
			if( inputText.Length < NumberInputTextMinLength || inputText.Length > NumberInputTextMaxLength ) {
	            popUpWindow.SendMessage( "PULabel", TextInputLengthError );
	            popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
	            popUpWindow.SendMessage( "PUOkButton", this.gameObject );
	            popUpWindow.SendMessage( "SetSize", "Small" );
	            popUpWindow.SendMessage( "Active", true );
	        }else if( this.DisplayType == ( int )MateListDataAccess.ApiDisplayType.Search ){
				this.mateListDataAccess.ExecuteIdSearch();
			}else if( this.DisplayType == ( int )MateListDataAccess.ApiDisplayType.Invite ){
				this.mateListDataAccess.ExecuteMateInviteCodeInput();
			}
		}else{
            popUpWindow.SendMessage( "PULabel", TextInputNotNumberError );
            popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
            popUpWindow.SendMessage( "PUOkButton", this.gameObject );
            popUpWindow.SendMessage( "SetSize", "Small" );
            popUpWindow.SendMessage( "Active", true );
		}
    }
    
    public void InviteMateFinish()
    {
        int inviteSuccess = this.mateListDataAccess.InviteSuccess;
        popUpWindow.SendMessage( "PULabelTextReset" );
        switch( inviteSuccess )
        {
            case ( int )MateListDataAccess.InviteResult.Success :
                popUpWindow.SendMessage( "PULabel", TextInviteFinish );
                popUpWindow.SendMessage( "PUYesButtonMethodSetter", FunctionNameLoadSceneStockBox );
                popUpWindow.SendMessage( "PUNoButtonMethodSetter", FunctionNameClosePopUpWindow );
                popUpWindow.SendMessage( "PUYNButton", this.gameObject );
            break;
            case ( int )MateListDataAccess.InviteResult.AlreadySuccess :
                popUpWindow.SendMessage( "PULabel", TextInviteNoData );
                popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
                popUpWindow.SendMessage( "PUOkButton", this.gameObject );
            break;
            default :
                popUpWindow.SendMessage( "PULabel", TextInviteError );
                popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
                popUpWindow.SendMessage( "PUOkButton", this.gameObject );
            break;
        }
        popUpWindow.SendMessage( "SetSize", "Small" );
        popUpWindow.SendMessage( "Active", true );
    }

    /// <summary>
    /// 対象のプレイヤーが見つからなかった場合のpopUp表示処理
    /// </summary>
    public void DisplayPopUpWindowMateNotExists()
    {
        this.CreatePopUpWindow();
        popUpWindow.SendMessage( "PULabel", TextMateNotExistsError );
        popUpWindow.SendMessage( "PUOkButtonMethodSetter", FunctionNameClosePopUpWindow );
        popUpWindow.SendMessage( "PUOkButton", this.gameObject );
        popUpWindow.SendMessage( "SetSize", "Small" );
        popUpWindow.SendMessage( "Active", true );
    }
    
    /// <summary>
    /// IDのクリップボード
    /// </summary>
    public void InviteCodeClipboard()
    {
        string sns_id = "";
		if( PlayerPrefs.GetString("invite_code_display") != string.Empty ){
			sns_id = PlayerPrefs.GetString("invite_code_display");
		}
        string inviteCode = sns_id.Replace (",", "");
        #if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jclass.GetStatic<AndroidJavaObject>("currentActivity");
        //ThreadNameException回避のためrunOnUiThread内で実行する
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaObject cs_clipboard = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
            AndroidJavaClass clipdata = new AndroidJavaClass("android.content.ClipData");
            AndroidJavaObject newText = clipdata.CallStatic<AndroidJavaObject>("newPlainText", "simple text", inviteCode);
            cs_clipboard.Call("setPrimaryClip", newText);
        }));
        #else
            TextEditor editor = new TextEditor();
            editor.content = new GUIContent(inviteCode);
            editor.SelectAll();
            editor.Copy();
        #endif
	    this.CreatePopUpWindowCopy();
    }
    
    /// <summary>
    /// バッジ情報更新処理
    /// </summary>
    /// <param name='mateWaitCount'>
    /// Mate wait count.
    /// </param>
    public void BadgeUpdate( int mateWaitCount )
    {
        if( this.badgePanel ) {
            if( 0 < mateWaitCount ) {
                this.badgePanel.SetActive( true );
                this.badgePanel.GetComponentInChildren<UILabel>().text = System.Convert.ToString( mateWaitCount );
            } else {
                this.badgePanel.SetActive( false );
            }
        }
    }

    /// <summary>
    /// ポップアップウィンドウの生成
    /// </summary>
    private void CreatePopUpWindow()
    {
	    if( !this.popUpWindow ) {
        	this.popUpWindow = ( GameObject )Instantiate( Resources.Load( ResourcesPathPopUpWindowDNGUI ), Vector3.zero, Quaternion.identity );
	        this.popUpWindow.layer = 0;
	        this.popUpWindow.transform.parent = GameObject.Find( ObjectNameNameAnchor ).gameObject.transform;
	        this.popUpWindow.transform.localPosition = new Vector3( 0f, 0f, -100f );
	        this.popUpWindow.transform.localScale = new Vector3( 1f, 1f, 1f );
	    }
        this.popUpWindow.SendMessage( "PULabelTextReset" );
    }
    
    private void CreatePopUpWindowPortal()
    {
	    if( !this.popUpWindowPortal ) {
        	this.popUpWindowPortal = ( GameObject )Instantiate( Resources.Load( ResourcesPathPopUpWindowDNGUI ), Vector3.zero, Quaternion.identity );
	        this.popUpWindowPortal.layer = 0;
	        this.popUpWindowPortal.transform.parent = GameObject.Find( ObjectNameNameAnchor ).gameObject.transform;
	        this.popUpWindowPortal.transform.localPosition = new Vector3( 0f, 0f, -100f );
	        this.popUpWindowPortal.transform.localScale = new Vector3( 1f, 1f, 1f );
	    }
    }

	private void CreatePopUpWindowCopy() {
	    if( !this.popUpWindowcopy ) {
	    	// ポップアップウィンドウの生成
        	this.popUpWindowcopy = ( GameObject )Instantiate( Resources.Load( ResourcesPathPopUpWindowDNGUI ), Vector3.zero, Quaternion.identity );
	        this.popUpWindowcopy.transform.parent = GameObject.Find( ObjectNameNameAnchor ).gameObject.transform;
	        this.popUpWindowcopy.transform.localPosition = new Vector3( 0f, 0f, -200f );
	    }
		// コピーメッセージ
		popUpWindowcopy.SendMessage("SetSize", "XSmall");
		popUpWindowcopy.SendMessage("PULabel", TextIdCopyMessage );
		popUpWindowcopy.SendMessage("Active", true);
		// クローズボタン削除
		popUpWindowcopy.SendMessage("CloseButtonDelete");
		StartCoroutine(SetClosePopupTime(2.0f));
	}
	
	private IEnumerator SetClosePopupTime(float timeLeft) {
	    yield return new WaitForSeconds(timeLeft);
		popUpWindowcopy.SendMessage("Close");
	}
	

    private void CreatePopUpConfirmParts( string textSuffix )
    {
        GameObject mateConfirm = ( GameObject )Instantiate( Resources.Load( ResourcesPathMatePopUpConfirm ), Vector3.zero, Quaternion.identity );
        mateConfirm.transform.localPosition = new Vector3 (0f, 50f, -10f);
        UILabel messageLabel1 = mateConfirm.transform.GetComponentInChildren<UILabel>();
        messageLabel1.text = ( ( string )this.mateParam[ApiRecieveDataKeyFirstName] ) + ( string )textSuffix;
        this.popUpWindow.SendMessage( "PUGameObject", mateConfirm );
    }
    
    private void OnPortalButton()
    {
        this.CreatePopUpWindowPortal();
        popUpWindowPortal.SendMessage( "PUWebview" , "http://room.example/webview/invite_top.php");
        popUpWindowPortal.SendMessage( "Active", true );
    }

    private void ClosePopUpWindow()
    {
        this.popUpWindow.SendMessage( "Close" );
    }
    
    private void LoadSceneStockBox()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel( ( int )Config.SCENE_CODE.SCENE_STOCK_BOX );
    }

    // オブジェクトを非表示に変更
    private void ActiveFunctionCheck( GameObject obj )
    {
        obj.SetActive( false );
    }
	
	/// <summary>
	/// Loads the trial visit mate data.
	/// </summary>
	public void LoadTrialVisitMateData()
	{
        this.pageTitleLabel.text = TextPageTitleMateSearch;
        this.DisplayType = ( int )MateListDataAccess.ApiDisplayType.Search;
        this.ResetAllTabButton();
		this.SetActiveTabButton( this.searchTabButton, searchTabButtonBackground );
        this.mateListDataAccess.TrialVisitDataSetMateList();
	}
}
