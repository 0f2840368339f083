namespace Top
{
	/// <summary>
	/// タイトルの定数
	/// </summary>
	public class Consts
	{
		/// <summary>
		/// タイトルからの遷移先シーン番号（scenes.txt の番号と合わせること）
		/// </summary>
		public enum GetSceneIndex
		{
			/// <summary>
			/// These are Unity build indices, so reordering the entries in scenes.txt changes where
			/// each value leads.
			/// </summary>
			DOWNLOAD_FILE = 2,	// 素材DL
			MAIN = 4,			// マイページ
			SELECT_ROUTE = 15,	// キャラ一覧（ルート選択）
			FARM_TOP = 35,		// ファーム
			KUJI_TOP = 39,		// ミニゲーム
			FRIENDFARM = 57,	// おためしファーム（仲間の畑）
		}
	}
}
