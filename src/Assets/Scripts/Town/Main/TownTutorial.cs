namespace Town.Main
{
	/// <summary>
	/// タウンのチュートリアル依頼ミッションの定義
	/// </summary>
	public class TownTutorial
	{
		/// <summary>
		/// reqeust_mission_type 1:お引越し 4:お掃除
		/// </summary>
		public enum RequestMissionType
		{
			Move = 1,
			Clean = 4
		}

		/// <summary>
		/// tutorial_request_mission_step
		/// </summary>
		public enum TutorialRequestMissionStep
		{
			Common1 = 1
		}
	}
}
