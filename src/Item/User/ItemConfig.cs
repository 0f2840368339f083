/*
 * Holds the shared constants for the item screens: enums for search tab, sort order, pet kind,
 * send kind, exchange result, wall command and wall area, plus API names, resource paths, object
 * names, label and message texts, response keys and thumbnail layout numbers. There are no fields
 * with state and no methods, so there is no call order to keep. Every value is a C# const or an
 * enum member, and const values are copied into the calling code at compile time, so editing a
 * value here takes effect only after every assembly that uses it is rebuilt.
 */
namespace Item.User
{
  /// <summary>
  /// Has only nested enums and public constants and no instance members, so each value is reached
  /// through the type name, e.g. ItemConfig.ApiNameItemList.
  /// </summary>
  public class ItemConfig
  {
    #region enum

		#region ESearchType

     /// <summary>
     /// 検索種類
     /// </summary>
    public enum ESearchType
    {
      /// <summary>
      /// The values 0 to 5 are written out, so inserting or reordering members does not shift any
      /// existing number. Interior, at 0, is also what an unassigned ESearchType field holds.
      /// </summary>
      Interior  = 0,
      Wall      = 1,
      Item      = 2,
      HisAvatar = 3,
      HisWear   = 4,
      CardItem  = 5,
    }
	  #endregion

		#region ESortType

     /// <summary>
     /// ソートタイプ
     /// </summary>
    public enum ESortType
    {
      /// <summary>
      /// Starts at 1 and has no 0 member, so default(ESortType) is 0 and matches no name. Dog, Cat
      /// and Rabbit take 1 to 3, the same numbers as EPetType, so a cast between the two keeps the
      /// animal, while Level (4) and Login (5) have no EPetType counterpart.
      /// </summary>
      Dog   = 1,
      Cat   = 2,
      Rabbit= 3,
      Level = 4,
      Login = 5,
    }
	  #endregion

		#region EPetType

     /// <summary>
     /// サーバー情報に含まれる種別(Mペット種別idから逆算)
     /// Mペット種別ID 1:dog 2:cat 3:rabbit
     /// </summary>
    public enum EPetType
    {
      /// <summary>
      /// The numbers follow the mapping in the summary: 1 dog, 2 cat, 3 rabbit. An int outside 1 to
      /// 3 still casts to EPetType without error, and Enum.IsDefined returns false for it.
      /// </summary>
      Dog     = 1,
      Cat     = 2,
      Rabbit  = 3,
    }
	  #endregion

		#region ESendType

     /// <summary>
     /// 送信アイテム種別
     /// </summary>
    public enum ESendType
    {
      /// <summary>
      /// There are two kinds, 1 and 2, and 0 is unnamed, as in ESortType and EPetType.
      /// </summary>
      Present   = 1,
      Exchange  = 2,
    }
	  #endregion

		#region EExchangeResult

		/// <summary>結果
		/// </summary>
		public enum EExchangeResult
		{
			/// <summary>
			/// Success is 1 and the two error kinds are 2 and 3, so a test for success compares
			/// against 1, not 0.
			/// </summary>
			Success		= 1,
			OwnError	= 2,
			OtherError	= 3,
		}
		#endregion

		#region EWallCommandType
		/// <summary>
		/// 壁紙操作の種別を返す
		/// </summary>
		public enum EWallCommandType
		{
			/// <summary>
			/// None is 0, the default value, so an unset EWallCommandType reads as no operation
			/// rather than an install or a removal.
			/// </summary>
			None			= 0,
			Installation	= 1,

			Remove			= 2,
		}
		#endregion

    #region WallType

    /// <summary>
    /// 壁紙種類
    /// </summary>
    public enum WallType
    {
      // NULL
      NoneType,
      // 裏庭
      Garden,
      // リビング
      Living,
      // 増築部屋
      ExtendLiving,
      // 空
      Sky,
    }
    #endregion
    #endregion

    #region 定数

