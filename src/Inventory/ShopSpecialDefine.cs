namespace Inventory
{
	/// <summary>
	/// スペシャルショップの交換タイプ（exchange_type：ShopSpecialConfig.EExchangeType の番号）
	/// </summary>
	public enum ITEM_EXCHANGE_TYPE
	{
		ITEM_NORMAL = 109,			// 時短アイテム
		ITEM_FES_1ST = 113,			// フェスインテリア報酬
		FES_AVATAR_MISSION = 115,	// フェスアバター
		FES_NORMAL_MISSION = 116,	// フェスインテリア
		CARD_ITEM = 135,			// カードアイテム
		/// <summary>
		/// From here on the values are not in EExchangeType, so they must never reuse any number it
		/// defines.
		/// </summary>
		BINGO_ONLY = 136,			// 以下、EExchangeType にない交換タイプ
		PREMIUM = 137,
		FLOWERBED = 138,
	}

	/// <summary>
	/// スペシャルショップからの遷移先シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum LOAD_LEVEL_ID
	{
		MYPAGE = 4,			// マイページ
		/// <summary>
		/// Same number as SceneIndex.StockBoxMain; both name the receive box scene.
		/// </summary>
		PRESENTBOX = 12,	// 受取BOX
		DECLETION = 35,		// ファーム
	}
}
