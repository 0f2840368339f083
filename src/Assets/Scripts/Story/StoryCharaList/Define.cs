namespace Dalsanix.Story
{
	/// <summary>
	/// キャラ一覧の定義
	/// </summary>
	public class Define
	{
		/// <summary>
		/// ゲームオブジェクトのレイヤー
		/// </summary>
		public enum Layer
		{
			Default = 0,
		}

		/// <summary>
		/// 遷移先シーン番号（scenes.txt の番号と合わせること）
		/// </summary>
		public static class Scene
		{
			/// <summary>
			/// マイページ
			/// </summary>
			public const int Mypage = 4;
		}
	}
}