    // 通信IDなどを定義
    public const string ApiNameItemList = "item_list_api";
    /// <summary>
    /// Each value names an API. All of them end in _api.
    /// </summary>
    public const string ApiNameTownPartsList = "town_parts_list_api";
    public const string ApiNameTownPartsWallList = "town_parts_wall_list_api";
    public const string ApiNameCharaAvatarList = "chara_avatar_list_api";
    public const string ApiNameCharaAvatarClosthesList = "chara_avatar_clothes_list_api";
    public const string ApiNameCoinExchange            = "coin_exchange_api";
    /// <summary>
    /// The sell constant carries the value town_parts_delete_api, so its name and its value differ
    /// in wording.
    /// </summary>
    public const string ApiNameTownPartsSell          = "town_parts_delete_api";
    public const string ApiNameCardItem                = "card_item_list_api";
    /// <summary>
    /// Throwing a wall away maps to town_parts_wall_discard_api, which is distinct from the parts
    /// delete name above.
    /// </summary>
    public const string ApiNameTownWallThrowAway       = "town_parts_wall_discard_api";
    public const string ApiNameCharaAvatarChange       = "chara_avatar_clothes_change_api";
    public const string ApiNameCardItemUsed            = "card_item_used_api";
		#region リソースのパス
    /// <summary>
    /// Paths are relative and carry no file extension. All but the last sit under Item/, and the
    /// last sits under Prefab/.
    /// </summary>
    public const string ResourcesPathItemPanel                = "Item/ItemPanel";
    public const string ResourcesPathItemLockPanel            = "Item/ItemLockPanel";
    public const string ResourcesPathItemThumbnailPanel       = "Item/ItemThumbnailPanel";
    public const string ResourcesPathItemThumbnailEmptyPanel  = "Item/ItemThumbnailEmptyPanel";
    public const string ResourcesPathItemDetailPanel          = "Item/ItemDetailPanel";
    public const string ResourcesPathItemData                 = "Item/ItemData";
    public const string ResourcesPathItemSellConfirmWindow    = "Item/ItemSellConfirmWindow";
    public const string ResourcesPathItemWallChangeTrial      = "Item/WallChangeTrial";
    public const string ResourcesPathItemGiftWindow           = "Item/ItemGiftWindow";
    public const string ResourcesPathItemRequestMateListPanel = "Item/ItemRequestMateListPanel";
    /// <summary>
    /// The value names CharaDetailPanel, not a thumbnail path, despite the constant's name.
    /// </summary>
    public const string ResourcesPathCharaThumbnailPanel      = "Item/CharaDetailPanel";
    public const string ResourcesPathPopUpWindowDNGUI         = "Prefab/PopUpWindowDNGUI";

		#endregion リソースのパス

		#region オブジェクト名
    
		// ヘッダー
    public const string ObjectNameStatusBarAndMenuBarClone  = "StatusBarAndMenuBar(Clone)";
		public const string ObjectNameBackground                = "Background";
    public const string ObjectNameLabel                     = "Label";
		
