/*
 * Runs a timed draw for a tappable party icon above an avatar or pet. While iconFlg is set, Update
 * checks the 3-second timer. When it is due, it clears the boxes and sets startFlg, and a draw
 * runs in the same frame. A win creates the icon and stops further draws. A loss delays the next
 * draw by 3 seconds. A tap calls OnPartyItemIcon, which shows a drop icon and grants a reward. It
 * then removes the icon, resets the timer and turns the draws back on.
 */
namespace Town.Party
{
  using UnityEngine;

  public class PartyItemIcon : MonoBehaviour
  {
    private TownPartyData townPartyData;

    /// <summary>
    /// startFlg asks for one draw in the current Update; iconFlg says whether the timer is being
    /// checked.
    /// </summary>
    private bool startFlg;
    private bool iconFlg;

    /// <summary>
    /// The tappable icon now shown; destroyed when tapped.
    /// </summary>
    private GameObject PartyIcon;

    private AvatarAnimationController animController;
    private Animation avatarAnimation;
    private BaseAvatarController baseAvatarController;

    /// <summary>
    /// Draw tables with 100 slots each, read with a random index from 0 to 99, so each slot stands
    /// for a 1% chance.
    /// </summary>
    private bool[] drawIconBox = new bool[100];
    private int[] drawItemBox = new int[100];

    /// <summary>
    /// A tick count of 0 means no draw has been scheduled yet, which makes the first check due at
    /// once.
    /// </summary>
    private System.DateTime dtToday = new System.DateTime(0);
    private System.DateTime dtNextDraw = new System.DateTime(0);

    void Awake()
    {
      townPartyData = GameObject.Find("TownPartyData").GetComponent<TownPartyData>();

      animController = GameObject.Find( "AvatarAnimationController" ).GetComponent<AvatarAnimationController>();
      avatarAnimation = this.gameObject.GetComponent<Animation>();
      baseAvatarController = this.gameObject.GetComponent<BaseAvatarController>();
    }

    void Start()
    {
      iconFlg = true;
    }

    void Update()
    {
      if (iconFlg)
      {
        // Runs before the startFlg check, so a due timer leads to a draw in the same frame.
        PartyIconChecker();
      }

      if (startFlg)
      {
        if (DrowPartyIcon())
        {
          MakePartyIcon();
          // Stops further draws while the icon is waiting for a tap.
          iconFlg = false;
        }
        else
        {
          dtToday = System.DateTime.Now;
          dtNextDraw = dtToday.AddSeconds(3);
        }
        startFlg = false;
      }
    }

    /// <summary>
    /// アイコン表示制御
    /// </summary>
    private void PartyIconChecker()
    {
      // Due once the scheduled time has passed or when none has been set yet.
      if (dtNextDraw.Ticks <= System.DateTime.Now.Ticks || dtNextDraw.Ticks == 0)
      {
        // Clears both tables, so each draw starts from empty slots.
        for (int i = 0; i < 100; i++)
        {
          drawIconBox[i] = false;
          drawItemBox[i] = 0;
        }

        startFlg = true;
      }
    }

    /// <summary>
    /// アイコン表示抽選
    /// </summary>
    private bool DrowPartyIcon()
    {
      double probability = 0;
      int index = 0;

      // The chance grows with RankId and is then clamped to the range TapOddsMin to TapOddsMax.
      // For example, min 5 and rank 3 give 15, and with max 30 that stays 15.
      probability = townPartyData.TapOddsMin * townPartyData.RankId;
      if (probability < townPartyData.TapOddsMin)
      {
        probability = townPartyData.TapOddsMin;
      }
      if (probability > townPartyData.TapOddsMax)
      {
        probability = townPartyData.TapOddsMax;
      }

      // Marks the first probability slots true, rounding up: 15 marks slots 0–14 and 15.5 marks
      // 16. The chance of a win is that count out of 100.
      for (int i = 0; i < probability; i++)
      {
        drawIconBox[i] = true;
      }

      // The integer Random.Range excludes its maximum, so the index is 0 to 99.
      index = Random.Range(0, 100);

      return drawIconBox[index];
    }
    
