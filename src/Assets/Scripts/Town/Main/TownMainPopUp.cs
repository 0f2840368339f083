/*
 * Runs the pop-up dialogs for one placed interior piece and for room expansion in a town scene,
 * and points NGUI button targets at this object so its private handlers receive the clicks.
 * Handlers build or reuse a shared PopUpWindowDNGUI prefab instance and configure it through
 * SendMessage calls (size, content prefab, label, yes/no targets) before sending Active with true.
 * The piece's state is read from TownMainData, keyed by transform.parent. JudgeType sets cleanFlg
 * and gradeUpFlg, and it must run before any code that reads them. Expansion purchases go through
 * the BaseDataAccess fields CallApi, SendData and CallbackFunction, and the callbacks choose the
 * success or failure dialog.
 */
using UnityEngine;
using System.Collections;
using static Town.TownMainConfig;
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Data;

namespace Town.Main
{
	public class TownMainPopUp : BaseDataAccess
	{
		/// <summary>
		/// API name that both expansion requests assign to CallApi.
		/// </summary>
		public string CallApiTownMainExpansion = "town_main_expansion_api";
		/// <summary>
		/// Main dialog instance, created lazily by instantiatePopUpWindow. Several handlers destroy
		/// it and set it to null so that the next call builds a fresh window; Unity's overloaded
		/// bool test treats a destroyed object as false.
		/// </summary>
		private GameObject PopUpWindowClone;			
		/// <summary>
		/// Separate window used only by the time-short flow, placed at local z -150 instead of
		/// -330.
		/// </summary>
		private GameObject TimeShortPopUpWindowClone;
		
		private TownMainController townMainController;
		private TownComboAnimationSetter townComboAnimationSetter;
		private TownMainData interiorData;
		
		/// <summary>
		/// Set only by JudgeType; at most one of cleanFlg and gradeUpFlg is true at a time.
		/// </summary>
		private bool cleanFlg;
		private bool gradeUpFlg;
		/// <summary>
		/// Extension count used by the expansion handlers when interiorData is null, which happens
		/// outside the scene where Start fills it.
		/// </summary>
		private int extendNum;
		private DBAccessUtility DBAccessUtility;
	
		public TownMainPopUp (){
		}
	
		void Awake()
		{
		}

		/// <summary>
		/// References are looked up only when the loaded level index is 37. In any other scene
		/// interiorData, townMainController, townComboAnimationSetter and DBAccessUtility stay
		/// null, so only the expansion handlers that check interiorData can run there.
		/// </summary>
		void Start(){
		    if (Application.loadedLevel == 37){
				GameObject pickupComboDataObj = GameObject.Find("TownMainData");
				interiorData = pickupComboDataObj.GetComponent<TownMainData>();
				
				townMainController = GameObject.Find("TownMainController").GetComponent<TownMainController>();
				townComboAnimationSetter = GameObject.Find("TownMainController").transform.GetComponent<TownComboAnimationSetter>();
				
				DBAccessUtility = GameObject.Find("TownMainController").GetComponent<DBAccessUtility>();
			}
		}	

		/// <summary>
		/// Does nothing while a live clone exists, so callers reuse the current window and its
		/// content. Otherwise it first deactivates and immediately destroys any object already
		/// named PopUpWindowDNGUI, so only one window with that name exists. It then creates a new
		/// one under Anchor at local z -330 with unit scale.
		/// </summary>
		private void instantiatePopUpWindow(){
			GameObject gmob = null;
			if (!PopUpWindowClone) {
				gmob = GameObject.Find("PopUpWindowDNGUI");
				if(gmob != null){
					gmob.SendMessage("Active",false);
					UnityEngine.Object.DestroyImmediate(gmob);
				}
				PopUpWindowClone = (GameObject)UnityEngine.Object.Instantiate( Resources.Load("Prefab/PopUpWindowDNGUI"),Vector3.zero,Quaternion.identity );
				PopUpWindowClone.name = "PopUpWindowDNGUI"; 
				PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				PopUpWindowClone.transform.localPosition = new Vector3(0,0,-330);
				PopUpWindowClone.transform.localScale = new Vector3(1,1,1);
				PopUpWindowClone.layer = 0;
			}
		}

		/// <summary>
		/// Same replace-by-name step as instantiatePopUpWindow, but for the time-short window. The
		/// Large size and close button are set only once, when the window is created.
		/// </summary>
		private void instantiateTimeShortPopUpWindow(){
			GameObject gmob = null;
			if (!TimeShortPopUpWindowClone) {
				gmob = GameObject.Find("PopUpWindowDNGUI");
				if(gmob != null){
					gmob.SendMessage("Active",false);
					UnityEngine.Object.DestroyImmediate(gmob);
				}
				TimeShortPopUpWindowClone = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"),Vector3.zero,Quaternion.identity );
				TimeShortPopUpWindowClone.name = "PopUpWindowDNGUI"; 
				TimeShortPopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				TimeShortPopUpWindowClone.transform.localPosition = new Vector3(0,0,-150);
				TimeShortPopUpWindowClone.transform.localScale = new Vector3(1,1,1);
				TimeShortPopUpWindowClone.layer = 0;
				
				TimeShortPopUpWindowClone.SendMessage("SetSize","Large");
				TimeShortPopUpWindowClone.SendMessage("CloseButtonCreate");
			}
		}				
		
