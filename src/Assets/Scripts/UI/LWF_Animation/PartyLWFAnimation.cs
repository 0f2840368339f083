/*
 * Plays the party LWF animation over a transparent wall and starts the party timer once the
 * animation has loaded. OnStart builds the wall before InitLWF so that the wall exists while the
 * movie runs. LoadCallback removes both objects and then sets TimerStart on the
 * TownPartyController.
 */
using UnityEngine;

public class PartyLWFAnimation : UILWFObject
{
    /** Path name of a directory that has an LWF resource */
    [SerializeField]
    readonly string lwfPath = "party";
    string resourceDir;

    /** Cache path of the LWF */
    private string cachePath;


    /*
     * SE
     */
    private const string SE_GACHA_START = "se.u08.mp3";
    private const string SE_GACHA_AFTER = "se.u09.mp3";
    private const string SE_MISSION_AVATAR_START = "se.u10.mp3";
    private const string SE_MISSION_AVATAR_CLEAR = "se.u11.mp3";
    private const string SE_MISSION_LEVEL_START = "se.u10.mp3";
    private const string SE_MISSION_LEVEL_CLEAR = "se.u12.mp3";
    private const string SE_MISSION_STORYSCORE_START = "se.u10.mp3";
    private const string SE_MISSION_STORYSCORE_CLEAR = "se.u12.mp3";

    private GameObject Wall = null;
    private UISprite Wall_Sprite = null;


    protected override void OnStart()
    {
        this.path = cachePath = lwfPath + "/" + lwfPath;

        makeWall();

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
        Destroy(base.gameObject);
        Destroy(Wall);
        // Destroy takes effect only at the end of the frame, so this lookup still runs after the
        // two Destroy calls above.
        GameObject.Find("TownPartyController").GetComponent<Town.Party.TownPartyController>().TimerStart = true;
    }

	#region implemented abstract members of UILWFObject

	protected override void sendReplace (LWF.Movie movie, LWF.Button button)
	{
	}

	protected override void startReplace ()
	{
	}

	#endregion

    private void makeWall()
    {
        Wall = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/Wall"), Vector3.zero, Quaternion.identity) as GameObject;
        // The wall is parented under the scene's Anchor object rather than under this animation,
        // so LoadCallback has to destroy it separately.
        Wall.transform.parent = GameObject.Find("Anchor").gameObject.transform;
        Wall_Sprite = Wall.GetComponent(typeof(UISprite)) as UISprite;
        // An alpha of 0 keeps the wall invisible. The 854 by 480 scale is set after parenting, so
        // it is relative to Anchor.
        Wall_Sprite.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        Wall_Sprite.transform.localScale = new Vector3(854.0f, 480.0f, 1.0f);
    }
}
