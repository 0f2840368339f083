namespace Dalsanix.Story.Mission
{
	using System.Collections.Generic;
	using Dalsanix.Common;
	using Dalsanix.Story.Common;

	/// <summary>
	/// ストーリーミッションコンフィグ
	/// </summary>
	public class StoryMissionConfig
	{
		/// <summary>
		/// ストーリークリア条件ミッションAPI名称
		/// </summary>
		public const string ApiNameStoryMission = "dalsanix_story_mission_api";

		/// <summary>
		/// ストーリークリア条件ミッションクリアAPI名称
		/// </summary>
		public const string ApiNameStoryMissionClear = "dalsanix_story_mission_clear_api";

		/// <summary>
		/// 依頼ミッションAPI名称
		/// </summary>
		public const string ApiNameRequestMission = "town_mission_api";

		/// <summary>
		/// 依頼ミッションクリアAPI名称
		/// </summary>
		public const string ApiNameRequestMissionClear = "town_mission_clear_api";

		/// <summary>
		/// アバター着せ替えショップAPI名称
		/// </summary>
		public const string ApiNameAvatarShop = "avatar_shop_api";

		/// <summary>
		/// インテリア購入API名称
		/// </summary>
		public const string ApiNameStoryMissionTownPartsShop = "story_mission_town_parts_shop_api";

		/// <summary>
		/// インテリア購入API結果部屋ランクリスト取得キー
		/// </summary>
		public const string ApiRecieveDataKeyTypeInteriorUp = "type_interior_up"; 

		/// <summary>
		/// ストーリー分岐タイプ
		/// </summary>
		public enum StoryBranchType
		{
			/// <summary>
			/// Members after Common count up from 0 in order: Sweet is 1, HappyGenericBEnd is 15
			/// and Max is 16. Inserting or moving a member shifts every value after it, so a
			/// received story_branch_type number would then match a different member.
			/// </summary>
			Common = 0,				//（共通シナリオ）
			Sweet,					//スイート
			Honey,					//ハニー
			SweetEnd,				//スイートエンド
			HoneyEnd,				//ハニーエンド
			SecretSweetEnd,			//シークレットスイートエンド
			SecretHoneyEnd,			//シークレットハニーエンド
			Happy,					//ハッピー
			NormalHappy,			//ノーマルハッピー
			SecretHappy,			//シークレットハッピー
			GenericA,				//GenericAルート
			GenericB,				//GenericBルート
			NomalGenericAEnd,		//GenericAノーマルエンド
			NomalGenericBEnd,		//GenericBノーマルエンド
			HappyGenericAEnd,		//GenericAハッピーエンド
			HappyGenericBEnd,		//GenericBハッピーエンド
			/// <summary>
			/// Max equals the number of members above it (16), so it must stay directly after the
			/// last branch. Other is fixed at 99, outside that range.
			/// </summary>
			Max,					//最大分岐数
			Other = 99				//その他
		};

		/// <summary>
		/// リソースパス：PopUpWindowDNGUI（プレファブ）
		/// </summary>
		public const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";

		/// <summary>
		/// リソースパス：FesPopUpWindowDNGUI（プレファブ）
		/// </summary>
		public const string ResourcesPathDalsanixPopUpWindowDNGUI = "Prefab/DalsanixPopUpWindowDNGUI";

		/// <summary>
		/// リソースパス：MissionListPanel（プレファブの場所）
		/// </summary>
		public const string ResourcesPathMissionListPanel = "Dalsanix/Story/DalsanixMissionListPanel";

		/// <summary>
		/// リソースパス：MissionListButton（プレファブ）
		/// </summary>
		public const string ResourcesPathMissionListButton = "Dalsanix/Story/DalsanixMissionListButton";

		/// <summary>
		/// リソースパス：FarmFeverPanel（プレファブ）
		/// </summary>
		public const string ResourcesPathFarmFeverPanel = "Dalsanix/Story/DalsanixFarmFeverPanel";

		/// <summary>
		/// リソースパス：MissionPopUpBase（プレファブ）
		/// </summary>
		public const string ResourcesPathMissionPopUpBase = "StoryMission/MissionPopUpBase";

		/// <summary>
		/// リソースパス：MissionPopUpAvatar（プレファブ）
		/// </summary>
		public const string ResourcesPathMissionPopUpAvatar = "Dalsanix/StoryMission/MissionPopUpAvatar";

		/// <summary>
		/// リソースパス：MissionPopUpFarmPoint（プレファブ）
		/// </summary>
		public const string ResourcesPathMissionPopUpFarmPoint = "Dalsanix/StoryMission/MissionPopUpFarmPoint";

		/// <summary>
		/// リソースパス：RequestMissionListPanel（プレファブの場所）
		/// </summary>
		public const string ResourcesPathRequestMissionListPanel = "RequestMission/RequestMissionListPanel";

		/// <summary>
		/// リソースパス：RequestMissionListButton（プレファブ）
		/// </summary>
		public const string ResourcesPathRequestMissionListButton = "RequestMission/RequestMissionListButton";

		/// <summary>
		/// リソースパス：RequestMissionPopUpBase（プレファブ）
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpBase = "RequestMission/RequestMissionPopUpBase";

		/// <summary>
		/// リソースパス：RequestMissionPopUpPet（プレファブ）
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpPet = "RequestMission/RequestMissionPopUpPet";

		/// <summary>
		/// リソースパス：RequestMissionPopUpTownParts（プレファブ）
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpTownParts = "RequestMission/RequestMissionPopUpTownParts";

		/// <summary>
		/// リソースパス：RequestMissionPopUpOther（プレファブ）
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpOther = "RequestMission/RequestMissionPopUpOther";

		/// <summary>
		/// リソースパス：RequestMissionPopUpClear（プレファブ）
		/// </summary>
		public const string ResourcesPathRequestMissionPopUpClear = "RequestMission/RequestMissionPopUpClear";

		/// <summary>
		/// リソースパス：RequestMissionAvatar（プレファブ）
		/// </summary>
		public const string ResourcesPathRequestMissionAvatar = "RequestMission/RequestMissionCharaAvatar";

		/// <summary>
		/// リソースパス：CharaConversationAvatar（プレファブ）
		/// </summary>
		public const string ResourcesPathCharaConversationPanel = "RequestMission/CharaConversationPanel";

		/// <summary>
		/// リソースパス：タイムオーバー時画面（プレファブ）
		/// </summary>
		public const string ResourcesPathMissionTimeOverWindow = "RequestMission/MissionTimeOverWindow";

		/// <summary>
		/// ストーリーミッションでのアニメーションパス
		/// </summary>
		public const string STORY_AVATAR_MISSION_ANIMATION_OBJ_RESOUSE_PATH = "LWFAnimation/AvatarMissionAnimation";

		/// <summary>
		/// 依頼ミッションでのアニメーションパス
		/// </summary>
		public const string STORY_TOWN_MISSION_ANIMATION_OBJ_RESOUSE_PATH = "LWFAnimation/InteriorMissionAnimation";

		/// <summary>
		/// クリアアニメーションパス
		/// </summary>
		public const string STORY_MISSION_CLEAR_ANIMATION_OBJ_RESOUSE_PATH = "LWFAnimation/MissionClearAnimation";
		
		/// <summary>
		/// リソース名：ミッションアイコンアバター（アバター）
		/// </summary>
		public const string ResourcesNameIconMissionAvatar = "IconEveMissionAvatar";

		/// <summary>
		/// リソース名：ミッションアイコン（収穫ポイント）
		/// </summary>
		public const string ResourcesNameIconMissionFarm = "IconEveMissionFarm";

		/// <summary>
		/// リソース名：ミッションアイコン（Farmフィーバー）
		/// </summary>
		public const string ResourcesNameIconMissionFever = "IconEveMissionFever";

		/// <summary>
		/// リソース名：ミッションアイコン（スペシャル収穫ポイント）
		/// </summary>
		public const string ResourcesNameIconMissionSpecialFarm = "IconEveMissionSpecialFarm";

		/// <summary>
		/// オブジェクト名：Grid
		/// </summary>
		public const string ObjectNameGrid = "Grid";

		/// <summary>
		/// オブジェクト名：背景
		/// </summary>
		public const string ObjectNameBackground = "Background";

		/// <summary>
		/// オブジェクト名：クリアアイコン
		/// </summary>
		public const string ObjectNameClearIcon = "ClearIcon";

		/// <summary>
		/// オブジェクト名：左矢印ボタン
		/// </summary>
		public const string ObjectNameLeftButton = "LeftButton";

		/// <summary>
		/// オブジェクト名：右矢印ボタン
		/// </summary>
		public const string ObjectNameRightButton = "RightButton";

		/// <summary>
		/// オブジェクト名：ミッションラベル
		/// </summary>
		public const string ObjectNameMissionLabel = "MissionLabel";

		/// <summary>
		/// オブジェクト名：ミッションアイコン
		/// </summary>
		public const string ObjectNameMissionIcon = "MissionIcon";

		/// <summary>
		/// オブジェクト名：ミッションタイトルラベル
		/// </summary>
		public const string ObjectNameMissionTitleLabel = "TitleLabel";

		/// <summary>
		/// オブジェクト名：未達成防止ボタン
		/// </summary>
		public const string ObjectNameUnattainmentButton = "UnattainmentButton";

		/// <summary>
		/// オブジェクト名：終了ボタン
		/// </summary>
		public const string ObjectNameEndButton = "EndButton";

		/// <summary>
		/// オブジェクト名：終了ボタン
		/// </summary>
		public const string ObjectNameMissionCloseButton = "MissionCloseButton";

		/// <summary>
		/// オブジェクト名：取得アイテムタイトルラベル
		/// </summary>
		public const string ObjectNameGetItemTitleLabel = "GetItemTitleLabel";

		/// <summary>
		/// オブジェクト名：MissionListPanel
		/// </summary>
		public const string ObjectNameMissionListPanel = "MissionListPanel";

		/// <summary>
		/// オブジェクト名：MissionListButton
		/// </summary>
		public const string ObjectNameMissionListButton = "01_MissionListButton";

		/// <summary>
		/// オブジェクト名:FeverButton
		/// </summary>
		public const string ObjectNameFeverButton = "02_FeverButton";

		/// <summary>
		/// オブジェクト名：装飾アイコン
		/// </summary>
		public const string ObjectNameFeverDecoImage = "DecoImage";

		/// <summary>
		/// オブジェクト名：説明ラベル
		/// </summary>
		public const string ObjectNameFeverMessageLabel = "MessageLabel";

		/// <summary>
		/// オブジェクト名：残り時間ラベル
		/// </summary>
		public const string ObjectNameFeverTimeLimit = "TimeLimitLabel";

		/// <summary>
		/// GameManager直下子のゲームオブジェクト
		/// </summary>
		public const string ObjectNameDalsanixMissionCheckController = "DalsanixMissionCheckController";

		/// <summary>
		/// ストーリー分岐タイプキー
		/// </summary>
		public const string ApiRecieveDataKeyStoryBranchType = "story_branch_type";

		/// <summary>
		/// アイテムIDキー
		/// </summary>
		public const string ApiRecieveDataKeyMSelfItemId = "m_self_item_id";

		/// <summary>
		/// パーツIDキー
		/// </summary>
		public const string ApiRecieveDataKeyMTownPartsId = "m_town_parts_id";

		/// <summary>
		/// 着せ替えアイテム名キー
		/// </summary>
		public const string ApiRecieveDataKeyAvatarItemName = "avatar_item_name";
		
		/// <summary>
		/// 着せ替えアイテム画像パスキー
		/// </summary>
		public const string ApiRecieveDataKeyAvatarItemPath = "avatar_item_path";

		/// <summary>
		/// アイテムIDキー
		/// </summary>
		public const string ApiRecieveDataKeyItemId = "m_item_id";

		/// <summary>
		/// アイテム名称キー
		/// </summary>
		public const string ApiRecieveDataKeyName = "name";

		/// <summary>
		/// アイテム画像パスキー
		/// </summary>
		public const string ApiRecieveDataKeyItemImage = "item_image";

		/// <summary>
		/// クリアフラグキー
		/// </summary>
		public const string ApiRecieveDataKeyIsClear = "is_clear";

		/// <summary>
		/// 家具IDキー
		/// </summary>
		public const string ApiRecieveDataKeyHouseItemId = "m_house_item_id";

		/// <summary>
		/// 開始値キー
		/// </summary>
		public const string ApiRecieveDataKeyConditionCount = "condition_count";

		/// <summary>
		/// 現在の値キー
		/// </summary>
		public const string ApiRecieveDataKeyOwnCount = "own_count";

		/// <summary>
		/// アイテム数チェッククリアフラグキー
		/// </summary>
		public const string ApiRecieveDataKeyItemCountClearFlag = "item_count_clear_flag";

		/// <summary>
		/// 収穫ポイントキー
		/// </summary>
		public const string ApiRecieveDataKeyFarmPoint = "farm_point";

		/// <summary>
		/// ユーザキー
		/// </summary>
		public const string ApiRecieveDataKeyUser = "user";

		/// <summary>
		/// 達成値キー
		/// </summary>
		public const string ApiRecieveDataKeyCondition = "condition";

		/// <summary>
		/// ミッションクリアフラグキー
		/// </summary>
		public const string ApiRecieveDataKeyIsMissionClear = "is_mission_clear";

		/// <summary>
		/// ストーリー分岐ルートキー
		/// </summary>
		public const string ApiRecieveDataKeyRouteId = "m_route_id";

		/// <summary>
		/// 街のミッションIDキー
		/// </summary>
		public const string ApiRecieveDataKeyTownMissionId = "m_town_mission_id";

		/// <summary>
		/// キャラIDキー
		/// </summary>
		public const string ApiRecieveDataKeyCharaId = "chara_id";

		/// <summary>
		/// キャラ名キー
		/// </summary>
		public const string ApiRecieveDataKeyCharaName = "chara_name";

		/// <summary>
		/// キャラアバターIDキー
		/// </summary>
		public const string ApiRecieveDataKeyCharaAvatarId = "chara_avatar_id";

		/// <summary>
		/// ミッション名キー
		/// </summary>
		public const string ApiRecieveDataKeyMissionName = "mission_name";

		/// <summary>
		/// ミッション種類IDキー
		/// </summary>
		public const string ApiRecieveDataKeyMissionTypeId = "mission_type_id";

		/// <summary>
		/// ミッションリストキー
		/// </summary>
		public const string ApiRecieveDataKeyMissionList = "mission_list";

		/// <summary>
		/// ミッションアイコン画像キー
		/// </summary>
		public const string ApiRecieveDataKeyMissionIconImage = "mission_icon_image";

		/// <summary>
		/// ミッション詳細画像キー
		/// </summary>
		public const string ApiRecieveDataKeyMissionDetailImage = "mission_detail_image";
		
		/// <summary>
		/// ストーリー名キー
		/// </summary>
		public const string ApiRecieveDataKeyStoryAlbumId = "m_story_album_id";
		
		/// <summary>
		/// アイテム名キー
		/// </summary>
		public const string ApiRecieveDataKeySelfItemId = "m_self_item_id";

		/// <summary>
		/// アバターIDキー
		/// </summary>
		public const string ApiReceiveDataKeyMStoryConditionId = "m_story_condition_id";

		/// <summary>
		/// アバターミッション初回クリアフラグキー
		/// </summary>
		public const string ApiReceiveDataKeyIsFirstAvatarTutorial = "is_first_avatar_tutorial";

		/// <summary>
		/// アバターミッション初回クリアフラグキー
		/// </summary>
		public const string ApiReceiveDataKeyIsFirstTownMissionClear = "is_first_town_mission_clear";

		/// <summary>
		/// 依頼ミッション 部屋のランクアップ フラグキー
		/// </summary>
		public const string ApiReceiveDataKeyIsMateCountMaxUp = "is_mate_count_max_up";

		/// <summary>
		/// 依頼ミッション 部屋のランクアップ MAX値キー
		/// </summary>
		public const string ApiReceiveDataKeyMateCountMax = "mate_count_max";

		/// <summary>
		/// アイテム購入結果キー
		/// </summary>
		public const string ApiReceiveDataKeyExchangeExecuteStatus = "exchange_execute_status";

		/// <summary>
		/// ストーリーミッションクリアタイプキー
		/// </summary>
		public const string ApiReceiveDataKeyStoryMissionClearType = "story_mission_clear_type";

		/// <summary>
		/// チュートリアル終了フラグキー
		/// </summary>
		public const string ApiRecieveDataKeyTutorialFinishFlag = "tutorial_finish_flag";

		/// <summary>
		/// チュートリアルミッションアイテム名キー
		/// </summary>
		public const string ApiRecieveDataKeyTutorialItemName = "tutorial_item_name";

		/// <summary>
		/// テキスト：エラーメッセージ
		/// </summary>
		public const string TextErrorMessage = "予期せぬエラーが発生しました\nタイトルページへ移動します";

		/// <summary>
		/// テキスト：左かぎ括弧
		/// </summary>
		public const string TextLeftCornerBracket = "「";

		/// <summary>
		/// テキスト：右かぎ括弧
		/// </summary>
		public const string TextRightCornerBracket = "」";

		/// <summary>
		/// テキスト：改行
		/// </summary>
		public const string TextLineFeed = "\n";

		/// <summary>
		/// テキスト：フィーバー加算メッセージ
		/// </summary>
		public const string TextFeverAddMessage = "[9D6479]収穫pt[FF3966]{0}[9D6479]アップ！";

		/// <summary>
		/// テキスト：フィーバー倍率メッセージ
		/// </summary>
		public const string TextFeverMultiplyMessage = "[9D6479]収穫pt[FF3966]{0:f1}倍[9D6479]ゲット！";

		/// <summary>
		/// テキスト：アバターミッションアイテム名
		/// </summary>
		public const string TextAvatarMissionItemName = "[424e4c]「{0}」";

		/// <summary>
		/// テキスト：収穫ptミッションメッセージ
		/// </summary>
		public const string TextFarmMissionMessage = "[424e4c]現在の収穫pt:[f7398e]{0}\n[424e4c]あと[f7398e]{1}pt[424e4c]でミッションクリア！";

		/// <summary>
		/// テキスト：収穫ptミッションクリア可能メッセージ
		/// </summary>
		public const string TextFarmMissionClearMessage = "[424e4c]現在の収穫pt:[f7398e]{0}\n[424e4c]いますぐミッションクリアできるよ♪";

		/// <summary>
		/// テキスト：Sp収穫ptミッションメッセージ
		/// </summary>
		public const string TextSpecialFarmMissionMessage = "[424e4c]現在のSp収穫pt:[f7398e]{0}\n[424e4c]あと[f7398e]{1}pt[424e4c]でミッションクリア！";

		/// <summary>
		/// テキスト：Sp収穫ptミッションクリア可能メッセージ
		/// </summary>
		public const string TextSpecialFarmMissionClearMessage = "[424e4c]現在のSp収穫pt:[f7398e]{0}\n[424e4c]いますぐミッションクリアできるよ♪";

		/// <summary>
		/// テキスト：Sp収穫ptミッションタイトル
		/// </summary>
		public const string TextSpecialFarmMissionTitle = "Sp収穫ptミッション";

		/// <summary>
		/// テキスト：収穫ptミッションタイトル
		/// </summary>
		public const string TextFarmMissionTitle = "収穫ptミッション";

		/// <summary>
		/// テキスト：ルート確認メッセージ
		/// </summary>
		public const string TextRootConfirmMessage = "[f7398e]{0}ルート[424e4c]に進みます\nよろしいですか？";

		/// <summary>
		/// テキスト：ルート確認メッセージ（汎用）
		/// </summary>
		public const string TextRootConfirmGenericMessage = "[424e4c]こちらのルートに進みます\nよろしいですか？";

		/// <summary>
		/// ミッションエフェクトタイプとシーンIDの対応表
		/// </summary>
		private static readonly IDictionary<int, int> effect2SceneList = new Dictionary<int, int>()
		{
			{ 0, 48 },
			{ 3, 53 },
			{ 4, 53 },
		};

		/// <summary>
		/// ミッションエフェクトタイプからシーンIDを取得します
		/// </summary>
		/// <param name="effetType">ミッションエフェクトタイプ</param>
		/// <returns>シーンID（該当なしの場合は0）</returns>
		public static int GetSceneIdByEffectType(int effetType)
		{
			// Effect type 0 gives 48, and types 3 and 4 give 53. Any other type, for example 1,
			// gives 0. No entry maps to 0, so a result of 0 always means no match.
			int sceneId = 0;
			if (effect2SceneList.ContainsKey(effetType))
			{
				sceneId = effect2SceneList[effetType];
			}
			return sceneId;
		}

		/// <summary>
		/// Groups the mission data for one condition. missionData is never null after construction;
		/// it is only empty.
		/// </summary>
		public class MissionList
		{
			//条件
			public int conditionID;
			//ストーリーＩＤ
			public int storyID;
			//次のストーリー名
			public string nextStoryName;
			//ミッションの種類
			public MissionType missionType;
			//ストーリー分岐タイプ入れ子
			public StoryBranchType branchType;
			//ミッション要素入れ子
			public List<MissionData> missionData;

			public MissionList()
			{
				this.missionData = new List<MissionData>();
			}
		}

		/// <summary>
		/// Fields that a constructor does not set keep their defaults of false, 0 or null. No
		/// constructor sets conditionLv, userLv or isLive.
		/// </summary>
		public class MissionData
		{
			public MissionType missionType;
			public bool isClear;
			//ＥＮＤクリア判定
			public bool isEndClear;
			//指定数
			public int condition;
			//達成数
			public int user;
			//指定レベル
			public int conditionLv;
			//達成レベル
			public int userLv;
			//生存判定
			public bool isLive;
			//集めてくるアバターパス
			public string avatarPath;
			//集めてくるアバター名
			public string avatarName;
			//所持判定
			public bool isHaving;
			//つけてるか判定
			public bool isPutOn;
			//ストック判定
			public bool isStock;
			//購入に必要なアプリケーションポイント
			public int use_appli_point;
			//購入に必要な交換ポイント
			public int use_exchange_coin;
			//魅力度
			public int charm;
			//建築するタウンパーツのパス
			public string interiorPath;
			//建築するタウンパーツの名前
			public string interiorName;
			//収集するファーム一般アイテムのパス
			public string itemPath;
			//収集するファーム一般アイテムの名前
			public string itemName;
			//帯ミッションアイコン画像
			public string imgBndPath;
			//帯ミッションアイコン画像に出ているNPCのID
			public int bandCharaId;

			/// <summary>
			/// This sets only the type, the clear flag and the two counts. Every path and name
			/// stays null and bandCharaId stays 0.
			/// </summary>
			public MissionData(MissionType a_type, bool a_isclear, int a_condition, int a_user)
			{
				this.missionType = a_type;
				this.isClear = a_isclear;
				this.condition = a_condition;
				this.user = a_user;
			}

			/// <summary>
			/// This sets the end clear flag and the interior and item fields. It leaves isHaving,
			/// isPutOn, isStock, both costs and charm at false or 0.
			/// </summary>
			public MissionData(MissionType a_type, bool a_isclear, bool a_isendclear, int a_condition, int a_user, string a_avatarPath, string a_avatarName,
				string a_interiorPath, string a_interiorName, string a_itemPath, string a_itemName, string a_imgBndPath, int a_bandCharaId)
			{
				this.missionType = a_type;
				this.isClear = a_isclear;
				this.isEndClear = a_isendclear;
				this.condition = a_condition;
				this.user = a_user;
				this.avatarPath = a_avatarPath;
				this.avatarName = a_avatarName;
				this.interiorPath = a_interiorPath;
				this.interiorName = a_interiorName;
				this.itemPath = a_itemPath;
				this.itemName = a_itemName;
				this.imgBndPath = a_imgBndPath;
				this.bandCharaId = a_bandCharaId;
			}

			/// <summary>
			/// This sets the shop fields. It leaves isEndClear false and the interior and item
			/// paths and names null.
			/// </summary>
			public MissionData(MissionType a_type, bool a_isclear, int a_condition, int a_user, string a_avatarPath, string a_avatarName,
				bool a_ishaving, bool a_isputon, bool a_isstock, int a_appli_point, int a_exchange_coin, int a_charm, string a_imgBndPath, int a_bandCharaId)
			{
				this.missionType = a_type;
				this.isClear = a_isclear;
				this.condition = a_condition;
				this.user = a_user;
				this.avatarPath = a_avatarPath;
				this.avatarName = a_avatarName;
				this.isHaving = a_ishaving;
				this.isPutOn = a_isputon;
				this.isStock = a_isstock;
				this.use_appli_point = a_appli_point;
				this.use_exchange_coin = a_exchange_coin;
				this.charm = a_charm;
				this.imgBndPath = a_imgBndPath;
				this.bandCharaId = a_bandCharaId;
			}
		}

		/// <summary>
		/// システム上でのミッションのタイプ
		/// </summary>
		public enum MissionType
		{
			/// <summary>
			/// Each member takes its number from EMissionType. That makes casting by number between
			/// MissionType and MissionStoryType line up; for example, 2 is TownFarm in both.
			/// </summary>
			None				= (int)Dalsanix.Story.Common.StoryCommonConfig.EMissionType.Other,				//初期化した当初のものなので、たぶん使わない
			Avatar				= (int)Dalsanix.Story.Common.StoryCommonConfig.EMissionType.Avatar,			//アバター
			TownFarm			= (int)Dalsanix.Story.Common.StoryCommonConfig.EMissionType.FarmPoint,			//収穫pt
			Dia					= (int)Dalsanix.Story.Common.StoryCommonConfig.EMissionType.Dia,				//duia
			SpecialFarmPoint	= (int)Dalsanix.Story.Common.StoryCommonConfig.EMissionType.SpecialFarmPoint,	//Sp収穫pt
		}

		/// <summary>
		/// サーバーから来るミッションのタイプ(story_mission_type)
		/// </summary>
		public enum MissionStoryType
		{
			/// <summary>
			/// This enum has no member for 0. End shares the number 3 with MissionType.Dia.
			/// </summary>
			Avatar				= (int)Dalsanix.Story.Common.StoryCommonConfig.EMissionType.Avatar,			//アバター
			TownFarm			= (int)Dalsanix.Story.Common.StoryCommonConfig.EMissionType.FarmPoint,			//収穫pt
			End					= (int)Dalsanix.Story.Common.StoryCommonConfig.EMissionType.Dia,				//結末(ダイヤ)
			SpecialFarmPoint	= (int)Dalsanix.Story.Common.StoryCommonConfig.EMissionType.SpecialFarmPoint,	//Sp収穫pt
		}

		/// <summary>
		/// 支払方法タイプ
		/// </summary>
		public enum PaymentType
		{
			/// <summary>
			/// The values are implicit: exchange_coin is 0, appli_point is 1 and both is 2.
			/// Reordering the members changes these numbers. The names are the same text as the
			/// PlayerPrefs keys saved by the route list data access.
			/// </summary>
			exchange_coin,
			appli_point,
			both,
		}

		public enum AvatarShopApiResultStatus
		{
			/// <summary>
			/// The values are explicit, so reordering the members keeps each number.
			/// </summary>
			Success = 0,		// 成功
			Short = 1,			// 金額不足
			NoNeed = 2,			// 購入しない
			ShortCloset = 3,	// クローゼット容量不足
		}
	}
}
