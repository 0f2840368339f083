using System.Collections.Generic;

namespace Story.Mission
{
	/// <summary>
	/// ストーリーミッションコンフィグ
	/// </summary>
	public class StoryMissionConfig
	{
		/// <summary>
		/// ストーリーミッションAPI名
		/// </summary>
		public const string ApiNameStoryMission = "story_mission_api";

		/// <summary>
		/// ストーリーミッションクリアAPI名
		/// </summary>
		public const string ApiNameStoryMissionClear = "story_mission_clear_api";

		/// <summary>
		/// 依頼ミッションAPI名
		/// </summary>
		public const string ApiNameRequestMission = "town_mission_api";

		/// <summary>
		/// 依頼ミッションクリアAPI名
		/// </summary>
		public const string ApiNameRequestMissionClear = "town_mission_clear_api";

		/// <summary>
		/// アバターショップAPI名
		/// </summary>
		public const string ApiNameAvatarShop = "avatar_shop_api";

		/// <summary>
		/// API name for the story mission town parts shop. It is sent as a plain string, so it must
		/// match the server's name exactly.
		/// </summary>
		public const string ApiNameStoryMissionTownPartsShop = "story_mission_town_parts_shop_api";

		/// <summary>
		/// Receive data key for the interior-up type.
		/// </summary>
		public const	string	ApiRecieveDataKeyTypeInteriorUp			= "type_interior_up";

		/// <summary>
		/// API name for receiving a game score-up item.
		/// </summary>
		public const string ApiNameScoreUpItem = "game_score_item_receive_api";

		/// <summary>
		/// POPUPベースプレハブリソースパス
		/// </summary>
		public const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";

		/// <summary>
		/// ミッションリスト画面プレハブリソースパス
		/// </summary>
		public const string ResourcesPathMissionListPanel = "StoryMission/MissionListPanel";

		/// <summary>
		/// ミッションリスト画面ボタンプレハブリソースパス
		/// </summary>
		public const string ResourcesPathMissionListButton = "StoryMission/MissionListButton";

		/// <summary>
		/// ミッションベースポップアップ（閉じられないやつ）パス
		/// </summary>
		public const string ResourcesPathMissionPopUpBase = "StoryMission/MissionPopUpBase";

		/// <summary>
		/// アバターミッションポップアッププレハブリソースパス
		/// </summary>
		public const string ResourcesPathMissionPopUpAvatar = "StoryMission/MissionPopUpAvatar";

		/// <summary>
		/// タウンパーツミッションポップアッププレハブリソースパス
		/// </summary>
		public const string ResourcesPathMissionPopUpTownParts = "StoryMission/MissionPopUpTownParts";

		/// <summary>
		/// 依頼ミッションリスト画面プレハブリソースパス
		/// </summary>
		public const string ResourcesPathRequestMissionListPanel = "RequestMission/RequestMissionListPanel";

		/// <summary>
		/// 依頼ミッションリスト画面ボタンプレハブリソースパス
		/// </summary>
		public const string ResourcesPathRequestMissionListButton = "RequestMission/RequestMissionListButton";

		/// <summary>
		/// 依頼ミッションベースポップアップ（閉じられないやつ）プレハブリソースパス
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpBase = "RequestMission/RequestMissionPopUpBase";

		/// <summary>
		/// ペット系依頼ミッションポップアッププレハブリソースパス
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpPet = "RequestMission/RequestMissionPopUpPet";

		/// <summary>
		/// お片づけ依頼ミッションポップアッププレハブリソースパス
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpTownParts = "RequestMission/RequestMissionPopUpTownParts";	

		/// <summary>
		/// その他依頼ミッションポップアッププレハブリソースパス
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpOther = "RequestMission/RequestMissionPopUpOther";	
		
		/// <summary>
		/// 依頼ミッションクリアポップアッププレハブリソースパス
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpClear = "RequestMission/RequestMissionPopUpClear";	

		/// <summary>
		/// 依頼ミッションアバターリソースパス
		/// </summary>
		public const string ResourcesPathRequestMissionAvatar = "RequestMission/RequestMissionCharaAvatar";

