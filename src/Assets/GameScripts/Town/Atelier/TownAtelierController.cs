/*
 * Drives the atelier icon above the town character and the popups around it. Awake finds the icon
 * widgets in the scene and hides them. Start requests the top API, and its reply handler sets a
 * status (none, in progress or complete), shows the bar or the complete icon, and derives start
 * and end times for the bar. Taps on the character or event icon open the detail popup, whose
 * time-short button opens the item panel. When the atelier is complete, a tap instead calls the
 * complete API, whose reply hides the icon and plays the points animation. atelierTopParam,
 * atelierStatusType, startTime and endTime are the state these steps share.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Town{
		namespace Atelier{
				/// <summary>
				/// TOWNアトリエController.
				/// </summary>
				public class TownAtelierController : BaseDataAccess
				{			
						/// <summary>
						/// Held as an int in atelierStatusType; OnTap and OnEventIconTap choose
						/// their action by comparing against these values.
						/// </summary>
						private enum EAtelierStatusType{
								None = 0,	//アトリエ無しorコンプリート(アイコン無し)
								Create = 1,	//アトリエ製作中
								Help = 2,	//待機中
								Complete = 3,	//アトリエ完成(完了ボタン表示)
						}
			
						private const string ApiNameTownAtelierTop = "town_atelier_top_api";	//TOWNアトリエ画面情報API.
						private const string ApiNameTownAtelierComplete = "town_atelier_complete_api";	//TOWNアトリエ完了
						/// <summary>
						/// Prefab paths under a Resources folder, loaded with Resources.Load
						/// whenever a popup, panel or points icon is shown.
						/// </summary>
						private const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";				//ポップアップウィンドウパス.
						private const string ResourcesPathAtelierDetailPanel = "TownAtelier/AtelierDetailPanel";	//お手伝い詳細パスパス.
						private const string ResourcesPathUseTimeShortItemPanel = "TownAtelier/UseTimeShortItemPanel";//時短アイテム使用パスパス.
						private const string ResourcesPathAppliPointGetIcon = "TownAtelier/AppliPointGetIcon";//応援ポイント獲得アイコンパス.
						private const string ObjectNameTouchArea = "TouchArea";					//タッチエリアオブジェクト名.
						private const string ObjectNameCharaAvatar = "CharaAvatar";				//キャラアバターオブジェクト名.
						private const string ObjectNameEventIcon = "EventIcon";					//イベントアイコンオブジェクト名.
						private const string ObjectNameRemainingTimeBar = "RemainingTimeBar";	//アトリエ用残り時間バーオブジェクト名.
						private const string ObjectNameAtelierHelpIcon = "AtelierHelpIcon";		//アトリエお手伝い用アイコンオブジェクト名.
						private const string ObjectNameAtelierCompleteIcon = "AtelierCompleteIcon";//アトリエ完成用アイコンオブジェクト名.
						private const string ObjectNameTimeShortButton = "TimeShortButton";		//時短使用ボタン名.
						private const string ObjectNameUseButton = "UseButton";					//使用ボタンボタン名.
			
						/// <summary>
						/// Keys of the API reply dictionaries; ticket_count is also reused as the
						/// PlayerPrefs key for the stored ticket count.
						/// </summary>
						private const string ApiRecieveDataKeyAtelierName = "atelier_name";						//アトリエ名受信データキー.
						private const string ApiRecieveDataKeyCreateTime = "create_time";						//作成時間受信データキー.
						private const string ApiRecieveDataKeyRemainingTime = "remaining_time";					//残り時間受信データキー.
						private const string ApiRecieveDataKeyIncentiveAppliPoint = "incentive_appli_point";	//獲得応援ポイント受信データキー.
						private const string ApiRecieveDataKeyRouletteFlag = "roulette_flag";					//ルーレットフラグ受信データキー.
						private const string ApiRecieveDataKeyTownAtelieId = "town_atelie_id";					//町アトリエID受信データキー.
						private const string ApiRecieveDataKeyRouteId = "route_id";								//ルートID受信データキー.
						private const string ApiRecieveDataKeyLevelId = "level_id";								//グレードID受信データキー.
						private const string ApiRecieveDataKeyCharaId = "chara_id";								//コラボキャラID受信データキー.
						private const string ApiRecieveDataKeyTownLevel = "town_level";							//町レベル受信データキー.
						private const string ApiRecieveDataKeyFeverScore = "fever_score";						//フィーバースコア受信データキー.
						private const string ApiRecieveDataKeyScore = "score";									//スコア受信データキー.
						private const string ApiRecieveDataKeyGetAppliPoint = "get_appli_point";	//獲得応援ポイント受信データキー.
						private const string ApiRecieveDataKeyBondsLevel = "bonds_level";	//絆レベル受信データキー.
						private const string ApiRecieveDataKeyHomePartyPoint = "home_party_point";	//我が家パーティーポイント受信データキー.
						private const string ApiRecieveDataKeyTicket = "ticket_count";	//勤怠カード枚数受信データキー.
						private const string ApiRecieveDataKeyAppliPoint = "appli_point";	//応援ポイント受信データキー.
						private const string ApiRecieveDataKeyExchangeCoin = "exchange_coin";	//金貨受信データキー.
			
						private GameObject charaAvatar;						//キャラアバターオブジェクト.
						private GameObject eventIcon;							//イベントアイコンオブジェクト.
						private GameObject atelierRemainingTimeBar;			//アトリエ用残り時間バーオブジェクト.
						private GameObject atelierHelpIcon;					//アトリエお手伝い用アイコンオブジェクト.
						private GameObject atelierCompleteIcon;				//アトリエ完成用アイコンオブジェクト.
						/// <summary>
						/// Popup window holders are created on first use and reused while they
						/// exist; the panel fields get a new instance on every call.
						/// </summary>
						private GameObject popUpWindow;						//ポップアップウィンドウ.
						private GameObject atelierDetail;						//アトリエ詳細.
						private GameObject popUpUseItemWindow;						//ポップアップウィンドウ.
						private GameObject useShortItemPanel;						//時短アイテム使用パネルオブジェクト.
						private IDictionary atelierTopParam;					//初期パラメータ.
						/// <summary>
						/// Starts at 0, None, so taps do nothing until a top API reply with an
						/// atelier name arrives.
						/// </summary>
						private int atelierStatusType;							//アトリエ状態タイプ.
						private DateTime startTime;								//残り時間バー計測用 開始時間
						private DateTime endTime;								//残り時間バー計測用 終了時間
			
			
						/// <summary>
						/// Awake this instance.
						/// </summary>
						private void Awake ()
						{
								// GameObject.Find searches active objects by name, so TouchArea
								// must be active when this Awake runs; the rest of the chain is
								// looked up beneath it.
								GameObject touchArea = GameObject.Find(ObjectNameTouchArea).gameObject;
								charaAvatar = touchArea.transform.FindChild(ObjectNameCharaAvatar).gameObject;
								eventIcon = charaAvatar.transform.FindChild(ObjectNameEventIcon).gameObject;
								atelierRemainingTimeBar = eventIcon.transform.FindChild(ObjectNameRemainingTimeBar).gameObject;
								atelierHelpIcon = eventIcon.transform.FindChild(ObjectNameAtelierHelpIcon).gameObject;
								atelierCompleteIcon = eventIcon.transform.FindChild(ObjectNameAtelierCompleteIcon).gameObject;
				
								// All three icons start hidden, so nothing shows before the top
								// API reply decides the status.
								atelierRemainingTimeBar.SetActive(false);
								atelierHelpIcon.SetActive(false);
								atelierCompleteIcon.SetActive(false);
						} 
			
						/// <summary>
						/// Start this instance.
						/// </summary>
						private void Start ()
						{
								// The call is made in Start, after Awake has cached the widgets
								// its reply handler uses.
								TownAtelierTopApi();
						}
			
						/// <summary>
						/// Update this instance.
						/// </summary>
						private void Update ()
						{
				//	イベントアイコンを正しい向きにする.
								if(charaAvatar.transform.localScale.x >= 0){
										eventIcon.transform.localScale = new Vector3(1,1,1);
								}else{
										eventIcon.transform.localScale = new Vector3(-1, 1, 1);
								}
						} 
			
			
						/// <summary>
						/// TownAtelierTop「TOWNアトリエ」API.
						/// </summary>
						public void TownAtelierTopApi()
						{	
								// The callback and API name are set before SendData and
								// ApiBegin(false); the complete call below follows the same order
								// with its own callback.
								CallbackFunction = TownAtelierTopApiFinish;
								CallApi = ApiNameTownAtelierTop;
				
								IDictionary sendData = new Dictionary<string, object> ();
								sendData["device_id"] = PlayerPrefs.GetString("device_uid");
				
								SendData = sendData;
								ApiBegin (false);
						}
			
						/// <summary>
						/// TownAtelierTop「アトリエ完了」API.
						/// </summary>
						public void TownAtelierCompleteApi()
						{	
								CallbackFunction = TownAtelierCompleteApiFinish;
								CallApi = ApiNameTownAtelierComplete;
				
								IDictionary sendData = new Dictionary<string, object> ();
								sendData["device_id"] = PlayerPrefs.GetString("device_uid");
				
								SendData = sendData;
								ApiBegin (false);
						} 
			
						/// <summary>
						/// API終了処理.
						/// </summary>
						protected override void ApiFinish (System.Collections.IDictionary receiveData)
						{
						}
			
						/// <summary>
						/// 「TOWNアトリエ」終了処理.
						/// </summary>
						/// <param name="receiveData">Receive data.</param>
						private void TownAtelierTopApiFinish (System.Collections.IDictionary receiveData)
						{
								// A null reply leaves status, times and icons as they were.
								if (receiveData != null) {
										//	残り枚数の更新.
										PlayerPrefs.SetInt(ApiRecieveDataKeyTicket, (int) Convert.ToDouble( receiveData[ApiRecieveDataKeyTicket]));
										//	アトリエ情報を取得
										atelierTopParam = receiveData;
										//	アトリエ状況に応じてアイコン表示を変える.
										if(atelierTopParam[ApiRecieveDataKeyAtelierName] != null){
												// An atelier counts as complete when remaining_time
												// is zero or less, otherwise as in progress with the
												// bar shown; the bar's times are set up in both
												// cases.
												if(Convert.ToInt32(atelierTopParam[ApiRecieveDataKeyRemainingTime]) <= 0){
														atelierStatusType = (int)EAtelierStatusType.Complete;
														atelierCompleteIcon.SetActive(true);
												}else{
														atelierStatusType = (int)EAtelierStatusType.Create;
														atelierRemainingTimeBar.SetActive(true);
												}				

												// 残り時間計測
												System.DateTime dateNow = System.DateTime.Now;
												// 作成にかかる時間を取得
												int remainingTime = Convert.ToInt32( atelierTopParam[ApiRecieveDataKeyRemainingTime] );
												
												// create_time is scaled by 60 and treated as
												// seconds, like remaining_time; e.g. create_time 30
												// and remaining_time 600 give 1800 and diff 1200.
												int createTime = Convert.ToInt32( atelierTopParam[ApiRecieveDataKeyCreateTime] ) * 60;
												int diff = createTime - remainingTime;
												
												// Both ends are anchored to the local clock at reply
												// time: with the numbers above, startTime is 1200 s
												// before now and endTime 600 s after, and a complete
												// atelier gets an endTime at or before now.
												startTime = dateNow.AddSeconds(-diff);
												endTime = dateNow.AddSeconds(remainingTime );
												
												// 残りバー
												atelierRemainingTimeBar.GetComponent<ProgressBarTimerController>().setProgress( startTime, endTime, this.gameObject );
												
												//	イベントアイコンにタップ時の対応を実装.
												eventIcon.GetComponent<UIButtonMessage>().target = this.gameObject;
												// The tap handler is wired by name through
												// UIButtonMessage, so OnEventIconTap must keep this
												// exact name; it is wired only when an atelier
												// exists.
												eventIcon.GetComponent<UIButtonMessage>().functionName = "OnEventIconTap";
				
										}else{
												// No atelier: only the status changes, while the
												// icons and times stay as they were.
												atelierStatusType = (int)EAtelierStatusType.None;
										}
								}
						}
						
						/// <summary>
						/// 「アトリエ完了」終了処理.
						/// </summary>
						/// <param name="receiveData">Receive data.</param>
						private void TownAtelierCompleteApiFinish (System.Collections.IDictionary receiveData)
						{	
								// A null reply leaves the complete icon and Complete status in
								// place, so the event icon can be tapped again to retry.
								if (receiveData != null) {
										//	残り枚数の更新.
										PlayerPrefs.SetInt(ApiRecieveDataKeyTicket, (int) Convert.ToDouble( receiveData[ApiRecieveDataKeyTicket]));
										//	アトリエ完成アイコンを非表示
										atelierCompleteIcon.SetActive(false);
										//	アトリエ状態を無しに変更
										atelierStatusType = (int)EAtelierStatusType.None;
										//	応援ポイント獲得演出
										DisplayAppliPointGetIcon(Convert.ToInt32(receiveData[ApiRecieveDataKeyGetAppliPoint]));
								}
						}
			
						/// <summary>
						/// アトリエ完成演出アイコン表示.
						/// </summary>
						private void ProgressComplete(){
								// Switches to the complete state, after which an event icon tap
								// calls the complete API instead of opening the detail.
								atelierCompleteIcon.SetActive(true);
								atelierStatusType = (int)EAtelierStatusType.Complete;
								atelierHelpIcon.SetActive(false);
								atelierRemainingTimeBar.SetActive(false);
						}
			

			
						/// <summary>
						/// 画面をタッチしたら.
						/// </summary>
						/// <param name="gesture">Gesture.</param>
						private void OnTap (TapGesture gesture)
						{
								// Casts a ray up to 100 units from the main camera through the tap
								// point; only a hit on an object with BaseAvatarController opens
								// the detail, and only when an atelier exists.
								Ray ray = Camera.main.ScreenPointToRay(new Vector3(gesture.Position.x, gesture.Position.y, 0));
								RaycastHit hit = new RaycastHit();
								if (Physics.Raycast(ray, out hit, 100)) {
										if(hit.collider.gameObject.GetComponent<BaseAvatarController>() != null){
												if(atelierStatusType != (int)EAtelierStatusType.None){
														DisplayAtelierDetail();
												}
										}
								}
						}
						
						/// <summary>
						/// イベントアイコンタップ処理.
						/// </summary>
						private void OnEventIconTap(){
								// In progress opens the detail popup; complete calls the complete
								// API; any other status does nothing.
								if(atelierStatusType == (int)EAtelierStatusType.Create){
										DisplayAtelierDetail ();
								}else if(atelierStatusType == (int)EAtelierStatusType.Complete){
										TownAtelierCompleteApi();
								}
						}
			
						/// <summary>
						/// お手伝い詳細表示.
						/// </summary>
						private void DisplayAtelierDetail(){
								// The window is made once and reused; Unity treats a destroyed
								// object as null here, so a closed window is rebuilt.
								if (!popUpWindow) {
										popUpWindow = (GameObject)Instantiate (Resources.Load (ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
										popUpWindow.layer = 0;
										popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
										popUpWindow.transform.localPosition = new Vector3 (0, 65, -100);
										popUpWindow.transform.localScale = new Vector3 (1, 1, 1);

								}
								// A new detail panel is instantiated on every call and handed to
								// the window through PUGameObject.
								atelierDetail = (GameObject)Instantiate (Resources.Load (ResourcesPathAtelierDetailPanel), Vector3.zero, Quaternion.identity);
								atelierDetail.layer = 0;
								atelierDetail.transform.localPosition = new Vector3 (0, 0, -2);
								atelierDetail.transform.localScale = new Vector3 (1, 1, 1);
				
								// アトリエ詳細パネルのControllerのパラメータに表示用のデータを渡す.
								atelierDetail.GetComponent<AtelierDetailPopUpWindowController> ().SetParam (atelierTopParam, startTime, endTime);
				
								popUpWindow.SendMessage ("PUGameObject", atelierDetail);
						
								// The button is looked up and wired by name on each new panel, so
								// OnTimeShortButton must keep this name.
								atelierDetail.transform.FindChild (ObjectNameTimeShortButton).GetComponent<UIButtonMessage> ().target = this.gameObject;
								atelierDetail.transform.FindChild (ObjectNameTimeShortButton).GetComponent<UIButtonMessage> ().functionName = "OnTimeShortButton";  
						
								popUpWindow.SendMessage ("SetSize", "Medium");
								popUpWindow.SendMessage ("Active", true);
										
						}
			
			
						/// <summary>
						/// 時短利用アイテム表示.
						/// </summary>
						private void DisplayUseShortTimePanel(){
								//	残り時間計算
								TimeSpan timeDiff = endTime - System.DateTime.Now;

								// A separate window from the detail one, placed at z -150 rather
								// than -100, so both can exist at once.
								if (!popUpUseItemWindow) {
										popUpUseItemWindow = (GameObject)Instantiate (Resources.Load (ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
										popUpUseItemWindow.layer = 0;
										popUpUseItemWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
										popUpUseItemWindow.transform.localPosition = new Vector3 (0, 0, -150);
										popUpUseItemWindow.transform.localScale = new Vector3 (1, 1, 1);
										
								}
								useShortItemPanel = (GameObject)Instantiate (Resources.Load (ResourcesPathUseTimeShortItemPanel), Vector3.zero, Quaternion.identity);
								useShortItemPanel.layer = 0;
								useShortItemPanel.transform.localPosition = new Vector3 (0, 0, -2);
								useShortItemPanel.transform.localScale = new Vector3 (1, 1, 1);
								
								//　アイテム選択用ウィンドウ
								UseTimeShortItemWindowController setter 
										= useShortItemPanel.GetComponent<UseTimeShortItemWindowController> ();
								setter.SetCallBack (this.gameObject, "UseTimeShortItemFinish"); //　コールバックが帰ってくる先と呼び出し先を設定
								// The remaining seconds computed at the top, truncated, go to the
								// item panel along with the town atelier screen type.
								setter.SetParam ((int)timeDiff.TotalSeconds, Config.TimeShortScreenType.TownAtelier, 1, false);
								popUpUseItemWindow.SendMessage ("PUGameObject", useShortItemPanel);	//NGUIデザインキットの仕様上、オブジェクトのセットを呼びだしてからパネルの大きさを決める。
								popUpUseItemWindow.SendMessage ("SetSize", "Large");
								popUpUseItemWindow.SendMessage ("Active", true);
						}
			
						/// <summary>
						/// 応援ポイント獲得演出.
						/// </summary>
						private void DisplayAppliPointGetIcon(int appliPoint){
				
								// Parented to the event icon so it moves and flips with it; it
								// destroys itself once its icon and label moves have both
								// finished.
								GameObject appliPointGetIcon = (GameObject)Instantiate (Resources.Load (ResourcesPathAppliPointGetIcon), Vector3.zero, Quaternion.identity);
								appliPointGetIcon.layer = 0;
								appliPointGetIcon.transform.parent = eventIcon.transform;
								appliPointGetIcon.transform.localPosition = new Vector3 (0, 0, -2);
								appliPointGetIcon.transform.localScale = new Vector3 (1, 1, 1);
								appliPointGetIcon.GetComponent<AppliPointGetIconController>().SetAppliPoint(appliPoint);
		
						}
			
						/// <summary>
						/// 時短ボタン.
						/// </summary>
						private void OnTimeShortButton(){
								DisplayUseShortTimePanel();
							
						}
			
						/// <summary>
						/// 時間短縮アイテム実装TAP.
						/// </summary>
						private void UseTimeShortItemFinish(IDictionary timeShortParam){
								// timeShortParam is not read; every finished item use leads to the
								// same fade-out and level load.
								NGUIFadeInAndOut.FadeOutApplicationLoadLevel(34);	//WEBviewを使っているので、ロードレベルで強制遷移
						}
						
				}
		}	
}
