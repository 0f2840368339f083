using UnityEngine;

/// <summary>
/// アプリ全体で共通の定数（シーン番号・PlayerPrefsキー・APIキー・各種タイプ）
/// シーン番号は scenes.txt の番号と合わせること
/// </summary>
public static class Config
{
	#region フラグ値
	/// <summary>
	/// PlayerPrefsのフラグ：ON
	/// </summary>
	public const int True = 1;

	/// <summary>
	/// PlayerPrefsのフラグ：OFF
	/// </summary>
	public const int False = 0;

	/// <summary>
	/// ミッション中フラグ（is_mission）
	/// </summary>
	public const int MISSION_FLAG = 1;
	#endregion

	#region PlayerPrefsキー
	/// <summary>
	/// ミッション中フラグキー
	/// </summary>
	public const string PREFSKEYS_IS_MISSION = "is_mission";

	/// <summary>
	/// ミッションタイプキー
	/// </summary>
	public const string PREFSKEYS_MISSION_TYPE = "mission_type";

	/// <summary>
	/// ルートクリアフラグキー
	/// </summary>
	public const string PREFSKEYS_IS_ROUTE_CLEAR = "is_route_clear";

	/// <summary>
	/// ミッション演出再生フラグキー
	/// </summary>
	public const string PREFSKEYS_MUST_PLAY_STORY_MISSION_ANIMATION = "is_must_play_story_mission_animation";

	/// <summary>
	/// 登録ステップキー
	/// </summary>
	public const string PREFSKEYS_REG_STEP = "reg_step";

	/// <summary>
	/// 登録ステップキー
	/// </summary>
	public const string REGISTAR_STEP_KEY = "reg_step";

	/// <summary>
	/// アバター更新フラグキー
	/// </summary>
	public const string PREFSKEYS_AVATAR_UPDATE = "update_avatar";

	/// <summary>
	/// ビンゴIDキー
	/// </summary>
	public const string PREFSKEYS_BINGO_ID = "bingo_id";

	/// <summary>
	/// ビンゴの遊び方ストーリー既読フラグキー
	/// </summary>
	public const string PREFSKEYS_BINGO_READ_STORY = "bingo_read_story";

	/// <summary>
	/// ビンゴのプロモーション表示済みフラグキー
	/// </summary>
	public const string PREFSKEYS_BINGO_PROMOTION = "bingo_promotion";

	/// <summary>
	/// ラブパス（チケット）数キー
	/// </summary>
	public const string PREFSKEYS_TICKET_COUNT = "ticket_count";

	/// <summary>
	/// 預けラブパス数キー
	/// </summary>
	public const string PREFSKEYS_CHARGE_TICKET_COUNT = "charge_ticket_count";

	/// <summary>
	/// メインストーリーIDキー
	/// </summary>
	public const string PREFSKEYS_MAIN_STORY_ID = "m_story_id";

	/// <summary>
	/// ストーリー再生状態キー
	/// </summary>
	public const string PREFSKEYS_STORY_PLAY_STATUS = "story_play_status";

	/// <summary>
	/// タウンレベルアップフラグキー
	/// </summary>
	public const string PREFSKEYS_TOWN_LEVELUP_FLAG = "town_levelup_flg";

	/// <summary>
	/// ペット名キー
	/// </summary>
	public const string PREFSKEYS_PET_NAME = "pet_name";

	/// <summary>
	/// フェス参加フラグキー
	/// </summary>
	public const string PREFSKEYS_DALSANIX_ENTRY = "is_dalsanix_entry";

	/// <summary>
	/// フェスミッション中フラグキー
	/// </summary>
	public const string PREFSKEYS_DALSANIX_MISSION = "is_dalsanix_mission";

	/// <summary>
	/// フェスストーリーIDキー
	/// </summary>
	public const string PREFSKEYS_DALSANIX_STORY_ID = "m_dalsanix_story_id";

