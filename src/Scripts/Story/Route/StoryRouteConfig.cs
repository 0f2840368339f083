namespace Dalsanix.Story.Route
{
	/// <summary>
	/// ストーリールートコンフィグ
	/// </summary>
	public class StoryRouteConfig
	{
		/// <summary>
		/// キャラ選択一覧画面取得ＡＰＩ名称
		/// </summary>
		public const string ApiNameStoryCharaList = "dalsanix_route_list_api";

		/// <summary>
		/// ルート選択画面取得ＡＰＩ名称
		/// </summary>
		public const string ApiNameRouteSelect = "dalsanix_route_select_api";

		/// <summary>
		/// ボーナス獲得画面取得ＡＰＩ名称
		/// </summary>
		public const string ApiNameBonusItemCheck = "dalsanix_bonus_item_check_api";

		/// <summary>
		/// ルート一覧リストキー
		/// </summary>
		public const string ApiRecieveDataKeyRouteList = "route_list";
		
		/// <summary>
		/// ルート選択フラグキー
		/// </summary>
		public const string ApiRecieveDataKeyIsFirstRouteSelect = "is_first_route_select";

		/// <summary>
		/// ルート選択フラグキー
		/// </summary>
		public const string ApiRecieveDataKeyIsFirstRouteDecision = "is_first_route_decision";
		
		/// <summary>
		/// ストーリールートIDキー
		/// </summary>
		public const string ApiRecieveDataKeyMRouteId = "m_route_id";

		/// <summary>
		/// キャラIDキー
		/// </summary>
		public const string ApiRecieveDataKeyMCharaId = "m_chara_id";

		/// <summary>
		/// キャラ詳細画像キー
		/// </summary>
		public const string ApiRecieveDataKeyBackgroundCharaImage = "background_chara_image";

		/// <summary>
		/// キャラ一覧画面詳細ボタン画像パスキー
		/// </summary>
		public const string ApiRecieveDataKeyDetailBtnImage = "detail_btn_img";

		/// <summary>
		/// ボーナス紹介画面詳細ボタン画像パスキー
		/// </summary>
		public const string ApiRecieveDataKeyDetailBtnBonusImage = "detail_btn_bonus_img";

		/// <summary>
		/// キャラ一覧画面物語フィルム部画像パスキー
		/// </summary>
		public const string ApiRecieveDataKeyDetailBtnStoryImage = "detail_btn_story_img";

		/// <summary>
		/// 開放条件充足フラグキー
		/// </summary>
		public const string ApiRecieveDataKeyConditionSatisfied = "is_condition_satisfied";

		/// <summary>
		/// 開放条件未充足の場合の表示情報キー
		/// </summary>
		public const string ApiRecieveDataKeyConditionString = "is_condition_string";
	}
}