		/// <summary>
		/// Fills the info pop-up after OnInterio has loaded the PopupButtons content, because every
		/// label and button here is found by name in that content. JudgeType runs first because the
		/// two flags decide the text, the gauge value and which buttons survive.
		/// </summary>
		private void makeInteriorInfoObject(){
			DateTime now = System.DateTime.Now;
			JudgeType();

			GameObject levelTableObj = GameObject.Find("LevelTable");
			GameObject interiorLevelObj = GameObject.Find("InteriorLevelInfo");
			int level = interiorData.GetInteriorLevel(transform.parent);
			int constTap = interiorData.GetInteriorLevelupTapCondition(transform.parent);
			int constPoint = interiorData.GetInteriorLevelupPointCondition(transform.parent);
			// A positive point condition means the piece can still level up, so stars and
			// remaining taps are shown, and the tap label is removed during a grade-up. Level 3
			// shows stars only. Any other case hides all level UI.
			if(constPoint > 0){
				setLevelIcon(levelTableObj,level);
				if(gradeUpFlg){
					Destroy(interiorLevelObj);
				}
				else{
					interiorLevelObj.transform.GetComponent<UILabel>().text = string.Format("[5c4a54]次のレベルまで[5c4a54][52b3a7]あと" + constTap + "回[52b3a7][5c4a54]掃除[5c4a54]" );
				}
			}
			else if(level == 3){
				setLevelIcon(levelTableObj,level);	//頂点のとき
			}
			else{
				GameObject tableLbl = GameObject.Find("LevelLabel");		//建設中のとき
				tableLbl.SetActive(false);
				levelTableObj.SetActive(false);
				interiorLevelObj.SetActive(false);
			}
			
			GameObject interiorNameObj = GameObject.Find("InteriorName");					
			GameObject interiorInfoObj = GameObject.Find("InteriorInfo");			
			interiorNameObj.transform.GetComponent<UILabel>().text = string.Format("[f7398e]"+ interiorData.GetInteriorName(transform.parent) +"[f7398e]");
			float percent = 0.0f;
			if(cleanFlg){
				DateTime nextTapDate = interiorData.GetInteriorNextTapDate(transform.parent);
				TimeSpan span = nextTapDate - now;
				// Hours are Days*24+Hours so that long waits show total hours; for example, 1 day
				// 2 h 5 min 9 s is shown as 26, 5 and 9.
				interiorInfoObj.transform.GetComponent<UILabel>().text = string.Format("[f7398e]あと{0}時間{1}分{2}秒[f7398e][5c4a54]で\nお掃除[5c4a54]",span.Days*24+span.Hours,span.Minutes,span.Seconds);
				double cleanIntarval = interiorData.GetInteriorCleanInterval(transform.parent);
				// The last tap is rebuilt as nextTapDate minus the clean interval, so def2 equals
				// the interval and percent is the elapsed fraction. Example: with a 60-minute
				// interval and the next tap 15 minutes away, def1 is 45 minutes and percent is
				// 0.75.
				DateTime lastTap = nextTapDate.AddMinutes(-cleanIntarval);
                TimeSpan def2 = nextTapDate-lastTap; // 間
                TimeSpan def1 = now - lastTap; // 今 
                percent = (float)(def1.TotalMinutes / def2.TotalMinutes);
			}
			else if(gradeUpFlg){
				DateTime finishTime = interiorData.GetInteriorGradeUpFinishDate(transform.parent);
				double gradeUpMinutes = interiorData.GetInteriorGradeUpRequireTime(transform.parent);
				// The start is finish minus the required minutes. Example: 120 required minutes
				// with 30 left puts the start 90 minutes ago, so percent is 90/120 = 0.75.
				DateTime startTime = finishTime.AddMinutes(-gradeUpMinutes);
				TimeSpan span = finishTime - now;
				interiorInfoObj.transform.GetComponent<UILabel>().text = string.Format("[f7398e]あと{0}時間{1}分{2}秒[f7398e][5c4a54]で\n工事完了[5c4a54]",span.Days*24+span.Hours,span.Minutes,span.Seconds);
                TimeSpan nowSpan = now - startTime; // 今	
				percent =(float) (nowSpan.TotalMinutes/gradeUpMinutes); 
			}
			else{ 
				// With no countdown running, the piece is ready now, so the gauge is full.
				interiorInfoObj.transform.GetComponent<UILabel>().text = string.Format("[f7398e]あと0秒[f7398e][5c4a54]で\nお掃除[5c4a54]");
				percent = 1.0f;
			}			
			ProgressBarStatusController gauge = GameObject.Find("Gauge").GetComponent<ProgressBarStatusController>();
			gauge.setProgress(percent);
			// These buttons belong to the loaded PopupButtons content. Put is removed during a
			// grade-up, and the time-short button is kept only while a clean or grade-up countdown
			// is running.
			GameObject moveBtn = GameObject.Find("0_MoveButton"); 
			GameObject changeBtn = GameObject.Find("1_ChangeButton"); 
			GameObject putBtn = GameObject.Find("2_PutButton"); 
			GameObject sellBtn = GameObject.Find("3_SellButton"); 
			GameObject timeBtn = GameObject.Find("TimeShortButton"); 
			moveBtn.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
			changeBtn.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
			if(gradeUpFlg){
				Destroy(putBtn);
			}
			else{
				putBtn.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
			}		
			sellBtn.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
			if(gradeUpFlg == true || cleanFlg == true ){
				timeBtn.transform.GetComponent<UIButtonMessage>().target = this.gameObject;	
			}else{
				Destroy(timeBtn);	
			}
		}
		
		/// <summary>
		/// Swaps the sprite on children named 1_Level up to Level_Level; a level of 0 or below
		/// changes nothing. Each of those children must exist, or FindChild returns null.
		/// </summary>
		private void setLevelIcon(GameObject LevelTableObj, int Level){
			for(int i=1;i<=Level;i++){
				UISprite LevelTable = LevelTableObj.transform.FindChild(i+"_Level").GetComponent<UISprite>();
				LevelTable.spriteName = "IconLivingGrade";
			}
		}
		