	/// <summary>
	/// フェスストーリーのシナリオ名キー
	/// </summary>
	public const string PREFSKEYS_DALSANIX_STORY_FILENAME = "dalsanix_story_scenario_name";

	/// <summary>
	/// フェスストーリーの選択肢タイプキー
	/// </summary>
	public const string PREFSKEYS_DALSANIX_STORY_CHOICE_TYPE = "dalsanix_story_choice_type";

	/// <summary>
	/// クローゼット拡張回数キー
	/// </summary>
	public const string PREFSKEYS_CLOSET_EXTEND_COUNT = "closet_extend_count";

	/// <summary>
	/// パーティー回数キー
	/// </summary>
	public const string PREFSKEYS_PARTY_COUNT = "party_count";

	/// <summary>
	/// ダイヤガチャ回数キー
	/// </summary>
	public const string PREFSKEYS_DIA_GACHA_COUNT = "dia_gacha_count";

	/// <summary>
	/// アプリポイントキー
	/// </summary>
	public const string PREFSKEYS_APPLIPOINT = "appli_point";

	/// <summary>
	/// 交換コインキー
	/// </summary>
	public const string PREFSKEYS_EXCHANGECOIN = "exchange_coin";

	/// <summary>
	/// 受取BOXの受取可能数キー
	/// </summary>
	public const string PREFSKEYS_STOCK_RECEIVABLE_COUNT = "stock_receivable_count";

	/// <summary>
	/// ショップで見たストーリーシリーズIDの保存キー
	/// </summary>
	public static readonly string[] PREFSKEYS_SHOP_STORY_SERIES_ARRAY = {
		"shop_story_series_id_1",
		"shop_story_series_id_2",
		"shop_story_series_id_3",
	};

	/// <summary>
	/// ミッション演出再生フラグキー
	/// </summary>
	public const string IsMustPlayStoryMissionAnimation = "is_must_play_story_mission_animation";

	/// <summary>
	/// フェスのミッション演出再生フラグキー
	/// </summary>
	public const string IsMustPlayDalsanixStoryMissionAnimation = "is_must_play_dalsanix_story_mission_animation";

	/// <summary>
	/// 次のストーリー名キー
	/// </summary>
	public const string StoryScenarioName = "story_scenario_name";

	/// <summary>
	/// 選択肢IDキー
	/// </summary>
	public const string ChoiceID = "choice_id";

	/// <summary>
	/// 選択肢で得たスコアキー
	/// </summary>
	public const string ChoiceStoryGameScore = "choice_story_game_score";
	#endregion

	#region APIキー
	/// <summary>
	/// フェスストーリー開始API名
	/// </summary>
	public const string ApiDalsanixStart = "dalsanix_story_start_api";

	/// <summary>
	/// 送信キー：シーンタイプ
	/// </summary>
	public const string ApiSendDataKeySceneType = "scene_type";

	/// <summary>
	/// 送信キー：アセットバンドルタイプ
	/// </summary>
	public const string ApiSendDataKeyAssetbundleType = "assetbundle_type";

	/// <summary>
	/// 送信キー：PlayerPrefs最終クリア日時（PlayerPrefsのキーにも使う）
	/// </summary>
	public const string ApiSendDataKeyLastPrefsClearDate = "last_prefs_clear_date";

	/// <summary>
	/// 受信キー：ストーリーステータス
	/// </summary>
	public const string ApiReceiveDataKeyStoryStatus = "story_status";

	/// <summary>
	/// 受信キー：ストーリーID
	/// </summary>
	public const string ApiReceiveDataKeyStoryId = "m_story_id";

	/// <summary>
	/// 受信キー：ストーリーファイルパス
	/// </summary>
	public const string ApiReceiveDataKeyStoryFilePath = "story_file_path";

	/// <summary>
	/// 受信キー：ストーリーファイル名
	/// </summary>
	public const string ApiReceiveDataKeyStoryFileName = "story_file_name";

