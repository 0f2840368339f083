/// <summary>
/// ガチャ結果からの遷移先シーン番号（scenes.txt の番号と合わせること）
/// </summary>
public static class Scene
{
	/// <summary>
	/// 受取BOX
	/// </summary>
	public const int STOCK_BOX = 12;

	/// <summary>
	/// ストーリー選択（コレクション）
	/// </summary>
	public const int COLLECTION_STORY = 10;

	/// <summary>
	/// ガチャ
	/// </summary>
	public const int GACHA_TOP = 22;

	/// <summary>
	/// ガチャ結果
	/// </summary>
	public const int GACHA_RESULT = 24;

	/// <summary>
	/// コレクションシート
	/// </summary>
	public const int COLLECTION_SHEET = 32;

	/// <summary>
	/// ファーム
	/// </summary>
	public const int TOWN = 35;
}

/// <summary>
/// ゲームオブジェクトのレイヤー
/// </summary>
public enum Layer
{
	Default = 0,
}

/// <summary>
/// ビンゴのパネルタイプ（panel_type：BingoConfig.MissionType）
/// </summary>
public enum E_MissionConditionPanelType
{
	開封 = 2,	// ダイヤガチャ
}
