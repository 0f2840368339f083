/*
 * Per-item button handler for the mission list. It holds an item's mission data, branch type,
 * story id and condition id. On click it forwards to the StoryMissionController on the object
 * named Controller, choosing the call by the action type set from outside.
 */
using UnityEngine;
using Story.Mission;

public class StoryMissionHandler : MonoBehaviour {

	[System.NonSerialized]
	public GameObject controller;

	private StoryMissionController.NextActionType _actionType;
	public StoryMissionController.NextActionType actionType {
		set { this._actionType = value; }
	}
	private Story.Mission.StoryMissionConfig.MissionData _missionData;
	public Story.Mission.StoryMissionConfig.MissionData missionData {
		get {
			return this._missionData;
		}
	}
	private int _branchType;
	public int branchType {
		get {
			return this._branchType;
		}
	}
	private int _storyId;
	public int storyId {
		get {
			return this._storyId;
		}
	}
	private int _storyConditionID;
	public void setStoryConditionID (int aStoryConditionID) {
		this._storyConditionID = aStoryConditionID;
	}

	/// <summary>
	/// A null setData is ignored and leaves all three stored values as they were.
	/// </summary>
	public void SetMissionData (Story.Mission.StoryMissionConfig.MissionData setData , int setBranchType , int setStoryId) {
		if (setData == null) {
			return;
		}
		_storyId = setStoryId;
		_missionData = setData;
		_branchType = setBranchType;
	}

	public void OnClickMissionButton () {
	
		// Looked up on the first click when no controller was assigned, then reused.
		if (null == controller) {
			controller = GameObject.Find ("Controller");
		}

		switch (this._actionType) {
			case StoryMissionController.NextActionType.MissionClear:
				// The condition id is pushed to the controller before the message so the clear
				// handler can read it; action types not listed in this switch do nothing.
				this.controller.GetComponent<StoryMissionController>().setStoryConditionID(this._storyConditionID);
				this.controller.SendMessage ("OnClickMissionClearButton");
				break;
			case StoryMissionController.NextActionType.ScoreUp:
				this.controller.GetComponent<StoryMissionController>().OpenScoreUpItemPopUp (this.gameObject, this._branchType);
				break;
			case StoryMissionController.NextActionType.HousePointUp:
				this.controller.SendMessage ("LoadLevelToLiving");
				break;
		}		
	}
}
