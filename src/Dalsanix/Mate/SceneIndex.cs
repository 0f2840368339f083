namespace Dalsanix.Mate
{
	/// <summary>
	/// イベント仲間からの遷移先シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum SceneIndex
	{
		/// <summary>
		/// Values are fixed scene numbers, not member positions, so adding members must leave these
		/// unchanged.
		/// </summary>
		StockBoxMain = 12,	// 受取BOX
		TownMain = 43,		// 仲間リビング
		MateList = 55,		// イベント仲間
		VisitMate = 57,		// 仲間の畑
	}

	/// <summary>
	/// フェスのステージタイプ（dalsanix_play_stage_type）
	/// </summary>
	public enum STAGE_TYPE
	{
		SPECIAL = 1,
	}
}
