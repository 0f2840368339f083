/*
 * Sets up the town map screen. Awake clears the stored room and patio selection and finds every
 * map button by its child name. Start enables only the buttons that the UserData flags allow and,
 * in one tutorial step, adds a swinging finger icon to the Farm button. The On… handlers fade out
 * and load a scene by index; the character room handlers first store a checked route id in
 * "his_room_route_id".
 */
using UnityEngine;

public class TownMapController : MonoBehaviour
{

    /// <summary>
    /// 光星のルートナンバー
    /// </summary>
    public const int NumberHisRoomSoichi = 2;

    /// <summary>
    /// 文太のルートナンバー
    /// </summary>
    public const int NumberHisRoomBunta = 3;

    /// <summary>
    /// 千尋のルートナンバー
    /// </summary>
    public const int NumberHisRoomChihiro = 4;

    /// <summary>
    /// 勇亮のルートナンバー
    /// </summary>
    public const int NumberHisRoomYusuke = 5;

    /// <summary>
    /// 大輔のルートナンバー
    /// </summary>
    public const int NumberHisRoomDaisuke = 6;

    /// <summary>
    /// 和人のルートナンバー
    /// </summary>
    public const int NumberHisRoomKazuto = 7;





    /// <summary>
    /// バックグラウンドのオブジェクトの名前
    /// </summary>
    private const string ObjectNameBackGround = "Background";

    /// <summary>
    /// マップ
    /// </summary>
    public GameObject Map;

    /// <summary>
    /// ボタン[文太]
    /// </summary>
    public GameObject BtnBunta;

    /// <summary>
    /// ボタン[千尋]
    /// </summary>  
    public GameObject BtnChihiro;

    /// <summary>
    /// ボタン[大輔]
    /// </summary>
    public GameObject BtnDaisuke;

    /// <summary>
    /// ボタン[和人]
    /// </summary>
    public GameObject BtnKazuto;

    /// <summary>
    /// ボタン[光星]
    /// </summary>
    public GameObject BtnSoichi;

    /// <summary>
    /// ボタン[勇亮]
    /// </summary>
    public GameObject BtnYusuke;

    /// <summary>
    /// ボタン[リビング]
    /// </summary>
    public GameObject BtnLiving;

    /// <summary>
    /// ボタン[マイルーム]
    /// </summary>
    public GameObject BtnMyRoom;

    /// <summary>
    /// ボタン[パティオ]
    /// </summary>
    public GameObject BtnPatio;

    /// <summary>
    /// ボタン[アトリエ]
    /// </summary>
    public GameObject BtnAtelier;

    /// <summary>
    /// ボタン[ファーム]
    /// </summary>
    public GameObject BtnFarm;

    void Awake()
    {
        // 0:リビング 1:庭
        PlayerPrefs.SetInt("patio_flag", 0);
        // Cleared on every visit, so a character room route from an earlier visit is not reused.
        PlayerPrefs.SetInt("his_room_route_id", 0);
        PlayerPrefs.SetString("town_mate_sns_id", string.Empty);
        

        // Finds the map by its hierarchy path "Anchor/Map"; the path must match the scene exactly.
        Map = GameObject.Find("Anchor/Map");

        // These lookups overwrite any button set in the inspector, so the child names under Map
        // are what count.
        BtnBunta = Map.transform.FindChild("HisRoom_Bunta").gameObject;
        BtnChihiro = Map.transform.FindChild("HisRoom_Chihiro").gameObject;
        BtnDaisuke = Map.transform.FindChild("HisRoom_Daisuke").gameObject;
        BtnKazuto = Map.transform.FindChild("HisRoom_Kazuto").gameObject;
        BtnSoichi = Map.transform.FindChild("HisRoom_Soichi").gameObject;
        BtnYusuke = Map.transform.FindChild("HisRoom_Yusuke").gameObject;
        BtnLiving = Map.transform.FindChild("Living").gameObject;
        BtnMyRoom = Map.transform.FindChild("MyRoom").gameObject;
        BtnPatio = Map.transform.FindChild("Patio").gameObject;
        BtnAtelier = Map.transform.FindChild("Atelier").gameObject;
        BtnFarm = Map.transform.FindChild("Farm").gameObject;
    }

