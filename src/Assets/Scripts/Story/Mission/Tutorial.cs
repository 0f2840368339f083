/// <summary>
/// チュートリアルのステップ（PlayerPrefsの値）
/// </summary>
public static class Tutorial
{
	/// <summary>
	/// 初心者ミッション（tutorial_mission_step）
	/// </summary>
	public static class TutorialMission
	{
		public enum Step
		{
			FINGER_SHOW = 7,	// ミッションアイコンに指
			FINGER_HIDE = 8,	// ミッション画面の挑戦ボタンに指
			FINGER_END = 9,
			FINISH = 10,
		}
	}

	/// <summary>
	/// チュートリアル依頼ミッション（tutorial_request_mission_step）
	/// </summary>
	public static class TutorialRequestMission
	{
		public enum Step
		{
			FINGER_START = 1,	// メニューボタンに指
			FINGER_END = 99,
		}
	}
}