		/// <summary>
		/// キャラ会話パネルリソースパス
		/// </summary>
		public const string ResourcesPathCharaConversationPanel = "RequestMission/CharaConversationPanel";

		/// <summary>
		/// ミッションリミット超えたぞ
		/// </summary>
		public const string ResourcesPathMissionTimeOverWindow = "RequestMission/MissionTimeOverWindow";

		/// <summary>
		/// ストーリーミッションアニメーション用プレハブリソースパス
		/// </summary>
		public const string STORY_AVATAR_MISSION_ANIMATION_OBJ_RESOUSE_PATH = "LWFAnimation/AvatarMissionAnimation";

		/// <summary>
		/// ストーリーミッションアニメーション用プレハブリソースパス
		/// </summary>
		public const string STORY_TOWN_MISSION_ANIMATION_OBJ_RESOUSE_PATH = "LWFAnimation/InteriorMissionAnimation";

		/// <summary>
		/// ストーリーミッションアニメーション用プレハブリソースパス
		/// </summary>
		public const string STORY_MISSION_CLEAR_ANIMATION_OBJ_RESOUSE_PATH = "LWFAnimation/MissionClearAnimation";

		/// <summary>
		/// Prefab resource path for the farm mission animation, alongside the avatar, town and
		/// clear animation paths above.
		/// </summary>
		public const string STORY_FARM_MISSION_ANIMATION_OBJ_RESOUSE_PATH = "LWFAnimation/FarmMissionAnimation";

		/// <summary>
		/// アバターミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionAvatar = "IconMissionAvatar";

		/// <summary>
		/// タウンミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionInterior = "IconMissionInterior";

		/// <summary>
		/// おかたづけ依頼ミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionKb = "IconMissionKb";

		/// <summary>
		/// キャラ交流依頼ミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionKs = "IconMissionKs";

		/// <summary>
		/// 転職（ランクアップ）依頼ミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionKt = "IconMissionKt";

		/// <summary>
		/// 飼育依頼ミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionSy = "IconMissionSy";

		/// <summary>
		/// 農園依頼ミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionAd = "IconMissionAd";

		/// <summary>
		/// 開墾依頼ミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionHk = "IconMissionHk";

		/// <summary>
		/// パーティ依頼ミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionSt = "IconMissionSt";

		/// <summary>
		/// ミニゲーム依頼ミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionKm = "IconMissionKm";

		/// <summary>
		/// チュートリアル依頼ミッションアイコンリソース名
		/// </summary>
		public const string ResourcesNameIconMissionTutorial = "IconMissionTutorial";

		/// <summary>
		/// ストーリーミッション　グリッド部分ゲームオブジェクト名
		/// </summary>
		public const string ObjectNameGrid = "Grid";

		/// <summary>
		/// ストーリーミッション　背景画像ゲームオブジェクト名
		/// </summary>
		public const string ObjectNameBackground = "Background";

		/// <summary>
		/// ストーリーミッション　クリア済み画像ゲームオブジェクト名
		/// </summary>
		public const string ObjectNameClearIcon = "ClearIcon";

		/// <summary>
		/// ストーリーミッション　左ボタンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameLeftButton = "LeftButton";

		/// <summary>
		/// ストーリーミッション　右ボタンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameRightButton = "RightButton";

		/// <summary>
		/// ストーリーミッション　アバターミッション　ラベルゲームオブジェクト名
		/// </summary>
		public const string ObjectNameFirstMissionLabel = "FirstMissionLabel";

		/// <summary>
		/// ストーリーミッション　アバターミッション　アイコンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameFirstMissionIcon = "FirstMissionIcon";

		/// <summary>
		/// ストーリーミッション　アバターミッション　クリアアイコンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameFirstClearIcon = "FirstClearIcon";

