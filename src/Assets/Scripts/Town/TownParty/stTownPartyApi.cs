/*
 * Holds the decoded town party and party avatar API responses. Only the town area's parts, wall
 * and sky are included, along with several odds values, the play limit time and the raw and typed
 * character, pet and mate lists.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// タウンパーティーAPI・パーティーアバターAPIの受信データ
/// </summary>
public struct stTownPartyApi
{
	public string sns_id;
	public IDictionary town_parts_status;
	public IDictionary town_wall_status;
	public Dictionary<int, stTownPartsList> town_parts_list;
	public stTownWallList town_parts_wall;
	public int town_parts_sky_id;
	public int tap_odds_max;
	public int tap_odds_min;
	public int town_score_odds;
	public int appli_point_odds;
	public int exchange_coin_odds;
	public double party_play_limit_time;
	public double rank_id;
	public IDictionary chara_list;
	public IDictionary pet_list;
	public IDictionary mate_list;
	public Dictionary<string, stCharaAvatarList> chara_avatar;
	public stPetAvatarList pet_avatar;
	public Dictionary<string, stAvatarList> mate_avatar;
}
