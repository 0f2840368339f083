using UnityEngine;
using GlobalDefine;

namespace Story.Result
{
	/// <summary>
	/// ストーリー結果コンフィグ
	/// </summary>
	public class StoryResultConfig
	{
		/// <summary>
		/// ストーリー開始API名
		/// </summary>
		public const string ApiNameStoryStart = "story_start_api";

		/// <summary>
		/// メールアドレスの登録
		/// </summary>
		public const string ApiNameMailRegist = "mail_regist_api";

		/// <summary>
		/// チケットの課金
		/// </summary>
		public const string ApiNameChargeTicketCount = "charge_ticket_count_api";

		/// <summary>
		/// 初回ミッションクリアアニメーション用プレハブリソースパス
		/// </summary>
		public const string STORY_FIRST_INTERIOR_MISSION_CLEAR_OBJ_RESOUSE_PATH = "Story/FirstInteriorMissionClear";

		/// <summary>
		/// 初回ストーリー進行時に表示するモーダル用プレハブリソースパス
		/// </summary>
		public const string STORY_FIRST_FILLUP_TICKET_OBJ_RESOUSE_PATH = "Story/FillupStoryTicket";
	}
}
