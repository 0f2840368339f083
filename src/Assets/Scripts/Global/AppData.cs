/**
 * 全シーンで共通の情報をまとめて持っておくクラス
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Every field is static. Values last only while the process runs and reset to these defaults on
/// each start, because nothing here is saved.
/// </summary>
public static class AppData
{
	/// <summary>
	/// 起動計測を行った場合はtrue
	/// </summary>
	public static bool AdStartFlag = false;

	/// <summary>
	/// 起動計測を行った場合はtrue
	/// </summary>
	public static bool ApplicationStartFlag = false;

	/// <summary>
	/// 画面遷移欄
	/// </summary>
	public static int ReturnScene = -1;

	/// <summary>
	/// 画面遷移用
	/// </summary>
	public const string PREFSKEYS_NEXT_SCENE = "next_scene";

	/// <summary>
	/// 画面遷移用
	/// </summary>
	public const string PREFSKEYS_PREV_SCENE = "prev_scene";

	/// <summary>
	/// 画面遷移用
	/// </summary>
	public const string PREFSKEYS_EFFECT_TYPE = "effect_type";

	/// <summary>
	/// ストーリーのゲームスコアゲージの
	/// </summary>
	public static int MaxStoryGameScoreGauge = 0;

	/// <summary>
	/// ストーリーのゲームでチケットを使ってロードしているかどうか
	/// </summary>
	public static bool IsUseTicket = false;

	/// <summary>
	/// ライバルポコ用 キャラデータ機能
	/// </summary>
	public static int CharaIDTemp;

	/// <summary>
	/// ストーリーAPI呼ぶために使用する
	/// </summary>
	public static int StoryFileID = 0;

	/// <summary>
	///	ファイルパスは行動パーフェクトやクリアー演出Apiからかえってくる
	///	ストーリーダウンロード場面では、このデータがないので、この変数を使って
	///	StoryDownloadControllerで生成されたautoPlayクラスにデータを移す
	/// </summary>
	public static string StoryFilePath = string.Empty;

	/// <summary>
	/// ストーリーの再生モード
	/// </summary>
	public static Config.StoryPlayMode StoryPlayMode;
	/// <summary>
	/// No initializer, so it holds 0 until assigned.
	/// </summary>
	public static int StoryPlayBackScene;

	/// <summary>
	/// フェス開催中かのフラグ
	/// </summary>
	public static bool is_Dalsanix = false;
	/** 1回目のみ表示の告知を表示させるかのフラグ */
	public static bool is_DalsanixEntry = false;
	/** 終了前の告知を表示させるかのフラグ */
	public static bool is_DalsanixTerm = false;

	/** 「ミッションを使う」を押下したらTrueにしておく */
	public static bool isFirstFillupTicket = false;

	/** 新・街で初回ミッションをクリアしたらTrueにしておく */
	public static bool isFirstTownMissionClear = false;

	/** ミッションフラグ 各ページをまたいで使われるので、AppDataに仮配置 */
	public static bool isMateCountMaxUp = false;
	/// <summary>
	/// These flags are shared across pages, and nothing in this class clears them; whoever sets one
	/// must reset it.
	/// </summary>
	public static bool isRegistMailAddressTutorial  = false;
	public static bool isMissionClear = false;
	/** アバター着せ替えのAPIでミッションが全てOKの事を取得したら保持しておく */
	public static bool isAvatarMissionSweetClear = false;

	/** ストーリードラマチック図鑑名 絵本名 */
	public static string StoryAlbumTitle;
	/// <summary>
	/// Both titles start as null, not empty, until assigned.
	/// </summary>
	public static string IllustTitle;

	/** 定期開催限定 絵本ミッション フラグ */
	public static bool isPesterMission = false;

	/** 拝啓暗転対応 */
	public static int TypeInteriorUp  = 0;

	/** ストーリーのエンドタイプ */
	public static int TypeClearEnd = 0;

	/** ストーリーのエンドメッセージ */
	public static string EndClearMessage;

	/// <summary>
	/// 育成ペット（サキュレ） 初回配布演出用 2014.09.18
	/// </summary>
	public static bool IsPetRegist = false;

	/// <summary>
	/// ボコボコゲージの初回UP
	/// </summary>
	public static bool IsFirstStoryGameScoreUp = false;
	/// <summary>
	/// Starts at 0 and is read alongside IsFirstStoryGameScoreUp.
	/// </summary>
	public static int RangeStoryGameScoreUp = 0;

	/** ミッションタイプ（２にすると、高感度２倍、３にすると、獲得アベントダメージ２倍、他にすると無効） */
	public static int StoryMissionClearType = 0;
	/** ボーナス情報 */
	public static IList BonusList = null;
	/** ボーナスタイトル */
	public static string BonusTitle;
	
	
	/************ A2用フェス最初の限定イベント**********/
	/** ミッションクリアフラグ */
	public static bool isDalsanixMissionClear   = false;
	/** 分岐選択フラグ */
	public static bool isDalsanixBranchSelect   = false;
	/** 隠し演出閲覧フラグ */
	public static bool isDalsanixSecretOpen     = false;
	/** 隠し演出のストーリーアルバムID */
	public static int  dalsanixSecretEndStoryAlbumId = 0;
	
	/** Max感度アップフラグ */
	public static bool isDalsanixMateCountMaxUp = false;
	/** 特別ストーリータイトル */
	public static string DalsanixStoryAlbumTitle;
	/// <summary>
	/// Null until assigned, like DalsanixStoryAlbumTitle.
	/// </summary>
	public static string DalsanixIllustTitle;
	
	/** 定番ルート終了フラグ */
	public static bool isDalsanixOutlineEnd = false;
	
	/** 定番ストーリルートID */
	public static int DalsanixOutlineRouteId = 0;
	
	/** シークレットフラグ */
	public static bool DalsanixSecretPopup = false;
	
	/************ A2用フェス最初の限定イベント**********/

    /********* 特別イベント　全年齢キャラビンゴ********/
	/** ビンゴミッションカウントチェックフラグ */
	public static bool isBingoMissionCount = false;
    /** 既読数 */
	public static int BingoReadStory = 0;
    /** 開催期間中フラグ */
	public static bool IsBingoTerm = false;
    /***********************************************/

    /********* ショップストーリ関連    ********/
    /** シリーズID */
    public static int ShopStorySeriesId = 0;
    /** シリーズ情報 */
    public static IDictionary ShopStorySeriesData = null;
    /***********************************************/

	/** メインアウトラインとダイジェストエンドの為の、キャラIDの情報引き継ぎ */
	public static int  MainOutlineAndDigestCharaId  = 0;

	/** メインアウトラインエンド時のフラグ格納用フラグ */
	public static bool MainOutlineAndDigestEnd = false;
	
	/******** START A3：初回インストール選択/カードアイテム関連  *******/
	/** 選択結果を格納する辞書型 */
	public static IDictionary CardItemData = null;
	
	/** カードアイテムのボーナス情報 */
	public static IList CardBonusList = null;
	
	/** カードアイテム期間中フラグ */
	public static bool IsCardItemSaleTerm = false;

	/******** END A3：初回インストール選択/カードアイテム関連  *******/ 
}
