/*
 * Shows a tappable cleaning icon above an interior and, when tapped, records the cleaning, raises
 * the town score, advances the interior's level-up countdown, spawns a balloon particle and then
 * destroys itself. Awake caches the DB helper, a new TownMainData and the camera size. Start
 * positions the icon by interior category and attaches a RepeatObjectHandler. OnClick and
 * GradeUpBackGround call InsertCleanTapEvent, UpdateLevelInfo and MakeLoveIcon in that order, then
 * set the interior's clean flag. Every TownMainData lookup is keyed by the transform two levels
 * above the icon.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections.Generic;

namespace Town.Main
{
	/// <summary>
	/// 掃除用アイコン
	/// </summary>
	public class CleanIcon : MonoBehaviour {
		/// <summary>
		/// Created in Awake. All interior lookups pass transform.parent.parent, so the icon must
		/// sit two levels below the interior's data-bearing transform.
		/// </summary>
		private TownMainData townMainData;
		/// <summary>
		/// Set in Start from the direct parent. The tap handlers and UpdateLevelInfo call it
		/// without a null check, so the parent is expected to carry a TownMainInterior.
		/// </summary>
		private TownMainInterior TownMainInterior;
		private DBAccessUtility DBAccessUtility;
		/// <summary>
		/// The 1.0f start value is overwritten in Awake and again in MakeLoveIcon before the
		/// balloon position is computed.
		/// </summary>
		private float firstOrthographicSize = 1.0f;	// 大きさ
		
		#region Monobehaviour Method
		/// <summary>
		/// Awake
		/// </summary>
		private void Awake()
		{
			// DBアクセスクラスのインスタンスを取得
			this.DBAccessUtility = GameObject.Find("TownMainController").GetComponent<DBAccessUtility>();
			
			// 町ドメインのインスタンスを取得
			townMainData = new TownMainData();
            // Caches the camera's current orthographic size, which MakeLoveIcon later uses to
            // scale the balloon's screen position.
            GameObject ViewCamera = GameObject.Find("ViewCamera");
            firstOrthographicSize = ViewCamera.GetComponent<Camera>().orthographicSize;
		}
		
		/// <summary>
		/// Start
		/// </summary>
		private void Start()
		{	
			// インテリアというオブジェクトがあれば、取得
			this.TownMainInterior = gameObject.transform.parent.gameObject.GetComponent<TownMainInterior>();
			
			// The grandparent's category id picks the icon's height above the interior. Z is
			// always -40. Any category not listed here, such as 1, keeps the prefab's local
			// position.
			switch(townMainData.GetInteriorCategoryId(transform.parent.transform.parent)){
			  case 10:
			    transform.localPosition = new Vector3(0, 40, -40);
			    break;
			  case 2:
			  case 3:
			  case 7:
			  case 8:
			    transform.localPosition = new Vector3(0, 70, -40);
			    break;
			  case 11:
			    transform.localPosition = new Vector3(0, 100, -40);
			    break;
			  case 4:
			  case 6:
			  case 9:
			    transform.localPosition = new Vector3(0, 150, -40);
			    break;
			  case 5:
			    transform.localPosition = new Vector3(0, 180, -40);
			    break;
			  default:
			    break;
			}
			// Attaches the handler and sets Interval and Distance to 5. The GetComponent calls
			// below read back the component added on this line.
			gameObject.AddComponent<RepeatObjectHandler>();
		    gameObject.GetComponent<RepeatObjectHandler>().Interval = 5.0f;
		    gameObject.GetComponent<RepeatObjectHandler>().Distance = 5.0f;
		}
		#endregion
		
		#region private Method
		/// <summary>
		///   タッチされたときのイベント
		/// </summary>
		private void OnClick()
		{
			// SE再生
			SoundPlayer.GetInstance().Play("se.u07.mp3", SoundPlayer.UseType.ExclusiveSE);
			
			// DBに掃除タップイベントを追加
			InsertCleanTapEvent();
			
			// TownScoreアップ、ConentCount判定
			UpdateLevelInfo();
			
			// マザータウンいちゃラブHITバルーンを生成する
			MakeLoveIcon();
			
			// インテリアドメインにセットする
			this.TownMainInterior.SetCleanFlag(true);
			
            // チュートリアル中＆チュートリアルのリクエストクエストが掃除＆掃除したことがなかったら実行
            if ((PlayerPrefs.GetInt("is_tutorial_mission") == 1) && (PlayerPrefs.GetInt("reqeust_mission_type") == 4) && (PlayerPrefs.GetInt("tutorial_request_mission_step") == 1)) {
                // チュートリアルクエストで掃除したフラグを立てる
                PlayerPrefs.SetInt("tutorial_request_mission_step", 2);
            }
			
			// ハントミッションでの整理＆掃除可能な物として表示されている場合
            if (PlayerPrefs.GetInt("reqeust_mission_type_hunt") == 4 && GameObject.Find("MissionCheckController(Clone)") != null) {
                // Bumps the hunt mission's collected count. This runs only while the mission type
                // is 4 and a MissionCheckController clone exists in the scene.
                GameObject MissionCheckController = GameObject.Find("MissionCheckController(Clone)").gameObject;
                MissionCheckController.GetComponent<Story.Mission.StoryMissionCheckController>().AddHuntMissionOwnCount();
            }
			// Unity defers Destroy to the end of the frame, so every step above has already run.
			// Each icon therefore yields exactly one cleaning record.
			Destroy(gameObject);
		}
		/// <summary>
		/// タッチされたときのイベント
		/// </summary>
		private void GradeUpBackGround()
		{
			// DBに掃除タップイベントを追加
			InsertCleanTapEvent();
			
			// TownScoreアップ、ConentCount判定
			UpdateLevelInfo();
			
			// マザータウンいちゃラブHITバルーンを生成する
			MakeLoveIcon();
			
			// インテリアドメインにセットする
			this.TownMainInterior.SetCleanFlag(true);
			
			// チュートリアル中の場合は、チュートリアルクエストの進行状況を更新する
			if ( (PlayerPrefs.GetInt("is_tutorial_mission") == 1) && (PlayerPrefs.GetInt("reqeust_mission_type") == 4) && (PlayerPrefs.GetInt("tutorial_request_mission_step") == 1) ) {
				// チュートリアルクエストで掃除したフラグを立てる
                PlayerPrefs.SetInt("tutorial_request_mission_step", 2);
			}
				
			// This runs the same sequence as OnClick, without the sound effect and the
			// hunt-mission count, and likewise removes the icon afterwards.
			Destroy(gameObject);
		}
		
		/// <summary>
		/// DBに掃除タップイベントを追加
		/// </summary>
		private void InsertCleanTapEvent()
		{
			// Builds one row for the u_request table. The row carries the cleaning details as
			// encrypted JSON plus a request key, a flag and a UTC timestamp.
			DBAccessUtility.InsertCondition insertCondition = new DBAccessUtility.InsertCondition();
			
			// レベル(Scoreアップに使用する)
			int level = townMainData.GetInteriorLevel(transform.parent.transform.parent);
			
			// Score
			int addScore = 0;
			// The score earned for this tap comes from the interior level and the current fever
			// mode. Any FeverType other than 0, 1 or 2 leaves addScore at 0. UpdateLevelInfo
			// repeats this formula for the local score, so the two must be changed together.
			switch(townMainData.FeverType) {
			case 0: // 通常
				addScore = level;
				break;
			case 1: // 加算
				addScore = level + townMainData.AddValue;
				break;
			case 2: // 乗算
				// The multiplier is a percentage and the result is truncated. With level 3 and
				// MultiplyValue 150, 3 × 1.5 gives 4.5, which becomes 4. With MultiplyValue 50 it
				// gives 1.5, which becomes 1.
				addScore = (int) ((float) level * ((float) townMainData.MultiplyValue / 100.0f));
				break;
			} // エンド　SWITCH
			
			// DB登録用情報作成 - hash_valueに記載する分
			Dictionary<string, string> hashValue = new Dictionary<string, string>();
			// The payload keys are the enum member names of CLEAN_TAP_SEND_DATA_COLUMN, and every
			// value is sent as a string.
			hashValue.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.u_town_parts_id.ToString(), townMainData.GetInteriorUTownPartsId(transform.parent.transform.parent).ToString());
			hashValue.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.level.ToString(), level.ToString());
			// The tap time is local time in a "yyyy-MM-dd HH:mm:ss" string. The row timestamp
			// below is UTC instead.
			hashValue.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.last_tap_date.ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")); // DB登録形式に変更
			// next_tap_date is sent empty. The next tap time is stored separately by
			// UpdateLevelInfo through SetInteriorNextTapDate.
			hashValue.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.next_tap_date.ToString(), string.Empty);
			hashValue.Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.add_town_score.ToString(), addScore.ToString());
			
			// ハッシュ値作成
			string jsonString = MiniJSON.Json.Serialize(hashValue);
			
			// DB登録
			insertCondition.TableName = "u_request";
			// The serialized JSON is encrypted before it goes into the hash_value column.
			insertCondition.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.hash_value.ToString(), DBAccessUtility.Encrypt(jsonString));
			insertCondition.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "town_parts_count_up_api");
			// The row is inserted with request_key "town_parts_count_up_api" and request_flag "0".
			insertCondition.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString(), "0");
			// The timestamp is the current UTC time converted to Unix time by DBAccessUtility.
			insertCondition.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.timestamp.ToString(), DBAccessUtility.ConvertToUnixTimestamp(DateTime.Now.ToUniversalTime(), 0));
			DBAccessUtility.DBInsert(insertCondition);
		}
		
		/// <summary>
		/// レベル情報アップデート(SocreUp、アイコンの設定、次回タップ可能日時の更新を含む)
		/// </summary>
		private void UpdateLevelInfo()
		{	
			// These locals are all initialised before use. Only Level, LevelupFlg and
			// LevelupCondition steer the branching below.
			DateTime TempTime = new DateTime(0);
			DateTime NextTime = new DateTime(0);
			double dNextTime = 0;
			int Level = 0;
			int LevelupCondition = 0;
			int AreaPointNum = 0;
			int WaitAreaPoint = 0;
			int LevelupFlg = 0;
			float TownScore = 0;
			
			// ScoreUP
			TownScore = PlayerPrefs.GetFloat("town_score");
			// The level is read before any grade-up change, so the score gain matches the one
			// InsertCleanTapEvent sent.
			Level = townMainData.GetInteriorLevel(gameObject.transform.parent.transform.parent);
			
			// レベルアップフラグが取得済みならアイコンを再生成しない
 			LevelupFlg = townMainData.GetInteriorGradeUpFlg(transform.parent.transform.parent);
			// This uses the same fever formula as InsertCleanTapEvent. For example, level 2 with
			// FeverType 1 and AddValue 3 adds 5 to the stored town_score.
			switch(townMainData.FeverType) {
			case 0: // 通常
				TownScore += Level;
				break;
			case 1: // 加算
				TownScore += Level + townMainData.AddValue;
				break;
			case 2: // 乗算
				TownScore += (int) ((float) Level * ((float) townMainData.MultiplyValue / 100.0f));
				break;
			} // エンド　SWITCH
			// Saves the raised score to PlayerPrefs right away, before any level-up handling.
			PlayerPrefs.SetFloat("town_score", TownScore);
			
			// The countdown is skipped at level 3 or above, and when the grade-up flag is already
			// 3.
			if (Level < 3 && LevelupFlg != 3) {
				// Levelupまでの残りタップ回数取得
				LevelupCondition = townMainData.GetInteriorLevelupTapCondition(transform.parent.transform.parent);
				// A positive countdown is decremented through TownMainData and then re-read. For
				// example, 1 becomes 0, and that tap falls into the level-up check below. A
				// countdown already at 0 is not decremented again.
				if (LevelupCondition > 0) {
					townMainData.UpdateInteriorLevelupTapCondition(transform.parent.transform.parent);
					LevelupCondition = townMainData.GetInteriorLevelupTapCondition(transform.parent.transform.parent);
				}
				if (LevelupCondition == 0) {
					// 残りタップ回数が0になったとき
			  		AreaPointNum = PlayerPrefs.GetInt("appli_point");
			  		WaitAreaPoint = townMainData.GetInteriorLevelupPointCondition(transform.parent.transform.parent);
			  		// The player's appli_point is compared with the interior's point requirement.
			  		// Enough points set flag 1 and show the coloured grade-up icon. Too few set
			  		// flag 2 and show the grey icon.
			  		if (AreaPointNum >= WaitAreaPoint) {
			    		// 次のレベルアップに必要な WaitAreaPoint が 所持いまちゃらポイント AreaPointNum を下回っている場合 LevelUP
			    		townMainData.SetInteriorGradeUpFlg(transform.parent.transform.parent, 1);
			    		TownMainInterior.MakeUpGreadUpIcon();
			  		} else {
			    		townMainData.SetInteriorGradeUpFlg(transform.parent.transform.parent, 2);
			    		TownMainInterior.MakeUpGreadUpGrayIcon();
			  		}
				} else {
					// 残りタップ回数が0じゃないとき
					if (LevelupFlg == 1) {
						// Levelupアイコンを出す
						townMainData.SetInteriorGradeUpFlg(transform.parent.transform.parent, 1);
			    		TownMainInterior.MakeUpGreadUpIcon();
					} else if (LevelupFlg == 2) {
						// グレーのLevelupアイコン
						townMainData.SetInteriorGradeUpFlg(transform.parent.transform.parent, 2);
			    		TownMainInterior.MakeUpGreadUpGrayIcon();
					}
				}
			} // end LevelUpFlg判定
			
			
			// 次回タップ可能日時を計算
			// nextTimeの初期化
			TempTime = DateTime.Now;
			// The clean interval is in minutes. For example, 30 makes the next tap time now plus
			// 30 minutes, and that time is both stored and used for the local notification.
			dNextTime = townMainData.GetInteriorCleanInterval(transform.parent.transform.parent);
			NextTime = TempTime.AddMinutes(dNextTime);
			// nextTapをDBとtownMainData上に更新
			townMainData.SetInteriorNextTapDate(transform.parent.transform.parent, NextTime);
			
			// 掃除アイコンのローカル通知(削除後経過時間+インターバル時間)の更新
			LocalNotificationUtility.UpdateLocalNotificationCleaning(NextTime, false);
		}
		
		/// <summary>
		/// いちゃラブHITバルーンを生成する
		/// </summary>
		private void MakeLoveIcon()
		{
			// Walks up the hierarchy from the icon. The floor container sits six levels above this
			// object, and its local Y drives the balloon's height.
			GameObject Camera = GameObject.Find("ViewCamera");
			GameObject InteriorExtend = gameObject.transform.parent.transform.gameObject;
			GameObject InteriorLive = InteriorExtend.transform.parent.transform.gameObject;
			GameObject InteriorSet = InteriorLive.transform.parent.transform.gameObject;
			GameObject AreaPoint = InteriorSet.transform.parent.transform.gameObject;
			GameObject FloorContainer = AreaPoint.transform.parent.transform.parent.transform.gameObject;
			Vector3 FloorContainerPosition = FloorContainer.transform.localPosition;
			
			// Only levels 1, 2 and 3 have a balloon prefab, so the level selects which one is
			// instantiated.
			int Level = townMainData.GetInteriorLevel(this.transform.parent.transform.parent);
			GameObject Particle = null;
			
			switch (Level) {
			  case 1:
			  	Particle  = (GameObject) Instantiate(Resources.Load("TownMain/BalloonParticle1"), Vector3.zero, Quaternion.identity);
			  	break;
			  case 2:
			  	Particle  = (GameObject) Instantiate(Resources.Load("TownMain/BalloonParticle2"), Vector3.zero, Quaternion.identity);
			  	break;
			  case 3:
			  	Particle  = (GameObject) Instantiate(Resources.Load("TownMain/BalloonParticle3"), Vector3.zero, Quaternion.identity);
			  	break;
			  default:
			  	break;
			} // end switch
			
            // The camera size is re-read here so that the scaling below uses the current zoom
            // rather than the value cached in Awake.
            firstOrthographicSize = Camera.GetComponent<Camera>().orthographicSize;
            Particle.name	= "BaloonParticle";
			Particle.layer = 0;
			// The balloon is re-parented under the scene's Anchor object and first placed at the
			// icon's world position. Its local position under Anchor is then read back.
			Particle.transform.parent	= GameObject.Find("Anchor").transform;
			Particle.transform.localScale	= Vector3.one;
			Particle.transform.position	= new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
			Vector3 ParticlePosition = new Vector3(Particle.transform.localPosition.x, Particle.transform.localPosition.y, Particle.transform.localPosition.z);
			
			// X is the offset from the camera, divided by the orthographic size and scaled by the
			// screen height over 1136. For example, a particle at x 200 with the camera at x 100,
			// size 1 and a 568 px screen gives 100 × 0.5 = 50.
			float xPosition = ((ParticlePosition.x - Camera.transform.localPosition.x) / firstOrthographicSize) * (Screen.height / 1136.0f);
			float yPosition = ParticlePosition.y;
			// With a floor container at Y 0, the balloon keeps its own local Y. Otherwise Y is y −
			// y/size. For example, y −300 with size 2 gives −300 + 150 = −150.
			if(FloorContainerPosition.y != 0.0f) {
				yPosition = (FloorContainerPosition.y - FloorContainerPosition.y / firstOrthographicSize) ;
			}
			
			// Z is fixed at −100 before MoveBalloonIcon starts the balloon's motion.
			Particle.transform.localPosition		= new Vector3(xPosition, yPosition, -100);
			Particle.transform.GetComponent<BalloonIcon>().MoveBalloonIcon();
		}
		
		/// <summary>
		/// MakeUpGreadUpIcon
		/// </summary>
		private void MakeUpGreadUpIcon()
		{
			// 掃除明細(UD_AREAPOINT)にLevelUpEnable状態に更新
			townMainData.SetInteriorGradeUpFlg(transform.parent.transform.parent, 1);
			
			// The coloured grade-up icon is created as a sibling of this icon, 90 units up, after
			// the flag is set to 1.
			GameObject upLivingObj = (GameObject)Instantiate(Resources.Load("TownMain/GradeUpIcon"), Vector3.zero, Quaternion.identity);
			upLivingObj.name = "LivingUpIcon";
			upLivingObj.layer = 9;
			upLivingObj.transform.parent = gameObject.transform.parent;
			upLivingObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			upLivingObj.transform.localPosition = new Vector3(0.0f, 90.0f, 0.0f);
			
			// チュートリアル中で、スコア式条件をまだクリアしていないときは、掃除アイコンに指のアイコンを表示させる
			if ( (PlayerPrefs.GetInt("is_tutorial_mission") == 1) && (PlayerPrefs.GetInt("reqeust_mission_type") == 1) ) {
				GameObject Finger = (GameObject) Instantiate(Resources.Load("Prefab/FingerIconRight"), Vector3.zero, Quaternion.identity);
				Finger.layer = 9;
				Finger.transform.parent = upLivingObj.transform;
				Finger.transform.localPosition = new Vector3(30f, -30f, -50f);
				Finger.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
		
		/// <summary>
		/// MakeUpGreadUpGrayIcon
		/// </summary>
		private void MakeUpGreadUpGrayIcon()
		{
			// 掃除明細(UD_AREAPOINT)にNotLevelUp状態に更新
			townMainData.SetInteriorGradeUpFlg(transform.parent.transform.parent, 2);
			
			// This is the same placement as the coloured icon but uses the grey prefab, after
			// setting the flag to 2.
			GameObject upGrayLivingObj = (GameObject)Instantiate(Resources.Load("TownMain/GradeUpGrayIcon"), Vector3.zero, Quaternion.identity);
			upGrayLivingObj.name = "LivingUpGrayIcon";
			upGrayLivingObj.layer = 9;
			upGrayLivingObj.transform.parent = gameObject.transform.parent;
			upGrayLivingObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			upGrayLivingObj.transform.localPosition = new Vector3(0.0f, 90.0f, 0.0f);
			
		}
		#endregion
	} // end class
} // end namespace
