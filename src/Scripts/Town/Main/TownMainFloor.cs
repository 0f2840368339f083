using UnityEngine;

/// <summary>
/// TownFloor.
/// フロア制御クラス
/// </summary>
namespace Town.Main
{
	public class TownMainFloor : MonoBehaviour
	{
		/// <summary>
		/// フロアの下面に敷かれている部屋
		/// </summary>
		/// <param name='activeFlg'>
		/// Active flg.
		/// </param>
		public void SetFloorInteriorBackGroundActive(bool activeFlg)
		{
			// Expects an immediate child named InteriorFloorBackGround, since FindChild searches
			// only direct children; without it this line throws.
			gameObject.transform.FindChild("InteriorFloorBackGround").gameObject.SetActive(activeFlg);
		}

		/// <summary>
		/// スモールフロアの下面に敷かれている部屋
		/// </summary>
		/// <param name='activeFlg'>
		/// Active flg.
		/// </param>
		public void SetSmallFloorInteriorBackGroundActive(bool activeFlg)
		{
			gameObject.transform.FindChild("InteriorSFloorBackGround").gameObject.SetActive(activeFlg);
		}
	}
}
