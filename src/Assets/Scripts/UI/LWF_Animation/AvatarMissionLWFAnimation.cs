using UnityEngine;

public class AvatarMissionLWFAnimation : UILWFObject
{
    /** The se for start */
    private const string SE_START = "se.u20.mp3";

    /** Cache path of the LWF */
    private string cachePath;

    /// <summary>
    /// The sound player
    /// </summary>
    private SoundPlayer soundPlayer;
    /** Path name of a directory that has an LWF resource */
    readonly string lwfPath = "avatar_mission";

	public AvatarMissionLWFAnimation()
	{
	}

    /// <summary>
    /// Sets the path to "avatar_mission/avatar_mission" before InitLWF, which loads from it. The
    /// start sound plays as an exclusive SE before loading begins.
    /// </summary>
    protected override void OnStart()
    {
        soundPlayer = SoundPlayer.GetInstance();
        this.path = cachePath = lwfPath + "/" + lwfPath;
		soundPlayer.Play(SE_START, SoundPlayer.UseType.ExclusiveSE);
        InitLWF();
    }


    /// <summary>
    /// Call after loading LWF.
    /// ロード後に呼ばれる関数。
    /// </summary>
    /// <param name="movie">Movie objet.</param>
    /// <param name="button">Button objet.</param>
    protected override void LoadCallback(LWF.Movie movie, LWF.Button button)
    {
        // Runs once the animation has loaded. It clears the must-play flag for the current mission
        // scene first, so the animation is not shown again, and then leaves for that scene's
        // mission list.
        if (Application.loadedLevel == (int)Scenes.FES_1ST_STORY_MISSION)
        {
            PlayerPrefs.SetInt(Config.IsMustPlayDalsanixStoryMissionAnimation, 0);
            Application.LoadLevel((int)Scenes.FES_1ST_STORY_MISSION_LIST);
        }
        else {
            PlayerPrefs.SetInt(Config.IsMustPlayStoryMissionAnimation, 0);
            Application.LoadLevel((int)Scenes.STORY_MISSION_LIST);
        }

    }

	#region implemented abstract members of UILWFObject

	/// <summary>
	/// Sends the replace.
	/// </summary>
	/// <param name="movie">Movie.</param>
	/// <param name="button">Button.</param>
	protected override void sendReplace (LWF.Movie movie, LWF.Button button)
	{
	}

	/// <summary>
	/// Startreplace this instance.
	/// </summary>
	protected override void startReplace ()
	{
	}

	#endregion
}
