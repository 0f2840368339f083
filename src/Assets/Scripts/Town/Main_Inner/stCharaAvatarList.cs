/// <summary>
/// キャラアバター(chara_list)の情報
/// </summary>
public struct stCharaAvatarList
{
	/// <summary>
	/// Assigned to the chara controller's CharaSnsId, while route_id becomes CharaId and avatar_id
	/// names the avatar's GameObject.
	/// </summary>
	public string chara_avatar_id;
	public int avatar_id;
	public int area_category_id;
	public int town_open_number;
	public int story_game_score;
	public string name;
	public int route_id;
}

/// <summary>
/// 友達アバター(mate_list)の情報
/// </summary>
public struct stAvatarList
{
	public int avatar_id;
	public int area_category_id;
	public int town_open_number;
}
