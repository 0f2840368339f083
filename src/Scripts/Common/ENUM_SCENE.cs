/// <summary>
/// ステータスバー・フッターからの遷移先シーン番号（scenes.txt の番号と合わせること）
/// </summary>
public enum ENUM_SCENE
{
	MYPAGE_SCENE = 4,			// マイページ
	MATE_SELECT_SCENE = 5,		// 仲間一覧
	STOCK_BOX = 12,				// 受取BOX
	COORDINATE_TOP_SCENE = 14,	// クローゼット
	MENU_TOP_SCENE = 26,		// メニュー
}