	/// <summary>
	/// 受信キー：ストーリーシナリオ名
	/// </summary>
	public const string ApiReceiveDataKeyStoryScenarioName = "story_scenario_name";

	/// <summary>
	/// 受信キー：ストーリーの合計スコア
	/// </summary>
	public const string ApiReceiveDataKeyTotalStoryGameScore = "total_story_game_score";

	/// <summary>
	/// 受信キー：選択肢タイプ
	/// </summary>
	public const string ApiReceiveDataKeyStroyChoiceType = "story_choice_type";

	/// <summary>
	/// 受信キー：ラブパス数
	/// </summary>
	public const string ApiReceiveDataKeyTicketCount = "ticket_count";

	/// <summary>
	/// 受信キー：預けラブパス数
	/// </summary>
	public const string ApiReceiveDataKeyChargeTicketCount = "charge_ticket_count";

	/// <summary>
	/// 受信キー：ペット登録フラグ
	/// </summary>
	public const string ApiReceiveDataKeyIsPetRegist = "is_pet_regist";

	/// <summary>
	/// 受信キー：ペット名
	/// </summary>
	public const string ApiReceiveDataKeyPetName = "pet_name";

	/// <summary>
	/// 受信キー：グレードアップ完了日時の更新リスト
	/// </summary>
	public const string ApiReceiveDataKeyUpdateGradeUpFinishList = "update_grade_up_finish_list";

	/// <summary>
	/// 受信キー：プロモーションリスト
	/// </summary>
	public const string ApiReceiveDataKeyPromotionList = "promotion_list";

	/// <summary>
	/// 受信キー：引けるコレクション（ガチャ）数
	/// </summary>
	public const string ApiReceiveDataKeyCollectionCount = "collection_count";
	#endregion

	#region 表示・リソース
	/// <summary>
	/// エラーメッセージ１行目
	/// </summary>
	public const string ERR_MSG001 = "予期せぬエラーが発生しました";

	/// <summary>
	/// エラーメッセージ２行目
	/// </summary>
	public const string ERR_MSG002 = "タイトルページへ移動します";

	/// <summary>
	/// 基本の文字色
	/// </summary>
	public const string BASE_FONT_COLOR = "[5c4a54]";

	/// <summary>
	/// ステータスバーのオブジェクト名
	/// </summary>
	public const string OBJ_STATUSBAR = "StatusBarAndMenuBar(Clone)";

	/// <summary>
	/// ビンゴコントローラーのプレハブパス
	/// </summary>
	public const string BingoPrefabControllerPath = "Prefab/Bingo/BingoController";

	/// <summary>
	/// 自分のアバター画像（通常）のファイル名
	/// </summary>
	public const string avatar_self_normal = "self_normal";

	/// <summary>
	/// 画像ファイルの拡張子
	/// </summary>
	public const string picture_file_ext = ".png";

	/// <summary>
	/// 小さな心アニメーションの接頭辞
	/// </summary>
	public const string AnimationStringKb = "Kb";

	/// <summary>
	/// キャラ会話パネルの表示位置
	/// </summary>
	public static readonly Vector3 CHARA_CONVERSATION_DEFUALT_POSITION = new Vector3(0f, 0f, -100f);

	/// <summary>
	/// 利用規約のURL
	/// </summary>
	public const string WEBVIEW_PORTAL_AGREEMENT_URL = "http://webview.example/webview/portal_agreement.php";

	/// <summary>
	/// 資金決済法に基づく表示のURL
	/// </summary>
	public const string WEBVIEW_PORTAL_FUNDS_TRANSFER_URL = "http://webview.example/webview/portal_funds_transfer.php";

	/// <summary>
	/// 特定商取引法に基づく表示のURL
	/// </summary>
	public const string WEBVIEW_PORTAL_SPECIFIED_COMMERCIAL_TRANSACTIONS_URL = "http://webview.example/webview/portal_specified_commercial_transactions.php";
	#endregion

