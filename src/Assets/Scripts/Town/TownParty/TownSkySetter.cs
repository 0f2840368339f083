/*
 * Applies the party's sky: SetSky finds the object tagged TownSky and passes it to AvatarUtility
 * with the sky parts id from TownPartyData, then resets its layer to 0. AvatarUtility must be on
 * the same GameObject.
 */
using UnityEngine;

namespace Town.Party {
	public class TownSkySetter : MonoBehaviour 
	{
		private TownPartyData townPartyData;
		private AvatarUtility AvatarUtility;

		public TownSkySetter(){}
		
		private void Awake() {
			townPartyData = GameObject.Find("TownPartyData").GetComponent<TownPartyData>();
			AvatarUtility = this.gameObject.GetComponent<AvatarUtility>();
		}

		public void SetSky() {
			GameObject gameObjSky = GameObject.FindGameObjectWithTag("TownSky");
			AvatarUtility.GetHouseNormalUISprite(gameObjSky, townPartyData.SkyPartsID.ToString(), 1, null, string.Empty);
			gameObjSky.layer = 0;
		}
	}
}
