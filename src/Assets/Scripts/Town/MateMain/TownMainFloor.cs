/*
 * Shows or hides two fixed-name child backgrounds. FindChild returns null for a missing child, so
 * a hierarchy without that child throws NullReferenceException.
 */
using UnityEngine;

namespace Town.MateMain
{
	public class TownMainFloor : MonoBehaviour
	{
		void Start ()
		{
		}
		
		void Update ()
		{
		}
	
		public void SetFloorInteriorBackGroundActive (bool activeFlg)
		{
			gameObject.transform.FindChild ("InteriorFloorBackGround").gameObject.SetActive (activeFlg);
		}
	
		public void SetSmallFloorInteriorBackGroundActive (bool activeFlg)
		{
			gameObject.transform.FindChild ("InteriorSFloorBackGround").gameObject.SetActive (activeFlg);
		}
	}
}
