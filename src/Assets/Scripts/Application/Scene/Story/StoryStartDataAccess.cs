/*
 * Processes the story start API response. It stores ticket counts and the pet flag, and for status
 * 0 records which story file to play next. Up to four listeners can be assigned through write-only
 * properties. Each non-null listener receives the mission type and status and then its
 * StoryStartApiResult call, in the order result, fill-up, mission-clear animation, mission. A null
 * response returns early, and no listener is notified.
 */
using UnityEngine;
using System;
using System.Collections;
using Dalsanix.Story.Common;

namespace Dalsanix.Story{

public class StoryStartDataAccess : BaseDataAccess {
	private StoryResultController controller;
	private FillupStoryTicketController fillupStoryTicketController;
	private MissionClearLWFAnimation missionClearAnimationController;
	private StoryMissionController missionController;

	public StoryResultController StoryResultController {
		set {
			controller = value;
		}
	}
	public FillupStoryTicketController FillupStoryTicketController {
		set {
			fillupStoryTicketController = value;
		}
	}
	
	public MissionClearLWFAnimation MissionClearAnimationController {
		set {
			missionClearAnimationController = value;
		}
	}
	public StoryMissionController MissionController {
		set {
			missionController = value;
		}
	}
	
	protected override void ApiFinish( IDictionary receiveData ){
		if (receiveData == null) {
			return;
		}

		//非ルート表示切替フラグの初期化
		AppData.StoryMissionClearType = 0;		 // ミッションクリアフラグ → false

		//再生可能ストーリーをチェックし、可能であれば再生する
		//チケット数、プリペチケット数
		PlayerPrefs.SetInt( "ticket_count",			(int) Convert.ToDouble( receiveData["ticket_count"] )         );
		PlayerPrefs.SetInt( "charge_ticket_count",	(int) Convert.ToDouble( receiveData["charge_ticket_count"] )  );
		
		//ペット登録
		AppData.IsPetRegist = Convert.ToBoolean(receiveData["is_pet_regist"]);
		Debug.Log("AppData.IsPetRegist=" + AppData.IsPetRegist);
		
		//ストーリー再生ステータス取得
		int storyStatus = (int)Convert.ToDouble(receiveData["dalsanix_story_status"]);
		int story_mission_type = Convert.ToInt32(receiveData["story_mission_type"]);

		// Only status 0 changes stored story data. Statuses 1, 2 and 3 only log, and any other
		// value logs an error, but every status is still passed to the listeners below.
		switch(storyStatus){
			case 0:
				//ストーリーの中断チェック
				//m_story_idが違う場合は再生データを削除
				if (int.Parse(receiveData["m_story_id"].ToString()) != PlayerPrefs.GetInt("m_dalsanix_story_id")){
					PlayerPrefs.SetInt("story_play_status",0);
					//一時再生データの削除
					string persistentDataPath =SwitchPersistentDataPath.GetPersistentDataPath();
					
					string fileSavePath =
						string.Format
						("{0}/{1}/", persistentDataPath,"MainStory");
					string tmpFesFileName = "tmp_f.dat";
					string tmpFileUri = fileSavePath + tmpFesFileName;
					if( System.IO.File.Exists( tmpFileUri ) ){
						System.IO.File.Delete( tmpFileUri );
						UnityEngine.Debug.Log("File Deleted");
					}
				}
				//ストーリー進行データを登録
				AppData.StoryFilePath = (string)receiveData["story_file_path"];
				// The saved id is updated only for status 0. It is the value the comparison above
				// checks on the next start.
				PlayerPrefs.SetInt("m_dalsanix_story_id", int.Parse(receiveData["m_story_id"].ToString()));
				PlayerPrefs.SetString("dalsanix_story_scenario_name" , Convert.ToString(receiveData["story_scenario_name"]));
				AppData.StoryFileID           = Convert.ToInt32(receiveData["story_file_name"]);
				AppData.StoryPlayMode         = Config.StoryPlayMode.DalsanixStory;
				//プレイヤー選択肢有無を登録
				PlayerPrefs.SetInt("dalsanix_story_choice_type", Convert.ToInt32(receiveData["story_choice_type"]));
				break;			
			case 2:
				//ミッション
				Debug.Log("Mission !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
				break;
			case 3:
				Debug.Log("not route select !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
				break;
			case 1:
				Debug.Log("none ticket !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
				break;
			default:
				Debug.Log("error : return story_status = " + receiveData["dalsanix_story_status"].ToString());
				break;
		}
		// Mission type and status are set before StoryStartApiResult, so both are in place when
		// each listener handles the result.
		if(null != controller) {
			controller.StoryMissionType = story_mission_type;
			controller.StoryStatus = storyStatus;
			controller.StoryStartApiResult();
		}
		
		// EndClearViewで使用されるはずのリクエストだが、
		// フィルアップ押下時にレスポンスを返さなかったため
		// スタートAPI -> フィルアップ -> スタートAPIの順にことを行ない
		// Endclearview -> フィルアップ -> フィルアップAPI -> Endclearview の順にリクエストされ
		// 2回ラブTを消費することがあった
		if(null != fillupStoryTicketController) {
			fillupStoryTicketController.StoryMissionType = story_mission_type;
			fillupStoryTicketController.StoryStatus = storyStatus;
			fillupStoryTicketController.StoryStartApiResult();
		}
		if(null != missionClearAnimationController) {
			missionClearAnimationController.StoryMissionType = story_mission_type;
			missionClearAnimationController.StoryStatus = storyStatus;
			missionClearAnimationController.StoryStartApiResult();
		}
		if(null != missionController) {
			missionController.StoryMissionType = story_mission_type;
			missionController.StoryStatus = storyStatus;
			missionController.StoryStartApiResult();
		}
		
	}
}
}
