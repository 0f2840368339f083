/*
 * Skins the town walls for a party: SetWallAll walks every object tagged TownWall and applies the
 * wall house item id from TownPartyData through AvatarUtility, which must be on the same
 * GameObject.
 */
using UnityEngine;

namespace Town.Party {
	public class TownWallInteriorSetter : MonoBehaviour 
	{
		private TownPartyData townPartyData;
		private AvatarUtility AvatarUtility;
		public TownWallInteriorSetter(){}
		
		private void Awake() {
			townPartyData = GameObject.Find("TownPartyData").GetComponent<TownPartyData>();
			AvatarUtility = this.gameObject.GetComponent<AvatarUtility>();
		}

		public void SetWallAll(int extendNum) {
			GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("TownWall");
			
			for(int i=0;i<gameObjects.Length;i++) 
			{
				// Only Main_1 and Main_3 are skinned. They get the same item id, with 1 or 3 as
				// the third argument; walls with other names are left as they are.
				if(gameObjects[i].name == TownMainConfig.TownWall.Main_1.ToString())
				{
					AvatarUtility.GetHouseNormalUISprite(gameObjects[i], townPartyData.TownWallMHouseItemID.ToString(), 1, null, string.Empty);
				}
				else if(gameObjects[i].name == TownMainConfig.TownWall.Main_3.ToString())
				{
					AvatarUtility.GetHouseNormalUISprite(gameObjects[i], townPartyData.TownWallMHouseItemID.ToString(), 3, null, string.Empty);
				}
			}
		}
	}
}