    private void Start()
    {
        // Runs in Start, after Awake has found all the buttons.
        this.DisplayMapObject();
    }



    /// <summary>
    /// マップに配置するオブジェクトを画面に表示する
    /// </summary>
    private void DisplayMapObject()
    {

        // This method only enables; a button whose flag is false keeps whatever collider and color
        // state the scene gives it.
        if (UserData.IsBtnLivingEnable)
        {
            this.BtnLiving.GetComponent<BoxCollider>().enabled = true;
            // Refreshes the button's color for the enabled state, so it matches the collider that
            // was just turned on.
            this.BtnLiving.GetComponent<UIButton>().UpdateColor(true, true);
        }

        if (UserData.IsBtnFarmEnable)
        {
            this.BtnFarm.GetComponent<BoxCollider>().enabled = true;
            this.BtnFarm.GetComponent<UIButton>().UpdateColor(true, true);
            
            //チュートリアルならば矢印アイコンを表示する ファーム
            if( PlayerPrefs.GetInt( "is_tutorial_mission" ) == 1 )
            {
              if( PlayerPrefs.GetInt( "reqeust_mission_type" ) == 2 )
              {
                if( PlayerPrefs.GetInt( "tutorial_request_mission_step" ) == 3 )
                {
                  if( UserData.IsFirstFarmItem )
                  {
                    GameObject arrow = (GameObject)Instantiate( Resources.Load( "Prefab/FingerIconRight" ), Vector3.zero, Quaternion.identity );
                    // Copies the button's layer so the arrow is drawn with it.
                    arrow.layer = this.BtnFarm.layer;
                    arrow.transform.parent = this.BtnFarm.transform;
                    arrow.transform.localPosition = new Vector3( 30.0f, -30.0f, -50f );
                    arrow.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                    // The start position is read after localPosition is set, so the swing centers
                    // on (30, -30, -50) relative to the button.
                    arrow.GetComponent<RepeatObjectHandler>().Vec3PositionStart = arrow.transform.localPosition;
                    arrow.GetComponent<RepeatObjectHandler>().IsSwing = true;
                  }
                }
              }
            }
        }

        // The Patio button is gated by the Living flag, so Living and Patio unlock together.
        if (UserData.IsBtnLivingEnable)
        {
            this.BtnPatio.GetComponent<BoxCollider>().enabled = true;
            this.BtnPatio.GetComponent<UIButton>().UpdateColor(true, true);
        }

        // All six character room buttons unlock together on one flag.
        if (UserData.IsBtnCharaRoomEnable)
        {
            this.BtnBunta.GetComponent<BoxCollider>().enabled = true;
            this.BtnChihiro.GetComponent<BoxCollider>().enabled = true;
            this.BtnDaisuke.GetComponent<BoxCollider>().enabled = true;
            this.BtnKazuto.GetComponent<BoxCollider>().enabled = true;
            this.BtnSoichi.GetComponent<BoxCollider>().enabled = true;
            this.BtnYusuke.GetComponent<BoxCollider>().enabled = true;

            this.BtnBunta.GetComponent<UIButton>().UpdateColor(true, true);
            this.BtnChihiro.GetComponent<UIButton>().UpdateColor(true, true);
            this.BtnDaisuke.GetComponent<UIButton>().UpdateColor(true, true);
            this.BtnKazuto.GetComponent<UIButton>().UpdateColor(true, true);
            this.BtnSoichi.GetComponent<UIButton>().UpdateColor(true, true);
            this.BtnYusuke.GetComponent<UIButton>().UpdateColor(true, true);
        }

    }

    /// <summary>
    /// 戻るボタンが押された時のメッセージ
    /// </summary>
    private void OnBackBtn()
    {
        // The back button loads scene 4, the same scene as the My Room button.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
    }

    /// <summary>
    /// アトリエボタンが押された時のメッセージ
    /// </summary>
    private void OnAtelierBtn()
    {
        // Loads scene 34 with a fade-out.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(34);
    }


    /// <summary>
    /// ファームボタンが押された時のメッセージ
    /// </summary>
    private void OnFarmBtn()
    {
        // Loads scene 35 with a fade-out.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(35);
    }
    /// <summary>
    /// リビングボタンが押された時のメッセージ
    /// </summary>
    private void OnLivingBtn()
    {
        // Living and Patio both load scene 37; they differ only in patio_flag, which Awake resets
        // to 0.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
    }

