/*
 * Defines plain value records filled from API data: an interior part with its level, grade-up and
 * tap timing, a wallpaper entry, the pet avatar and the butterfly tap game's settings. None has
 * behaviour. Being structs, they are copied on assignment, so a change to a record read out of a
 * dictionary only sticks once it is stored back. DateTime fields that are never set hold
 * DateTime.MinValue.
 */
using System;
using System.Collections;

/// <summary>
/// タウンパーツ(インテリア)1件の情報(town_parts_status 等の各エリアの値)
/// </summary>
public struct stTownPartsList
{
	public int u_town_parts_status_id;
	public int u_town_parts_id;
	public int m_house_item_id;
	public int category_id;
	public int area_id;
	public int level;
	public DateTime grade_up_start_date;
	public DateTime grade_up_finish_date;
	public double grade_up_require_time;
	public DateTime next_tap_date;
	public double clean_interval;
	public int level_up_point_condition;
	public int level_up_tap_condition;
	public int grade_up_flg;
	public string name;
	public int combo_id;
}

/// <summary>
/// 壁紙(town_wall_status / town_wall_sky)の情報
/// </summary>
public struct stTownWallList
{
	public int u_town_parts_id;
	public int m_house_item_id;
	public int u_town_parts_wall_status_id;
}

/// <summary>
/// ペットアバター(pet_list)の情報
/// </summary>
public struct stPetAvatarList
{
	public int avatar_id;
	public int pet_type;
	public int level;
	public int area_category_id;
	public int town_open_number;
}

/// <summary>
/// タップゲーム(蝶)APIの受信データ
/// </summary>
public struct stTownTapGame
{
	public int effect_point;
	public double appear_cycles;
	public int max_appear_count;
	public IList promotion_list;
	public bool is_daily_promotion;
}
