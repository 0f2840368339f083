/*
 * Holds shared names for the town main mate screen. The enums name the fields and assist kinds of
 * tap data. The string constants are data keys, Resources.Load paths under TownMainMate (and one
 * under TownFarm), the friend-time icon's object name, and an API name.
 */
using UnityEngine;

namespace Town.MateMain
{
	public class TownMainMateConfig : MonoBehaviour
	{
	
		/// <summary>
		/// The enum names read like the columns of tap data, with implicit values 0, 1 and 2.
		/// </summary>
		public enum CLEAN_TAP_SEND_DATA_COLUMN
		{
			u_town_parts_id,
			last_tap_date,
			assist_type
		}

		/// <summary>
		/// clean_tap is fixed at 1, so friend_time_tap is 2.
		/// </summary>
		public enum TAP_SEND_DATA_ASSIST_TYPE
		{
			clean_tap = 1,
			friend_time_tap
		}

		public const string CLEAN_FLAG = "clean_flag";
		public const string MATE_FIRST_NAME = "mate_first_name";
		public const string SNSID = "sns_id";
		public const string ADD_AREA = "add_area";
		public const string EFFECT_POINT = "effect_point";
		public const string APPEART_CYCLES = "appear_cycles";
		public const string MAX_APPEAR_COUNT = "max_appear_count";
		public const string MATE_FLAG = "mate_flag";
		public const string FRIEND_TIME_ICON_NAME = "FriendTime";
	
		public const string INTERIOR_OBJ_RESOUCES_PATH = "TownMainMate/Interior";
		public const string ClEAN_ICON_OBJ_RESOUCES_PATH = "TownMainMate/CleanIcon";
		public const string LOVE_ICON_OBJ_RESOUCES_PATH = "TownMainMate/LoveIcon";
		public const string GRADE_UP_ICON_OBJ_RESOUCES_PATH = "TownMainMate/GradeUpIcon";
		public const string GRADE_UP_GRAY_ICON_OBJ_RESOUCES_PATH = "TownMainMate/GradeUpGrayIcon";
		/// <summary>
		/// MakeCurtainIcon loads this path when the interior's great-grandparent is named "Floor",
		/// and the small variant below otherwise.
		/// </summary>
		public const string CURTAIN_ICON_OBJ_RESOUCES_PATH = "TownMainMate/CurtainIcon";
		public const string SMALL_CURTAIN_ICON_OBJ_RESOUCES_PATH = "TownMainMate/SmallCurtainSIcon";
		public const string PROGRESS_BAR_ICON_OBJ_RESOUCES_PATH = "TownMainMate/ProgressBarIcon";
		public const string BUTTERFLY_OBJ_RESOUCES_PATH = "TownMainMate/Butterfly";
		public const string MOVE_ERROR_RESOUCE_PATH = "TownMainMate/PopupExtendError";
		public const string KEEP_TOWN_DATA_OBJ_RESOUSE_PATH = "TownFarm/TownKeepDataObject";
		public const string TOWN_TAP_GAME_OBJ_RESOUSE_PATH = "TownMainMate/TownTapGame";
		/// <summary>
		/// TownMainInterior loads this prefab and renames the instance to FRIEND_TIME_ICON_NAME.
		/// </summary>
		public const string TiME_ICON_OBJ_RESOUCES_PATH = "TownMainMate/FriendTimeIcon";
		public const string TOWN_AVATAR_CONTROLLER_OBJ_RESOUSE_PATH = "TownMainMate/TownAvatarController";
		public const string TOWN_MAIN_MATE_COUNT_UP_API_NAME = "mate_town_parts_count_up_api";

	}
}
