namespace Common.Scene.DataContainer.SceneNext
{
	/// <summary>
	/// 遷移先シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum SceneDefine
	{
		/// <summary>
		/// A new member without an explicit value would get 60, one past huntRankingScene.
		/// </summary>
		townScene = 43,			// 仲間リビング
		huntRankingScene = 59,	// 天の声ランキング
	}
}