		/// <summary>
		/// In Change mode, tapping a piece picks it as the change target instead of opening the
		/// pop-up, and the mode is reset to Normal first.
		/// </summary>
		private void OnInterio(){
			if (townMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Change)
			{
				townMainController.SetUpdateMode(TownMainConfig.UpdateMode.Normal);
				townMainController.ChangeMode (gameObject);
			}
			else {
				// Order matters: the window must exist and its content must be loaded before
				// makeInteriorInfoObject looks up labels by name, and Active is sent last.
				instantiatePopUpWindow();
				PopUpWindowClone.SendMessage("SetSize","Small");
				PopUpWindowClone.SendMessage("PUGameObject","TownMain/PopupButtons");
				makeInteriorInfoObject();
				PopUpWindowClone.SendMessage("Active",true);
			}
		}
				
		/// <summary>
		/// Decides whether there is room to move this piece. Area ids 1 and 3 depend only on their
		/// PlayerPrefs free-area key not being "0". Ids 2 and 4 also check occupancy flags for
		/// nearby slots when the key is "0". Any id outside 1 to 4 leaves moveFlg false.
		/// </summary>
		private void OnMoveButton(){
			string name = string.Empty;
			int num = 0;
			bool moveFlg = false;
			
			PopUpWindowClone.SendMessage("Active",false);
			switch(interiorData.GetPartAreaId(transform.parent)){
				case 1:
					if(PlayerPrefs.GetString("free_floor_one_area") != "0")
					{
						moveFlg = true;
					}
					break;
				case 2:
					if(PlayerPrefs.GetString("free_floor_two_area") != "0")
					{
						moveFlg = true;
					}
					else{
						// The name of the great-grandparent selects which controller occupancy
						// table applies: town, garden, or a per-room table.
						name = transform.parent.transform.parent.transform.parent.name;
						if(name == "TownContainer"){
							// The parent's name is parsed as a TownArea value to get a slot index.
							// Slot num+2 is checked when num is at most 26, and slot num-1 when
							// num is above 14; either one being false allows the move. Example:
							// num 20 checks slots 22 and 19.
							num =(int)System.Enum.Parse(typeof(TownMainConfig.TownArea),transform.parent.name);
							if(num<=26){
								if(townMainController.townFloorInteriorSetInfo[num+2] == false){
									moveFlg = true;
								}
							}
							if(num>14){
								if(townMainController.townFloorInteriorSetInfo[num-1] == false){
									moveFlg = true;
								}
							}
						}else if(name == "GardenContainer"){
							// Garden slots use the same rule with bounds 10 and 6; for example,
							// num 8 checks slots 10 and 7.
							num =(int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea),transform.parent.name);
							if(num<=10){
								if(townMainController.gardenFloorInteriorSetInfo[num+2] == false){
									moveFlg = true;
								}
							}
							if(num>6){
								if(townMainController.gardenFloorInteriorSetInfo[num-1] == false){
									moveFlg = true;
								}
							}
						}else{
							num =(int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea),transform.parent.name);
							if(num<=10){
								// The characters of the container name from index 14 onward are
								// parsed as an integer that picks the room's array. A name shorter
								// than 15 characters, or one whose tail is not a number, throws
								// here.
								if(townMainController.roomFloorInteriorSetInfo[Convert.ToInt32(name.Substring(14))][num+2] == false){
									moveFlg = true;
								}
							}
							if(num>6){
								if(townMainController.roomFloorInteriorSetInfo[Convert.ToInt32(name.Substring(14))][num-1] == false){
									moveFlg = true;
								}
							}
						}
					}
					break;
				case 3:	
					if(PlayerPrefs.GetString("free_sfloor_one_area") != "0")
					{
						moveFlg = true;
					}
					break;
				case 4:
					if(PlayerPrefs.GetString("free_sfloor_two_area") != "0")
					{
						moveFlg = true;
					}
					else{
						name = transform.parent.transform.parent.transform.parent.name;
						if(name == "TownContainer"){
							// Small floor in town: slot num+2 is checked when num is at most 11,
							// and num-1 when num is above 0, so num 0 checks only slot 2.
							num =(int)System.Enum.Parse(typeof(TownMainConfig.TownArea),transform.parent.name);
							if(num<=11){
								if(townMainController.townSmallFloorInteriorSetInfo[num+2] == false){
									moveFlg = true;
								}
							}
							if(num>0){
								if(townMainController.townSmallFloorInteriorSetInfo[num-1] == false){
									moveFlg = true;
								}
							}
						}else if(name == "GardenContainer"){
							num =(int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea),transform.parent.name);
							// Small garden and room slots use bounds 3 and 0 with the same
							// plus-two and minus-one neighbours.
							if(num<=3){
								if(townMainController.gardenSmallFloorInteriorSetInfo[num+2] == false){
									moveFlg = true;
								}
							}
							if(num>0){
								if(townMainController.gardenSmallFloorInteriorSetInfo[num-1] == false){
									moveFlg = true;
								}
							}
						}else{
							num =(int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea),transform.parent.name);
							if(num<=3){
								if(townMainController.roomSmallFloorInteriorSetInfo[Convert.ToInt32(name.Substring(14))][num+2] == false){
									moveFlg = true;
								}
							}
							if(num>0){
								if(townMainController.roomSmallFloorInteriorSetInfo[Convert.ToInt32(name.Substring(14))][num-1] == false){
									moveFlg = true;
								}
							}
						}
					}
					break;
				default:
					break;
			}
			// With no free slot found, the no-space dialog opens instead of move mode.
			if(moveFlg == true){
				townMainController.MoveInterior(gameObject);
			}
			else {
				NotMoveInterior();
			}			
		}
		
		/// <summary>
		/// Hides the info window and hands this piece to the controller's change flow.
		/// </summary>
		private void OnChangeButton(){
			PopUpWindowClone.SendMessage("Active",false);
			townMainController.ChangeInterior (gameObject);
		}
		
		/// <summary>
		/// If the main window is gone, any window with the same name is cleared and a new one is
		/// made, so the confirm dialog always has a target. Yes calls OnPutYes while storage is
		/// below its maximum; otherwise the full-storage content is shown and Yes calls
		/// OnShowItemInterior.
		/// </summary>
		private void OnPutButton(){
			if(PopUpWindowClone != null){
				PopUpWindowClone.SendMessage("Active",false);						
			}else{
				GameObject gmob = GameObject.Find("PopUpWindowDNGUI");
				if(gmob != null){
					gmob.SendMessage("Active",false);
					UnityEngine.Object.DestroyImmediate(gmob);
				}
				
				instantiatePopUpWindow();
			}
			PopUpWindowClone.SendMessage("SetSize","Small");
			PopUpWindowClone.SendMessage("PUYNButton",gameObject);

			if(interiorData.GetTownPartsCount() < interiorData.GetTownPartsCountMax()){
				PopUpWindowClone.SendMessage("PUYesButtonMethodSetter","OnPutYes");
				PopUpWindowClone.SendMessage("PULabel",interiorData.GetInteriorName (gameObject.transform.parent) + "を\nインテリア倉庫に戻しますか？");
			}
			else
			{
				PopUpWindowClone.SendMessage("PUYesButtonMethodSetter","OnShowItemInterior");
				PopUpWindowClone.SendMessage("PUGameObject","TownMain/PopUpConfirm");
			}
			PopUpWindowClone.SendMessage("Active",true);
		}
		
		/// <summary>
		/// The combo reset and PutInterior use the parent names and area id, so they run while the
		/// hierarchy is still intact. Unity's Destroy is deferred to the end of the frame, so
		/// transform.parent is still readable for the notification update that follows it.
		/// </summary>
		private void OnPutYes(){
			PopUpWindowClone.SendMessage("Active",false);
			
			townComboAnimationSetter.ResetComboAnimation(transform.parent.parent.transform.parent.name,interiorData.GetPartAreaId(transform.parent),transform.parent.name);
			townMainController.PutInterior(gameObject.transform.parent.gameObject);
			Destroy(PopUpWindowClone);
			Destroy(gameObject);
			
			/* ローカル通知更新 */
			LocalNotificationUtility.UpdateLocalNotificationCleaningSearchAll(interiorData,transform.parent);
		}
		
		/// <summary>
		/// Closes the dialog and opens the item pop-up from BaseWindowController.
		/// </summary>
		private void OnShowItemInterior(){
			PopUpWindowClone.SendMessage("Active",false);
			
			GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().ShowItemPopUp();
			Destroy(PopUpWindowClone);
		}
		
		/// <summary>
		/// Reuses the window that OnInterio opened, so PopUpWindowClone must already exist; Yes
		/// leads to OnSellYes.
		/// </summary>
		private void OnSellButton(){
			// アクティブ終了
			PopUpWindowClone.SendMessage("Active",false);
			PopUpWindowClone.SendMessage("PUYNButton",gameObject);
			PopUpWindowClone.SendMessage("PUYesButtonMethodSetter","OnSellYes");
			PopUpWindowClone.SendMessage("PULabel","インテリアを売りますか？");
			PopUpWindowClone.SendMessage("Active",true);
			
		}

		/// <summary>
		/// Opens the time-short item panel with the seconds still left. For a grade-up that is
		/// finish minus now; for cleaning it is next tap minus now; otherwise -1 is passed with the
		/// TownPick type. When the item is used, the panel calls back UseTimeShortItemFinish on
		/// this object.
		/// </summary>
		private void OnTimeShortButton(){
			int timeShortSec = 0;
			
			DateTime gradeUpFinishDate = new DateTime();
			DateTime nextTapDate = new DateTime();
			
			gradeUpFinishDate = interiorData.GetInteriorGradeUpFinishDate(transform.parent);
			nextTapDate = interiorData.GetInteriorNextTapDate(transform.parent);
			
			DateTime nowDate = DateTime.Now;
			TimeSpan span = TimeSpan.Zero;
			GameObject useTimeShortItem = null;			
			
			JudgeType();
			
			PopUpWindowClone.SendMessage("Active",false);
			instantiateTimeShortPopUpWindow();
			
			useTimeShortItem = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("TownAtelier/UseTimeShortItemPanel"),Vector3.zero,Quaternion.identity );
			useTimeShortItem.GetComponent<UseTimeShortItemWindowController>().SetCallBack(this.gameObject,"UseTimeShortItemFinish");
			if(gradeUpFlg == true){
				span = gradeUpFinishDate - nowDate;
				// The cast drops fractional seconds; for example, 1 h 30 min 0.8 s gives 5400.
				timeShortSec = (int) span.TotalSeconds;
				useTimeShortItem.GetComponent<UseTimeShortItemWindowController>().SetParam(timeShortSec,Config.TimeShortScreenType.TownParts,interiorData.GetInteriorUTownPartsId(transform.parent),false);
			}
			else if(cleanFlg == true){
				span = nextTapDate - nowDate;
				timeShortSec = (int) span.TotalSeconds;
				useTimeShortItem.GetComponent<UseTimeShortItemWindowController>().SetParam(timeShortSec,Config.TimeShortScreenType.TownPick,interiorData.GetInteriorUTownPartsId(transform.parent),false);
			}
			else{
				Debug.Log ("[OnTimeShortButton]Error TimeShort");
				useTimeShortItem.GetComponent<UseTimeShortItemWindowController>().SetParam(-1,Config.TimeShortScreenType.TownPick,interiorData.GetInteriorUTownPartsId(transform.parent),false);
			}
			
			TimeShortPopUpWindowClone.SendMessage("PUGameObject",useTimeShortItem);
			TimeShortPopUpWindowClone.SendMessage("Active", true);
			
		}
		
		/// <summary>
		/// Uses the flags left by the JudgeType call in OnTimeShortButton and does not recompute
		/// them. effect_point is taken as seconds to subtract; for example, a finish of 12:00 with
		/// 1800 becomes 11:30. When neither flag is set, the handler only closes the window.
		/// </summary>
		private void UseTimeShortItemFinish(IDictionary timeShortParam)
		{
            int time = Convert.ToInt32(timeShortParam["effect_point"]);
            DateTime gradeUpFinishDate = new DateTime();
            DateTime nextTapDate = new DateTime();
            DateTime tutorialMainTime = new DateTime();
            
            if(gradeUpFlg == true){
                gradeUpFinishDate = interiorData.GetInteriorGradeUpFinishDate(transform.parent);
                gradeUpFinishDate = gradeUpFinishDate.AddSeconds(-time);
                interiorData.SetInteriorGradeUpFinishDate(transform.parent,gradeUpFinishDate);
                // The progress bar is restarted from the derived start (new finish minus required
                // minutes) to the new finish, so the shortened duration shows as progress.
                tutorialMainTime = gradeUpFinishDate.AddMinutes(-interiorData.GetInteriorGradeUpRequireTime(transform.parent));
                this.gameObject.transform.FindChild("ProgressBarIcon").GetComponent<ProgressBarTimerController>().setProgress(tutorialMainTime,gradeUpFinishDate,null);
        
                // ローカル通知設定
                int uTownPartsId = interiorData.GetInteriorUTownPartsId(transform.parent);
                LocalNotificationUtility.UpdateLocalNotificationGradeUp(uTownPartsId, gradeUpFinishDate, interiorData.GetInteriorName(transform.parent));
                
                // おそうじ情報更新
                IDictionary receiveData = (IDictionary)timeShortParam["receive_data"];
                // During a grade-up the next tap date comes from the response's receive_data, not
                // from local arithmetic.
                DateTime nextDate = Convert.ToDateTime(receiveData["next_tap_date"]);
                interiorData.SetInteriorNextTapDate(transform.parent,nextDate);

                /* ローカル通知を更新する */
                LocalNotificationUtility.UpdateLocalNotificationCleaningSearchAll(interiorData,null);
            }
            else if(cleanFlg == true){
                nextTapDate = interiorData.GetInteriorNextTapDate(transform.parent);
                nextTapDate = nextTapDate.AddSeconds(-time);
                interiorData.SetInteriorNextTapDate(transform.parent,nextTapDate);

                /* ローカル通知を更新する */
                LocalNotificationUtility.UpdateLocalNotificationCleaningSearchAll(interiorData,null);
                // The shortened tap date is recorded in the local DB after the in-memory value and
                // notifications are updated.
                InsertNextTapChange(nextTapDate);
            }
            TimeShortPopUpWindowClone.SendMessage("Close");	
		}
		
		/// <summary>
		/// Builds a clean-tap payload with this piece's id, level 0, an empty last tap date, the
		/// new next tap date and a score of 0. It serialises the payload to JSON, encrypts it with
		/// DBAccessUtility.Encrypt, and inserts it into u_request under the key
		/// town_parts_count_up_api with request_flag "0" and a UTC Unix timestamp.
		/// </summary>
		private void InsertNextTapChange(DateTime nextTapDate){
			DBAccessUtility.InsertCondition insertCondition = new DBAccessUtility.InsertCondition();
	        Dictionary<string, string> receiveData = new Dictionary<string, string>();
	        receiveData.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.u_town_parts_id.ToString(), interiorData.GetInteriorUTownPartsId(transform.parent).ToString());
	        receiveData.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.level.ToString(), "0");
	        receiveData.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.last_tap_date.ToString(), "");
	        // HH gives 24-hour local time, for example 2024-01-05 18:07:00 rather than 06:07.
	        receiveData.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.next_tap_date.ToString(), nextTapDate.ToString("yyyy-MM-dd HH:mm:ss"));
	        receiveData.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.add_town_score.ToString(), "0");
	
	        Debug.Log("Next Tap Date is " + nextTapDate.ToString("yyyy-MM-dd HH:mm:ss"));
	        string json = MiniJSON.Json.Serialize(receiveData);
	        insertCondition.TableName = "u_request";
	        insertCondition.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.hash_value.ToString(), DBAccessUtility.Encrypt(json));
	        insertCondition.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "town_parts_count_up_api");
	        insertCondition.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString(), "0");
	        insertCondition.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.timestamp.ToString(), DBAccessUtility.ConvertToUnixTimestamp(DateTime.Now.ToUniversalTime(), 0));
	        DBAccessUtility.DBInsert(insertCondition);
		}
	
		/// <summary>
		/// The part id and names are read before SellInterior and Destroy. This piece's own
		/// notification is cancelled by id, and then the cleaning notifications are rebuilt.
		/// </summary>
		private void OnSellYes(){
			PopUpWindowClone.SendMessage("Active",false);
            townComboAnimationSetter.ResetComboAnimation(gameObject.transform.parent.transform.parent.transform.parent.name,interiorData.GetPartAreaId(transform.parent),transform.parent.name);

            // ローカル通知ストップ
			int uTownPartsId = interiorData.GetInteriorUTownPartsId(transform.parent);
			LocalNotificationPlugin.cancelLocalPush(uTownPartsId);
			
			/* ローカル通知を更新する */
			LocalNotificationUtility.UpdateLocalNotificationCleaningSearchAll(interiorData,transform.parent);
			
			townMainController.SellInterior(gameObject.transform.parent.gameObject);

			Destroy(PopUpWindowClone);
			
			Destroy(gameObject);
		}
				
		/// <summary>
		/// Only makes sure the main window exists; no content or Active message is sent.
		/// </summary>
		private void OnItem(){
			instantiatePopUpWindow();
		}
		
		/// <summary>
		/// Lets a caller supply the extension count where interiorData is unavailable.
		/// </summary>
		public void SetExtendNum(int num){
			extendNum = num;
		}

		/// <summary>
		/// In level 37 this only opens while the controller is in Normal mode. Counts below 2 show
		/// a Large window with both payment choices, counts 2 and 3 show a diamond-only window, and
		/// 4 or more shows a notice with an OK button.
		/// </summary>
		private void OnExtendButton(){
			int num = 0;
			if(Application.loadedLevel == 37){
                if(townMainController.GetUpdateMode() != TownMainConfig.UpdateMode.Normal){
                    return;
                }
               }
			
			if(interiorData != null){
                num = interiorData.GetExtendeNum();
            } else {
                num = extendNum;
            }
			instantiatePopUpWindow ();
			if(num < 4)
			{
				if(num < 2){
					PopUpWindowClone.SendMessage("SetSize","Large");
					PopUpWindowClone.SendMessage("PUGameObject","TownMain/PopupExtend");
				}
				else
				{
					PopUpWindowClone.SendMessage("SetSize","Small");
					PopUpWindowClone.SendMessage("PUGameObject","TownMain/PopupExtendDiamondOnly");
				}
				
				GameObject titleObj = GameObject.Find("TitleLable");
				GameObject coinObj = GameObject.Find("ExchangeCoinInfo");
				GameObject appliObj = null;
				if(num < 2){
					appliObj = GameObject.Find("AppliPointInfo");
				}
	
				titleObj.GetComponent<UILabel>().text = string.Format("[5c4a54]お部屋を拡張しますか？[5c4a54]");
				if(num == 0){
					// Coin cost is 5*(num+1), so 5, 10, 15 and 20 for counts 0 to 3. The point
					// cost is 30000 at count 0 and 60000 at count 1. At counts 2 and 3, appliObj
					// stays null and is never touched.
					coinObj.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}[5c4a54]",5);
					appliObj.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}[5c4a54]",30000);
				}
				else{
					coinObj.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}[5c4a54]",5*(num+1));
					if(num == 1){
						appliObj.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}[5c4a54]",60000*num);
					}
				}
			 	 
				if(num < 2){
					GameObject appliButn = GameObject.Find("AppliPointUseLabel");
					appliButn.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
				}
				GameObject coinButn = GameObject.Find("DiamondUseLabel");
				GameObject cncelButn = GameObject.Find("CancelLabel");
				coinButn.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
				cncelButn.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
			}
			else
			{
				PopUpWindowClone.SendMessage("SetSize","Small");
				PopUpWindowClone.SendMessage("PULabel",(string.Format("[5c4a54]お部屋の拡張はこれ以上できません。[5c4a54]")));
				PopUpWindowClone.SendMessage("PUOkButton",this.gameObject);
			}
			
			PopUpWindowClone.SendMessage("Active",true);
		}
		
		/// <summary>
		/// The old window is destroyed and set to null so that instantiatePopUpWindow builds a
		/// fresh one for the confirm step. The point amount shown matches OnExtendButton: 30000 at
		/// count 0, otherwise 60000*num. Yes calls OnExtendPoint.
		/// </summary>
		private void OnAppliPoint(){
			int num = 0;
			if(interiorData != null){
				num = interiorData.GetExtendeNum();
			} else {
				num = extendNum;
			}
			
			PopUpWindowClone.SendMessage("Active",false);
			Destroy(PopUpWindowClone);
			PopUpWindowClone = null;
			
            instantiatePopUpWindow();
            PopUpWindowClone.SendMessage("SetSize","Small");
            PopUpWindowClone.SendMessage("PUGameObject","TownMain/CointIcon");
            PopUpWindowClone.SendMessage("PUYNButton",this.gameObject);
            PopUpWindowClone.SendMessage("PUYesButtonMethodSetter","OnExtendPoint");

            if(num == 0){
                PopUpWindowClone.SendMessage("PULabel",(string.Format("[5c4a54]を{0}消費します。\nよろしいですか？[5c4a54]",30000)));       
            }else{
                PopUpWindowClone.SendMessage("PULabel",(string.Format("[5c4a54]を{0}消費します。\nよろしいですか？[5c4a54]",60000*num)));   
            }               
            PopUpWindowClone.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Same fresh-window confirm step for diamonds, showing 5 at count 0 and otherwise
		/// 5*(num+1); Yes calls OnExtendDiamond.
		/// </summary>
		private void OnDiamond(){
			int num = 0;
			if(interiorData != null){
				num = interiorData.GetExtendeNum();
			} else {
				num = extendNum;
			}
			
			PopUpWindowClone.SendMessage("Active",false);
			Destroy(PopUpWindowClone);
			PopUpWindowClone = null;
			
    		instantiatePopUpWindow();
    		PopUpWindowClone.SendMessage("SetSize","Small");
    		PopUpWindowClone.SendMessage("PUGameObject","TownMain/DaiamondIcon");
    		
            PopUpWindowClone.SendMessage("PUYNButton",this.gameObject);
            PopUpWindowClone.SendMessage("PUYesButtonMethodSetter","OnExtendDiamond");

    		if(num == 0){
    			PopUpWindowClone.SendMessage("PULabel",(string.Format("[5c4a54]を{0}消費します。\nよろしいですか？[5c4a54]",5)));	
    		}else{
    			PopUpWindowClone.SendMessage("PULabel",(string.Format("[5c4a54]を{0}消費します。\nよろしいですか？[5c4a54]",5*(num+1))));	
    		}
    		
            PopUpWindowClone.SendMessage("Active",true);
		}

        /// <summary>
        /// The window is removed before the request, so the callback handlers create their own
        /// result window.
        /// </summary>
        private void OnExtendPoint ()
        {
            PopUpWindowClone.SendMessage("Active",false);
            Destroy(PopUpWindowClone);
            PopUpWindowClone = null;
            
            RequestTownMainExpansionAppliPointApi();
        }
        
		private void OnExtendDiamond(){
            PopUpWindowClone.SendMessage("Active",false);
			Destroy(PopUpWindowClone);
			PopUpWindowClone = null;

            RequestTownMainExpansionExchangeCoinApi();
		}
		
		/// <summary>
		/// Reached from the success case of either expansion callback. The close button is removed
		/// so OK, which calls ExtendRoomOk, is the only way out, and the player status display is
		/// refreshed afterwards.
		/// </summary>
		private void RoomExtendSuccess(){
			instantiatePopUpWindow ();
			PopUpWindowClone.SendMessage("SetSize","Medium");
			PopUpWindowClone.SendMessage("CloseButtonDelete");
			PopUpWindowClone.SendMessage("PULabel",(""+string.Format("[5c4a54]お部屋が増えたよ！\n素敵なお部屋にしてね[5c4a54]")+""));
			PopUpWindowClone.SendMessage("PUOkButton",this.gameObject);
			PopUpWindowClone.SendMessage("PUOkButtonMethodSetter","ExtendRoomOk");
			PopUpWindowClone.SendMessage("Active",true);
			
			GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
		}
		
		/// <summary>
		/// When the farm button is enabled, Farm and Cancel target this object. Otherwise the OK
		/// button closes the window itself and the farm-related parts are hidden.
		/// </summary>
		private void RoomExtendPointFail(){
			instantiatePopUpWindow ();
			PopUpWindowClone.SendMessage("SetSize","Medium");
			PopUpWindowClone.SendMessage("PUGameObject","TownMain/PopupExtendFailed");
			
			GameObject titleObj = GameObject.Find("TitleLable");
			GameObject farmObj1 = GameObject.Find("FarmLabel1");
			GameObject farmObj2 = GameObject.Find("FarmLabel2");
			
			titleObj.GetComponent<UILabel>().text = string.Format("[5c4a54]が不足しています[5c4a54]");
			
            if(UserData.IsBtnFarmEnable == true){            
    			farmObj1.GetComponent<UILabel>().text = string.Format("[5c4a54]畑で[5c4a54]");
    			farmObj2.GetComponent<UILabel>().text = string.Format("[5c4a54]を獲得しに行きますか？[5c4a54]");
    			GameObject.Find("FarmLabel").GetComponent<UIButtonMessage>().target = this.gameObject;
        		GameObject.Find("CancelLabel").GetComponent<UIButtonMessage>().target = this.gameObject;
            }else{
                PopUpWindowClone.SendMessage("PUOkButtonMethodSetter","Close");
                PopUpWindowClone.SendMessage("PUOkButton",PopUpWindowClone);
                GameObject.Find("CointIcon2").SetActive(false);
                farmObj1.SetActive(false);
                farmObj2.SetActive(false);
                GameObject.Find("CancelBtn").SetActive(false);
                GameObject.Find("PopupExtendFailed(Clone)/FarmBtn").SetActive(false);
            }
            
			PopUpWindowClone.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Shown when the diamond expansion callback reports status 1; OK only deactivates the
		/// window.
		/// </summary>
		private void RoomExtendDiamondFail(){
			instantiatePopUpWindow ();
			PopUpWindowClone.SendMessage("SetSize","Small");
			PopUpWindowClone.SendMessage("PUGameObject","TownMain/DaiamondIcon");
			PopUpWindowClone.SendMessage("PUOkButton",this.gameObject);
			PopUpWindowClone.SendMessage("PUOkButtonMethodSetter","OkButton");
			PopUpWindowClone.SendMessage("PULabel",(string.Format("[5c4a54]が不足しています。[5c4a54]",5)));
			
			PopUpWindowClone.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Shown when OnMoveButton finds no space. Its put button messages this object, and its
		/// extend button messages the scene object named ExtendBtn.
		/// </summary>
		private void NotMoveInterior(){
			PopUpWindowClone.SendMessage("Active",false);			
			instantiatePopUpWindow ();
			PopUpWindowClone.SendMessage("SetSize","Medium");
			PopUpWindowClone.SendMessage("PUGameObject","TownMain/PopupExtendError");
			
			GameObject titleObj = GameObject.Find("TitleLable");
			GameObject msgObj = GameObject.Find("message");
			
			titleObj.GetComponent<UILabel>().text = string.Format("[f7398e]スペースが足りないよ[f7398e]");
			msgObj.GetComponent<UILabel>().text = string.Format("[5c4a54]部屋を拡張するか、\n部屋に置いてある家具を収納してから置いてね。[5c4a54]");
			GameObject.Find("PutBtn").GetComponent<UIButtonMessage>().target = this.gameObject;
			GameObject.Find("ExtBtn").GetComponent<UIButtonMessage>().target = GameObject.Find("ExtendBtn");
			
			PopUpWindowClone.SendMessage("Active",true);
		}
		
		/// <summary>
		/// In level 37 the controller performs the extension. Elsewhere every free-area key still
		/// at "0" is set to f1 or s1, so that OnMoveButton later treats those areas as free, and
		/// the parent is told to close.
		/// </summary>
		private void ExtendRoomOk(){
			if(Application.loadedLevel == 37)
			{
				PopUpWindowClone.SendMessage("Active",false);
				
				Destroy(PopUpWindowClone);
				townMainController.ExtendRoom();
			}
			else
			{
				if("0" == PlayerPrefs.GetString("free_floor_one_area")){
					PlayerPrefs.SetString("free_floor_one_area","f1");
				}
				if("0" == PlayerPrefs.GetString("free_floor_two_area")){
					PlayerPrefs.SetString("free_floor_two_area","f1");
				}
				if("0" == PlayerPrefs.GetString("free_sfloor_one_area")){
					PlayerPrefs.SetString("free_sfloor_one_area","s1");
				}
				if("0" == PlayerPrefs.GetString("free_sfloor_two_area")){
					PlayerPrefs.SetString("free_sfloor_two_area","s1");
				}

				PopUpWindowClone.SendMessage("Active",false);

				Destroy(PopUpWindowClone);
				
				gameObject.transform.parent.SendMessage("Close");
				
            }
            
		}
		
		private void OkButton(){
			PopUpWindowClone.SendMessage("Active",false);
		}
		
		private void NoButton(){
			PopUpWindowClone.SendMessage("Active",false);
			Destroy(PopUpWindowClone);
		}

		private void YesButton(){
			Debug.Log("[TownMainPopUp]YesButton");
		}
		
		/// <summary>
		/// A grade-up takes priority: it is active when start &lt;= now &lt; finish. Otherwise
		/// cleaning is pending while the next tap is in the future. Example: a finish at 12:00 with
		/// now at 11:00 sets gradeUpFlg even if a tap is also pending.
		/// </summary>
		private void JudgeType(){
			DateTime StartDate = new DateTime();
			DateTime FinishDate = new DateTime();
			DateTime nextTapDate = new DateTime();
			
			StartDate = interiorData.GetInteriorGradeUpStartDate(transform.parent);
			FinishDate = interiorData.GetInteriorGradeUpFinishDate(transform.parent);
			nextTapDate = interiorData.GetInteriorNextTapDate(transform.parent);
			DateTime nowDate = DateTime.Now;
			
			if((StartDate <= nowDate) && (FinishDate > nowDate))
			{
				cleanFlg = false;
				gradeUpFlg = true;
			}
			else if(nextTapDate > nowDate)
			{
				cleanFlg = true;
				gradeUpFlg = false;
			}else
			{
				cleanFlg = false;
				gradeUpFlg = false;
			}
		}
		
        /// <summary>
        /// Closes any open window and fades out to load level 35.
        /// </summary>
        private void OnFarmButton()
        {           //ファームへ（拡張失敗時）
            if(PopUpWindowClone != null){
                PopUpWindowClone.SendMessage("Active",false);
                Destroy(PopUpWindowClone);
            }
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(35);
        }
        
        /// <summary>
        /// Loads level 33 only when the map menu bar flag is enabled; otherwise nothing happens.
        /// </summary>
        private void OnDoorButton()
        {           //ドアへ（初回移動時）
            if(UserData.IsBtnMapMenuBarEnable == true){
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel(33);
            }
        }

        /// <summary>
        /// おうち拡張API呼出
        /// </summary>
        public void RequestTownMainExpansionAppliPointApi()
        {
            // The callback and API name are set before ApiBegin so the response reaches
            // CnvTownExpansionAppliPointInfo; payment_type carries the enum name appli_point.
            CallbackFunction = CnvTownExpansionAppliPointInfo;
            CallApi = CallApiTownMainExpansion;
        
            IDictionary senddata = new Dictionary<string, object>();
            
            senddata["payment_type"] = TownMainConfig.PaymentType.appli_point.ToString();
            
            SendData = senddata;
            
            ApiBegin(false);
        }
        
        /// <summary>
        /// おうち拡張API呼出
        /// </summary>
        public void RequestTownMainExpansionExchangeCoinApi()
        {
            // Same request with payment_type exchange_coin, answered by
            // CnvTownExpansionExchangeCoinInfo.
            CallbackFunction = CnvTownExpansionExchangeCoinInfo;
            CallApi = CallApiTownMainExpansion;
        
            IDictionary senddata = new Dictionary<string, object>();
            
            senddata["payment_type"] = TownMainConfig.PaymentType.exchange_coin.ToString();
            
            SendData = senddata;
            
            ApiBegin(false);
            
        }
        
        /// <summary>
        /// Left empty because the results are handled by the method assigned to CallbackFunction.
        /// </summary>
        protected override void ApiFinish (IDictionary receiveData)
        {
        }
        
        
        
///////////////////////////////
//
//　コールバック先
//
///////////////////////////////
        
        /// <summary>
        /// おうち拡張コールバック
        /// </summary>
        private void CnvTownExpansionAppliPointInfo(IDictionary receiveData)
        {
            // Status 0 stores the returned point balance in PlayerPrefs before showing success,
            // and 1 shows the shortage dialog. Any other value shows nothing, and no window is
            // open at that point.
            switch (Convert.ToInt32(receiveData["exchange_execute_status"]))
            {
                case 0:
                    PlayerPrefs.SetInt("appli_point", Convert.ToInt32(receiveData["appli_point"]));
                    RoomExtendSuccess();
                    break;
                case 1:
                    // ポイント不足
                    RoomExtendPointFail();
                    break;
                default:
                    break;
            }			
            return;
        }
        
        
        /// <summary>
        /// おうち拡張コールバック
        /// </summary>
        private void CnvTownExpansionExchangeCoinInfo(IDictionary receiveData)
        {
            // Same handling for diamonds, with the new balance stored under exchange_coin.
            switch (Convert.ToInt32(receiveData["exchange_execute_status"]))
            {
                case 0:
                    PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveData["exchange_coin"]));
                    RoomExtendSuccess();
                    break;
                case 1:
                    RoomExtendDiamondFail();
                    break;
                default:
                    break;
            }			
            return;
        }
	}
}