		/// <summary>
		/// ストーリーミッション　甘々ミッション　ラベルゲームオブジェクト名
		/// </summary>
		public const string ObjectNameSweetMissionLabel = "SweetMissionLabel";

		/// <summary>
		/// ストーリーミッション　甘々ミッション　アイコンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameSweetMissionIcon = "SweetMissionIcon";

		/// <summary>
		/// ストーリーミッション　甘々ミッション　クリアアイコンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameSweetClearIcon = "SweetClearIcon";

		/// <summary>
		/// ストーリーミッション　通常ミッション　ラベルゲームオブジェクト名
		/// </summary>
		public const string ObjectNameNormalMissionLabel = "NormalMissionLabel";

		/// <summary>
		/// ストーリーミッション　通常ミッション　アイコンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameNormalMissionIcon = "NormalMissionIcon";

		/// <summary>
		/// ストーリーミッション　通常ミッション　クリアアイコンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameNormalClearIcon = "NormalClearIcon";

		/// <summary>
		/// タウンパーツミッションミッションラベルゲームオブジェクト名
		/// </summary>
		public const string ObjectNameTownPartsMissionLabel = "MissionLabel";

		/// <summary>
		/// タウンパーツミッションミッションアイコンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameTownPartsMissionIcon = "MissionIcon";
		
		/// <summary>
		/// ストーリーミッションアクセスルート未解禁ボタンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameUnattainmentButton = "UnattainmentButton";

		/// <summary>
		/// ストーリーミッションアクセスルートクリア済ボタンゲームオブジェクト名
		/// </summary>
		public const string ObjectNameEndButton = "EndButton";
		/// <summary>
		/// Object name of the mission close button, following the other ObjectName constants.
		/// </summary>
		public const string ObjectNameMissionCloseButton = "MissionCloseButton";

		/// <summary>
		/// ストーリーミッションアイテム取得タイトルラベルゲームオブジェクト名
		/// </summary>
		public const string ObjectNameGetItemTitleLabel = "GetItemTitleLabel";

		/// <summary>
		/// ストーリーミッションリストパネル
		/// </summary>
		public const string ObjectNameMissionListPanel = "MissionListPanel";

		/// <summary>
		/// ストーリーミッションリストボタン
		/// </summary>
		public const string ObjectNameMissionListButton = "MissionListButton";

		/// <summary>
		/// 受信データキー：ストーリーブランチタイプ
		/// </summary>
		public const string ApiRecieveDataKeyStoryBranchType = "story_branch_type";

		/// <summary>
		/// 受信データキー：セルフアイテムID
		/// </summary>
		public const string ApiRecieveDataKeyMSelfItemId = "m_self_item_id";

		/// <summary>
		/// 受信データキー：タウンパーツID
		/// </summary>
		public const string ApiRecieveDataKeyMTownPartsId = "m_town_parts_id";

		/// <summary>
		/// 受信データキー：アバターアイテム名
		/// </summary>
		public const string ApiRecieveDataKeyAvatarItemName = "avatar_item_name";

		/// <summary>
		/// 受信データキー：アバターパス
		/// </summary>
		public const string ApiRecieveDataKeyAvatarItemPath = "avatar_item_path";

		/// <summary>
		/// 受信データキー：クリア判定フラグ
		/// </summary>
		public const string ApiRecieveDataKeyIsClear = "is_clear";

		/// <summary>
		/// 受信データキー：ミッションクリア判定フラグ
		/// </summary>
		public const string ApiRecieveDataKeyIsMissionClear = "is_mission_clear";

		/// <summary>
		/// 受信データキー：町ミッションID
		/// </summary>
		public const string ApiRecieveDataKeyTownMissionId = "m_town_mission_id";

		/// <summary>
		/// 受信データキー：キャラID
		/// </summary>
		public const string ApiRecieveDataKeyCharaId = "chara_id";

		/// <summary>
		/// 受信データキー：キャラ名
		/// </summary>
		public const string ApiRecieveDataKeyCharaName = "chara_name";

		/// <summary>
		/// 受信データキー：ミッション名
		/// </summary>
		public const string ApiRecieveDataKeyMissionName = "mission_name";

