/// <summary>
/// ヘッダー・フッターからの遷移先シーン番号（scenes.txt の番号と合わせること）
/// </summary>
public enum APPLICATION_SCENE
{
	MY_PAGE = 4,			// マイページ
	COLLECTION_ALBUM = 10,	// ストーリー選択（コレクション）
	STOCK_BOX = 12,			// 受取BOX
	COORDINATE = 14,		// クローゼット
	MENU = 26,				// メニュー
}

/// <summary>
/// 演出チュートリアルの状態（music_status_tutorial）
/// </summary>
public enum DIRECT_TYPE
{
	TUTORIAL_NOT_FINISHED = 0,
	TUTORIAL_FINISHED = 1,
}
