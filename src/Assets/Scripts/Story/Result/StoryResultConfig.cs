namespace Dalsanix.Story.Result
{
	/// <summary>
	/// ストーリー結果コンフィグ
	/// </summary>
	public class StoryResultConfig
	{
		/// <summary>
		/// 開始処理ＡＰＩ名称
		/// </summary>
		public const string ApiNameStoryStart ="dalsanix_story_start_api";

		/// <summary>
		/// メアド登録ＡＰＩ名称
		/// </summary>
		public const string ApiNameMailRegist ="mail_regist_api";

		/// <summary>
		/// チャージチケット取得ＡＰＩ名称
		/// </summary>
		public const string ApiNameChargeTicketCount ="charge_ticket_count_api";

		/// <summary>
		/// ストーリークリアアニメーション開始固定文字列
		/// </summary>
		public const string STORY_FIRST_INTERIOR_MISSION_CLEAR_OBJ_RESOUSE_PATH = "Story/FirstInteriorMissionClear";

		/// <summary>
		/// チケット補充クリアアニメーション開始固定文字列
		/// </summary>
		public const string STORY_FIRST_FILLUP_TICKET_OBJ_RESOUSE_PATH = "Story/FillupStoryTicket";
	}
}
