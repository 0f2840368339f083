using Dalsanix.Story;
using UnityEngine;

/// <summary>
/// Plays the mission clear animation and then routes to a result scene. Inside
/// FES_1ST_STORY_MISSION it can instead call the story start API and route on that API's result.
/// </summary>
public class MissionClearLWFAnimation : UILWFObject
{
    /** The se for start */
    private const string SE_START = "se.u21.mp3";

    /** Cache path of the LWF */
    private string cachePath;

    /// <summary>
    /// The sound player.
	/// アニメーションでならした効果音
    /// </summary>
    private SoundPlayer soundPlayer;

	/// <summary>
	/// The fes1ststory 初期化用複数データ
	/// </summary>
	private StoryStartDataAccess dalsanixStoryStartDataAccess;

	/// <summary>
	/// Fes1sの結果マネージャー
	/// </summary>
	private StoryResultPopupManager dalsanixStoryResultPopupManager;

	/// <summary>
	/// The story status. api返し用
	/// </summary>
	private int storyStatus;

	/// <summary>
	/// Storyのミッションタイプ
	/// </summary>
	private int storyMissionType;

    /** Path name of a directory that has an LWF resource */
    readonly string lwfPath = "mission_clear";

	public MissionClearLWFAnimation()
	{
	}

	/// <summary>
	/// Sets the story status.
	/// </summary>
	/// <value>The story status.</value>
	public int StoryStatus
	{
		// This is write-only. StoryStartApiResult switches on it, so it must be set before that
		// callback; otherwise it stays 0.
		set{
			this.storyStatus = value;
		}
	}

	/// <summary>
	/// Sets the type of the story mission.
	/// </summary>
	/// <value>The type of the story mission.</value>
	public int StoryMissionType
	{
		// This is write-only. A value of 0 sends CLEAR_MISSION to the mission list, and any other
		// value sends it back to FES_1ST_STORY_MISSION.
		set{
			this.storyMissionType = value;
		}
	}

    protected override void OnStart()
    {
        this.soundPlayer = SoundPlayer.GetInstance();
        this.path = this.cachePath = this.lwfPath + "/" + this.lwfPath;
		this.soundPlayer.Play(SE_START, SoundPlayer.UseType.ExclusiveSE);
		Debug.Log("soundPlayer.Play");
        this.InitLWF();
    }

    /// <summary>
    /// Call after loading LWF.
    /// ロード後に呼ばれる関数。
    /// </summary>
    /// <param name="movie">Movie objet.</param>
    /// <param name="button">Button objet.</param>
    protected override void LoadCallback(LWF.Movie movie, LWF.Button button)
    {
		Debug.Log("LoadCallback");
		if (Application.loadedLevel == (int)Scenes.FES_1ST_STORY_MISSION)
		{
			// The API is called only when a StoryStartDataAccess is on this same object. Without
			// one, the flow goes straight to FES_1ST_STORY_RESULT.
			if(base.gameObject.GetComponent<StoryStartDataAccess>() != null)
			{
				// The popup manager is taken from this object. The DONE and default branches of
				// StoryStartApiResult dereference it, so it must exist there.
				this.dalsanixStoryResultPopupManager = base.gameObject.GetComponent<StoryResultPopupManager>();
                this.ExecuteStoryStartApi();
			}
			else
			{
				Application.LoadLevel((int)Scenes.FES_1ST_STORY_RESULT);
			}
			
        } else {
            Application.LoadLevel((int)Scenes.STORY_RESULT);
        }
    }

	#region implemented abstract members of UILWFObject

	protected override void sendReplace (LWF.Movie movie, LWF.Button button)
	{
		Debug.Log("sendReplace");
	}

	protected override void startReplace ()
	{
		Debug.Log("startReplace");
	}

	#endregion

	/// <summary>
	/// Executes the story start API.
	/// </summary>
	private void ExecuteStoryStartApi()
	{
		this.dalsanixStoryStartDataAccess = base.gameObject.GetComponent<StoryStartDataAccess>();
		this.dalsanixStoryStartDataAccess.CallApi = "dalsanix_story_start_api";
		this.dalsanixStoryStartDataAccess.MissionClearAnimationController = base.gameObject.GetComponent<MissionClearLWFAnimation>();
		this.dalsanixStoryStartDataAccess.ApiBegin(false);
	}

	/// <summary>
	/// Handles the story start API result.
	/// APIで呼ばれたコールバック
	/// </summary>
	public void StoryStartApiResult()
	{
		//セーブデータの初期化
		AppData.isDalsanixMissionClear = false;

		// Any status that is not listed shows the error popup.
		switch(this.storyStatus)
		{
		case (int)StoryAPIState.FIRST_STORY:
			AppData.StoryPlayMode = Config.StoryPlayMode.DalsanixStory;
			Application.LoadLevel((int)Scenes.FES_1ST_STORY_START);
			break;
		case (int)StoryAPIState.CLEAR_MISSION:
			int transitionScene = (this.storyMissionType == 0 ? (int)Scenes.FES_1ST_STORY_MISSION_LIST : (int)Scenes.FES_1ST_STORY_MISSION);
            Application.LoadLevel(transitionScene);
            break;
		case (int)StoryAPIState.OPEN_NEW_RESULT:
			Application.LoadLevel((int)Scenes.FES_1ST_STORY_UNLOCK);
            break;
        case (int)StoryAPIState.DONE:
			// A key that is absent reads as 0 and leads to the buy ticket popup.
			if (PlayerPrefs.GetInt("charge_ticket_count") != 0)
			{
				this.dalsanixStoryResultPopupManager.displayFillupTicketPopup();
			}
			else
			{
				this.dalsanixStoryResultPopupManager.displayBuyTicketPopup();
			}
			break;
        default:
			this.dalsanixStoryResultPopupManager.displayErrorPopup();
            break;
        }
	}
}
