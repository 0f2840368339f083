namespace Town.Farm
{
	/// <summary>
	/// ファームからの遷移先シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public static class UnitySceneNameDefine
	{
		/// <summary>
		/// タイトル
		/// </summary>
		public const int SceneNames_Login = 1;

		/// <summary>
		/// リビング
		/// </summary>
		public const int SceneNames_1stHall = 37;

		/// <summary>
		/// イベントマイページ
		/// </summary>
		public const int SceneNames_Event1000Mypage = 44;
	}
}
