/*
 * Shows the end-of-party result popup. partyFinish creates the shared popup prefab once under
 * Anchor, configures it through SendMessage calls, fills the result labels from the reward
 * counters held by TownPartyData, and then activates it. Pressing OK calls OnOkbutton, which fades
 * out and loads another scene.
 */
using UnityEngine;
namespace Town.Party {
	public class TownPartyPopup : MonoBehaviour 
	{
		private GameObject PopUpWindowClone;
		private TownPartyData townPartyData;

		public TownPartyPopup(){}
		private void Awake(){
			// An active object named TownPartyData must exist at Awake; otherwise Find returns
			// null and this throws.
			townPartyData = GameObject.Find("TownPartyData").GetComponent<TownPartyData>();
		}

		private void instantiatePopUpWindow(){
			
			// The popup is created once and reused. Unity's bool test is false for a destroyed
			// object, so a destroyed popup is rebuilt.
			if(!PopUpWindowClone){
				PopUpWindowClone = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
				PopUpWindowClone.name="PopUpWindowDNGUI";
				PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				PopUpWindowClone.transform.localPosition = new Vector3(0f, 0f, -330f);
				PopUpWindowClone.transform.localScale = new Vector3(1f, 1f, 1f);
				PopUpWindowClone.layer = 0;
			}
		}

		public void partyFinish(){			
			instantiatePopUpWindow();
			
			PopUpWindowClone.SendMessage("SetSize", "Medium");
			PopUpWindowClone.SendMessage("PUGameObject", "TownParty/PartyFinish");
			PopUpWindowClone.SendMessage("PUOkButton", this.gameObject);
			PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "OnOkbutton");
			PopUpWindowClone.SendMessage("CloseButtonDelete");
			
			// Runs before Active is sent. The labels are found by name with GameObject.Find, which
			// sees only active objects.
			makePartyResult();
			
			PopUpWindowClone.SendMessage("Active", true);
		}

		private void makePartyResult()
		{

			UILabel TownScoreInfoLabel = GameObject.Find("TownScoreInfo").GetComponent<UILabel>();
			TownScoreInfoLabel.text = string.Format("[5c4a54]{0} 経験値[5c4a54]", townPartyData.TownScore);

			UILabel AppliPointInfoLabel = GameObject.Find("AppliPointInfo").GetComponent<UILabel>();
			AppliPointInfoLabel.text = string.Format("[5c4a54]{0}[5c4a54]", townPartyData.AppliPoint);

			UILabel ExchangeCoinInfoLabel = GameObject.Find("ExchangeCoinInfo").GetComponent<UILabel>();
			ExchangeCoinInfoLabel.text = string.Format("[5c4a54]{0}[5c4a54]", townPartyData.ExchangeCoin);

			UILabel PetItemInfoLabel = GameObject.Find("PetItemInfo").GetComponent<UILabel>();
			PetItemInfoLabel.text = string.Format("[5c4a54]{0} 個[5c4a54]", townPartyData.PetItem);

			UISprite PetItemIconSprite = GameObject.Find("PetItemIcon").GetComponent<UISprite>();
			// Unknown pet types fall back to the IconBorn sprite, the same as BORN.
			switch(townPartyData.PetType){
			  case (int)TownPartyConfig.PetType.BORN:
				PetItemIconSprite.spriteName = "IconBorn";
				break;
			  case (int)TownPartyConfig.PetType.FISH:
				PetItemIconSprite.spriteName = "IconFish";
				break;
			  case (int)TownPartyConfig.PetType.VEGETABLE:
				PetItemIconSprite.spriteName = "IconCarrot";
				break;
			  default:
				PetItemIconSprite.spriteName = "IconBorn";
				break;
			}
			
			UIAtlas.Sprite sprite = PetItemIconSprite.GetAtlasSprite();
			
			// Resizes the icon to its atlas entry's inner width and height; z stays 1.
			PetItemIconSprite.transform.localScale = new Vector3(sprite.inner.width,
                                                           sprite.inner.height,
																	1f);
		}

		private void OnOkbutton(){
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
		}
	}
}