	#region ルート・ステージ
	// ルートIDは 2 から、ステージごとに 光星(Ks)・文太(Kb)・千尋(Kc)・祐介(Sy)・大輔(Ad)・和人(Hk) の順に6つずつ並ぶ
	// （TownMapController.NumberHisRoom*、ItemDataAccess の (routeId - 2) % 6 と同じ並び）

	/// <summary>
	/// ルートIDからステージID
	/// </summary>
	public static readonly int[] StageIdByRouteArray = { 1, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2 };

	/// <summary>
	/// ステージIDから光星のルートID
	/// </summary>
	public static readonly int[] KsRouteIdByStageId = { 0, 2, 8 };

	/// <summary>
	/// ステージIDから文太のルートID
	/// </summary>
	public static readonly int[] KbRouteIdByStageId = { 0, 3, 9 };

	/// <summary>
	/// ステージIDから千尋のルートID
	/// </summary>
	public static readonly int[] KcRouteIdByStageId = { 0, 4, 10 };

	/// <summary>
	/// ステージIDから祐介のルートID
	/// </summary>
	public static readonly int[] SyRouteIdByStageId = { 0, 5, 11 };

	/// <summary>
	/// ステージIDから大輔のルートID
	/// </summary>
	public static readonly int[] AdRouteIdByStageId = { 0, 6, 12 };

	/// <summary>
	/// ステージIDから和人のルートID
	/// </summary>
	public static readonly int[] HkRouteIdByStageId = { 0, 7, 13 };
	#endregion

	#region シーン
	/// <summary>
	/// シーン一覧（ビルドのシーン番号）
	/// </summary>
	public enum SceneList
	{
		Top = 1,							// TOP
		TopDownload = 2,					// 素材DL通信
		MoviePlay = 3,						// Movie再生
		Mypage = 4,							// マイページ
		MyPage = 4,
		PartyAll = 5,						// パーティー全体（メイトボタンの遷移先 = 仲間一覧）: MateList の前に置くと Enum.GetName(5) はシーン名 MateList
		MateList = 5,						// 仲間一覧
		CollectionTop = 6,					// アルバム
		CollectionIllustCharaList = 7,		// イラスト キャラ選択
		CollectionIllustList = 8,			// イラスト選択
		CollectionStoryCharaList = 9,		// お忍び&盗み見コレクション
		CollectionStoryList = 10,			// ストーリー選択
		CollectionStoryPlay = 11,			// ストーリー再生
		StockBox = 12,						// 受取BOX
		AvatarCreate = 13,					// アバター作成
		AvatarClosetTop = 14,				// クローゼット
		StoryCharaList = 15,				// キャラ一覧
		StoryCharaDetail = 16,				// キャラ詳細
		StoryDownLoad = 17,					// ストーリーDL
		StoryPlay = 18,						// ストーリー再生
		StoryResult = 19,					// ストーリー
		StoryMission = 20,					// ミッション
		FlashPlay = 21,						// Flash再生
		GachaTop = 22,						// ガチャ
		GachaPlay = 23,						// ギャラガチャ
		GachaResult = 24,					// ギャラガチャ結果
		UserNameRegist = 25,				// 名前登録
		OthersTop = 26,						// メニュー
		Menu = 26,
		OthersOption = 27,					// オプション
		OthersSupport = 28,					// サポート
		OthersAgreement = 29,				// 利用規約
		OthersPurchaseHistory = 30,			// 購入履歴
		GachaPlayAnimation = 31,			// ガチャアニメーション
		GachaSheet = 32,					// コレクションシート
		TownMap = 33,						// マップ
		Map = 33,
		DalsanixCycleType1Farm = 35,		// 文化祭1回戦作業パートトップ（イベント畑 = ファーム）: TownFarm の前に置くと Enum.GetName(35) はシーン名 TownFarm
		TownFarm = 35,						// ファーム
		House = 37,							// タウン: TownMain の前に置くと Enum.GetName(37) はシーン名 TownMain
		TownMain = 37,						// リビング
		MateMypage = 38,					// 仲間マイページ
		CollectionVoiceCharaList = 41,		// ボイス キャラ選択
		CollectionVoiceList = 42,			// ボイス選択
		TownMainMate = 43,					// 仲間リビング
		HouseFriend = 43,					// タウン（仲間）
		DalsanixCycleType1My = 44,			// DalsanixMypage の前に置くと Enum.GetName(44) はシーン名 DalsanixMypage
		DalsanixMypage = 44,				// イベントマイページ
		DalsanixStoryDownLoad = 48,			// イベントストーリーDL
		DalsanixStoryPlay = 49,				// イベントストーリー再生
		DalsanixMenu = 52,					// イベントメニュー
		DalsanixOthersSupport = 54,			// イベントサポート
		DalsanixCycleType1Mate = 55,		// イベント仲間
		TownParty = 56,						// パーティー
		HuntRanking = 59,					// 天の声ランキング
		PartyGet = -1,						// 別バージョンの画面（このゲームにシーンなし）
		PartyAssistantList = -1,			// 別バージョンの画面（このゲームにシーンなし）
	}

