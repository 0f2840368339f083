/*
 * Runs an interior's grade-up timer and applies the server's result when it ends. Start sets the
 * progress bar from the finish date and required minutes held in TownMainData. ProgressComplete
 * leads to GradeUpComplete, which sends the grade-up end API through the BaseDataAccess fields.
 * ApiFinish stores the returned values, swaps the interior sprite and opens a result popup. The
 * interior is keyed by this object's grandparent transform throughout. Pressing OK restores the
 * hidden panels and destroys every object queued in TownMainController.GradeUpFinishList,
 * including this one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Town.Main
{
	
	/// <summary>
	/// TownMainGradeUp
	/// しょうそう終了後の撤去API
	/// </summary>
	public class TownMainGradeUp : BaseDataAccess
	{
		/// <summary>
		/// Public so Unity serializes it; its value is copied into CallApi before each request.
		/// </summary>
		public  string CallApiTownPartsGradeUpEnd;
		//lcationオブジェクトのデータスクリプト
		private TownMainData TownMainData;
		//タウンメインのクラス
		private TownMainController TownMainController;
		//プログレスバーのスクリプト
		private ProgressBarTimerController ProgressBarTimerController;
		//アバター画像のスクリプト
		private AvatarUtility AvatarUtility;
		//ポップアップのスクリプト
		private GameObject PopUpWindowClone;
		//インテリアオブジェクト
		private GameObject targetInteriorObj;
		//キャラ会話パネル
		private GameObject charaConversationPanel;
		/// <summary>
		/// Looked up only among children of the popup's parent, the "Anchor" object.
		/// </summary>
		private const string ObjectNameCharaConversation = "CharaConversationPanel";
		//バーコタ矢印
		private GameObject requestMissionAvatar;
		private const string ObjectNameRequestMissionAvatar = "RequestMissionPopupAvatar";

		/// <summary>
		/// Holds the grade-up finish time; it stays at zero ticks until Start runs.
		/// </summary>
		DateTime dtEnd = new DateTime(0);

		/// <summary>
		/// GameObject.Find returns null when no object has that name, and the GetComponent calls
		/// then throw, so these objects must exist before Awake.
		/// </summary>
		void Awake()
		{
			//データスクリプトを取得する。
			TownMainController = GameObject.Find( "TownMainController" ).GetComponent<TownMainController>();
			//データスクリプトを取得する。
			TownMainData = GameObject.Find( "TownMainData" ).GetComponent<TownMainData>();
			//アバターユーティリティを取得する
			AvatarUtility = GameObject.Find( "TownMainController" ).GetComponent< AvatarUtility >();
		}

		void Start()
		{
			ProgressBarTimerController = GetComponent<ProgressBarTimerController>(); 
			// The grandparent transform is the key TownMainData uses for this interior.
			dtEnd = TownMainData.GetInteriorGradeUpFinishDate(transform.parent.transform.parent);
			// The start time is derived as finish minus the required minutes, for example a finish
			// of 12:30 with 30 minutes gives 12:00.
			ProgressBarTimerController.setProgress( dtEnd.AddMinutes( -TownMainData.GetInteriorGradeUpRequireTime( transform.parent.transform.parent ) ), dtEnd, gameObject );
		}
		
		/// <summary>
		/// API呼び出し終了時の処理
		/// </summary>
		protected override void ApiFinish( IDictionary _ReceiveData )
		{
			//次のおそうじ日時
			DateTime next_tap_date = Convert.ToDateTime( _ReceiveData["next_tap_date"] );

			//おそうじ間隔
			double clean_interval = Convert.ToDouble( _ReceiveData["clean_interval"] );

			//レベルアップまでのタップ数
			int level_up_tap_condition = (int)Convert.ToUInt32( _ReceiveData["level_up_tap_condition"] );

			//グレードアップフラグ
			int grade_up_flg = Convert.ToInt32( _ReceiveData[ "grade_up_flg" ] );

			//レベルアップポイント
			int level_up_point_condition = (int)Convert.ToUInt32( _ReceiveData[ "level_up_point_condition" ] );

			//グレードアップ時間
			int grade_up_require_time = (int)Convert.ToUInt32( _ReceiveData[ "grade_up_require_time" ] );


			//レベルを更新する。
			TownMainData.UpdateInteriorLevel( transform.parent.transform.parent.transform );
			//次のタップ日付をセット
			TownMainData.SetInteriorNextTapDate( transform.parent.transform.parent, next_tap_date );
			//おそうじ間隔をセット
			TownMainData.SetInteriorCleanInterval( transform.parent.transform.parent, clean_interval );
			//レベルアップタップ条件をセット
			TownMainData.SetInteriorLevelupTapCondition( transform.parent.transform.parent, level_up_tap_condition );
			//グレードアップフラグをセット
			TownMainData.SetInteriorGradeUpFlg( transform.parent.transform.parent, grade_up_flg );
			//レベルアップポイントをセット
			TownMainData.SetInteriorLevelupPointCondition( transform.parent.transform.parent, level_up_point_condition );
			//グレードアップ時間をセット
			TownMainData.SetInteriorGradeUpRequireTime( transform.parent.transform.parent, grade_up_require_time );


			//可視化フラグ（おそうじ必要）をセット
			transform.parent.GetComponent<TownMainInterior>().SetCleanFlag( true );

			//おそうじ依頼単体
			if ( PlayerPrefs.GetInt("reqeust_mission_type") == 1
			    || PlayerPrefs.GetInt("reqeust_mission_type_main") == 1
			    || PlayerPrefs.GetInt("reqeust_mission_type_daily") == 1)
			{
				if ( GameObject.Find( "MissionCheckController(Clone)" ) != null )
				{
					GameObject MissionCheckController = GameObject.Find( "MissionCheckController(Clone)" ).gameObject;
					MissionCheckController.GetComponent<Story.Mission.StoryMissionCheckController>().WaitReloadMissionIcon(1.5f);
				}
			}

			//オブジェクトの差し替えを行う。
			SetLevelUpInteriorImg();
			//アバターレベルアップ通知ポップアップを表示する
			DisplayGradeUpFinishPopUp();
		}

		/// <summary>
		/// しょうそうの状態を取得する。
		/// </summary>
		private void RequestTownPartsInfoApi( int u_town_parts_id )
		{
			//コールバック先を指定
			CallbackFunction = null;
			//呼び出すAPIを指定
			CallApi = CallApiTownPartsGradeUpEnd;

			//送信するデータを指定する。
			IDictionary sendData = new Dictionary<string,object>();
			// The id is read from TownMainData for this interior in GradeUpComplete.
			sendData["u_town_parts_id"] = u_town_parts_id;

			// ApiBegin(false) sends whatever is in CallApi and SendData, so both must be set
			// first.
			SendData = sendData;

			//API通信開始
			ApiBegin(false);
		}

		/// <summary>
		/// プログレスバー終了時に呼ばれる
		/// </summary>
		private void ProgressComplete()
		{
			// Documented as called when the progress bar finishes, though nothing in this class
			// calls it.
			GradeUpComplete();
		}

		/// <summary>
		/// グレードアップ終了時に呼ばれる
		/// </summary>
		private void GradeUpComplete()
		{
			// The zero is replaced at once by the stored id.
			int u_town_parts_id = 0;
			u_town_parts_id = TownMainData.GetInteriorUTownPartsId( transform.parent.transform.parent );
			RequestTownPartsInfoApi( u_town_parts_id );
		}

		/// <summary>
		/// しょうそう終了時に画像を差し替える。
		/// </summary>
		private void SetLevelUpInteriorImg()
		{
			GameObject InteriorObj = null;
			GameObject TargetObj = null;
			int HouseDataId = 0;

			//インテリア親オブジェクトを取得
			InteriorObj = transform.parent.gameObject;
			
			//インテリア子オブジェクトを取得
			TargetObj = InteriorObj.transform.FindChild( "Img" ).gameObject;

			// When texture grouping is on, the typed overload is used with a type derived from the
			// interior's area.
			if( PlayerPrefs.GetInt( "is_texture_grouping" ) == 1 )
			{
				E_TYPE type = E_TYPE.Front1;
				int AreaType = TownMainData.GetPartAreaId( transform.parent.transform.parent );

				switch( AreaType )
				{
				// Area 1 maps to Back1, 2 to Back2, 3 to Front1 and 4 to Front2; any other area
				// keeps the Front1 default, so area 7 also gives Front1.
				case 1:
					type = E_TYPE.Back1;
					break;
				case 2:
					type = E_TYPE.Back2;
					break;
				case 3:
					type = E_TYPE.Front1;
					break;
				case 4:
					type = E_TYPE.Front2;
					break;
				default:
					break;
				}

				//レベルに該当するステージデータを取得
				HouseDataId = TownMainData.GetInteriorMHouseItemId( transform.parent.transform.parent );
				// The level is read after ApiFinish has already called UpdateInteriorLevel, so the
				// sprite is the one for the raised level.
				AvatarUtility.GetHouseNormalUISprite( type, TargetObj, HouseDataId.ToString(), TownMainData.GetInteriorLevel( transform.parent.transform.parent ), null, string.Empty );

			}
			else
			{
				//レベルに該当するステージデータを取得
				HouseDataId = TownMainData.GetInteriorMHouseItemId( transform.parent.transform.parent );
				AvatarUtility.GetHouseNormalUISprite( TargetObj, HouseDataId.ToString(), TownMainData.GetInteriorLevel( transform.parent.transform.parent ), null, string.Empty );
			}
		}

		/// <summary>
		/// インテリアのレベルアップ表示のポップアップ表示
		/// </summary>
		private void DisplayGradeUpFinishPopUp()
		{
			GameObject FloatingWindow = null;     
			
			//DNGUI版。PopUpWindowオブジェクトが存在するならば破棄する
			FloatingWindow = GameObject.Find ("PopUpWindowDNGUI");
			// DestroyImmediate is used because Destroy waits until the end of the frame, and the
			// GameObject.Find calls below would still find the old popup's labels.
			if( FloatingWindow != null )
			{
				FloatingWindow.SendMessage( "Active", false );
				DestroyImmediate ( FloatingWindow );
			}
			
			//PopUpWindowオブジェクトを作成
			PopUpWindowClone = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity );
			// The popup gets a fixed name so that the next grade-up can find and replace it.
			PopUpWindowClone.name = "PopUpWindowDNGUI";

			//レイヤーを変更する
			PopUpWindowClone.transform.parent = GameObject.Find( "Anchor" ).gameObject.transform;
			// The popup is placed under "Anchor", and its parent is later searched for the panels
			// to hide.
			PopUpWindowClone.transform.localPosition = new Vector3( 0f, 0f, -330f );
			PopUpWindowClone.transform.localScale = new Vector3( 1f, 1f, 1f );
			
			//PopUpWindowのレイヤー数を変更
			PopUpWindowClone.layer = 0;
			
			//ポップアップサイズを変更
			PopUpWindowClone.SendMessage( "SetSize", "Medium" );
			
			//OKボタンが押された時のコールバックを指定
			PopUpWindowClone.SendMessage( "PUOkButton", gameObject );
			
			//ポップアップを閉じる際に脚光を盛るオブジェクトを指定
			PopUpWindowClone.SendMessage( "PUCloseButtonObjectSetter", gameObject );
			
			//閉じる処理の関数名をセット
			PopUpWindowClone.SendMessage( "PUCloseButtonMethodSetter", "OkButton" );
			
			//プレハブ名を変更
			PopUpWindowClone.SendMessage( "PUGameObject", "TownMain/PopupGradeUpFinish" );
			
			//「おうちチャレンジでレベルアップ成功ポップアップ」の文言を変更する
			GameObject GradeUpTitleLableObj = GameObject.Find ("GradeUpTitleLable");
			// These labels are searched by name across the whole scene, so they must already exist
			// in the popup content loaded above.
			GameObject CleanInfoObj = GameObject.Find ("CleanInfo");
			GameObject BalloonInfoObj = GameObject.Find ("BalloonInfo");
			
			//おうちレベルアップタイトル
			GradeUpTitleLableObj.GetComponent<UILabel>().text = String.Format("[f7398e]おめでとう！\n{0}のグレードが上がったよ♪[f7398e]", TownMainData.GetInteriorName( transform.parent.transform.parent ));
			CleanInfoObj.GetComponent<UILabel>().text = String.Format("[5c4a54]１回のおそうじで[5c4a54]", "");
			// The level is shown as the balloon multiplier, so level 3 reads "x3".
			BalloonInfoObj.GetComponent<UILabel>().text = String.Format("[5c4a54]x{0}獲得できるよ[5c4a54]", TownMainData.GetInteriorLevel( transform.parent.transform.parent ));

			GameObject LevelTableObj = GameObject.Find("LevelTable");
			//レベルを取得
			int Level = TownMainData.GetInteriorLevel( transform.parent.transform.parent );
			// Turns on one grade icon for each level from 1 up to the new level.
			this.setLevelIcon(LevelTableObj,Level);

			//ステージアイコン
			GameObject ThumbnailTableObj = GameObject.Find ("Thumbnail");
			AvatarUtility.GetHouseNormalUISprite( ThumbnailTableObj, TownMainData.GetInteriorMHouseItemId( transform.parent.transform.parent ).ToString(), TownMainData.GetInteriorLevel( transform.parent.transform.parent ), null, string.Empty );

			//親にキャラ会話セットパネルがあるならば、一時的に非表示にする
			if( PopUpWindowClone.transform.parent.FindChild( ObjectNameCharaConversation ) != null )
			{
				// The panel is kept in a field so OkButton can restore it; a scale of zero hides
				// it without deactivating it.
				charaConversationPanel = PopUpWindowClone.transform.parent.FindChild( ObjectNameCharaConversation ).gameObject;
				charaConversationPanel.transform.localScale = Vector3.zero;
			}

			//親にバーコタ矢印オブジェクトがあるならば、一時的に非表示にする
			if( PopUpWindowClone.transform.parent.FindChild( ObjectNameRequestMissionAvatar ) != null )
			{
				requestMissionAvatar = PopUpWindowClone.transform.parent.FindChild( ObjectNameRequestMissionAvatar ).gameObject;
				// Hidden the same way, and brought back by OkButton at a scale of 150, 150, 1.
				requestMissionAvatar.transform.localScale = Vector3.zero;
			}

			//アクティブに
			PopUpWindowClone.SendMessage( "Active", true );

			// The list is held by the controller, so it can queue objects from several grade-ups
			// until OK is pressed.
			TownMainController.GradeUpFinishList.Add( gameObject );
		}
		
		//ポップアップに表示するレベルアイコンを再構成
		private void setLevelIcon(GameObject LevelTableObj, int Level)
		{
			UISprite sprite = null;
			//順番に設定
			for(int i = 1; i <= Level; i++)
			{
				// For level 3 this updates children "1_Level", "2_Level" and "3_Level", and a
				// level of 0 or less changes nothing. A missing child makes GetComponent throw.
				sprite = LevelTableObj.transform.FindChild(i + "_Level").GetComponent<UISprite>();
				sprite.spriteName = "IconLivingGrade";
			}
		}
		
		/// <summary>
		/// レベルアップ成功ポップアップでOKボタンを押した時の処理
		/// </summary>
		private void OkButton()
		{
			//親に表示して値が存在する時のみ
			if( charaConversationPanel != null )
			{
				// Undoes the zero scale that was applied in DisplayGradeUpFinishPopUp.
				charaConversationPanel.transform.localScale = Vector3.one;
			}
			
			//親に表示して値が存在する時のみ
			if( requestMissionAvatar != null )
			{
				requestMissionAvatar.transform.localScale = new Vector3( 150f, 150f, 1f );
			}

			//Windowを消す
			PopUpWindowClone.SendMessage( "Active", false );

			// Unity's null check also catches objects that were already destroyed, so those
			// entries are skipped. This gameObject is in the list too and is destroyed here.
			AotSafe.ForEach<GameObject>( TownMainController.GradeUpFinishList, (GameObject obj) => {
				if( null != obj )
				{
					GameObject.Destroy( obj );
				}
			});

			// Clearing the list keeps the next popup from destroying stale entries again.
			TownMainController.GradeUpFinishList.Clear();
		}
	}
}
