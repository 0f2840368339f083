namespace Dalsanix.Story
{
	/// <summary>
	/// フェスのキャラ一覧からの遷移先シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum Level
	{
		SCENE_FS_STORY_ROUTE_SELECT_LIST = 44,	// イベントマイページ（ステージ選択）
		SCENE_STORY_MAIN = 44,
	}
}