	/// <summary>
	/// シーン番号（マイページ）
	/// </summary>
	public enum SceneNumbers
	{
		MyPage = 4,
	}

	/// <summary>
	/// シーン番号（Webからのストーリー再生）
	/// </summary>
	public enum SCENE
	{
		HOME = 4,			// マイページ
		STORY = 17,			// ストーリーDL
		SHOP = 62,			// ショップはシーンではない：これ未満がシーン番号
	}

	/// <summary>
	/// シーン番号（仲間一覧から）
	/// </summary>
	public enum SCENE_CODE
	{
		SCENE_MATE_LIST = 5,
		SCENE_STOCK_BOX = 12,
		SCENE_TOWN = 43,		// 仲間リビング
	}

	/// <summary>
	/// シーン番号（フェスのミッションから）
	/// </summary>
	public enum SceneId
	{
		ITEM_BOX = 12,
		CLOSET = 14,
		EVENT_FARM = 35,
		STORY = 48,				// イベントストーリーDL
		MISSION_RESULT = 50,	// イベントストーリーリザルト
		STORY_RESULT = 51,		// イベントミッション
		STORY_RESULT_SP = 53,	// イベントミッション演出
	}

	/// <summary>
	/// シーン番号（ミッションクリア後）
	/// </summary>
	public enum SceneName
	{
		HeartSelection = 19,	// ストーリーリザルト
	}

	/// <summary>
	/// 戻り先シーン（フェスの定番ストーリー）
	/// </summary>
	public enum ScenePhp
	{
		DalsanixStoryOutline = 46,	// イベントのルート選択
	}
	#endregion

	#region ストーリー
	/// <summary>
	/// ストーリーの再生モード
	/// </summary>
	public enum StoryPlayMode
	{
		Original,
		Collection,
		Gacha,
		Bingo,
		ShopStory,
		ComebackBonus,
		Digest,
		Outline,
		CradItem,
		WebView,
		DalsanixStory,
		DalsanixOutlineStory,
		DalsanixSecretStory,
		Other,
	}

	/// <summary>
	/// ストーリー再生状態（story_play_status）
	/// </summary>
	public enum StoryPlayStatus
	{
		Heel = 0,		// 未ダウンロード（ダウンロードからやり直す）
		Playing = 2,	// 再生中（1:ダウンロード済み）
		End = 3,		// 再生終了
		Error = 4,		// エラー
	}

