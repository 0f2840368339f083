namespace Story.Play
{
	/// <summary>
	/// Story play config class.
	/// </summary>
	public class StoryPlayConfig
	{

		/// <summary>
		/// ストーリー終了API名
		/// </summary>
		public const string ApiNameStoryEnd = "story_end_api";

		/// <summary>
		/// ストーリー最初のアバターミッションクリアフラグ
		/// </summary>
		public const string ApiRecieveDataKeyIsAvatarMissionSweetClear = "is_avatar_mission_sweet_clear";

		/// <summary>
		/// 初回チケット課金フラグ
		/// </summary>
		public const string ApiRecieveDataKeyIsFirstFillupTicket = "is_first_fillup_ticket";

		/// <summary>
		/// 受信データキー：メールアドレス登録時チュートリアル完了フラグ
		/// </summary>
		public const string ApiRecieveDataKeyIsRegistMailAddressTutorial = "is_regist_mail_address_tutorial";

		/// <summary>
		/// 受信データキー：販売対象となるミッションタイプ
		/// </summary>
		public const string ApiRecieveDataKeyMissionEffectType = "mission_effect_type";

		/// <summary>
		/// 受信データキー：ストーリアルバムタイトル
		/// </summary>
		public const string ApiRecieveDataKeyStoryAlbumTitle = "story_album_title";
		/// <summary>
		/// Receive data key for the illustration title, next to the story album title key.
		/// </summary>
		public const string ApiRecieveDataKeyIllustTitle = "illust_title";

		/// <summary>
		/// 受信データキー：しつこくフラグ
		/// </summary>
		public const string ApiRecieveDataKeyIsPesterMission = "is_pester_mission";

		/// <summary>
		/// 受信データキー：全クリア時終了タイプ
		/// </summary>
		public const string ApiRecieveDataKeyTypeClearEnd = "type_clear_end";

		/// <summary>
		/// 受信データキー：クリア後の遺言
		/// </summary>
		public const string ApiReceiveDataKeyEndClearMessage = "end_clear_message";

		/// <summary>
		/// ペット配合フラグ
		/// </summary>
		public const string ApiReceiveDataKeyIsPetRegist = "is_pet_regist";

		/// <summary>
		/// Receive data key for the first story game score-up flag. range_story_game_score_up below
		/// carries its rarity.
		/// </summary>
		public const string ApiReceiveDataKeyIsFirstStoryGameScoreUp = "is_first_story_game_score_up";

		/// <summary>
		/// ゲームスコアアップのレア度
		/// </summary>
		public const string ApiReceiveDataKeyRangeStoryGameScoreUp = "range_story_game_score_up";

		/// <summary>
		/// ボーナスリストキー
		/// avatar
		/// appli_point
		/// house_item
		/// </summary>
		public const string ApiReceiveDataKeyBonusList = "bonus_list";

		/// <summary>
		/// 獲得したボーナスタイトルキー
		/// </summary>
		public const string ApiReceiveDataKeyBonusTitle = "bonus_title";

	}
}
