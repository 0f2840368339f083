namespace Story.Route
{
	/// <summary>
	/// Story route config class.
	/// </summary>
	public class StoryRouteConfig
	{
		/// <summary>
		/// API名(ストーリー月間)
		/// </summary>
		public const string ApiNameStoryCharaList = "route_list_api";

		/// <summary>
		/// API名(ルートセレクト)
		/// </summary>
		public const string ApiNameRouteSelect = "route_select_api";

		/// <summary>
		/// 受信データキー：ルートリスト
		/// </summary>
		public const string ApiRecieveDataKeyRouteList = "route_list";

		/// <summary>
		/// 受信データキー：ルートセレクト判定
		/// </summary>
		public const string ApiRecieveDataKeyIsFirstRouteSelect = "is_first_route_select";

		/// <summary>
		/// Receive data key for the first route decision flag. StoryCharaListDataAccess reads
		/// route_list, is_first_route_select and m_route_id as literals, not through these
		/// constants, so a key change must be made in both places.
		/// </summary>
		public const string ApiRecieveDataKeyIsFirstRouteDecision = "is_first_route_decision";

		/// <summary>
		/// 受信データキー：ルートID
		/// </summary>
		public const string ApiRecieveDataKeyMRouteId = "m_route_id";

		/// <summary>
		/// 受信データキー：キャラID
		/// </summary>
		public const string ApiRecieveDataKeyMCharaId = "m_chara_id";

	}
}