    // 家具・壁紙一覧
    public const string ObjectNameItemListManager           = "ItemListManager";
    /// <summary>
    /// The literal includes (Clone), so comparing against this string matches only a name that
    /// carries that exact suffix.
    /// </summary>
    public const string ObjectNameItemPanel                 = "ItemPanel(Clone)";
    /// <summary>
    /// Repeats ItemPanel(Clone) as literal text with _Wall appended rather than building on
    /// ObjectNameItemPanel, so changing one leaves the other unchanged.
    /// </summary>
    public const string ObjectNameItemPanelWall             = "ItemPanel(Clone)_Wall";
    public const string ObjectNamePagerPanel                = "PagerPanel";
    public const string ObjectNameItemPanelGrid             = "ItemPanelGrid";
    public const string ObjectNameTabPanel                  = "TabPanel";
    public const string ObjectNameInteriorTabButton         = "InteriorTabButton";
    public const string ObjectNameWallTabButton             = "WallTabButton";
    public const string ObjectNameItemTabButton             = "ItemTabButton";
    public const string ObjectNameHisWearTabButton          = "HisWearTabButton";
    public const string ObjectNameCardItemTabButton         = "CardItemTabButton";
    public const string ObjectNameItemBadge                 = "Badge";
    public const string ObjectNameItemNameLabel             = "ItemNameLabel";
    public const string ObjectNameItemIconButton            = "ItemIconButton";
		public const string ObjectNameItemCountLabel			      = "ItemCountLabel";
		public const string ObjectNameItemUseIcon				        = "UseIcon";
		public const string ObjectNameItemIcon					        = "ItemIcon";
		public const string ObjectNameItemButton1				        = "ItemButton1";
		public const string ObjectNameItemButton2				        = "ItemButton2";
		public const string ObjectNameItemInfoLabel				      = "ItemInfoLabel";
		public const string ObjectNameItemData					        = "ItemData";
		public const string ObjectNameItemSellConfirmWindow		  = "ItemSellConfirmWindow";
		public const string ObjectNameItemLabel					        = "ItemLabel";
		public const string ObjectNameItemImage					        = "ItemImage";
		public const string ObjectNameDetailLabel				        = "DetailLabel";
		public const string ObjectNameDetailImage				        = "DetailImage";
		public const string ObjectNameItemConfirmLabel			    = "ConfirmLabel";
		public const string ObjectNameYesButton					        = "YesButton";
		public const string ObjectNameNoButton					        = "NoButton";
		public const string ObjectNameWallChangeTrial			      = "WallChangeTrial";
		public const string ObjectNameExcuteButton				        = "ExcuteButton";
		public const string ObjectNameCancelButton				        = "CancelButton";
		public const string ObjectNameItemGiftWindow			        = "ItemGiftWindow";
		public const string ObjectNameGiftItemImage				        = "GiftItemImage";
		public const string ObjectNameGiftItemLabel				        = "GiftItemLabel";
		public const string ObjectNameGiftSendButton			        = "GiftSendButton";
		public const string ObjectNameGiftCancelButton			      = "GiftCancelButton";
		#endregion オブジェクト名
		#region ラベルテキスト

    // ラベルに追加する文字列
    public const string TextPrefixItemCount                 = "個数：";
    /// <summary>
    /// Both prefixes end in a full-width colon and precede the value that follows them, e.g. 個数：
    /// followed by 3 reads 個数：3.
    /// </summary>
    public const string TextPrefixCharm                     = "魅力：";

    // アイテムボタンのラベル名
    public const string TextButtonLabelUse                    = "使う";
    public const string TextButtonLabelGive                   = "贈る";
    public const string TextButtonLabelSet                    = "置く";
    public const string TextButtonLabelSell                   = "売る";
    public const string TextButtonLabelSelect                 = "これにする";
    public const string TextButtonLabelRemove                 = "外す";
    public const string TextButtonLabelSend                   = "送信";
    public const string TextButtonLabelSent                   = "送信済";
    /// <summary>
    /// Contains a newline, so this label shows on two lines.
    /// </summary>
    public const string TextButtonLabelReceived               = "お返し\n受け取り済";
    public const string TextButtonLabelWallChange             = "模様替え";
    public const string TextButtonLabelWallThrowAway          = "捨てる";

    // スプライト名
    public const string TextSpriteNameBtnPlainShort01         = "BtnPlainShort1";
    /// <summary>
    /// The value is BtnPlainShort4, so the 02 in the constant's name does not appear in it.
    /// </summary>
    public const string TextSpriteNameBtnPlainShort02         = "BtnPlainShort4";

    public const string TextSuffixItemThumbnailPanelName      = "_ItemThumbnailPanel";
    public const string TextSuffixGrayTabButtonSpriteName     = "G";

    /// <summary>
    /// Each bracket is a single full-width character, so wrapping a name adds exactly one character
    /// on each side.
    /// </summary>
    public const string TextLeftWhiteCornerBracket            = "『";
    public const string TextRightWhiteCornerBracket           = "』";

		/// <summary>
		/// The cost of 1 is written into the text itself, so a change in the actual cost needs this
		/// string edited too.
		/// </summary>
		public const string TextPopUpMessageExtexdConfirm = "1ダイヤで倉庫を開放しますか？";
		public const string TextPopUpMessageExtexdFinish = "倉庫を開放しました。";
		/// <summary>
		/// The shortage message is split into two constants, and the second one asks about the
		/// shop.
		/// </summary>
		public const string TextPopUpMessageCoinShort1 = "ダイヤが足りません。";
		public const string TextPopUpMessageCoinShort2 = "ショップで買いますか？";

