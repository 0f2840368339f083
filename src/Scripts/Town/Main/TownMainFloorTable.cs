/*
 * Hides the interior background under each TownMainFloor child, using the large variant when this
 * object is named "Floor" and the small one when named "SmallFloor"; Awake calls
 * SetRepositoinFunction.
 */
using UnityEngine;

/// <summary>
/// TownMainFloorTable.
/// タウンのフロアコントロールテーブル
/// </summary>
namespace Town.Main
{
	public class TownMainFloorTable : MonoBehaviour
	{
		void Awake ()
		{
			SetRepositoinFunction();
		}
		
		private void SetRepositoinFunction()
		{
		}

		private void RepositionFunction()
		{
			// The floors are gathered from this object and all its descendants, and the name test
			// picks which child object gets deactivated.
			TownMainFloor[] fm = gameObject.GetComponentsInChildren<TownMainFloor>();

			//大フロア
			if(name == "Floor")
			{
				//フロアの下部分の部屋の表示非表示
				AotSafe.ForEach<TownMainFloor>(fm, (TownMainFloor Key) => Key.SetFloorInteriorBackGroundActive(false));
			}
			//小フロア
			if(name == "SmallFloor")
			{
				//フロアの下部分の部屋の表示非表示
				AotSafe.ForEach<TownMainFloor>(fm, (TownMainFloor Key) => Key.SetSmallFloorInteriorBackGroundActive(false));
			}
		}
	}
}
