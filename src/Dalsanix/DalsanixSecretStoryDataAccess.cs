/*
 * Asks the server to play a secret story and, on reply, saves counters and story-file data before
 * loading the story scene. SecretStoryStart remembers the id and sends it with secret_flag set
 * through the base class's ApiBegin. ApiFinish then reads the reply and uses the remembered id to
 * build a per-story PlayerPrefs key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Dalsanix
{
	public class DalsanixSecretStoryDataAccess  : BaseDataAccess
	{
		private const string SecretKey = "secret_key_";
		int _secretStoryId = 0;
		
		/**********************************************************************
		 *	初期化					Start
		 **********************************************************************/
		void Start () {
		}


		/**********************************************************************
		 *	更新処理				Update
		 **********************************************************************/
		void Update () {
		}


		/**********************************************************************
		 *	ストーリー再生開始		SecretStoryStart
		 **********************************************************************/
		public void SecretStoryStart(int secretStoryId) {
			// Kept so ApiFinish can build the per-story key; a second start before the reply would
			// overwrite it.
			_secretStoryId = secretStoryId;
			CallApi = "story_collection_play_api";
			IDictionary send_data = new Dictionary<string, object>();
			send_data ["m_story_album_id"] = secretStoryId;
			send_data ["secret_flag"] = true;
			SendData = send_data;
			ApiBegin(false);
		}


		/**********************************************************************
		 *	API終了処理		ApiFinish
		 **********************************************************************/
		protected override void ApiFinish(IDictionary receiveData){
			
			if (receiveData == null) {
				return;
			}
			
			//チケット数
			PlayerPrefs.SetInt ("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));//交換チケット数
			//スタミナ
			PlayerPrefs.SetInt ("stamina", (int)Convert.ToDouble(receiveData["stamina"]));//スタミナ

			// Without a story_file_path, the counters are still saved but no scene is loaded.
			if((string)receiveData["story_file_path"] != null){
				AppData.StoryFilePath			= (string)receiveData["story_file_path"];	//ストーリーファイル名
				AppData.StoryFileID				= Convert.ToInt32(receiveData["story_file_name"]);	//ストーリーID

				AppData.StoryPlayMode	= Config.StoryPlayMode.DalsanixSecretStory;
				// The popup flag is 1 only on the first pass for an id: for id 7 the key
				// secret_key_7 is missing, so the flag becomes 1 and the key is set, and later
				// plays of 7 write 0.
				if (!PlayerPrefs.HasKey(SecretKey + _secretStoryId.ToString()) || PlayerPrefs.GetInt(SecretKey + _secretStoryId) == 0) {
					PlayerPrefs.SetInt ("dalsanix_secret_story_popup_flag", 1);
					PlayerPrefs.SetInt (SecretKey + _secretStoryId.ToString(), 1);
				} else {
					PlayerPrefs.SetInt ("dalsanix_secret_story_popup_flag", 0);
				}
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel (48);
			}
		}
	}
}