		// 家具ボタン押下時のメッセージ
		public const string TextSellAvatarItemName				= "「{0}」";
		/// <summary>
		/// Has two placeholders, {0} for charm and {1} for price. With 10 and 500, string.Format
		/// gives 魅力:10, a line break, then 値段:500ペロ.
		/// </summary>
		public const string TextSellItemDetail					= "魅力:{0}\n値段:{1}ペロ";
		public const string TextConfirmSell						= "ペロで売りますか？";
		public const string TextWallChange						= "この部屋でいいですか？";
		/// <summary>
		/// {0} is placed directly before を外しました, so the inserted name needs no extra spacing.
		/// </summary>
		public const string TextWallRemove						= "{0}を外しました";
		/// <summary>
		/// {0} and {1} are the only format items. The bracketed six-character tokens contain no
		/// curly braces, so string.Format copies them unchanged. A literal brace added later must
		/// be doubled as {{ or }}, or Format throws FormatException.
		/// </summary>
		public const string TextGiftMessage						= "[f7398e]{0}さん[5c4a54]に[f7398e]「{1}」[5c4a54]を\n贈りますか？";
		/// <summary>
		/// The newline splits this prompt across two lines.
		/// </summary>
		public const string TextHisAvatarSelect					= "着せ替えたい\nカレを選択してね♪";
		#endregion ラベルテキスト
		#region API受信キー

    // 外装データの受信キー
    public const string ApiRecieveDataKeyTownPartsList        = "town_parts_list";

    // アイテムデータの受信キー
    public const string ApiRecieveDataKeyItemList             = "item_list";

    // 共通アイテムIDの受け取りキー
    public const string ApiRecieveDataKeyItemId               = "m_item_id";

    // 外装データIDの受信キー
    public const string ApiRecieveDataKeyUTownPartsId         = "u_town_parts_id";

    // 外装・家具・ペットデータアイテムIDの受信キー
    public const string ApiRecieveDataKeyHouseItemId          = "m_house_item_id";

    // 外装データ名の受信キー
    public const string ApiRecieveDataKeyName                 = "name";

    // アイテム名の受信キー
    public const string ApiRecieveDataKeyItemName             = "item_name";

    // 画像パスの受信キー
    public const string ApiRecieveDataKeyImagePath            = "image_path";

    // アイテム種別の受信キー
    public const string ApiRecieveDataKeyItemCategoryType     = "item_category_type";

    // 家具種別の受信キー
    public const string ApiRecieveDataKeyHouseCategoryType    = "house_category_type";

    // 必要Lv（ターン）の受信キー
    public const string ApiRecieveDataKeyLevel                = "level";

    // 配置エリアIDの受信キー
    public const string ApiRecieveDataKeyItemAreaId           = "area_id";

    // 数量の受信キー
    public const string ApiRecieveDataKeyItemCount            = "item_count";

    // 魅力値の受信キー
    public const string ApiRecieveDataKeyCharm                = "charm";

    // 加算値の受信キー
    public const string ApiRecieveDataKeySaleAppliPoint       = "sale_appli_point";

    // 置いた家具種類の受信キー
    public const string ApiRecieveDataKeyAvatarRoomItemCount  = "town_parts_item_count";

    // Closet格納数の受信キー
    public const string ApiRecieveDataKeyAvatarRoomItemCountMax = "town_parts_item_count_max";

    // Closetの受信キー
    public const string ApiRecieveDataKeyCloset                 = "closet";

    // Closetの一覧データの受信キー
    public const string ApiRecieveDataKeyAvatarName             = "NAME";

    // Closetの一覧データの受信キー
    public const string ApiRecieveDataKeyAvatarUrl              = "URL";

    // Closetの一覧データの受信キー
    public const string ApiRecieveDataKeyAvatarTotalCount       = "total_count";

    // ダイヤに変換できるアイテム数の受信キー
    public const string ApiRecieveDataKeyExchangeCoin           = "exchange_coin";

    // ダイヤ交換できるか判定用受信キー
    public const string ApiRecieveDataKeyExchangeExecuteStatus  = "exchange_execute_status";

