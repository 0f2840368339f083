/*
 * Drives the story mission screen. Start asks StoryMissionDataAccess for mission data, and
 * StoryMissionAPI_Finish then builds one banner per mission list entry under the horizontal grid,
 * wiring each banner's buttons through _SetNextAction. A drag release or an arrow click sets a
 * target X and a margin, and Update shrinks that margin each frame until the draggable panel snaps
 * onto a banner. A purchase starts from the clicked button's GridButtonStatus dictionary:
 * instantiatePaymentPopUpWindow copies it into payment fields, which AvatarShopApi_Begin and
 * AvatarShopAPI_finish read later. Mission clear and score-up requests follow the same pattern: a
 * Begin method configures a data access component, and a Finish method updates the screen or loads
 * a scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Story;
using Story.Mission;
using static Config;

/// <summary>
/// StoryMissionController
/// ストーリーミッションを管理するクラス
/// </summary>
public class StoryMissionController : MonoBehaviour
{
	/// <summary>
	/// Name of the scene object that holds the UIDraggablePanel Start looks up. The whole banner
	/// strip scrolls by moving this panel.
	/// </summary>
	private const string NAME_DRAGGABLE_PANEL		= "DraggablePanel";
	private const string NAME_CURSOR_RIGHT			= "CursorRightButton";
	private const string NAME_CURSOR_LEFT			= "CursorLeftButton";
	/// <summary>
	/// Foreground sprite names swapped onto a banner's action button when the score or the room
	/// level is below the mission condition. Both changeDisplay and UpdateStoryMissionStatus use
	/// them.
	/// </summary>
	private const string SPRITE_LOVE_UP_BUTTON		= "Btn_SaveLove";
	private const string SPRITE_HOUSE_UP_BUTTON		= "Btn_SaveHouse";
	/// <summary>
	/// Width of one banner in panel units. GRID_WIDTH is the step between banner positions, so
	/// banner n sits at panel X = -854 * n (banner 0 at 0, banner 2 at -1708).
	/// </summary>
	private const int OBJECT_WIDTH					= 854;
	private const int GRID_WIDTH					= 854;
	/// <summary>
	/// Half a banner width, negative: 854 / -2 = -427. BannerMoveControl uses multiples of it as
	/// the boundaries between banners; for example, a release left of -427 while on banner 0 moves
	/// to banner 1.
	/// </summary>
	private const int CONVERGENCE_WALL_WIDTH			= OBJECT_WIDTH / -2;

    /// <summary>
    /// 次のアクションの種類
    /// </summary>
    public enum NextActionType
    {
        /// <summary>
        /// changeDisplay chooses one value per banner and passes it to _SetNextAction, which maps
        /// it to a button label and a message target. Values without a case there (AvatarRoom,
        /// ScoreUp, HousePointUp, None) leave the button unchanged; changeDisplay and
        /// UpdateStoryMissionStatus store ScoreUp, HousePointUp and None only on
        /// StoryMissionHandler.actionType.
        /// </summary>
        MissionClear,
        Game,
        AvatarShop,
        AvatarRoomShop,
        StockBox,
        Closet,
        AvatarRoom,
        ScoreUp,
        HousePointUp,
        None,
    }

	/// <summary>
	/// Panel whose localPosition.x scrolls the banners. Its UIPanel clip range is moved in step so
	/// the visible window follows it.
	/// </summary>
	private UIDraggablePanel	_panelDraggable;
	private GameObject		_grid;							//ストーリーのバナーが並べて配置されているオブジェクト
	/// <summary>
	/// Mission entries from the API, one banner each. StoryMissionClearAPI_Begin indexes this
	/// dictionary with _selectStoryConditionID, so its keys are looked up as story condition IDs.
	/// </summary>
	private Dictionary<int, StoryMissionConfig.MissionList> _dicMissionList;
	/// <summary>
	/// Avatar or interior sprites waiting for their image, mapped to the image path. getAvatarImage
	/// loads every entry each time it runs.
	/// </summary>
	private Dictionary<UISprite, string> _dicAvatarImages;

	//select story user info
	private int _selectStoryConditionID;


	//UIDraggablePanelの移動したいバナーのナンバー
	private int bannerDisplayNum;
	//UIDraggablePanelの移動しようとしているX座標
	private int bannerConvergenceX;
	//UIDraggablePanelがバナーに収束するまでの予備情報
	private float margin;
	//UIDraggablePanelがバナーに収束する処理を行うか行わないかのFlag
	private bool flagBannerConvergence;

	//アバターの画像を表示するかのフラグ
	private bool _avatarDisp;
	//インテリアの画像を表示するかのフラグ
	private bool _interiorDisp;
	//ゲーム終了画面でのエフェクト切り替えする為のフラグ
	private MissionEffectType _effectType;
	//Story Mission US 1284 payment(購入) type ( Diamond 0 OR applipoint 1)
	private int _PaymentType;
	//Story Mission US 1284 money payment button
	private GameObject _BtnPayment;
	//Story Mission US 1284 have payment type value
	private string _PaymentTypeAvatar;
	//Story Mission US 1284 m_avatar_item_id value
	private string _PaymentMAvatarItemId;
	//Story Mission US 1284 avatar_name value
	private string _PaymentAvatarName;
	//Story Mission US 1284 To Payment MissionType value
	private int _MissionType;
	private StoryMissionDataAccess storyMissionDataAccess;			//ストーリーミッションAPI通信メソッド
	private bool isFirstAvatarTutorial;								//初めてのアバターみっかのチュートリアルかどうか
	private int selectedMCharaId;									//選択したキャラクターの ID
	private bool noVoiceFlag;										//初回エンドのためボイスなしかどうか
	private StoryMissionPopupManager storyMissionPopupManager;		//ストーリーミッション各種ポップアップ実装クラス
	private Story.StoryMissionClearDataAccess storyMissionClearDataAccess;	//ストーリーミッションクリアAPI通信メソッド
	private bool isMissionClear;									//select story mission clear
	private AvatarShopDataAccess avatarShopDataAccess;				//アバター購入API通信メソッド
	/// <summary>
	/// AvatarShopAPI_finish handles the values 0 to 3: success, balance too low, already owned, no
	/// storage space.
	/// </summary>
	private int exchangeExecuteStatus;								//アバター購入実行成功したかどうか
	/// <summary>
	/// Banner that opened the score-up popup. ScoreUpItemAPI returns at once while this is null,
	/// and UpdateStoryMissionStatus clears it.
	/// </summary>
	private GameObject	selectMissionObject;
	/// <summary>
	/// Set from the API reply in ScoreUpItemAPI_Finish and written into every banner's user score
	/// by UpdateStoryMissionStatus, which then resets it to -1.
	/// </summary>
	private	int		storyGameScoreUp;								//ストーリー内のキャラクターのスコアが上がる値
	

	#region プロパティ定義
	/// <summary>
	/// Setter only. Start replaces the field with an empty dictionary, so a value assigned before
	/// Start is dropped; only a value set afterwards reaches changeDisplay.
	/// </summary>
	public Dictionary<int, StoryMissionConfig.MissionList> DicMissionList {
		set { _dicMissionList = value; }
	}

	public bool IsFirstAvatarTutorial {
		set { isFirstAvatarTutorial = value; }
	}

	public int SelectedMCharaId {
		set { selectedMCharaId = value; }
	}
    
	public bool NoVoiceFlag {
		set { noVoiceFlag = value; }
	}
	/// <summary>
	/// StoryMissionClearAPI_Finish reads this to choose between loading the result scene and
	/// showing the error popup, so it has to be set before that call.
	/// </summary>
	public bool IsMissionClear {
		set {  this.isMissionClear = value; } 
	}
	public int ExchangeExecuteStatus {
		set { exchangeExecuteStatus = value; }
	}
	/// <summary>
	/// Score-up item description. changeDisplay shows the love or house up buttons only when this
	/// is non-null, and the score-up methods read its "price" and "item_id" entries.
	/// </summary>
	private IDictionary	scoreUpItemData;
	public IDictionary ScoreUpItemData {
		set { scoreUpItemData = value; }
	}
	#endregion

	#region OnClickHandler

	/// <summary>
	/// OnClick 挑戦ボタンボタン
	/// </summary>
	public void OnClickMissionClearButton() {
		// Starts the clear request for the condition that setStoryConditionID stored.
		StoryMissionClearAPI_Begin();
	}

	/// <summary>
	/// OnClickGameButton ゲーム行くボタン
	/// </summary>
	public void OnClickGameButton() {
		// Loads the same scene index as LoadLevelToLiving.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
	}

	/// <summary>
	/// OnClickItemBtn アイテムクリックボタン
	/// </summary>
	private void OnClickItemBtn() {
		// Forwards to the status and menu bar if one exists in the scene. The name ends in
		// "(Clone)" because Unity gives that suffix to instantiated objects.
		if(GameObject.Find("StatusBarAndMenuBar(Clone)")) {
			GameObject.Find("StatusBarAndMenuBar(Clone)").SendMessage("OnItemBtn");
		}
	}

	/// <summary>
	/// OnClickAvatarShopButton アバターショップボタン
	/// </summary>
	public void OnClickAvatarShopButton(GameObject obj) {
		// obj is the clicked button. Its GridButtonStatus dictionary, filled in changeDisplay,
		// carries the payment details.
		instantiatePaymentPopUpWindow(obj);
	}

	/// <summary>
	/// OnClickStockBoxButton 受け取りBOXボタン
	/// </summary>
	public void OnClickStockBoxButton() {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(12);
	}

	public void OnClickClosetButton() {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(14);
	}
    #endregion

    /// <summary>
	/// setStoryConditionID ストーリークリア条件IDセットアップ
    /// </summary>
    public void setStoryConditionID(int aStoryConditionID) {
		Debug.Log("storyConditionID : " + aStoryConditionID + " >>>>>>>>>>>>>>>>>>>>>");
		_selectStoryConditionID = aStoryConditionID;
	}

    /// <summary>
    /// Awake 起きた時起動
    /// </summary>
	private void Awake() {
		// Awake runs before Start on this object, so the popup manager already holds its
		// controller reference when Start begins the first API request.
		storyMissionPopupManager = GetComponent<StoryMissionPopupManager> ();
		storyMissionPopupManager.StoryMissionController = GetComponent<StoryMissionController> ();
	}

    /// <summary>
    /// Start 最初アップデート前に起動する
    /// </summary>
	private void Start() {
		// If no object with this name exists, Find returns null and the GetComponent call throws.
		_panelDraggable = GameObject.Find(NAME_DRAGGABLE_PANEL).GetComponent<UIDraggablePanel>();
		_dicMissionList = new Dictionary<int, StoryMissionConfig.MissionList>();
		_dicAvatarImages = new Dictionary<UISprite, string>();
		// Parent of the banners. changeDisplay attaches each new banner here, and
		// UIGrid.Reposition lays them out.
		_grid = GameObject.Find("HorizontalGrid");
		bannerDisplayNum = 0;
		bannerConvergenceX = 0;
		margin = 0;
		flagBannerConvergence = false;
        // Asks the server for mission data. The banners are built later, in
        // StoryMissionAPI_Finish.
        StoryMissionAPI_Begin ();
		// Default effect type. changeDisplay overwrites it per mission, and
		// StoryMissionClearAPI_Begin sends the current value.
		_effectType = MissionEffectType.TownPartsMissionClear;
	}

    /// <summary>
    /// ストーリーバナー移動の取得
    /// フレームごと
    /// </summary>
    void Update() {
		// changeDisplay raises these flags, and getAvatarImage clears them after it yields one
		// frame. The coroutine is started by name.
		if(_avatarDisp || _interiorDisp) {
			StartCoroutine("getAvatarImage");
		}
		// BannerMoveControl or an arrow click sets this flag; BannerConvergence clears it once the
		// panel snaps.
		if(flagBannerConvergence) {
			BannerConvergence();
		}
	}

    /// <summary>
    /// ストーリーバナーのアバター画像を指定の場所に配置
    /// </summary>
    private IEnumerator getAvatarImage ()
	{
		// ImgSetUrl is passed the sprite's current local position (twice) and scale. Then the
		// sprite, which changeDisplay hid, is activated.
		foreach(KeyValuePair<UISprite, string> pair in _dicAvatarImages) {
			UISprite sprite = pair.Key;
			string imgPath = pair.Value;
			Transform transformSprite = sprite.transform;
			Vector3 localPos = transformSprite.localPosition;
			Vector3 localScale = transformSprite.localScale;
			StartCoroutine(NGUIImageSetter.ImgSetUrl(imgPath, sprite.gameObject, localPos, localPos, localScale));
			sprite.gameObject.SetActive(true);
		}

		// The display flags are cleared only after this one-frame yield.
		yield return null;
		_avatarDisp = false;
		_interiorDisp = false;
	}

    /// <summary>
    /// 正しいストーリーバナーを表示とアクションボタンへのアクションの登録。
    /// 既存のストーリーのバナーを削除し、新規に生成する。
    /// 既存画像を参照するが、ほぼ新規登録となる。
    /// </summary>
    private void changeDisplay ()
	{
		// An empty list goes to the else branch, which clears the mission PlayerPrefs keys and
		// shows the error popup instead of building banners.
		if (_dicMissionList.Count > 0) {

			// One banner per list entry, instantiated from the prefab the entry names.
			// Resources.Load returns null for an unknown name, and Instantiate then fails.
			foreach(KeyValuePair<int, StoryMissionConfig.MissionList> p in _dicMissionList) {
				List<StoryMissionConfig.MissionData> lstMissionData = p.Value.missionData;
				//プレハブからバナーを生成
				GameObject missionPanel = (GameObject)Instantiate(Resources.Load(p.Value.prefabName), Vector3.zero, Quaternion.identity);
				//ノーボイスのハッピーエンドでは専用の背景画像を設定
				if(noVoiceFlag) {
					// With noVoiceFlag set, a HappyEnd banner's Window sprite name gets "_n"
					// appended, so "Frame" would become "Frame_n".
					if(p.Value.branchType == StoryMissionConfig.StoryBranchType.HappyEnd) {
						UISprite _spriteWindow = missionPanel.transform.FindChild("Window").GetComponent<UISprite>();
						_spriteWindow.spriteName += "_n";
					}
				}
				missionPanel.transform.parent = _grid.transform;
				// X and Y stay at zero for UIGrid.Reposition to set; Z follows the grid.
				missionPanel.transform.localPosition = new Vector3(0, 0, _grid.transform.localPosition.z);
				missionPanel.transform.localScale = new Vector3(1, 1, 1);

				GameObject btnCursorLeft = missionPanel.transform.FindChild("CursorLeft").gameObject;
				GameObject btnCursorRight = missionPanel.transform.FindChild("CursorRight").gameObject;

				// The handler keeps this banner's condition ID and, for story missions, its
				// MissionData, branch type and story ID.
				StoryMissionHandler handler = missionPanel.GetComponent<StoryMissionHandler>();
				handler.setStoryConditionID(p.Value.conditionID);

                //Panel SetData
				StoryMissionConfig.StoryBranchType branchType = StoryMissionConfig.StoryBranchType.Other;
				foreach(StoryMissionConfig.MissionData d in lstMissionData) {
					string exchangePt = null;

					//ボタンにアクションを登録
					GameObject btnNextAction = missionPanel.transform.FindChild("NextActionButton").gameObject;
					GameObject lblNextAction = missionPanel.transform.FindChild("NextActionLabel").gameObject;
					if(missionPanel.transform.FindChild("NextActionButton2")) {
						GameObject btnNextAction2 = missionPanel.transform.FindChild("NextActionButton2").gameObject;
					}

					branchType = p.Value.branchType;

					//Story Mission US 1284 missiontype 1 || 2
					if(p.Value.missionType == StoryMissionConfig.MissionType.Avatar ||
					   p.Value.missionType == StoryMissionConfig.MissionType.TownParts) {
						// _effectType is shared across banners, so the last mission processed
						// decides the effect sent with a clear request.
						_effectType = (p.Value.missionType == StoryMissionConfig.MissionType.Avatar)
							? MissionEffectType.Avatar
							: MissionEffectType.TownPartsMissionClear;
						GameObject missionAvatar = missionPanel.transform.FindChild("AvatarMission").gameObject;

						UISprite spriteAvatarTorso = missionAvatar.transform.FindChild("AvatarTorso").GetComponent<UISprite>();
						// Dictionary.Add throws on a repeated key, but every banner is a new
						// instance, so its sprite is a new key.
						_dicAvatarImages.Add(spriteAvatarTorso, d.avatarPath);
						//for avoid Blue AvatarTorso (added 09-04-2013)
						spriteAvatarTorso.gameObject.SetActive(false);
					
						UILabel lblAvatar = missionAvatar.transform.FindChild("LabelAvatarName").GetComponent<UILabel>();
						string avatarName = d.avatarName;
						lblAvatar.text = string.Format("『{0}』", avatarName);
						UILabel LblExchange = missionAvatar.transform.FindChild("LabelExchangeValue").GetComponent<UILabel>();
						UILabel LblApplipoint = missionAvatar.transform.FindChild("LabelApplipointValue").GetComponent<UILabel>();

						Debug.Log(string.Format("branchType:{0}, missionType:{1}, use_exchange_coin:{2}, use_appli_point:{3}", branchType, p.Value.missionType, d.use_exchange_coin.ToString(), d.use_appli_point.ToString()));

						NextActionType nextActionType;

						//Story Mission US 1284 missiontype 1 || 2
						switch(p.Value.missionType) {
							case StoryMissionConfig.MissionType.TownParts:
								LblExchange.text = string.Format("{0}ダイヤ", d.use_exchange_coin.ToString()); 		//Diamond exchange_coin
								LblApplipoint.text = string.Format("{0}ペロ", d.use_appli_point.ToString());			// applipoint
								_PaymentType = 0;																		// Diamond 
								exchangePt = d.use_exchange_coin.ToString();
								// FirstTownPartsMission leads to the game scene; other TownParts
								// branches use the shop action.
								switch(branchType){
									case StoryMissionConfig.StoryBranchType.FirstTownPartsMission :
										nextActionType = NextActionType.Game;
										break;
									default:
										nextActionType = NextActionType.AvatarRoomShop;
										break;
								}
								break;
							// nextActionType is the shop action for every Avatar mission; the
							// branch decides which price label is filled and how the name is cut.
							case StoryMissionConfig.MissionType.Avatar:
								nextActionType = NextActionType.AvatarShop;
								switch(branchType) {
									case StoryMissionConfig.StoryBranchType.SweetMission:
										// Sweet names are cut to 12 characters plus an ellipsis,
										// so a 15-character name shows its first 12 and then "…".
										// Normal names are cut at 10.
										if(avatarName.Length > 12) {
											avatarName = avatarName.Substring(0,12);
											avatarName += "…";
											lblAvatar.text = string.Format("『{0}』",avatarName);
										}
										LblExchange.text = string.Format("{0}ダイヤ", d.use_exchange_coin.ToString()); 		//Diamond exchange_coin
										_PaymentType = 0;																		// Diamond 
										exchangePt = d.use_exchange_coin.ToString();
										break;
									case StoryMissionConfig.StoryBranchType.NormalMission:
										if(avatarName.Length > 10) {
											avatarName = avatarName.Substring(0, 10);
											avatarName += "…";
											lblAvatar.text = string.Format("『{0}』", avatarName);
										}
										LblApplipoint.text = string.Format("{0}ペロ", d.use_appli_point.ToString()); //applipoint
										_PaymentType = 1;															//  applipoint
										exchangePt = d.use_appli_point.ToString();
										break;
								}
								break;
							//the MissionType is else 
							default:
								nextActionType = NextActionType.AvatarRoom;
								break;
						}

						//need to set nextaction button for avartarroom mission
						if (d.isPutOn) {
							_SetNextAction(btnNextAction, lblNextAction, NextActionType.MissionClear, (int)p.Value.missionType);
						} else if(d.isHaving) {
							_SetNextAction(btnNextAction, lblNextAction, NextActionType.Closet, (int)p.Value.missionType);
						} else if(d.isStock) {
							_SetNextAction(btnNextAction, lblNextAction, NextActionType.StockBox, (int)p.Value.missionType);
						} else {
							//Payment Type  button 1: applipoint  ,  0: my money 
							IDictionary dicBtnBestAction = new Dictionary<string, object>();
							dicBtnBestAction.Add("payment_type", _PaymentType);
							dicBtnBestAction.Add("avatarName", d.avatarName);
							dicBtnBestAction.Add("m_self_item_id", d.condition);
							dicBtnBestAction.Add("exchange_pt", exchangePt);
							dicBtnBestAction.Add("mission_type", (int)p.Value.missionType);
							btnNextAction.GetComponent<GridButtonStatus>().setIDictionary(dicBtnBestAction);

							_SetNextAction(btnNextAction, lblNextAction, nextActionType, (int)p.Value.missionType);

							//Story Mission US 1284 for only another payment type button
							if(missionPanel.transform.FindChild("NextActionButton2").gameObject.activeSelf) {
								IDictionary dicBtnAnotherAction = new Dictionary<string, object>();
								dicBtnAnotherAction.Add("payment_type", 1);
								dicBtnAnotherAction.Add("avatarName", d.avatarName);
								dicBtnAnotherAction.Add("m_self_item_id", d.condition);
								dicBtnAnotherAction.Add("exchange_pt", d.use_appli_point.ToString());
								dicBtnAnotherAction.Add("mission_type", (int)p.Value.missionType);

								Debug.Log(string.Format(" Button2:: payment_type = {0} avatarName = {1} m_avatar_item_id = {2} exchange_pt = {3}, mission_type = {4}", 
								                        _PaymentType, d.avatarName, d.condition, LblExchange.text, p.Value.missionType));
								btnNextAction = missionPanel.transform.FindChild("NextActionButton2").gameObject;
								btnNextAction.SetActive(true);
								btnNextAction.GetComponent<GridButtonStatus>().setIDictionary(dicBtnAnotherAction);
								_SetNextAction(btnNextAction, lblNextAction, nextActionType, (int)p.Value.missionType);
							};


						}

						//Story Mission US 1284 画像を表示するフラグを立てる
						if(p.Value.missionType == StoryMissionConfig.MissionType.Avatar) {
							_avatarDisp = true;
						} else {
							_interiorDisp = true;
						}

					} else if((int)p.Value.missionType == 0) {
						// Story missions (type 0) show the next story name along with the required
						// and current score and level.
						GameObject lblStoryName = missionPanel.transform.FindChild("LabelStoryName").gameObject;
						GameObject lblCondition = missionPanel.transform.FindChild("LabelCondition").gameObject;
						GameObject lblUser = missionPanel.transform.FindChild("LabelUser").gameObject;
						GameObject lblConditionLv = missionPanel.transform.FindChild("LabelConditionLv").gameObject;
						GameObject lblUserLv = missionPanel.transform.FindChild("LabelUserLv").gameObject;
						if (p.Value.branchType == StoryMissionConfig.StoryBranchType.SecretHappyEnd	||
						    p.Value.branchType == StoryMissionConfig.StoryBranchType.SecretNormalEnd) {
							// For secret ends, the VoiceBonus sprite name is "DecoEndVoice"
							// followed by the selected character ID; ID 3 gives "DecoEndVoice3".
							if (missionPanel.transform.FindChild("VoiceBonus")) {
								GameObject voiceBonus = missionPanel.transform.FindChild("VoiceBonus").gameObject;
								voiceBonus.GetComponent<UISprite>().spriteName = 
									"DecoEndVoice" + selectedMCharaId;
							}
						}

						// 次のストーリー名を表示
						lblStoryName.transform.GetComponent<UILabel>().
							text = String.Format("「{0}」", p.Value.nextStoryName);
                        lblCondition.transform.GetComponent<UILabel>().text = d.condition.ToString();
                        lblUser.transform.GetComponent<UILabel>().text = d.user.ToString();
                        lblConditionLv.transform.GetComponent<UILabel>().text = d.conditionLv.ToString();
                        lblUserLv.transform.GetComponent<UILabel>().text = d.userLv.ToString();

                        // The story button's message goes to the banner itself. The actionType
                        // stored on the handler below records which follow-up applies.
                        _SetNextAction(btnNextAction, lblNextAction, NextActionType.MissionClear, (int)p.Value.missionType);
						btnNextAction.GetComponent<UIButton>().isEnabled = true;
						handler.SetMissionData(d, (int)branchType, p.Value.storyID);
						// A cleared mission animates the Background colour. Otherwise the
						// Background is hidden and the foreground sprite shows what is still
						// missing.
						if (d.isClear) {
							TweenColor bk = btnNextAction.transform.FindChild("Background").GetComponent<TweenColor>();
							bk.enabled = true;
						} else {
							string sprite = string.Empty;
							// 現在の親が ScoreUpItemDataを保持しているかどうか
							GameObject fg = btnNextAction.transform.FindChild ("Frontground").gameObject;
							fg.transform.localScale = (Vector2)new Vector2 (274, 73);
							UISprite fg_Sprite = fg.GetComponent<UISprite>();
							// The up buttons need ScoreUpItemData. Without it the neutral sprite
							// is used even when the score is short.
							bool isSetted = (this.scoreUpItemData != null)? true : false;
							// 愛をアップする必要がある場合
							if(isSetted && d.condition > d.user) {
								sprite = SPRITE_LOVE_UP_BUTTON;
								fg_Sprite.spriteName = sprite;
								btnNextAction.GetComponent<BoxCollider>().enabled = true;
								handler.actionType = NextActionType.ScoreUp;
							} else if (isSetted && d.conditionLv > d.userLv) { // 部屋をアップする必要がある場合
								sprite = SPRITE_HOUSE_UP_BUTTON;
								fg_Sprite.spriteName = sprite;
								btnNextAction.GetComponent<BoxCollider>().enabled = true;
								handler.actionType = NextActionType.HousePointUp;
							} else {
								sprite = "BtnEndselectG";
								fg_Sprite.spriteName = sprite;
								handler.actionType = NextActionType.None;
							}
							
							// Scales the foreground to the atlas sprite's inner size, so the
							// sprite is drawn at its atlas pixel size.
							UIAtlas.Sprite aSprite = fg_Sprite.atlas.GetSprite(sprite);
							fg_Sprite.transform.localScale = new Vector3(aSprite.inner.width, aSprite.inner.height, 1);
							
							GameObject bk = btnNextAction.transform.FindChild("Background").gameObject;
							bk.SetActive(false);
						}

						// The clear stamp depends on isEndClear, independently of isClear.
						if(d.isEndClear) {
							GameObject clearStamp = missionPanel.transform.FindChild("ClearStamp").gameObject;
							clearStamp.SetActive(true);
						}

						_effectType = MissionEffectType.Other;
					} else {
						// This break ends only the MissionData loop. The banner is still parented,
						// named and wired below.
						Debug.Log("not matching mission type !! >>>>>>>>>>>>>>>>>>>>");
						break;
					}
				}

				//ストーリーの通しナンバー毎に、初回エンドだったら次へ進めないように処理
				switch(branchType) {
					case StoryMissionConfig.StoryBranchType.HappyEnd:
						missionPanel.name = "MissionItem02_Sweet";
						btnCursorLeft.GetComponent<UIButtonMessage>().target = base.gameObject;
						btnCursorRight.GetComponent<UIButtonMessage>().target = base.gameObject;
						if(noVoiceFlag) {
							btnCursorLeft.SetActive(false);
						}
						break;
					case StoryMissionConfig.StoryBranchType.SecretNormalEnd:
						missionPanel.name = "MissionItem03_Normal";
						btnCursorLeft.GetComponent<UIButtonMessage>().target = base.gameObject;
						btnCursorRight.GetComponent<UIButtonMessage>().target = base.gameObject;
						break;
					case StoryMissionConfig.StoryBranchType.FirstAvatarMission:
					case StoryMissionConfig.StoryBranchType.FirstTownPartsMission:
						missionPanel.name = "MissionItem01_Sweet";
						btnCursorRight.SetActive(false);
						btnCursorLeft.SetActive(false);
						break;
					case StoryMissionConfig.StoryBranchType.SecretHappyEnd:
					case StoryMissionConfig.StoryBranchType.SweetMission:
						missionPanel.name = "MissionItem01_Sweet";
						btnCursorLeft.SetActive(false);
						btnCursorRight.GetComponent<UIButtonMessage>().target = base.gameObject;
						break;
					case StoryMissionConfig.StoryBranchType.NomalEnd:
					case StoryMissionConfig.StoryBranchType.NormalMission:
						missionPanel.name = "MissionItem04_Normal";
						btnCursorRight.SetActive(false);
						btnCursorLeft.GetComponent<UIButtonMessage>().target = base.gameObject;
						break;
					default:
						Debug.Log("not branch type !! >>>>>>>>>>>>>>>>>>>>");
						break;
				}

				// A single banner has nowhere to scroll, so both arrows are hidden whatever the
				// branch.
				if(_dicMissionList.Count == 1) {
					btnCursorLeft.SetActive(false);
					btnCursorRight.SetActive(false);
				}
				
				// Releasing a drag on the banner calls BannerMoveControl, which chooses the banner
				// to snap to.
				missionPanel.AddComponent<UIButtonMessage>();
				UIButtonMessage btnMessage = missionPanel.GetComponent<UIButtonMessage>();
				//アニメーションをスタートさせるためのメソッドをバナーにadd
				btnMessage.functionName = "BannerMoveControl";
				btnMessage.trigger = UIButtonMessage.Trigger.OnRelease;
				btnMessage.target = base.gameObject;
			}
			// グリッドを再配置
			_grid.transform.GetComponent<UIGrid>().Reposition();
		} else {
			Debug.Log("no mission info >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
			// With no missions, the stored mission keys are deleted and the animation flag is set
			// to 0 before the error popup appears.
			PlayerPrefs.DeleteKey("is_mission");
			PlayerPrefs.DeleteKey("mission_type");
			PlayerPrefs.SetInt("is_must_play_story_mission_animation", 0);
			
			storyMissionPopupManager.displayErrorForTitle ();
		}
	}

	/// <summary>
	/// _SetNextAction 次のアクションボタンにアクションを登録
	/// </summary>
	/// <param name="objButton">ボタン</param>
	/// <param name="objLabel">ButtonText</param>
	/// <param name="type">Type of action</param>
	/// <param name="missionType">ミッショングループ</param>
	private void _SetNextAction(GameObject objButton, GameObject objLabel, NextActionType type, int missionType) {
		// Looks up the button's UIButtonMessage and sets its target, function name and label by
		// action type. For integer mission type 1, some cases also move the button down to Y -80
		// and hide NextActionButton2, leaving one button. Action types without a case, and mission
		// types without an inner case, leave the button as it was.
		Transform transBtn = objButton.transform;
		GameObject objParent;
		UIButtonMessage btnMessage = objButton.GetComponent<UIButtonMessage>();
		switch(type) {
			case NextActionType.MissionClear:
				objParent = transBtn.parent.gameObject;
				switch(missionType) {
					case 1:
						if(objParent.transform.FindChild("Deco")) {
							GameObject deco = objParent.transform.FindChild("Deco").gameObject;
							deco.GetComponent<UISprite>().spriteName = "DecoMissionInteriorFirst2";
						}
						transBtn.localPosition = new Vector2(transBtn.localPosition.x, -80);
						GameObject btnNextAction2 = objParent.transform.FindChild("NextActionButton2").gameObject;
						btnNextAction2.SetActive(false);
						transBtn.FindChild ("Label").GetComponent<UILabel> ().text = "挑戦する";
						break;
					case 0:
						break;
					default:
						transBtn.FindChild ("Label").GetComponent<UILabel> ().text = "挑戦する";
						break;
				}
				// For this action the target is the banner, not this controller.
				btnMessage.target = transBtn.parent.gameObject;
				btnMessage.functionName = "OnClickMissionButton";
				break;
			case NextActionType.Game:
				btnMessage.target = base.gameObject;
				btnMessage.functionName = "OnClickGameButton";
				transBtn.FindChild("Label").GetComponent<UILabel>().text = "リビングへ";
				break;
			case NextActionType.Closet:
				switch(missionType) {
					case 1:
						objParent = transBtn.parent.gameObject;
						transBtn.localPosition = new Vector2(transBtn.localPosition.x, -80);
						GameObject btnNextAction2 = objParent.transform.FindChild("NextActionButton2").gameObject;
						btnNextAction2.SetActive(false);
						btnMessage.target = base.gameObject;
						btnMessage.functionName = "OnClickItemBtn";
						transBtn.FindChild("Label").GetComponent<UILabel>().text = "設置する";
						break;
					case 2:
						btnMessage.target = base.gameObject;
						btnMessage.functionName = "OnClickClosetButton";
						transBtn.FindChild("Label").GetComponent<UILabel>().text = "着替える";
						break;
				}
				break;
			case NextActionType.StockBox:
				switch(missionType) {
					case 1:
						transBtn.localPosition = new Vector2(transBtn.localPosition.x, -80);
						objParent = transBtn.parent.gameObject;
						GameObject btnNextAction = objParent.transform.FindChild("NextActionButton").gameObject;
						GameObject btnNextAction2 = objParent.transform.FindChild("NextActionButton2").gameObject;
						// Buttons are compared by name, so whichever of the two was passed stays
						// visible and the other is hidden.
						if(objButton.name != btnNextAction.name) { btnNextAction.SetActive(false); }
						if(objButton.name != btnNextAction2.name) { btnNextAction2.SetActive(false); }
						break;
				}
				btnMessage.target = base.gameObject;
				btnMessage.functionName = "OnClickStockBoxButton";
				transBtn.FindChild("Label").GetComponent<UILabel>().text = "受取BOXへ";
				break;
			case NextActionType.AvatarShop:
			case NextActionType.AvatarRoomShop:
				// payment_type 1 labels the button for appli points and 0 for diamonds; both call
				// OnClickAvatarShopButton, which opens the confirmation popup. Any other value
				// leaves the message unchanged.
				switch((int)objButton.GetComponent<GridButtonStatus>().dictionary["payment_type"]) {
					case 1: 
						btnMessage.target = base.gameObject;
						btnMessage.functionName = "OnClickAvatarShopButton";
						transBtn.FindChild("Label").GetComponent<UILabel>().text = "ペロで購入";
						break;
					case 0:
						btnMessage.target  = base.gameObject;
						btnMessage.functionName = "OnClickAvatarShopButton";
						transBtn.FindChild("Label").GetComponent<UILabel>().text = "ダイヤで購入";
						break;
				}
				break;
		}
	}
	
	/// <summary>
	/// ボタンの背景とコライダーのサイズを設定
	/// </summary>
	/// <param name="objButton">ボタン</param>
	/// <param name="width">幅</param>
	/// <param name="height">高さ</param>
	private void _SetButtonSize(GameObject objButton, float width, float height) {
		// The Background scale and the collider size get the same vector with Z 0, so the
		// clickable area matches the drawn button.
		GameObject objBg = objButton.transform.FindChild("Background").gameObject;
		BoxCollider boxColl = objButton.GetComponent<BoxCollider>();
		Vector3 size = new Vector3(width, height, 0);
		objBg.transform.localScale = size;
		boxColl.size = size;
	}

	/// <summary>
	/// ラベルのフォントサイズを設定
	/// </summary>
	/// <param name="objLabel">ラベル</param>
	/// <param name="size">最大サイズ</param>
	private void _SetFontSize(GameObject objLabel, float size) {
		// A missing object or UILabel leaves things untouched. Otherwise shrinkToFit is turned on,
		// and an X scale above size is replaced by (size, size, 1); X 30 with size 24 becomes 24.
		// Only X is compared.
		if(objLabel) {
			UILabel lbl = objLabel.GetComponent<UILabel>();
			if(!lbl) {
				return;
			}

			lbl.shrinkToFit = true;
			if(objLabel.transform.localScale.x > size) {
				Vector3 _size = new Vector3(size, size, 1);
				objLabel.transform.localScale = _size;
			}
		}
	}

	/// <summary>
	/// in order to make converge the banners.
	/// And decide Banner moving direction
	/// </summary>
	private void BannerMoveControl() {
		// Picks bannerConvergenceX from where the drag ended, relative to the current banner, then
		// sets margin and the new index. Boundaries sit at odd multiples of -427: on banner 1
		// (half = 3), a release between -1281 and -427 stays at -854, one between -427 and 427
		// goes to 0, and one between -2135 and -1281 goes to -1708. Outside these ranges the
		// previous target is kept.
		Debug.Log("BannerMoveControl");
		float BannerPanelPos_x = _panelDraggable.transform.localPosition.x;

		// First banner: a release right of -427 snaps back to 0. One between -1281 and -427 moves
		// to banner 1, but only when there are at least two banners.
		if(bannerDisplayNum == 0) {
			if(CONVERGENCE_WALL_WIDTH < BannerPanelPos_x) {
				bannerConvergenceX = 0;
			} else {
				if(-GRID_WIDTH * 1.5f < BannerPanelPos_x && BannerPanelPos_x <= CONVERGENCE_WALL_WIDTH) {
					//If you have just only one banner then the banner cant move
					if(_dicMissionList.Count >= 2) {
						bannerConvergenceX = -GRID_WIDTH;
					}
				}
			}

		} else if(bannerDisplayNum == _dicMissionList.Count - 1) {
			// The last banner only stays or moves left. With bannerDisplayNum 2, half = 5: a
			// release between -1281 and -427 goes to -854, and one at or left of -1281 goes to
			// -1708.
			float half = ((float)bannerDisplayNum * 2) + 1;
			if(CONVERGENCE_WALL_WIDTH * ( half - 2 ) < BannerPanelPos_x && BannerPanelPos_x <= CONVERGENCE_WALL_WIDTH * ( half - 4 )) {
				bannerConvergenceX = (GRID_WIDTH * -( bannerDisplayNum - 1 ));
			} else if(BannerPanelPos_x <= CONVERGENCE_WALL_WIDTH * ( half - 2 )) {
				bannerConvergenceX = ( GRID_WIDTH * -bannerDisplayNum );
			}

		} else {
			float half = ((float)bannerDisplayNum * 2) + 1;
			if(CONVERGENCE_WALL_WIDTH * ( half - 2 ) < BannerPanelPos_x && BannerPanelPos_x <= CONVERGENCE_WALL_WIDTH * ( half - 4 )) {
				bannerConvergenceX = ( GRID_WIDTH * -( bannerDisplayNum - 1 ) );
			} else if(CONVERGENCE_WALL_WIDTH * half < BannerPanelPos_x && BannerPanelPos_x <= CONVERGENCE_WALL_WIDTH * ( half - 2 )) {
				bannerConvergenceX = ( GRID_WIDTH * -bannerDisplayNum );
			} else if(CONVERGENCE_WALL_WIDTH * ( half + 2 ) < BannerPanelPos_x && BannerPanelPos_x <= CONVERGENCE_WALL_WIDTH * half) {
				bannerConvergenceX = ( GRID_WIDTH * -( bannerDisplayNum + 1 ) );
			}
		}

		//prepararion data of moving banner
		margin = bannerConvergenceX - BannerPanelPos_x;
		flagBannerConvergence = true;
		// Integer division gives the banner index: -1708 / -854 = 2.
		bannerDisplayNum = bannerConvergenceX / -GRID_WIDTH;
	}

	/// <summary>
	/// Banner move convergence on.
	/// Not mouse down but mouseup
	/// </summary>
	private void BannerConvergence() {
		// Each call keeps 80% of the remaining distance, so from margin -354 the panel goes to
		// -570.8 and then -627.44, approaching the target geometrically. The clip range X is the
		// negated position, so the visible 854 by 480 window moves with the panel.
		float BannerPanelPos_x = _panelDraggable.transform.localPosition.x;
		float BannerPanelPos_z = _panelDraggable.transform.localPosition.z;

		margin = margin * 0.8f;
		_panelDraggable.transform.localPosition = new Vector3(bannerConvergenceX - margin, 0, BannerPanelPos_z);
		_panelDraggable.GetComponent<UIPanel>().clipRange = new Vector4(-(bannerConvergenceX - margin), 0, OBJECT_WIDTH, 480f);

		//convergence control
		if(bannerConvergenceX - 5 < BannerPanelPos_x && BannerPanelPos_x < bannerConvergenceX + 5) {
			_panelDraggable.transform.localPosition = new Vector3((float)bannerConvergenceX, 0, BannerPanelPos_z);
			_panelDraggable.GetComponent<UIPanel>().clipRange = new Vector4(-bannerConvergenceX, 0, OBJECT_WIDTH, 480f);
			flagBannerConvergence = false;
		}
	}

	/// <summary>
	/// OnClickRight ストーリーをクリックすると、右のストーリを開く
	/// </summary>
	private void OnClickRight() {
		OnClickRightOrLeft(true);
	}

	/// <summary>
	/// OnClickLeft ストーリーをクリックすると、左のストーリを開く
	/// </summary>
	private void OnClickLeft() {
		OnClickRightOrLeft(false);
	}

	/// <summary>
	/// OnClickLeftOrRight ストーリーをクリックすると、右か左のストーリを開く
	/// </summary>
	private void OnClickRightOrLeft(bool isRight) {
		// Right adds one banner and left subtracts one.
		int num = isRight ? 1 : -1;
		float BannerPanelPos_x = _panelDraggable.transform.localPosition.x;
		//バナーが停止している場合のみ実行
		Debug.Log(string.Format("Before :: bannerDisplayNum:{0}, BannerPanelPos_x:{1}, bannerConvergenceX:{2}", bannerDisplayNum, BannerPanelPos_x, bannerConvergenceX)); 
		// Runs only when the panel sits exactly on its target, not mid-scroll; otherwise the click
		// is ignored. On banner 1 at -854, Right sets the target to -1708 and the index to 2.
		if(BannerPanelPos_x == bannerConvergenceX) {
			bannerConvergenceX = -GRID_WIDTH * ( bannerDisplayNum + num );
			margin = bannerConvergenceX - BannerPanelPos_x;
			bannerDisplayNum = bannerConvergenceX / -GRID_WIDTH;
			flagBannerConvergence = true;
		} Debug.Log(string.Format("After :: bannerDisplayNum:{0}, BannerPanelPos_x:{1}, bannerConvergenceX:{2}", bannerDisplayNum, BannerPanelPos_x, bannerConvergenceX));
	}

	/// <summary>
	/// instantiatePaymentPopUpWindow
	/// </summary>
	/// <param name="obj">GameObject ボタン</param>
	private void instantiatePaymentPopUpWindow(GameObject obj) {

		IDictionary payment_panel_param = obj.GetComponent<GridButtonStatus>().dictionary;
		int payment_type = (int)Convert.ToDouble(payment_panel_param["payment_type"]);
		string avatar_name = Convert.ToString(payment_panel_param["avatarName"]);
		string m_self_item_id = Convert.ToString(payment_panel_param["m_self_item_id"]);
		string exchange_pt = Convert.ToString(payment_panel_param["exchange_pt"]);
		int mission_type = (int)Convert.ToDouble(payment_panel_param["mission_type"]);

		string payment_type_avatar = null;
		// Names longer than 16 characters are cut to 16 plus an ellipsis, both for the popup and
		// for the later purchase notice.
		if(avatar_name.Length > 16) {
			avatar_name = avatar_name.Substring(0, 16);
			avatar_name += "…";
		}
		// Payment type 0 maps to "exchange_coin" and any other value to "appli_point".
		// AvatarShopApi_Begin sends this string as payment_type.
		payment_type_avatar = (payment_type == 0) ? "exchange_coin" : "appli_point";

		// Stores the button and the purchase details in fields so that AvatarShopApi_Begin and
		// AvatarShopAPI_finish, called after the popup, can use them.
		setPaymentInfo(obj, payment_type_avatar, m_self_item_id, avatar_name, mission_type);
		//支払うか、稼ぐか。
		storyMissionPopupManager.
			ShowConfirmAvatarPaymentByCoinOrApplipointPopup(payment_type, exchange_pt, avatar_name);
	}

	/// <summary>
	/// setPaymentInfo 支払い情報のセットアップ
	/// </summary>
	/// <param name="BtnNextAction">次のアクションボタン</param>
	/// <param name="payment_type">支払いの方法（exchange_coin/appli_point）</param>
	/// <param name="m_self_item_id">マスターのセルフアイテムID</param>
	/// <param name="avatar_name">アバター名</param>
	/// <param name="missionType">ミッションの種類</param>
	private void setPaymentInfo(GameObject BtnNextAction,  string payment_type, string m_self_item_id, string avatar_name, int missionType) {
		// This stored button is the one AvatarShopAPI_finish rewires to the stock box after a
		// successful purchase.
		_BtnPayment = BtnNextAction;
		_PaymentTypeAvatar = payment_type;
		_PaymentMAvatarItemId = m_self_item_id;
		_PaymentAvatarName = avatar_name;
		_MissionType = missionType;
	}

	/// <summary>
	/// リビングへ遷移
	/// </summary>
	public void LoadLevelToLiving() {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
	}

	/// <summary>
	/// ストーリーのスコアをUpさせるためのポップアップを起動。
	/// </summary>
	/// <param name="missionObject">起動したストーリーミッションパネル</param>
	/// <param name="selectBranchType">ブランチタイプ</param>
	public void OpenScoreUpItemPopUp(GameObject missionObject, int selectBranchType) {
		// Stores the banner so that ScoreUpItemAPI and ScoreUpItemAPI_Finish can read its handler
		// after the popup.
		selectMissionObject = missionObject;
		storyMissionPopupManager.StoryMissionController = this;
		storyMissionPopupManager.DisplayScoreUpItemPopUp(scoreUpItemData);
	}

	/// <summary>
	/// Sets the sprite and resizes its transform to the atlas sprite's inner size. It then updates
	/// mScale on each UIButtonScale of the parent whose tween target is this sprite, so the
	/// button's scale tween uses the new size.
	/// </summary>
	private void SetSprite(UISprite targetObj, string spriteName) {
		UIAtlas.Sprite sprite = targetObj.atlas.GetSprite(spriteName);
		targetObj.spriteName = spriteName;
		targetObj.transform.localScale = new Vector3(sprite.inner.width, sprite.inner.height, 1);
		
		UIButtonScale[] button = targetObj.transform.parent.GetComponents<UIButtonScale>();
		if (button != null) {
			foreach(UIButtonScale buttonScale in button) {
				if(buttonScale.tweenTarget.Equals(targetObj.transform)) {
					buttonScale.mScale = targetObj.transform.localScale;
				}
			}
		}
	}

	/// <summary>
	/// ストーリーミッションステータス更新
	/// </summary>
	public void UpdateStoryMissionStatus() {
		// Applies a score-up to every banner under the grid: each handler's user score becomes
		// storyGameScoreUp. It must therefore run after ScoreUpItemAPI_Finish stored that value
		// and before the reset at the end.
		Transform _btnNextAction = null;
		UISprite fg_Sprite = null;
		UISprite bg_Sprite = null;
		StoryMissionHandler _storyMissionHandler = null;
		Transform _LabelUser = null;
		// Each child needs a NextActionButton with Frontground and Background, a
		// StoryMissionHandler, and a LabelUser.
		foreach(Transform child in _grid.transform) {
			_btnNextAction = child.FindChild("NextActionButton");
			fg_Sprite = _btnNextAction.FindChild("Frontground").GetComponent<UISprite>();
			bg_Sprite = _btnNextAction.FindChild("Background").GetComponent<UISprite>();
			_storyMissionHandler = child.GetComponent<StoryMissionHandler>();
			_LabelUser = child.FindChild("LabelUser");

			// 修正後、スコア計算を合わせる。そうしないと、目的値以上が誰も分かりません。
			_storyMissionHandler.missionData.user = storyGameScoreUp;
			// スコアが 十分だとき
			if(_storyMissionHandler.missionData.condition <= _storyMissionHandler.missionData.user && 
			   _storyMissionHandler.missionData.conditionLv <= _storyMissionHandler.missionData.userLv) {
				// Both score and level meet the condition here; for example, condition 500 with
				// user 600, and levels 3 and 3. The banner is marked clear and its Background
				// tween is turned on.
				_storyMissionHandler.missionData.isClear = true;
				_storyMissionHandler.actionType = NextActionType.MissionClear;
				
				bg_Sprite.gameObject.SetActive(true);
				TweenColor color = bg_Sprite.GetComponent<TweenColor>();
				color.enabled = true;

				SetSprite(fg_Sprite, "BtnEndselect00");

			} else if(_storyMissionHandler.missionData.condition > _storyMissionHandler.missionData.user) { // 愛をアップする必要がある場合
				_storyMissionHandler.actionType = NextActionType.ScoreUp;
				
				SetSprite(fg_Sprite, SPRITE_LOVE_UP_BUTTON);
				
			} else if(_storyMissionHandler.missionData.conditionLv > _storyMissionHandler.missionData.userLv) {// 部屋をアップする必要がある場合
				_storyMissionHandler.actionType = NextActionType.HousePointUp;
				SetSprite(fg_Sprite, SPRITE_HOUSE_UP_BUTTON);
				
			} else {
				_storyMissionHandler.actionType = NextActionType.None;
			}
			_LabelUser.GetComponent<UILabel>().text = _storyMissionHandler.missionData.user.ToString();
		}
		
		// The score-up price is deducted from the locally stored coin balance so the status bar
		// shows the new amount. scoreUpItemData must be non-null here.
		int def_exchange_coin = PlayerPrefs.GetInt("exchange_coin");
		PlayerPrefs.SetInt("exchange_coin", (def_exchange_coin - Convert.ToInt32(scoreUpItemData["price"])));
		PlayerPrefs.Save();
		GameObject baseWindowCtr = GameObject.Find("StatusBarAndMenuBar(Clone)");
		if(baseWindowCtr != null) {
			baseWindowCtr.SendMessage("StatusUpdate");
		}
		
		selectMissionObject = null;
		// -1 marks that no score-up result is pending.
		storyGameScoreUp = -1;
	}

    /// <summary>
	/// ストーリーミッションAPI起動
    /// </summary>
    private void StoryMissionAPI_Begin ()
	{
		// The access component lives on the same GameObject and is given this controller as its
		// reference.
		storyMissionDataAccess = gameObject.GetComponent<StoryMissionDataAccess> ();
		storyMissionDataAccess.CallApi = "story_mission_api";
		storyMissionDataAccess.StoryMissionController = gameObject.GetComponent<StoryMissionController> ();
		storyMissionDataAccess.ApiBegin (false);
	}

    /// <summary>
	/// ストーリーミッションAPI後処理
    /// </summary>
    public void StoryMissionAPI_Finish ()
	{
		// Banners are built only here, once the mission data has arrived.
		changeDisplay ();
		//ステータス更新
		GameObject.Find ("BaseWindowController").SendMessage ("StatusUpdate");

		// The tutorial popup opens only for the first avatar mission, after the banners exist.
		if (isFirstAvatarTutorial)
		{
			storyMissionPopupManager.IsFirstAvatarMissionTutorial = isFirstAvatarTutorial;
			storyMissionPopupManager.displayPopup ();
		}
	}
	
	/// <summary>
	/// ストーリーミッションクリアAPI起動
	/// </summary>
	private void StoryMissionClearAPI_Begin ()
	{
		storyMissionClearDataAccess = gameObject.GetComponent<Story.StoryMissionClearDataAccess> ();
        storyMissionClearDataAccess.CallApi = "story_mission_clear_api";
        storyMissionClearDataAccess.StoryMissionController = gameObject.GetComponent<StoryMissionController>();
		// Throws KeyNotFoundException if _selectStoryConditionID is not a key of _dicMissionList.
		StoryMissionConfig.MissionList missionList = _dicMissionList [_selectStoryConditionID];
		int storyId = missionList.storyID;
		IDictionary idictionary = new Dictionary<string, object> ();
		idictionary ["m_story_condition_id"] = _selectStoryConditionID;
		idictionary ["m_story_id"] = storyId;
		storyMissionClearDataAccess.SendData = idictionary;
		// Sends the effect type left by changeDisplay. StoryMissionClearAPI_Finish uses the same
		// value to pick the scene.
		storyMissionClearDataAccess.EffectType = _effectType;
		storyMissionClearDataAccess.ApiBegin (false);
	}
	
	/// <summary>
	/// ストーリーミッションクリアAPI後処理
	/// </summary>
	public void StoryMissionClearAPI_Finish() {
		if(isMissionClear) {
			// ゲーム終了時に使用するシーンを取得
			int sceneID = StoryMissionConfig.GetSceneIdByEffectType((int)_effectType);
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(sceneID);
		} else {
			Debug.Log("mission not clear!!");
			storyMissionPopupManager.displayErrorForTitle();
		}
	}

	/// <summary>
	/// AvatarShopのAPI起動
	/// </summary>
	public void AvatarShopApi_Begin() {
		avatarShopDataAccess = gameObject.GetComponent<AvatarShopDataAccess>();
		// Story Mission US 1284 execute api for buy avatar
		IDictionary storyMissionInfo = new Dictionary<string, object>();
		// _MissionType 1 uses the town parts shop API with key m_town_parts_id, and 2 uses the
		// avatar shop API with m_self_item_id. For any other value, no CallApi or item ID is set
		// in this call.
		switch(_MissionType) {
            case 1:
				avatarShopDataAccess.CallApi = "story_mission_town_parts_shop_api";
				storyMissionInfo["m_town_parts_id"] = _PaymentMAvatarItemId;
				break;
			case 2:
				avatarShopDataAccess.CallApi = "avatar_shop_api";
				storyMissionInfo["m_self_item_id"] = _PaymentMAvatarItemId;
				break;
		}
		avatarShopDataAccess.StoryMissionController = gameObject.GetComponent<StoryMissionController>();
		storyMissionInfo["payment_type"] = _PaymentTypeAvatar;
		storyMissionInfo["mission_type"] = _MissionType;
		avatarShopDataAccess.SendData = storyMissionInfo;
		avatarShopDataAccess.ApiBegin(false);
	}

	/// <summary>
	/// AvatarShopのAPI後処理
	/// </summary>
	public void AvatarShopAPI_finish() {
		// Status codes: 0 bought, 1 balance too low, 2 already owned, 3 storage full. Any other
		// value only refreshes the status bar.
		switch(exchangeExecuteStatus) {
			case 0:// 購入成功
				GameObject objParent = _BtnPayment.transform.parent.gameObject;
				// After a purchase, the same button is rewired to open the stock box, and its
				// press scale is reset to the Background scale.
				_SetNextAction(_BtnPayment, objParent.gameObject.transform.FindChild("NextActionLabel").gameObject, 
				               NextActionType.StockBox, _MissionType);
				_BtnPayment.GetComponent<UIButtonScale>().mScale = _BtnPayment.transform.FindChild("Background").transform.localScale;
				storyMissionPopupManager.ShowNoticeWindow_ReceiveStockBox(string.Format("『{0}』\nを購入しました！\n\n受取BOXから受け取ってください", _PaymentAvatarName));
				break;
			case 1:// 残高不足
				// A balance that is too low leads to the earn popup for appli points and to the
				// payment popup for diamonds.
				if(_PaymentTypeAvatar.Equals("appli_point")) {
					storyMissionPopupManager.ShowConfirmEarnAppliPoint();
				} else {
					storyMissionPopupManager.ShowConfirmPaymentPopup();
				}
				break;
			case 2:// 既に所持している
				storyMissionPopupManager.ShowNoticeWindow("購入する必要がありません");
				break;
			case 3:// 保管場所不足
				// Mission type 2 reports the closet as full; any other type reports the interior
				// storage.
				if(_MissionType.Equals(2)) {
					storyMissionPopupManager.ShowNoticeWindow("クローゼット不足です");
				} else {
					storyMissionPopupManager.ShowNoticeWindow("インテリア倉庫不足です");
				}
				break;
		}
		//update Avatar Payment Status
		GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");
	}

	/// <summary>
	/// 課金アイテム取得API
	/// </summary>
	public void ScoreUpItemAPI() {
		// Returns silently unless OpenScoreUpItemPopUp has stored a banner.
		if(selectMissionObject == null) {
			return;
		}
		
		// オブジェクトのハンドラから情報を取得
		StoryMissionHandler handler = selectMissionObject.GetComponent<StoryMissionHandler>();
		// A missing price, or a local coin balance below it, shows the error popup without calling
		// the API; a price of 100 with 80 coins stops here.
		if(scoreUpItemData["price"] == null || PlayerPrefs.GetInt("exchange_coin") < Convert.ToInt32(scoreUpItemData["price"])) {
			storyMissionPopupManager.ErrorExchangeScoreUpItemPopUp();
			return;
		}
		Story.StoryMissionDataAccess storyMissionDataAccess = gameObject.GetComponent<Story.StoryMissionDataAccess>();
		IDictionary storyMissionInfo = new Dictionary<string, object>();
		// A missing item_id is sent as 0.
		storyMissionInfo["item_id"] = scoreUpItemData["item_id"] != null ? Convert.ToInt32( scoreUpItemData["item_id"] ) : 0;
		storyMissionInfo["branch_type"] = handler.branchType;
		storyMissionInfo["m_story_id"] = handler.storyId;
		// Sets ScoreUpItemAPI_Finish as the callback for this request's reply.
		storyMissionDataAccess.CallbackFunction = new BaseDataAccess.CallFunction(ScoreUpItemAPI_Finish);
		//Parameter
		storyMissionDataAccess.SendData = storyMissionInfo;
		storyMissionDataAccess.CallApi = "game_score_item_receive_api";
		storyMissionDataAccess.ApiBegin(false);
	}

	/// <summary>
	/// 課金アイテム取得API後処理
	/// </summary>
	/// <param name="receiveData">Receive data.</param>
	public void ScoreUpItemAPI_Finish(IDictionary receiveData) {
		// API終了後 ->
		bool success = Convert.ToBoolean(receiveData["success"]);
		// story_game_score is the new score. It is kept for UpdateStoryMissionStatus, which writes
		// it into the banners.
		storyGameScoreUp = Convert.ToInt32(receiveData["story_game_score"]);
		// Only a successful reply with a positive score shows the result popup, which gets the
		// handler's current user score and the new score. Anything else shows the error popup.
		if(success&&storyGameScoreUp>0) {
			// ポップアップを起動
			StoryMissionHandler handler = selectMissionObject.GetComponent<StoryMissionHandler>();
			storyMissionPopupManager.DisplayScoreUpResultPopUp(handler.missionData.user, storyGameScoreUp);
		} else {
			
			storyMissionPopupManager.ErrorExchangeScoreUpItemPopUp();
		}
	}
}
