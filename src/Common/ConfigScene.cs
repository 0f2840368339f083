namespace Common
{
	/// <summary>
	/// シーン設定
	/// </summary>
	public class ConfigScene
	{
		/// <summary>
		/// 遷移先シーン番号（scenes.txt の番号と合わせること）
		/// </summary>
		public enum TranceScene
		{
			/// <summary>
			/// Values are explicit and skip numbers, so never rely on their order or count.
			/// </summary>
			TopScene = 1,			// タイトル
			MyPageScene = 4,		// マイページ
			StoryPlayerScene = 17,	// ストーリーDL
		}
	}
}
