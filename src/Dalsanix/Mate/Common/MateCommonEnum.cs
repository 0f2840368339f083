/*
 * Enums shared by the mate screens: status codes compared against update results, tab identifiers
 * that also serve as display-type numbers, search conditions and sort keys.
 */
using UnityEngine;

namespace Dalsanix.Mate.Common
{
	public class MateCommonConfig
	{
		public enum EMateStatus
		{
			Complete = 1,
			NoData,
			Error,
			MaxOverOwn,
			MaxOverTarget,
			AlreadyMate
		}
		public enum EMateTabButton
		{
			DalsanixMate = 1,
			Search,
			Apply,
			Approve,
			MainMate,
			AssistHistory
		}
		public enum ESearchConditionType
		{
			Recommend = 0,
			None = 99,
		}
		public enum ESortType
		{
			Login = 5,
			FarmPoint = 6,
			HelpCount = 7,
			SpFarmPoint = 8
		}
	}
}
