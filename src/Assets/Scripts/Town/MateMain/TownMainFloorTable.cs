/*
 * Hides interior backgrounds on every TownMainFloor found below this object. Which background is
 * hidden depends only on this object's own name.
 */
using UnityEngine;
using FiveRocks.WebApi.MateLibrary;
using FiveRocks.WebAPI;

namespace Town.MateMain
{
	public class TownMainFloorTable:MonoBehaviour
	{
		void Awake ()
		{
			SetRepositoinFunction ();
		}

		void Start ()
		{
		}

		void Update ()
		{
		}
		//===============================================================
		
		
		private void SetRepositoinFunction ()
		{

		}

		/// <summary>
		/// フロアのリポジション
		/// </summary>

		private void RepositionFunction ()
		{

			// GetComponentsInChildren also checks this object itself, and by default it skips
			// inactive children.
			TownMainFloor[] floorObj = gameObject.GetComponentsInChildren<TownMainFloor> ();

			// Only the exact names "Floor" and "SmallFloor" act; any other name leaves every
			// background untouched.
			if (this.name == "Floor") {
				AotSafe.ForEach(floorObj,(TownMainFloor key)=>{ key.SetFloorInteriorBackGroundActive (false);});
			}

			if (this.name == "SmallFloor") {

				AotSafe.ForEach(floorObj,(TownMainFloor key)=>{key.SetSmallFloorInteriorBackGroundActive (false);});
			}

		}

	}

}
