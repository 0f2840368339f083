/// <summary>
/// ガチャからの遷移先シーン番号（scenes.txt の番号と合わせること）
/// </summary>
public enum ScenePath
{
	Town = 4,					// マイページ
	ActionResultBlack = 22,		// ガチャ
	GachaPlayAnimation = 31,	// ガチャアニメーション
	GachaCollection = 32,		// コレクションシート
	MachiFarm = 35,				// ファーム
	/// <summary>
	/// Shares 35 with MachiFarm, so both load the same scene.
	/// </summary>
	Greeting = 35,
}

/// <summary>
/// ビンゴのパネルタイプ（panel_type：BingoConfig.MissionType）
/// </summary>
public enum EPanelType
{
	DIA_GACHA = 2,
}
