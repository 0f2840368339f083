namespace Dalsanix.Story.Play
{
	/// <summary>
	/// ストーリー再生コンフィグ
	/// </summary>
	public class StoryPlayConfig
	{
		/// <summary>
		/// 終了処理ＡＰＩ名称
		/// </summary>
		public const string ApiNameStoryEnd ="dalsanix_story_end_api";

		/// <summary>
		/// フェアファーム開放判定キー
		/// </summary>
		public const string ApiRecieveDataKeyIsAvatarMissionSweetClear = "is_avatar_mission_sweet_clear";

		/// <summary>
		/// チケット補充初回フラグキー
		/// </summary>
		public const string ApiRecieveDataKeyIsFirstFillupTicket = "is_first_fillup_ticket";

		/// <summary>
		/// メアド登録チュートリアルフラグキー
		/// </summary>
		public const string ApiRecieveDataKeyIsRegistMailAddressTutorial = "is_regist_mail_address_tutorial";
		
		/// <summary>
		/// ミッションエフェクトタイプキー
		/// </summary>
		public const string ApiRecieveDataKeyMissionEffectType = "mission_effect_type";

		/// <summary>
		/// ストーリーアルバムタイトルキー
		/// </summary>
		public const string ApiRecieveDataKeyStoryAlbumTitle = "story_album_title";

		/// <summary>
		/// スチルタイトルキー
		/// </summary>
		public const string ApiRecieveDataKeyIllustTitle = "illust_title";

		/// <summary>
		/// せがみミッション判定キー
		/// （アバターミッションシナリオ終了時、スイートエンドのみのキー）
		/// </summary>
		public const string ApiRecieveDataKeyIsPesterMission = "is_pester_mission";

		/// <summary>
		/// エンドクリアタイプキー
		/// </summary>
		public const string ApiRecieveDataKeyTypeClearEnd = "type_clear_end";

		/// <summary>
		/// 全クリしたかどうかを取得するメッセージキー
		/// </summary>
		public const string ApiReceiveDataKeyEndClearMessage = "end_clear_message";

		/// <summary>
		/// ペット登録通知フラグキー
		/// </summary>
		public const string ApiReceiveDataKeyIsPetRegist = "is_pet_regist";

		/// <summary>
		/// ストーリーゲームスコアアップフラグキー
		/// </summary>
		public const string ApiReceiveDataKeyIsFirstStoryGameScoreUp = "is_first_story_game_score_up";
		
		/// <summary>
		/// ストーリーゲームスコアアップレンジキー
		/// </summary>
		public const string ApiReceiveDataKeyRangeStoryGameScoreUp = "range_story_game_score_up";

		/// <summary>
		/// コンプリートボーナスリストキー
		/// </summary>
		public const string ApiReceiveDataKeyBonusList = "bonus_list";

		/// <summary>
		/// コンプリートボーナスタイトルキー
		/// </summary>
		public const string ApiReceiveDataKeyBonusTitle = "bonus_title";

		/// <summary>
		/// ボーナスストーリーフラグキー
		/// </summary>
		public const string ApiReceiveDataKeyIsBranchSelect = "is_branch_select";

		/// <summary>
		/// シークレット解放フラグキー
		/// </summary>
		public const string ApiReceiveDataKeyIsSecretOpen = "is_secret_open";

		/// <summary>
		/// ストーリーアルバムIDキー
		/// </summary>
		public const string ApiReceiveDataKeyMStoryAlbumId = "m_story_album_id";

		/// <summary>
		/// 獲得アイテムリストキー
		/// </summary>
		public const string ApiReceiveDataKeyChoiceGetItemList = "choice_get_item_list";

		/// <summary>
		/// 畑活用解放キー
		/// </summary>
		public const string ApiReceiveDataKeyIsFesFarmOpen = "is_fes_farm_open";
	}
}