    /// <summary>
    /// マイルームボタンが押された時のメッセージ
    /// </summary>
    private void OnMyRoomBtn()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
    }
    
    /// <summary>
    /// パティオボタンが押された時のメッセージ
    /// </summary>
    private void OnPatioBtn()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
        // Setting patio_flag to 1 marks the patio case for scene 37.
        PlayerPrefs.SetInt("patio_flag", 1);
    }
    
    /// <summary>
    /// 光星ボタンが押された時のメッセージ
    /// </summary>
    private void OnHisRoomSoichi()
    {
        // Reads the current route id; a missing key gives 0. The stage for that route is then
        // looked up.
        int selectRouteId = PlayerPrefs.GetInt( "m_route_id" );
        int stageID = Config.StageIdByRouteArray[selectRouteId];

        //今選んでいるルート以上のルートは選択できない
        if( selectRouteId != Config.KsRouteIdByStageId[stageID] )
        {
            selectRouteId = Config.KsRouteIdByStageId[1];
        }

        // Scene 36 reads this stored route id; every character room handler writes it before
        // loading that scene.
        PlayerPrefs.SetInt("his_room_route_id", selectRouteId);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(36);

    }

    /// <summary>
    /// 文太ボタンが押された時のメッセージ
    /// </summary>
    private void OnHIsRoomBunta()
    {
        int selectRouteId = PlayerPrefs.GetInt("m_route_id");
        int stageID = Config.StageIdByRouteArray[selectRouteId];

        //今選んでいるルート以上のルートは選択できない
        if (selectRouteId != Config.KbRouteIdByStageId[stageID])
        {
            selectRouteId = Config.KbRouteIdByStageId[1];
        }

        PlayerPrefs.SetInt("his_room_route_id", selectRouteId);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(36);

    }

    /// <summary>
    /// 千尋ボタンが押された時のメッセージ
    /// </summary>
    private void OnHisRoomChihiro()
    {
        int selectRouteId = PlayerPrefs.GetInt("m_route_id");
        int stageID = Config.StageIdByRouteArray[selectRouteId];

        //今選んでいるルート以上のルートは選択できない
        if (selectRouteId != Config.KcRouteIdByStageId[stageID])
        {
            selectRouteId = Config.KcRouteIdByStageId[1];
        }

        PlayerPrefs.SetInt("his_room_route_id", selectRouteId);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(36);

    }

    /// <summary>
    /// 勇亮ボタンが押された時のメッセージ
    /// </summary>
    private void OnHisRoomYusuke()
    {
        int selectRouteId = PlayerPrefs.GetInt("m_route_id");
        int stageID = Config.StageIdByRouteArray[selectRouteId];

        //今選んでいるルート以上のルートは選択できない
        if (selectRouteId != Config.SyRouteIdByStageId[stageID])
        {
            selectRouteId = Config.SyRouteIdByStageId[1];
        }

        PlayerPrefs.SetInt("his_room_route_id", selectRouteId);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(36);

    }

    /// <summary>
    /// 大輔ボタンが押された時のメッセージ
    /// </summary>
    private void OnHisRoomDaisuke()
    {
        int selectRouteId = PlayerPrefs.GetInt("m_route_id");
        int stageID = Config.StageIdByRouteArray[selectRouteId];

        //今選んでいるルート以上のルートは選択できない
        if (selectRouteId != Config.AdRouteIdByStageId[stageID])
        {
            selectRouteId = Config.AdRouteIdByStageId[1];
        }

        PlayerPrefs.SetInt("his_room_route_id", selectRouteId);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(36);

    }

    /// <summary>
    /// 和人ボタンが押された時のメッセージ
    /// </summary>
    private void OnHisRoomKazuto()
    {
        int selectRouteId = PlayerPrefs.GetInt("m_route_id");
        int stageID = Config.StageIdByRouteArray[selectRouteId];

        //今選んでいるルート以上のルートは選択できない
        if (selectRouteId != Config.HkRouteIdByStageId[stageID])
        {
            selectRouteId = Config.HkRouteIdByStageId[1];
        }

        PlayerPrefs.SetInt("his_room_route_id", selectRouteId);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(36);
    }
}