	/// <summary>
	/// フェスストーリー再生状態（dalsanix_story_play_status）
	/// </summary>
	public enum DalsanixStoryPlayStatus
	{
		NotView = 0,
	}

	/// <summary>
	/// フェスストーリーの状態（dalsanix_story_play_status）
	/// </summary>
	public enum DALSANIX_STATUS
	{
		FINISH = 3,
	}

	/// <summary>
	/// ストーリー開始APIのステータス
	/// </summary>
	public enum StoryStatus
	{
		Heel = 0,			// ストーリー再生
		NotLovePass = 1,	// ラブパス不足
		Mission = 2,		// ミッション
		NotRouteSelect = 3,	// ルート未選択
	}

	/// <summary>
	/// 選択肢タイプ（dalsanix_story_choice_type）
	/// </summary>
	public enum ChoiceType
	{
		NotProgress = 1,	// 通常の選択肢：進行に影響しない（2:イベント）
	}

	/// <summary>
	/// フェスのステージタイプ（dalsanix_play_stage_type）
	/// </summary>
	public enum DalsanixStageType
	{
		SPECIAL = 1,
	}
	#endregion

	#region ミッション
	/// <summary>
	/// ミッションタイプ（mission_type）
	/// </summary>
	public enum MissionType
	{
		Tutorial = 2,
		Ending = 3,
	}

	/// <summary>
	/// ミッション演出タイプ（StoryMissionConfig.GetSceneIdByEffectType と effect_type に使う）
	/// </summary>
	public enum MissionEffectType
	{
		Other = 0,					// 演出なし
		AvatarMissionClear = 3,
		Avatar = 3,
		GotItemEffect = 3,			// アイテム獲得演出
		TownPartsMissionClear = 4,
		ItemMissionClear = 4,
	}

	/// <summary>
	/// 畑チュートリアル（tutorial_mission_step）
	/// </summary>
	public enum TutorialFarmEvent
	{
		FarmEventTutorial = 10,
	}

	/// <summary>
	/// イベント畑到達ロゴ表示フラグ（dalsanix_farm_first_view_flag）
	/// </summary>
	public enum FarmFirstViewFlag
	{
		FARM = 1,
	}
	#endregion

	#region タウン・その他
	/// <summary>
	/// インテリアの置き場所（エリアID）
	/// </summary>
	public enum InteriorType
	{
		UpRight = 1,	// Floor
		UpLeft = 2,
		UnderRight = 3,	// SmallFloor
		UnderLeft = 4,
	}

	/// <summary>
	/// 時短アイテムを使う画面（screen_type）
	/// </summary>
	public enum TimeShortScreenType
	{
		TownParts = 1,
		TownPick,
		TownAtelier,
		TownFarm,
	}

	/// <summary>
	/// ゲームオブジェクトのレイヤー
	/// </summary>
	public enum GameObjectLayerType
	{
		Default = 0,
	}

	/// <summary>
	/// キャラ会話のアニメーション（CharaConversationController.AnimationMethodName の番号）
	/// </summary>
	public enum CharacterAnimationType
	{
		normal = 1,
	}

	/// <summary>
	/// キャラ会話の表示位置（1:右 2:左）
	/// </summary>
	public enum CharacterPosition
	{
		CenterLeft = 2,
	}

	/// <summary>
	/// コレクションのタブ
	/// </summary>
	public enum CollectionMenuTabType
	{
		Story = 1,
	}

	/// <summary>
	/// ショップのカテゴリ（ShopManager.ShopOpen）
	/// </summary>
	public enum ShopType
	{
		Coordinate = 1,
	}

	/// <summary>
	/// ショップのカテゴリ（ShopManager.ShopOpen）
	/// </summary>
	public enum ShopCategory
	{
		Story = 6,
	}

	/// <summary>
	/// フェスのショップの戻り先シーン
	/// </summary>
	public enum ShopKasaiType
	{
		DalsanixType1 = 44,
	}
	#endregion
}
