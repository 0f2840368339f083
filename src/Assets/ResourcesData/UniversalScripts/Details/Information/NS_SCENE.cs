namespace Information
{
	/// <summary>
	/// お知らせを開くシーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum NS_SCENE
	{
		LANDING = 4,	// マイページ
	}
}
