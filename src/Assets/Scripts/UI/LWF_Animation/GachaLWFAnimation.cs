/*
 * Plays the gacha result LWF animation and, once it has loaded, sends the player to the next
 * scene. OnStart reads the GachaKeepData component on the scene's KeepDataObject. It sets the
 * shared path before InitLWF and silences the sound effects that are playing. LoadCallback then
 * uses the same keepData: a new item that carries a story opens the story dialog, and every other
 * result returns to the gacha lobby.
 */
using UnityEngine;
using System;
public class GachaLWFAnimation : UILWFObject
{
    /** The se for start */
    private const string SE_START = "";

    #region resource cache
    /** Path name of a directory that has an LWF resource */
    readonly string NormalLwfPath = "avatar_gacha";
    /// <summary>
    /// All three directory names are equal, so every series, including one that is not listed,
    /// resolves to avatar_gacha/avatar_gacha.
    /// </summary>
    readonly string PremiumLwfPath = "avatar_gacha";
    readonly string EventLwfPath = "avatar_gacha";
    string resourceDir;

    /** Cache path of the LWF */
    private string cachePath;
    #endregion

   /// <summary>
   /// The keep data object.
   /// KeepData格納用のObject。
   /// </summary>
    GameObject keepDataObj;

    /// <summary>
    /// The KeepData.
    /// KeepData型の変数。
    /// </summary>
    GachaKeepData keepData;

	/// <summary>
	/// The sound player.
    /// サウンドプレイヤー
	/// </summary>
	private SoundPlayer soundPlayer;

	public GachaLWFAnimation()
	{
	}

    protected override void OnStart()
    {
        // GameObject.Find returns null when no active KeepDataObject exists, and the GetComponent
        // call below would then throw, so that object must be in the scene before this component
        // starts.
        keepDataObj = GameObject.Find("KeepDataObject");
        keepData = keepDataObj.GetComponent<GachaKeepData>();

        this.soundPlayer = SoundPlayer.GetInstance();


        //キャッシュパスを決めておく。
        if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.NORMAL)
        {
            this.path = cachePath = NormalLwfPath + "/" + NormalLwfPath;
        }
        else if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.PREMIUM)
        {
            this.path = cachePath = PremiumLwfPath + "/" + PremiumLwfPath;
        }
		else if(keepData.GetSelectSeries() == GachaKeepData.E_SERIES.EVENT)
		{
			this.path = cachePath = EventLwfPath + "/" + EventLwfPath;
		}
        else
        {
            this.path = cachePath = NormalLwfPath + "/" + NormalLwfPath;
        }

        // 現在のSceneで再生されているすべてのSEを停止する。
		soundPlayer.Play(String.Empty, SoundPlayer.UseType.ExclusiveSE);

        InitLWF();
    }

    protected override void LoadCallback(LWF.Movie movie, LWF.Button button)
    {
        if (keepData.GetDataGachaPlayResultIsNewFlag())
        {
            String storyId = keepData.GetDataGachaPlayResultItemStoryName();
            String filePath = keepData.GetDataGachaPlayResultItemStoryPath();
            // The story name and the story path must both be non-empty; otherwise even a new item
            // goes back to the lobby. The name passes through Convert.ToInt32, so a non-numeric
            // name throws there, after StoryFilePath has already been set.
            if ((string.IsNullOrEmpty(storyId) == false) && (string.IsNullOrEmpty(filePath) == false))
            {
                AppData.StoryFilePath = filePath;
                AppData.StoryFileID = System.Convert.ToInt32(storyId);
                AppData.StoryPlayMode = Config.StoryPlayMode.Gacha;
                PlayerPrefs.SetInt(Config.PREFSKEYS_STORY_PLAY_STATUS, 0);
                Application.LoadLevel((int)Scenes.STORY_DIALOG);
            }
            else
            {
                Application.LoadLevel((int)Scenes.GACHA_LOBBY);
            }
        }
        else
        {
            Application.LoadLevel((int)Scenes.GACHA_LOBBY);
        }
    }

	#region implemented abstract members of UILWFObject

	protected override void sendReplace (LWF.Movie movie, LWF.Button button)
	{
	}

	protected override void startReplace ()
	{
	}

	#endregion
}
