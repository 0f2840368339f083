/*
 * Calls the my-status API through BaseDataAccess and turns the reply dictionary into the
 * UStatusDetail held in Status. MyStatusController sets CallApi and the controller reference
 * before starting the call. When ApiFinish receives a reply for the status API name, it fills
 * Status and then calls the controller's DisplayMyStatusData, which reads Status back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mypage
{
	/// <summary>
	/// マイステータス画面api
	/// </summary>
	public class MyStatusDataAccess : BaseDataAccess
	{
		const string ApiRecieveDataKeyFirstName = "first_name";					// 名
		const string ApiRecieveDataKeyLastName = "last_name";					// 姓
		const string ApiRecieveDataKeyAvatarUrl = "avatar_url";					// アバターURL
		const string ApiRecieveDataKeyMessageNumber = "message_number";			// ひとことメッセージ番号
		const string ApiReceiveDataKeyRankName = "rank_name";					// 階級
		const string ApiRecieveDataKeyCharm = "charm";							// 魅力点
		const string ApiRecieveDataKeyMateCount = "mate_count";					// 保有彼氏数
		const string ApiRecieveDataKeyMateCountMax = "mate_count_max";			// 彼氏最大数
		const string ApiRecieveDataKeyRouteName = "route_name";					// ルート名
		const string ApiReceiveDataKeyRouteGameScore = "story_game_score";		// ルートゲーム成績
		const string ApiRecieveDataKeyRoutePlayDay = "route_play_day";			// ルート選択日
		const string ApiRecieveDataKeyPetName = "pet_name";						// ペット名
		const string ApiRecieveDataKeyPetLevel = "pet_level_id";				// ペットレベル
		const string ApiRecieveDataKeyAvatarPetId = "pet_id";					// ペットID
		const string ApiReceiveDataKeyPetType = "pet_type";						//ペットの種類
		const string ApiReceiveDataKeyCharaId = "chara_id";						//キャラID

		// コントローラ
		private MyStatusController myStatusController;
		/// <summary>
		/// Write-only. MyStatusController.ExecuteApi sets it before ApiBegin, and ApiFinish calls
		/// back through it.
		/// </summary>
		public MyStatusController MyStatusController
		{
			set { this.myStatusController = value; }
		}
		
		// マイステータス情報
		public UStatusDetail Status { get; set; }

		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake() {
			// Created once in Awake and overwritten field by field on each reply, so the
			// controller reads the same object after every call.
			Status = new UStatusDetail();
		}
		
		/// <summary>
		/// API終了処理
		/// </summary>
		/// <param name="receiveData"></param>
		protected override void ApiFinish(IDictionary receiveData)
		{
			// A null reply is ignored and the display is not updated; a reply for any other API
			// name also does nothing.
			if(receiveData != null) {
				switch(callApi) {
				case MyStatusController.ApiNameMyStatus:
					this.setUserDetailStatus(receiveData);
					this.myStatusController.DisplayMyStatusData();
					break;
				default:
					break;
				}
			}
		}

		/// <summary>
		/// マイステータスデータのセット
		/// </summary>
		/// <param name="receiveData"></param>
		private void setUserDetailStatus(IDictionary receiveData)
		{
			// Names, message number, rank and counts are read without a null check: ToString on a
			// null name or rank value throws, while Convert.ToInt32 turns a null into 0.
			Status.FirstName = receiveData[ApiRecieveDataKeyFirstName].ToString();
			Status.LastName = receiveData[ApiRecieveDataKeyLastName].ToString();

			Status.MessageNum = System.Convert.ToInt32(receiveData[ApiRecieveDataKeyMessageNumber]);
			// The message number is treated as one-based here: message_number 1 selects the first
			// entry of MessageList.UserMessageList, and 0 would give index -1.
			Status.Comment = MessageList.UserMessageList[Status.MessageNum-1];

			Status.RankName = receiveData[ApiReceiveDataKeyRankName].ToString();
			Status.Charm = System.Convert.ToInt32(receiveData[ApiRecieveDataKeyCharm]);
			Status.MateCount = System.Convert.ToInt32(receiveData[ApiRecieveDataKeyMateCount]);
			Status.MateMaxCount = System.Convert.ToInt32(receiveData[ApiRecieveDataKeyMateCountMax]);

			// Route and pet fields are optional: a null value becomes an empty string or 0, which
			// the controller treats as no route, no pet or no character.
			Status.RouteName = receiveData[ApiRecieveDataKeyRouteName] != null ? receiveData[ApiRecieveDataKeyRouteName].ToString() : string.Empty;
			Status.StoryGameScore = receiveData[ApiReceiveDataKeyRouteGameScore] != null ? System.Convert.ToInt32(receiveData[ApiReceiveDataKeyRouteGameScore]) : 0;
			
			Status.PetId = receiveData[ApiRecieveDataKeyAvatarPetId] != null ? System.Convert.ToInt32(receiveData[ApiRecieveDataKeyAvatarPetId]) : 0;
			Status.PetName = receiveData[ApiRecieveDataKeyPetName] != null ? receiveData[ApiRecieveDataKeyPetName].ToString() : string.Empty;
			Status.PetLevel = receiveData[ApiRecieveDataKeyPetLevel] != null ? System.Convert.ToInt32(receiveData[ApiRecieveDataKeyPetLevel]) : 0;
			Status.PetType = receiveData[ApiReceiveDataKeyPetType] != null ? System.Convert.ToInt32(receiveData[ApiReceiveDataKeyPetType]) : 0;
			Status.CharaId = receiveData[ApiReceiveDataKeyCharaId] != null ? System.Convert.ToInt32(receiveData[ApiReceiveDataKeyCharaId]) : 0;
		}
	}

}
