/// <summary>
/// チュートリアル設定定数クラス
/// </summary>
public class TutorialConfig
{
    //チュートリアル状態ofユーザデータキー
    public const string IsFirstTicketShort            = "is_first_ticket_short_flag";
    /// <summary>
    /// The string values are the keys, not the constant names. A constant can be renamed freely,
    /// but its string must stay exactly as written, spelling included, or it becomes a different
    /// key.
    /// </summary>
    public const string IsFirstMissionInterior        = "is_first_mission_inteiror_flag";
    public const string IsFirstInteriorSet            = "is_first_interior_set_flag";
    public const string IsFirstRouteSelect            = "is_first_route_select_flag";
    public const string IsFirstGameScoreCheck         = "is_first_game_score_check_flag";
    public const string IsFirstHouseLevelUp           = "is_first_house_level_up_flag";
    public const string IsFirstFarm                   = "is_first_farm_flag";
    /// <summary>
    /// The value adds "get", so key strings can't be derived mechanically from the constant names;
    /// look each one up here.
    /// </summary>
    public const string IsFirstFarmItem               = "is_first_farm_item_get_flag";
    public const string IsFirstMateAssist             = "is_first_mate_assist_flag";
    public const string IsFirstMissionAvatar          = "is_first_mission_avatar_flag";
    public const string IsFirstMissionAvatarReceive   = "is_first_mission_avatar_receieve_flag";
    public const string IsFirstCloset                 = "is_first_closet_flag";
    public const string IsFirstCharaRoom              = "is_first_chara_room_flag";
    public const string IsFirstAlbum                  = "is_first_album_flag";
    public const string IsFirstAtelier                = "is_first_atelier_flag";
    /// <summary>
    /// The button keys follow the IsFirst keys, in an order that differs from the matching fields
    /// in UserData, so pair them by name and not by position.
    /// </summary>
    public const string IsBtnShopInteriorEnable       = "is_btn_shop_interior_enable_flag";
    public const string IsBtnReceiveBoxEnable         = "is_btn_receive_box_enable_flag";
    public const string IsBtnLivingEnable             = "is_btn_living_enable_flag";
    /// <summary>
    /// Spelled Menubar here but MenuBar in the UserData field names.
    /// </summary>
    public const string IsBtnMapMenubarEnable         = "is_btn_map_menubar_enable_flag";
    public const string IsBtnItemMenubarEnable        = "is_btn_item_menubar_enable_flag";
    public const string IsBtnShopMenubarEnable        = "is_btn_shop_menubar_enable_flag";
    public const string IsBtnClosetEnable             = "is_btn_closet_enable_flag";
    public const string IsBtnGachaEnable              = "is_btn_gacha_enable_flag";
    public const string IsBtnMateApplyEnable          = "is_btn_mate_apply_enable_flag";
    public const string IsBtnFarmEnable               = "is_btn_farm_enable_flag";
    public const string IsBtnCharaRoomEnable          = "is_btn_chara_room_enable_flag";
    /// <summary>
    /// Pairs with the UserData field IsShopAllEnable, which has no Btn in its name.
    /// </summary>
    public const string IsBtnShopAllEnable            = "is_btn_shop_all_enable_flag";
    public const string IsBtnAlbumEnable              = "is_btn_album_enable_flag";
}
