namespace Lanleto.Constant
{
	/// <summary>
	/// ガチャまわりのシーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum EnumSceneNumber
	{
		HOUSE = 4,				// マイページ
		ROOM = 14,				// クローゼット
		GACHA = 22,				// ガチャ
		GT_SHOUSAI = 23,		// ガチャ詳細（ギャラガチャ）
		GT_RESULT_MOVIE = 24,	// ガチャ結果
		GT_LOADING = 31,		// ガチャアニメーション
		GACHA2 = 32,			// コレクションシート
		GT_SHOUSAI_COUNT = -1,	// 別バージョンの画面（このゲームにシーンなし）
	}
}
