/// <summary>
/// 遷移先シーン番号（scenes.txt の番号と合わせること）
/// </summary>
public enum ApplicationLoadLevel
{
	/// <summary>
	/// Keep 10 equal to this scene's number in scenes.txt.
	/// </summary>
	scene_story_collection = 10,	// ストーリー選択（コレクション）
}
