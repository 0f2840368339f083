/*
 * Shows a small score-detail popup under the town level bar or the party bar and fills it with
 * current and required values from PlayerPrefs. A countdown removes the popup. Only one popup
 * exists at a time: tapping either bar refills it, moves it and restarts the countdown. Bar
 * positions are captured once in Start.
 */
using UnityEngine;

public class TownInfoBarController : MonoBehaviour 
{
	private const string ResourcesPathScoreDetailPanel = "Prefab/ScoreDetailPanel";
	private const string ObjectNameTownLevelBar = "TownLevelBar";
	private const string ObjectNamePartyBar = "PartyBar";
	private const string ObjectNameUserScoreLabel = "UserScoreLabel";
	private const string ObjectNameMaxScoreLabel = "MaxScoreLabel";
	private const int DisplayPositionX = 0;
	private const int DisplayPositionY = -20;
	private enum ScoreDetailType
	{
		TownLevel,
		Party
	}
	
	private GameObject scoreDetailPanel;
	private GameObject townLevelBar;
	private GameObject partyBar;
	
	private UILabel userScoreLabel;
	private UILabel maxScoreLabel;
	
	/// <summary>
	/// Captured once in Start, so later bar moves do not change where the popup appears.
	/// </summary>
	private Vector3 townLevelBarPosition;
	private Vector3 partyBarPosition;
	
    private float timer;
    
    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start ()
	{
		this.townLevelBar = this.gameObject.transform.FindChild( ObjectNameTownLevelBar).gameObject;
		this.partyBar     = this.gameObject.transform.FindChild( ObjectNamePartyBar).gameObject;

		this.townLevelBarPosition = this.townLevelBar.transform.localPosition;
		this.partyBarPosition = this.partyBar.transform.localPosition;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// The countdown runs only while a popup exists.
		if (this.scoreDetailPanel) {
			this.CheckTimer ();
		}
	}
	
	/// <summary>
	/// Raises the town level ber event.
	/// </summary>
	private void OnTownLevelBer ()
	{
		this.CreateScoreDetailPanel (ScoreDetailType.TownLevel);
	}
	
	/// <summary>
	/// Raises the party ber event.
	/// </summary>
	private void OnPartyBer ()
	{
		this.CreateScoreDetailPanel (ScoreDetailType.Party);
	}
	
	/// <summary>
	/// Creates the score detail panel.
	/// </summary>
	private void CreateScoreDetailPanel (ScoreDetailType scoreDetailType)
	{
        // Reset on every tap, so repeated taps keep the popup up longer.
        this.timer = 1.0f;

		// Unity's null check is also true after Destroy, so a new popup is created after the old
		// one expires.
		if (!this.scoreDetailPanel) {
			this.scoreDetailPanel = (GameObject)Instantiate (Resources.Load (ResourcesPathScoreDetailPanel), Vector3.zero, Quaternion.identity);
            this.scoreDetailPanel.transform.parent = this.gameObject.transform;
			this.scoreDetailPanel.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			this.userScoreLabel = this.scoreDetailPanel.transform.FindChild (ObjectNameUserScoreLabel).gameObject.GetComponent ("UILabel") as UILabel;
			this.maxScoreLabel = this.scoreDetailPanel.transform.FindChild (ObjectNameMaxScoreLabel).gameObject.GetComponent ("UILabel") as UILabel;
		}
		switch (scoreDetailType) {
		case ScoreDetailType.TownLevel:
			this.userScoreLabel.text = PlayerPrefs.GetFloat ("town_score").ToString ();
			this.maxScoreLabel.text = PlayerPrefs.GetFloat ("town_level_up_condition").ToString ();

			// Placed 20 units below the tapped bar, at z 0.
			this.scoreDetailPanel.transform.localPosition = new Vector3 (townLevelBarPosition.x, townLevelBarPosition.y + DisplayPositionY, 0.0f);
			break;
		case ScoreDetailType.Party:
			this.userScoreLabel.text = PlayerPrefs.GetFloat ("town_fever_score").ToString ();
			this.maxScoreLabel.text = PlayerPrefs.GetFloat ("town_fever_condition").ToString ();

			this.scoreDetailPanel.transform.localPosition = new Vector3 (partyBarPosition.x, partyBarPosition.y + DisplayPositionY, 0.0f);
			break;
		}
	}
	
	/// <summary>
	/// Checks the timer.
	/// </summary>
	private void CheckTimer()
	{
		// Falls by 0.3 per second, so a timer of 1.0 lasts about 3.3 seconds.
		this.timer -= 0.3f * Time.deltaTime;
		if (this.timer < 0)
		{
			Destroy( this.scoreDetailPanel );
            // Cleared so that Update stops counting and the next tap creates a new popup.
            this.scoreDetailPanel = null;
		}
	}
}
