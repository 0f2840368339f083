/*
 * Click handler for a story mission item. It holds a condition ID, a branch type and a band
 * character ID set through its setters. On a click, it copies them into the StoryMissionController
 * on the GameObject named Controller, then sends that object a message naming the action.
 */
using UnityEngine;
using Dalsanix.Story.Mission;
using StoryBranchType = Dalsanix.Story.Mission.StoryMissionConfig.StoryBranchType;


namespace Dalsanix.Story
{
	/// <summary>
	/// Stroy全般:クリックハンドラ
	/// </summary>
    public class StoryMissionHandler : MonoBehaviour {
        
	    /// <summary>
	    /// The fields keep their default values (0 and the enum's zero value) until the setters are
	    /// called.
	    /// </summary>
	    private int _storyConditionID;
        
        private StoryBranchType _branchType;
        
        private int _bandCharaID;

	    public StoryMissionHandler()
	    { }

	    public void setStoryConditionID(int aStoryConditionID)
	    {
	        this._storyConditionID = aStoryConditionID;
	    }
	    
        public void setBranchType(StoryBranchType aBranchType)
        {
            this._branchType = aBranchType;
        }

        public void setBandCharaId(int aBandCharaID)
        {
            this._bandCharaID = aBandCharaID;
        }

        public void OnClickMissionButton()
        {
            // GameObject.Find returns null when no active object has this name, and the next line
            // would then throw.
            GameObject controller = GameObject.Find("Controller");
            controller.GetComponent<StoryMissionController>().setStoryConditionID(_storyConditionID);
            
            // Values are pushed first so the receiving method already sees this item's data.
            controller.SendMessage("OnClickMissionClearButton");
        }
        
        /// <summary>
        /// Unlike OnClickMissionButton, route and end selection also pass the branch type and band
        /// character ID.
        /// </summary>
        public void OnClickRouteSelectButton()
        {
            GameObject controller = GameObject.Find("Controller");
            controller.GetComponent<StoryMissionController>().setStoryConditionID(_storyConditionID);
	        controller.GetComponent<StoryMissionController>().setSelectBranchType(_branchType);
            controller.GetComponent<StoryMissionController>().setBandCharaId(_bandCharaID);          
            controller.SendMessage("OnClickSelectRouteButton");
        }      
        
        public void OnClickEndSelectButton()
        {
                GameObject controller = GameObject.Find("Controller");
                controller.GetComponent<StoryMissionController>().setStoryConditionID(_storyConditionID);
                controller.GetComponent<StoryMissionController>().setSelectBranchType(_branchType);
                controller.GetComponent<StoryMissionController>().setBandCharaId(_bandCharaID);
                controller.SendMessage("OnClickSelectEndButton");
        }
    }
}
