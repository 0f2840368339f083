/*
 * Holds the decoded town main and town avatar API responses as one value record with no logic of
 * its own. Each area appears twice: once as a raw IDictionary status and once as a typed
 * dictionary of stTownPartsList keyed by int. The room fields are arrays that hold one status,
 * parts dictionary and wall per element. Counts, fever values, the owner's ids and the raw and
 * typed character, pet and mate lists sit alongside.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// TOWNメインAPI・TOWNアバターAPIの受信データ
/// </summary>
public struct stTownMainTopApi
{
	public IDictionary town_parts_status;
	public IDictionary town_garden_status;
	public IDictionary[] town_room_status;
	public IDictionary town_wall_status;
	public Dictionary<int, stTownPartsList> town_parts_list;
	public Dictionary<int, stTownPartsList> garden_parts_list;
	public Dictionary<int, stTownPartsList>[] room_parts_list;
	public stTownWallList town_parts_wall;
	public stTownWallList town_garden_wall;
	public stTownWallList[] town_room_wall;
	public stTownWallList town_sky_wall;
	public int town_parts_sky_id;
	public int extended_num;
	public int town_parts_num;
	public int town_garden_num;
	public int town_room_num;
	public int town_parts_count;
	public int town_parts_count_max;
	public int fever_type;
	public int add_value;
	public int multiply_value;
	public int clean_flag;
	public string mate_first_name;
	public string sns_id;
	public IDictionary chara_list;
	public IDictionary pet_list;
	public IDictionary mate_list;
	public Dictionary<string, stCharaAvatarList> chara_avatar;
	public stPetAvatarList pet_avatar;
	public Dictionary<string, stAvatarList> mate_avatar;
}