		/// <summary>
		/// 受信データキー：ミッションタイプ
		/// </summary>
		public const string ApiRecieveDataKeyMissionTypeId = "mission_type_id";

		/// <summary>
		/// 受信データキー：ミッションリスト
		/// </summary>
		public const string ApiRecieveDataKeyMissionList = "mission_list";

		/// <summary>
		/// 受信データキー：アイテムID
		/// </summary>
		public const string ApiRecieveDataKeyItemId = "m_item_id";

		/// <summary>
		/// 受信データキー：名前
		/// </summary>
		public const string ApiRecieveDataKeyName = "name";

		/// <summary>
		/// 受信データキー：アイテムイメージ
		/// </summary>
		public const string ApiRecieveDataKeyItemImage = "item_image";

		/// <summary>
		/// 受信データキー：アイテム数
		/// </summary>
		public const string ApiRecieveDataKeyHouseItemId = "m_house_item_id";

		/// <summary>
		/// 受信データキー：条件アイテム数
		/// </summary>
		public const string ApiRecieveDataKeyConditionCount = "condition_count";

		/// <summary>
		/// 受信データキー：所有アイテム数
		/// </summary>
		public const string ApiRecieveDataKeyOwnCount = "own_count";

		/// <summary>
		/// 受信データキー：アイテム数クリアフラグ
		/// </summary>
		public const string ApiRecieveDataKeyItemCountClearFlag = "item_count_clear_flag";

		/// <summary>
		/// 受信データキー：ルートID
		/// </summary>
		public const string ApiRecieveDataKeyRouteId = "m_route_id";

		/// <summary>
		/// 受信データキー：アバターアイテムID
		/// </summary>
		public const string ApiRecieveDataKeyCharaAvatarId = "chara_avatar_id";

		/// <summary>
		/// 受信データキー：ミッションアイコンイメージ名
		/// </summary>
		public const string ApiRecieveDataKeyMissionIconImage = "mission_icon_image";

		/// <summary>
		/// 受信データキー：ミッション報酬パス
		/// </summary>
		public const string ApiRecieveDataKeyMissionDetailImage = "mission_detail_image";

		/// <summary>
		/// 受信データキー：ストーリアルバムID
		/// </summary>
		public const string ApiRecieveDataKeyStoryAlbumId = "m_story_album_id";

		/// <summary>
		/// This is the same key string as ApiRecieveDataKeyMSelfItemId; both read "m_self_item_id".
		/// </summary>
		public const string ApiRecieveDataKeySelfItemId = "m_self_item_id";

		/// <summary>
		/// Receive data key for the story condition ID. It uses the Receive spelling, while most
		/// keys above use Recieve.
		/// </summary>
		public const string ApiReceiveDataKeyMStoryConditionId = "m_story_condition_id";

		/// <summary>
		/// 受信データキーのアバターチュートリアルフラグ
		/// </summary>
		public const string ApiReceiveDataKeyIsFirstAvatarTutorial = "is_first_avatar_tutorial";

		/// <summary>
		/// 受信データキーのタウンパーツチュートリアルフラグ
		/// </summary>
		public const string ApiReceiveDataKeyIsFirstTownMissionClear = "is_first_town_mission_clear";

		/// <summary>
		/// 受信データキー：仲間MAX増加フラグ
		/// </summary>
		public const string ApiReceiveDataKeyIsMateCountMaxUp = "is_mate_count_max_up";

		/// <summary>
		/// 受信データキー：仲間Max数
		/// </summary>
		public const string ApiReceiveDataKeyMateCountMax = "mate_count_max";

		/// <summary>
		/// 受信データキー：道具増加報酬受け取りフラグ
		/// </summary>
		public const string ApiReceiveDataKeyExchangeExecuteStatus = "exchange_execute_status";

		/// <summary>
		/// 受信データキー：ストーリーミッションクリアタイプ
		/// </summary>
		public const string ApiReceiveDataKeyStoryMissionClearType = "story_mission_clear_type";

