/// <summary>
/// シーン番号とレイヤー
/// </summary>
public static class GameState
{
	/// <summary>
	/// シーン番号（ビルドのシーン一覧の順）
	/// </summary>
	public enum SCENE_This
	{
		SC01_Login = 1,
		SC10_Story = 10,
		SC12_Judgement = 12,
		SC20_StoryMission = 20,
		SC21_StoryMissionAnimation = 21,
		SC37_TownMain = 37,
	}

	/// <summary>
	/// ゲームオブジェクトのレイヤー
	/// </summary>
	public enum GAMELAYER
	{
		DLG_UI_LAYER = 9,	// タウンのUIと同じレイヤー
	}
}