    /// <summary>
    /// アイコン生成
    /// </summary>
    private void MakePartyIcon()
    {
      this.PartyIcon = (GameObject)Instantiate(Resources.Load("TownParty/PartyItemIcon"), Vector3.zero, Quaternion.identity);
      this.PartyIcon.name = "PartyItemIcon";

      // The icon goes on layer 9 and is parented to this object.
      this.PartyIcon.layer = 9;
      this.PartyIcon.transform.parent = this.transform;

      // An avatar has a BaseAvatarController; any other object, such as a pet, uses the scale 1
      // and height 120 branch.
      if (this.gameObject.GetComponent<BaseAvatarController>())
      {
        //アバターならアバタの親のスケール値を+1ずつ受けるので調整用スケール値
        this.PartyIcon.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
        this.PartyIcon.transform.localPosition = new Vector3(0, 1.2f, 0);
      }
      else
      {
        this.PartyIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        this.PartyIcon.transform.localPosition = new Vector3(0, 120, 0);
      }

      // Sends the icon's button message to this object, so a tap on it is handled here.
      this.PartyIcon.GetComponent<UIButtonMessage>().target = this.gameObject;

    }

    /// <summary>
    /// ドロップアイコン生成
    /// </summary>
    private void MakeDropIcon()
    {
      GameObject dropIcon = (GameObject)Instantiate(Resources.Load("TownParty/PartyDropIcon"), Vector3.zero, Quaternion.identity);

      dropIcon.layer = 9;
      dropIcon.transform.parent = this.transform;

      // Uses the inverse of this object's own scale to cancel it; a scale of 0.5 gives 2. A scale
      // of 0 gives an infinite float rather than an exception.
      float scaleX = 1/this.transform.localScale.x;
      float scaleY = 1/this.transform.localScale.y;
      dropIcon.transform.localScale = new Vector3(scaleX, scaleY, 1.0f);

      // Uses the same heights as the party icon: 1.2 for an avatar, 120 otherwise.
      if (this.gameObject.GetComponent<BaseAvatarController>())
      {
        dropIcon.transform.localPosition = new Vector3(0, 1.2f, 0);
      }
      else
      {
        dropIcon.transform.localPosition = new Vector3(0, 120, 0);
      }

    }

    /// <summary>
    /// 当たり判定処理
    /// </summary>
    private void OnPartyItemIcon()
    {
      int index = 0;
      int randomIndex = 0;

      MakeDropIcon();
      
      //ペット
      if (this.gameObject.tag == "PetAvatar")
      {
        townPartyData.PetItemAdd();
      }
      //人
      else
      {
        //TAP時の報酬の判定処理
        for (int i = 0; i < townPartyData.TownScoreOdds; i++)
        {
          drawItemBox[index] = 1;
          index++;
        }
        for (int i = 0; i < townPartyData.AppliPointOdds; i++)
        {
          drawItemBox[index] = 2;
          index++;
        }
        for (int i = 0; i < townPartyData.ExchangeCoinOdds; i++)
        {
          drawItemBox[index] = 3;
          index++;
        }

        randomIndex = Random.Range(0, 100);

        switch (drawItemBox[randomIndex])
        {
          case 1:
            townPartyData.TownScoreAdd();
            break;
          case 2:
            townPartyData.AppliPointAdd();
            break;
          case 3:
            townPartyData.ExchangeCoinAdd();
            break;
          default:
            break;
        }

        // Stops the avatar from moving and asks the animation controller to play its happy
        // animation on this object's Animation.
        baseAvatarController.MoveFlag = false;
        animController.SendMessage( "PlayHappyAnimation2D", avatarAnimation );

      }

      // Runs for pets and people alike. It removes the icon and schedules the next draw 3 seconds
      // later.
      Destroy( this.PartyIcon );
      dtToday = System.DateTime.Now;
      dtNextDraw = dtToday.AddSeconds(3);
      iconFlg = true;
    }
  }

  
}