		/// <summary>
		/// 受信データキー：チュートリアル終了フラグ
		/// </summary>
		public const string ApiRecieveDataKeyTutorialFinishFlag = "tutorial_finish_flag";

		/// <summary>
		/// 受信データキー：チュートリアル終了時の再生モーション名
		/// </summary>
		public const string ApiRecieveDataKeyTutorialItemName = "tutorial_item_name";

		/// <summary>
		/// 予期せぬエラー時のメッセージ
		/// </summary>
		public const string TextErrorMessage = "予期せぬエラーが発生しました\nタイトルページへ移動します";

		/// <summary>
		/// 左カギカッコ
		/// </summary>
		public const string TextLeftCornerBracket = "「";

		/// <summary>
		/// 右カギカッコ
		/// </summary>
		public const string TextRightCornerBracket = "」";

		/// <summary>
		/// 改行文字
		/// </summary>
		public const string TextLineFeed = "\n";

		/// <summary>
		/// エフェクトタイプに対応したシーンIDの値リスト
		/// </summary>
		private static readonly IDictionary<int, int> effect2SceneList = new Dictionary<int, int>()
		{
			{ 0, 19 },	// 0 ← 新規シーン追加 or リストにない場合はミッションリストへ
			{ 3, 21 },	// 3 ← 迷宮解放シーンへ遷移
			{ 4, 21 }	// 4 ← 迷宮解放シーンへ遷移
		};

		/// <summary>
		/// エフェクトタイプに対応したシーンIDを返す（リストにない場合は0）
		/// </summary>
		/// <returns>シーンID</returns>
		/// <param name="effetType">エフェクトタイプ</param>
		public static int GetSceneIdByEffectType(int effetType)
		{
			// Only effect types 0, 3 and 4 are mapped. Type 3 or 4 gives 21 and type 0 gives 19.
			// Any other type, for example 5, gives 0 rather than the 19 of type 0, so a result of
			// 0 here means "not listed".
			int sceneId = 0;
			// Checking ContainsKey first keeps the indexer from throwing KeyNotFoundException for
			// an unlisted type.
			if (effect2SceneList.ContainsKey(effetType)) {
				sceneId = effect2SceneList[effetType];
			}
			return sceneId;
		}

		/// <summary>
		/// ミッションタイプ
		/// </summary>
		public enum MissionType {
			/// <summary>
			/// ストーリースコアミッション
			/// </summary>
			StoryScore = 0,
			/// <summary>
			/// タウンパーツミッション
			/// </summary>
			TownParts  = 1,
			/// <summary>
			/// アバターミッション
			/// </summary>
			Avatar     = 2,
			/// <summary>
			/// ミックスミッション
			/// </summary>
			Mix        = 3,
			/// <summary>
			/// その他
			/// </summary>
			Other      = 4,
		}

		/// <summary>
		/// Result codes of the avatar shop API. Only Success has an explicit value. Short, NoNeed
		/// and ShortCloset take 1, 2 and 3, so inserting or reordering members changes their
		/// numbers.
		/// </summary>
		public enum AvatarShopApiResultStatus{
			Success = 0,
			Short,
			NoNeed,
			ShortCloset
		};

		/// <summary>
		/// ミッションクラス
		/// </summary>
		public class MissionList {
			/// <summary>
			/// コンディションID
			/// </summary>
			public int conditionID;
			/// <summary>
			/// ストーリーID
			/// </summary>
			public int storyID;
			/// <summary>
			/// 次の再生ストーリー
			/// </summary>
			public string nextStoryName;
			/// <summary>
			/// ミッションタイプ
			/// </summary>
			public MissionType missionType;
			/// <summary>
			/// ブランチタイプ
			/// </summary>
			public StoryBranchType branchType;
			/// <summary>
			/// ミッションデータ
			/// </summary>
			public List<MissionData> missionData;

			// プレハブ名を扱い易いように保持しておく {星数}_{ブランチタイプ}で構成
			public string			prefabName;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public MissionList(){
				// missionData is created here, so a new MissionList never holds a null list; it
				// starts empty.
				missionData = new List<MissionData>();
			}
		}

