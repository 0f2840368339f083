/// <summary>
/// サーバAPIの設定：接続先と、受信データのキー
/// </summary>
public static class ApiConfig
{
	/// <summary>
	/// サーバのアドレス（API名をこの後ろに付けてアクセスする）
	/// </summary>
	public static string ServerUrl = "http://127.0.0.1:8080/";

	// マイページAPIの受信データのキー
	public const string appli_point = "appli_point";
	/// <summary>
	/// Field names do not always match their values (ticketCount is ticket_count, finishDate is
	/// grade_up_finish_date), so search by the string when tracing a server key.
	/// </summary>
	public const string exchange_coin = "exchange_coin";
	public const string ticketCount = "ticket_count";
	public const string charge_ticket_count = "charge_ticket_count";
	/// <summary>
	/// Its values are described by REGISTER_TUTORIAL_STEP, where 2 means before name registration.
	/// </summary>
	public const string reg_step = "reg_step";
	/// <summary>
	/// Its values are listed in MASTER_CONST.STORY_STATUS, for example 5 for ending clear.
	/// </summary>
	public const string story_status = "story_status";
	public const string avatar_url = "avatar_url";
	public const string name = "name";
	public const string stamp = "stamp";
	public const string stamp_id = "stamp_id";
	public const string mate_assist_display_flag = "mate_assist_display_flag";
	public const string mate_assist_list = "mate_assist_list";
	public const string level_up_flag = "level_up_flag";
	public const string finishDate = "grade_up_finish_date";
	/// <summary>
	/// next_tap_date is also the per-part field that LocalNotificationUtility compares when
	/// scheduling the cleaning notice.
	/// </summary>
	public const string nextTapDate = "next_tap_date";
	public const string HuntId = "hunt_id";
	public const string StockReceivableCount = "stock_receivable_count";
	public const string DalsanixEntry = "dalsanix_entry";
	public const string BingoId = "bingo_id";
	public const string IsFirstBingo = "is_first_bingo";
	public const string BingoReceiveStock = "bingo_receive_stock";
	public const string BingoStoryFileUrl = "bingo_story_file_url";
	public const string BingoStoryFileName = "bingo_story_file_name";
	public const string BingoEndDate = "bingo_end_date";
	public const string BingoClearCheckFlag = "bingo_clear_check_flag";
	public const string AssetbundleAtlasVersion = "assetbundle_atlas_version";
	public const string comeback_bonus_info = "comeback_bonus_info";
	public const string comeback_bonus_item_list = "comeback_bonus_item_list";
	public const string card_item_bonus_list = "card_item_bonus_list";
	public const string is_daily_promotion = "is_daily_promotion";
	public const string newest_list = "newest_list";
	public const string newest_count = "newest_count";
	public const string PendingStatus = "pending_status";
	public const string PlayerPrefsKeyClearList = "prefs_key_clear_list";
	public const string PlayerPrefsClearDateKey = "prefs_clear_date";

	/// <summary>
	/// バナーのキー
	/// </summary>
	public static class Banner
	{
		/// <summary>
		/// Nested, so this key is referenced as ApiConfig.Banner.BannerList.
		/// </summary>
		public const string BannerList = "banner_list";
	}
}
