namespace Dalsanix.Story
{
	/// <summary>
	/// フェスストーリーの遷移先シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum SCENE_ID
	{
		TOP = 1,					// タイトル
		QUEST_AVATAR_RESULT = 25,	// 名前登録（登録時専用チュートリアル）
		TIPS_PET_INTRO = 40,		// ペット本登録
		ROUTE_SELECT = 46,			// イベントのルート選択
		STORY_DOWNLOAD = 48,		// イベントストーリーDL
		STORY_PLAY = 49,			// イベントストーリー再生
		STORY_PLAY_EFFECT = 50,		// イベントストーリーリザルト
		MISSION_DOWNLOAD = 51,		// イベントミッション
	}

	/// <summary>
	/// サーバーのマスタ定数
	/// </summary>
	public class MASTER_CONST
	{
		/// <summary>
		/// ストーリーステータス（story_status）
		/// </summary>
		public enum STORY_STATUS
		{
			DEFAULT = 0,			// ストーリー表示
			MISSION = 2,			// ミッション
			NOT_ROUTE_SELECT = 3,	// ルート未選択（ストーリー開始時）
			ENDING_CLEAR = 5,		// エンドクリア
		}

		/// <summary>
		/// ミッション演出タイプ（mission_effect_type）
		/// </summary>
		public enum STORY_MISSION_EFFECT_TYPE
		{
			TEN_TIMES_MASS = 1,		// タマ十字演出
			TEN_SURVIVAL = 2,		// 10暗号演出
		}

		/// <summary>
		/// フェスのミッションタイプ（dalsanix_mission_type）
		/// </summary>
		public enum DALSANIX_STORY_MISSION_TYPE
		{
			TEN_TIMES_MASS = 1,		// タマ十字
			TEN_SURVIVAL = 2,		// 10暗号（畑）
			NONE = 3,				// なし（分岐選択）
			CODE_12 = 4,			// 12暗号（畑）
		}
	}

	/// <summary>
	/// 登録時専用チュートリアルのステップ（reg_step）
	/// </summary>
	public enum REGISTER_TUTORIAL_STEP
	{
		ACTION = 2,		// 名前登録の前
	}
}