		/// <summary>
		/// ミッションデータクラス
		/// </summary>
		public class MissionData {
			
			public MissionType		missionType;			// ミッションタイプ（アバターかタウンか　依頼/ストーリー問わない）

			public bool				isClear;				// アバターがアトリエに配置されているか

			public bool				isEndClear;				// クリアしているのに新しいアバター認定

			public int				condition;				//	ミッションクリア条件値（数量）

			public int				user;					//	所持数/レベル/ランク異常は判定成功とする

			public int 				conditionLv;			//	条件アイテムのランク（タウンパーツ系）

			public int				userLv;					//	所持アイテムのランク　（タウンパーツ系）
			// アバターで使うもの

			public bool				isLive;					//	現在の衣装を着ているかどうか

			public string			avatarPath;				//	必要衣装Icon

			public string			avatarName;				//	必要衣装の名前

			public bool				isHaving;				//	衣装を持っているかどうか

			public bool				isPutOn;				//	現在組み込んでいるかどうか

			public bool				isStock;				//	ストック内にあるかどうか

			/// <summary>
			/// The cost fields are filled only by the avatar constructor. The rank-based
			/// constructor leaves both at 0.
			/// </summary>
			public int					use_appli_point;
			public int					use_exchange_coin;

			/// <summary>
			/// Constructor for rank-based (town parts) data. The avatar fields keep their defaults:
			/// avatarPath and avatarName are null, isHaving, isPutOn, isStock and isLive are false,
			/// and both costs are 0.
			/// </summary>
			public MissionData(MissionType a_type, bool a_isclear, 
							   int a_condition, int a_user,
							   int a_condition_lv, int a_user_lv, bool a_isendclear){
				missionType = a_type;

				isClear     = a_isclear;

				condition = a_condition;
				user      = a_user;

				conditionLv  = a_condition_lv;
				userLv       = a_user_lv;

				isEndClear	= a_isendclear;
			}

			/// <summary>
			/// Constructor for avatar data. conditionLv and userLv stay 0, and isEndClear stays
			/// false. Neither constructor sets isLive.
			/// </summary>
			public MissionData(MissionType a_type, bool a_isclear, 
							   int a_condition, int a_user,
							   string a_avatarPath, string a_avatarName, bool a_ishaving, bool a_isputon, bool a_isstock,
							   int a_appli_point, int a_exchange_coin){
				
				missionType = a_type;
				isClear     = a_isclear;


				condition = a_condition;
				user      = a_user;

				avatarPath = a_avatarPath;
				avatarName = a_avatarName;

				isHaving   = a_ishaving;
				isPutOn    = a_isputon;
				isStock    = a_isstock;

				use_appli_point  = a_appli_point;
				use_exchange_coin= a_exchange_coin;
			}
		}

		/// <summary>
		/// 支払い方法種別
		/// </summary>
		public enum PaymentType {
			/// <summary>
			/// These members have no explicit values: exchange_coin is 0 and appli_point is 1.
			/// </summary>
			exchange_coin,		// 交換コイン
			appli_point			// 応募ポイント
		}

		/// <summary>
		/// ブランチタイプのenum型
		/// </summary>
		public enum StoryBranchType {
			/// <summary>
			/// These values are explicit and not contiguous. Values 1 to 4 match the
			/// story_branch_type_1 to _4_is_clear keys that StoryCharaListDataAccess reads into
			/// isClearNomalEnd, isClearHappyEnd, isClearSecretNormalEnd and isClearSecretHappyEnd,
			/// so these numbers must stay in step with those keys.
			/// </summary>
			NomalEnd						= 1,
			HappyEnd						= 2,
			SecretNormalEnd					= 3,
			SecretHappyEnd					= 4,
			FirstAvatarMission				= 8,
			FirstTownPartsMission			= 9,
			NormalMission					= 10,
			SweetMission					= 11,
			Other							= 99,
		}
	}
}