    // 外装解放拡張数の受信キー
    public const string ApiRecieveDataKeyTownOpenCount          = "town_open_count";

    // 外装所持数の受信キー
    public const string ApiRecieveDataKeyTownPartsCount         = "town_parts_count";

    // 外装最大所持数の受信キー
    public const string ApiRecieveDataKeyTownPartsCountMax      = "town_parts_count_max";

    //壁紙一覧
    public const string ApiRecieveDataKeyWallList               = "wall_list";

		//壁紙名
    public const string ApiRecieveDataKeyWallName               = "wall_name";
		//壁紙区(背景とキャラクター)
    public const string ApiRecieveDataKeyWallCategory           = "wall_category";
		//利用フラグ
		public const string ApiRecieveDataKeyWallUseFlag			= "use_flag";
		//壁紙
		public const string ApiRecieveDataKeyTownPartsWallId		= "u_town_parts_wall_id";

    /// <summary>
    /// Key for the default wall list, separate from the wall_list key above.
    /// </summary>
    public const string ApiRecieveDataKeyDefaultTownPartsWallList = "default_town_parts_wall_list";

    // キャラ着せ替えの受信キー
    public const string ApiRecieveDataKeyCharaAvatarList        = "chara_avatar_list";
    /// <summary>
    /// These keys mirror the API names chara_avatar_list_api and chara_avatar_clothes_list_api
    /// without the _api ending.
    /// </summary>
    public const string ApiRecieveDataKeyCharaAvatarClothesList = "chara_avatar_clothes_list";
    public const string ApiRecieveDataKeyCharaAvatarName        = "chara_name";
    public const string ApiRecieveDataKeyCharaAvatarItemId      = "chara_avatar_item_id";
    public const string ApiRecieveDataKeyCharaAvatarItemName    = "chara_avatar_item_name";

    // アイテムのページング情報の受信キー
    public const string ApiRecieveDataKeyRecentPageNumber       = "page";
    /// <summary>
    /// page and page_max are separate keys, so the current page and the maximum arrive as two
    /// values.
    /// </summary>
    public const string ApiRecieveDataKeyRecentPageMaxNumber    = "page_max";

    public const string ApiRecieveDataKeyCardItemList           = "card_item_list";
    public const string ApiRecieveDataKeyCardReceiveStartDate   = "receive_start_date";
    /// <summary>
    /// The constant is named with Slag, but its value is send_flag.
    /// </summary>
    public const string ApiRecieveDataKeyCardSendSlag           = "send_flag";
    public const string ApiRecieveDataKeyCardReceiveFlag        = "receive_flag";
    /// <summary>
    /// m_card_item_id is a separate key from m_item_id and m_house_item_id above.
    /// </summary>
    public const string ApiRecieveDataKeyCardItemId             = "m_card_item_id";
    public const string ApiRecieveDataKeyItemFileName           = "item_file_name";
		#endregion API受信キー 
		#region ItemThumbnailPanelの位置調整用

		//表示限界数
    public const int DisplayMaximumNumberOfPerLine              = 4;
    /// <summary>
    /// The two limits are independent. With four per line, six items fill one full line and leave
    /// two for the next when laid out row by row.
    /// </summary>
    public const int DisplayMaximumNumber                       = 6;
		
		//座標補正 ラベル1行分
		public const int ItemThumbnailPanelBaseScaleX               = 0;
		/// <summary>
		/// All four values are int: the base pair is (0, 25) and the step pair is (110, -150). Any
		/// arithmetic with them stays integer unless cast, and the Y step is negative while the X
		/// step is positive.
		/// </summary>
		public const int ItemThumbnailPanelBaseScaleY               = 25;
		public const int ItemThumbnailPanelBasePulsScaleX           = 110;
		public const int ItemThumbnailPanelBasePulsScaleY           = -150;

		#endregion
		#region 特定外装/家具ID

		/// <summary>ペロ交換に用いる拡張部屋用MAPアイテムを識別するために用いるため
		///  定義をここに移動。拠点を読み込まないよう修正を入れているため共通の定義とする
		/// </summary>
			public const int ExtendTownPartsMCoinExchangeItemId		= 46;
		#endregion
		#endregion
  }
}
