/*
 * Sends the chosen route id to the story outline start API. On reply it refreshes the stored
 * ticket and stamina counts, and when the reply names a story file it records that file in AppData
 * and fades to scene 48.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalsanix.Story;
using FiveRocks.UnityPlugin.Encrypt;
using Dalsanix;

/// <summary>
/// [ストーリー開始]ストーリー概要画面 —— データ通信 
/// </summary>
namespace Dalsanix
{
	public class DalsanixStoryOutlineDataAccess : BaseDataAccess
	{
		#region 変数

		#endregion

		#region 初期化
		/// <summary>
		/// onStart
		/// </summary>
		private void Start ()
		{
		}
		#endregion

		/// <summary>
		/// アップデート
		/// </summary>
		private void Update ()
		{
		}

		#region API・Listener
		/// <summary>
		/// 「ストーリーを始める」ボタンを押時に呼び出す処理
		/// </summary>
		/// <returns></returns>
		public void StoryOutlineStart(int routeId)
		{
			// Records the outline scene as the return target before the request is sent.
			AppData.ReturnScene = (int)Config.ScenePhp.DalsanixStoryOutline;

			CallApi = "dalsanix_story_outline_start_api";
			
			IDictionary sendData = new Dictionary<string, object>();
			sendData["m_route_id"] = routeId;
			SendData = sendData;
			ApiBegin(false);
		}

		/// <summary>
		/// APIが終了したら呼ばれる関数
		/// </summary>
		/// <param name="receiveData">受信データ</param>
		protected override void ApiFinish(IDictionary receiveData)
		{
			// mypageの表示情報を更新
			if(receiveData == null) return;
			// Each value is converted through double and then cast, so the fraction is truncated:
			// 3.0 becomes 3 and 2.7 becomes 2.
			PlayerPrefs.SetInt ("ticket_count", (int)Convert.ToDouble (receiveData ["ticket_count"]));
			PlayerPrefs.SetInt ("stamina", (int)Convert.ToDouble (receiveData ["stamina"]));

            // With no story file path in the reply, only the counts are updated and no scene
            // change happens. story_file_name must be numeric, because it is converted to int.
            if ((string)receiveData["story_file_path"] != null)
			{	// php側投げパスがある場合は、画面遷移してストーリーへ
				AppData.StoryFilePath = (string)receiveData ["story_file_path"];
				AppData.StoryFileID = Convert.ToInt32(receiveData["story_file_name"]);
				AppData.StoryPlayMode = Config.StoryPlayMode.DalsanixOutlineStory;
				PlayerPrefs.SetInt("dalsanix_story_play_status", (int)Config.DalsanixStoryPlayStatus.NotView);
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel(48);
			}
		}
		#endregion
	}
}
