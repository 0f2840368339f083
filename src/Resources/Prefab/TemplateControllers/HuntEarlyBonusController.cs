/*
 * Shows a list of early hunt bonuses one popup at a time and, after the last one, offers to jump
 * to the stock box or the collection album. The list arrives through SetHuntEarlyBonusList, and
 * then GetHuntEarlybonusPopup shows the current entry and advances _displayBonusCount. The popup's
 * OK and No buttons call NextPopupDisplay. That method shows the next entry or, once all are
 * shown, destroys the popup, resets the counter and sets the flag that isDone returns. Yes calls
 * YesButton, which loads the scene picked by the last entry's transition_type.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Collection.Common;

public class HuntEarlyBonusController : MonoBehaviour
{
	#region Const 定数宣言
	
	/// <summary>
	/// NGUI: PopUpWindowNGUI.Prefab
	/// </summary>
	private const string POPUP_NGUI_PREFAB 						= "Prefab/PopUpWindowNGUI";
	
	/// <summary>
	/// NGUI: HuntEarlyBonusPanel
	/// </summary>
	private const string HUNT_EARLY_BONUS_PANEL_PATH 			= "Hunt/HuntEarlyBonusPanel";
	
	/// <summary>
	/// ポップアップ: GetHuntEarlyBonusPopUp
	/// </summary>
	private const string _objHuntEarlyBonusPopUpName 		= "GetHuntEarlyBonusPopUp";
	
	/// <summary>
	/// パネル : HuntEarlyBonusPanel
	/// </summary>
	private const string _objHuntEarlyBonusPanelName 		= "HuntEarlyBonusPanel";
	
	/// <summary>
	/// Scene: CollectionStoryManager_Remain
	/// </summary>
	private const string _objCollectionStoryManagerRemainName= "CollectionStoryManager_Remain";
	
	/// <summary>
	/// ポップアップボタン GameObject名 ： PU Yes Button
	/// </summary>
	private const string _objYesButtonName 					= "PUYesButton";
	
	/// <summary>
	/// ポップアップボタン GameObject名 ： PU No Button
	/// </summary>
	private const string _objNoButtonName 					= "PUNoButton";
	
	/// <summary>
	/// ポップアップボタン GameObject名 ： PU OK Button
	/// </summary>
	private const string _objPUOkButtonName 				= "PUOkButton";
	
	/// <summary>
	/// テキスト GameObject名 : Get Message
	/// </summary>
	private const string _objGetMessageName 				= "GetMessage";
	
	/// <summary>
	/// テクスチャGameObject名 : Item Image
	/// </summary>
	private const string _objItemImageName 					= "ItemImage";
	
	/// <summary>
	/// ラベルGameObject名 : Item Label
	/// </summary>
	private const string _objItemLabelName 					= "ItemLabel";

	/// <summary>
	/// method名 : NextPopupDisplay
	/// </summary>
	private const string _methodNextPopupDisplay 			= "NextPopupDisplay";

	/// <summary>
	/// method名 : YesButton
	/// </summary>
	private const string _methodYesButton 					= "YesButton";
	
	
	/// <summary>
	/// Indexed by transition_type, so 0 matches STOCK_BOX and 1 matches COLLECTION_TOP; {0}
	/// receives the existing GetMessage text.
	/// </summary>
	private string[] _transitionText = {"{0}\n受け取りBOXを確認しますか？",
										"{0}\nアルバムを確認しますか？",
										};
	
	private enum _transitionType {
		STOCK_BOX = 0,
        COLLECTION_TOP = 1,
	}

	#endregion
	
	
	#region Var 変数宣言
    /// <summary>
    /// Set by SetHuntEarlyBonusList; both display methods read its Count, so it has to be set
    /// before GetHuntEarlybonusPopup runs.
    /// </summary>
    private IList huntEarlyBonusList;
	
	/// <summary>
	/// ポップアップGameObject
	/// </summary>
	
	private GameObject _getHuntEarlyBonusPopup;

	/// <summary>
	/// パネル： ハント早期ボーナス画面
	/// </summary>
	private GameObject _huntEarlyBonusPanel;
	
	
	/// <summary>
	/// イメージのScale
	/// </summary>
	private readonly Vector3 ItemImageScale 	= new Vector3(160, 160, 1);
	
	/// <summary>
	/// イメージの座標
	/// </summary>
	private readonly Vector3 ItemImageCoordinate	= new Vector3(-160, 20, -10);
	
	
	/// <summary>
	/// 画面遷移タイプ
	/// 0 : 受け取りボックス
	/// 1 : コレクションアルバム
	/// </summary>
	int transition_type;
	
	/// <summary>
	/// ボーナス表示カウンタ
	/// </summary>
	private int _displayBonusCount;

    /// <summary>
    /// 獲得したキャラのID※コレクションアルバムへ遷移するため
    /// </summary>
    int charaId;
	
	/// <summary>
	/// 本スクリプトFlag、trueになったら生成元スクリプトへbool返却
	/// </summary>
	private bool _endFlag;
	
	#endregion
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/* ==== プロモーターメソッド ==== */
	
	void SetHuntEarlyBonusList(IList list){
		huntEarlyBonusList = list;
		return;
	}
	
	/// <summary>
	/// ハント早期ボーナスをポップアップ
	/// </summary>
	void GetHuntEarlybonusPopup(){
		// Traced with 3 entries: the first call shows entry 0 and moves the counter to 1, so only
		// OK is offered. OK leads on to entries 1 and 2, and after entry 2 the counter is 3, so
		// Yes and No appear with the transition question.
		IList _getHuntEarlyBonus = huntEarlyBonusList;
		GenerateHuntEarlyBonusPopup();

		GameObject objItemImage 	= _huntEarlyBonusPanel.transform.Find(_objItemImageName).gameObject;
		UILabel    objItemLabel 	= _huntEarlyBonusPanel.transform.Find(_objItemLabelName).gameObject.GetComponent<UILabel>();
		
		// With an empty list nothing is filled, and the popup goes straight to the Yes/No form
		// with transition_type at its last value (0 at first).
		if(_displayBonusCount < _getHuntEarlyBonus.Count){
			IDictionary hunt_early_bonus = (IDictionary)_getHuntEarlyBonus[_displayBonusCount];
			UILabel objBonusDetails = _huntEarlyBonusPanel.transform.Find("BonusDetails").gameObject.GetComponent<UILabel>();
			// Turns literal backslash-n sequences in the data into real line breaks.
			objBonusDetails.text = Convert.ToString(hunt_early_bonus["details"]).Replace(@"\n","\n");
			
			StartCoroutine(NGUIImageSetter.ImgSetUrlTexture(Convert.ToString(hunt_early_bonus["item_image_url"]),objItemImage,ItemImageCoordinate,ItemImageScale));
			objItemLabel.text 			= Convert.ToString(hunt_early_bonus["item_name"]);
			// transition_type and charaId are overwritten by every entry, so YesButton acts on the
			// last one shown.
			SetTransitionScene(Convert.ToInt16(hunt_early_bonus["transition_type"]));
            charaId                     = Convert.ToInt16(hunt_early_bonus["chara_id"]);

            if ((_transitionType.COLLECTION_TOP == (_transitionType)Convert.ToInt16(hunt_early_bonus["transition_type"])))
            {
                // Set only for album entries; nothing here sets it back to false.
                UserData.IsBtnAlbumEnable = true;
            }

            _displayBonusCount++;
			
		}
		//最後のイベントなら「はい、いいえ」ボタンを表示
		if(_displayBonusCount < _getHuntEarlyBonus.Count){
			// While entries remain, Yes and No are hidden and OK gets this object as its receiver.
			_getHuntEarlyBonusPopup.transform.Find(_objYesButtonName).gameObject.SetActive(false);
			_getHuntEarlyBonusPopup.transform.Find(_objNoButtonName).gameObject.SetActive(false);
			_getHuntEarlyBonusPopup.SendMessage(_objPUOkButtonName,  base.gameObject);
		}else{
			_getHuntEarlyBonusPopup.transform.Find(_objPUOkButtonName).gameObject.SetActive(false);
			_getHuntEarlyBonusPopup.SendMessage("PUYNButton",  base.gameObject);
			UILabel objGetMessage 	= _huntEarlyBonusPanel.transform.Find(_objGetMessageName).GetComponent<UILabel>();
			// Formatting the label's own text into the template keeps the prefab's message and
			// adds the question line.
			objGetMessage.text = string.Format(_transitionText[transition_type],(String)objGetMessage.text);
		}
		
		_getHuntEarlyBonusPopup.SendMessage("CloseButtonDelete");
		_getHuntEarlyBonusPopup.SendMessage("SetSize","Large");
		_getHuntEarlyBonusPopup.SendMessage("Active", true);

		// PUOKボタンはUIパネル座標の都合でポップアップの中央に配置している
		// Scale, Centerを変更しているため、PUOKの座標を変更する
		GameObject pu_ok_button = _getHuntEarlyBonusPopup.transform.Find(_objPUOkButtonName).gameObject;
		pu_ok_button.transform.localPosition = new Vector3(0, -115, -20);
	}
	
	/// <summary>
	/// コントローラ及びポップアップの生成
	/// </summary>
	void GenerateHuntEarlyBonusPopup(){
		// Creates both objects only when neither exists. After NextPopupDisplay destroys the
		// popup, its child panel goes with it, and Unity's null comparison lets the next call
		// rebuild both.
		if((_getHuntEarlyBonusPopup == null) && (_huntEarlyBonusPanel == null)){
			_getHuntEarlyBonusPopup 								= (GameObject)Instantiate(Resources.Load(POPUP_NGUI_PREFAB), Vector3.zero, Quaternion.identity);
			_getHuntEarlyBonusPopup.layer 							= 0;
			_getHuntEarlyBonusPopup.transform.parent 				= GameObject.Find ("Anchor").gameObject.transform;
			_getHuntEarlyBonusPopup.transform.localPosition 		= new Vector3(0, 0, -150);
			_getHuntEarlyBonusPopup.transform.localScale 			= new Vector3(1, 1, 1);
			_getHuntEarlyBonusPopup.name 							= _objHuntEarlyBonusPopUpName;
			
			_huntEarlyBonusPanel	 								= (GameObject)Instantiate(Resources.Load(HUNT_EARLY_BONUS_PANEL_PATH), Vector3.zero, Quaternion.identity);
			_huntEarlyBonusPanel.layer 								= 0;
			// The panel's parent is found by the popup name set just above.
			_huntEarlyBonusPanel.transform.parent 					= GameObject.Find(_objHuntEarlyBonusPopUpName).gameObject.transform;
			_huntEarlyBonusPanel.transform.localPosition 			= new Vector3(0, 0, -10);
			_huntEarlyBonusPanel.transform.localScale 				= new Vector3(1, 1, 1);
			_huntEarlyBonusPanel.name 								= _objHuntEarlyBonusPanelName;

			// OK and No both go to NextPopupDisplay; Yes goes to YesButton.
			_getHuntEarlyBonusPopup.SendMessage("PUOkButtonMethodSetter", _methodNextPopupDisplay);
			_getHuntEarlyBonusPopup.SendMessage("PUYesButtonMethodSetter", _methodYesButton);
			_getHuntEarlyBonusPopup.SendMessage("PUNoButtonMethodSetter", _methodNextPopupDisplay);
		}
	}
	
	/// <summary>
	/// 次のボーナスを表示、全て表示済みならポップアップを終了
	/// </summary>
	void NextPopupDisplay(){

		IList _getHuntEarlyBonus  = huntEarlyBonusList;

		// The counter already points past the entry on screen, so reaching Count means every entry
		// has been shown.
		if(_displayBonusCount >= _getHuntEarlyBonus.Count){

			_getHuntEarlyBonusPopup.SendMessage("Active", false);
			_endFlag = true;
			
			_displayBonusCount = 0;
			// Destroying the popup also removes the panel parented under it.
			Destroy(_getHuntEarlyBonusPopup);

		}else{
			
			GetHuntEarlybonusPopup();
			
		}
	}
	
	/// <summary>
	/// 画面遷移タイプのセッタ
	/// </summary>
	/// <param name="_transition_type">_transition_type.</param>
	void SetTransitionScene(int _transition_type){
		transition_type = _transition_type;
	}
	
	/// <summary>
	/// ダイアログのはいボタンクリック後、指定シーンへ遷移
	/// </summary>
	void YesButton(){
		// Values other than 0 and 1 fall to default and do nothing.
		switch (transition_type)
		{
		case (int)_transitionType.STOCK_BOX:
			// 受け取りボックス画面遷移
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)APPLICATION_SCENE.STOCK_BOX);
			break;
		case (int)_transitionType.COLLECTION_TOP:
            // コレクション画面は遷移先のシーンのStart関数内にデータを持ったオブジェクトを渡している
            // よって遷移後のシーンに渡すオブジェクトをここでは生成し、CollectionStoryManagerを受け取れるように準備する

            // コレクションManagerもすでに生成されているならそれを生成し直して新しいシーンに対して値を渡すのが望ましいため、オブジェクトが無ければ新たに生成している
            GameObject collectionObj = GameObject.Find(_objCollectionStoryManagerRemainName);

            if (null == collectionObj)
            {
                // A new object is made only when none with this name exists; the name is set
                // below, so a later call finds it and reuses it.
                collectionObj 					    = new GameObject();
            }

            CollectionStoryManager collectionManager        = collectionObj.GetComponent<CollectionStoryManager>();
            if (null == collectionManager)
            {
                collectionManager                           = collectionObj.AddComponent<CollectionStoryManager>();
            }

            collectionObj.name     						    = _objCollectionStoryManagerRemainName;
	        collectionManager.mCharaId 					    = charaId;
		    // charaId is used as an index into CollectionConfig.charaNameList.
		    collectionManager.charaName 			        = CollectionConfig.charaNameList[charaId];
			collectionManager.startSelectTab				= (int)CollectionStoryListController.TabState.Point;
			// Lets the holder outlive the scene change below.
			DontDestroyOnLoad(collectionObj);
			
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)APPLICATION_SCENE.COLLECTION_ALBUM);
			break;
		default:
			break;
		}
	}
	
	
	
    
	#region　RPC

	/// <summary>
	/// 本スクリプトFlag返却
	/// </summary>
	/// <returns>true,false.</returns>
	public bool isDone(){
		// Returns false until NextPopupDisplay closes the popup after the last entry, and true
		// from then on.
		return _endFlag;
	}

	#endregion

}
