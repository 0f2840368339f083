/*
 * Runs the farm town scene for a mate. On Awake it caches its sibling components and the shared
 * sound player. On Start it has the data-access component call the farm list API for the mate id
 * stored in PlayerPrefs. It also handles leaving the scene. It can show a popup asking the user to
 * set the device clock to Japan time automatically, and that popup's OK button loads scene 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Dalsanix.FarmMate {
  public class TownFarmMateController : MonoBehaviour {
    private const string SERACH_OBJ_PATTERN = "^Area_[0-9][0-9][0-9]";
    private const string SERACH_OBJ_PATTERN_EVENT = "^EventArea_[0-9][0-9][0-9]";
    public GameObject MenuCameraObject;

    public GameObject MenuAnchorObject;

    private Regex regularEx;

    private Regex eventRegularEx;

    private TownFarmAreaController areaController;

    private TownFarmDataAccess farmDataAccesser;

    private TownFarmPetController petController;

    private DBAccessUtility dbUtil;

    private string selfUserId = string.Empty;

    private GameObject clonePopUp;

    private GameObject clonePopUpTimeAgreement;

    private bool isPromotion = false;

    private IList promotionList;

    /// <summary>
    /// Static, so every instance of this controller shares one player, and it is fetched only while
    /// it is still null.
    /// </summary>
    private static SoundPlayer soundPlayer;

    public string SelfUserId {
      get {
        return this.selfUserId;
      }

      set {
        this.selfUserId = value;
      }
    }

    public SoundPlayer SoundPlayer {
      get {
        return TownFarmMateController.soundPlayer;
      }

      set {
        TownFarmMateController.soundPlayer = value;
      }
    }

    private void Awake() {
      this.regularEx = new Regex(SERACH_OBJ_PATTERN);
      this.eventRegularEx = new Regex(SERACH_OBJ_PATTERN_EVENT);

      // コンポーネントの取得
      this.areaController   = this.gameObject.GetComponent<TownFarmAreaController>();
      this.farmDataAccesser = this.gameObject.GetComponent<TownFarmDataAccess>();
      this.petController    = this.gameObject.GetComponent<TownFarmPetController>();
      this.dbUtil           = this.gameObject.GetComponent<DBAccessUtility>();

      if (soundPlayer == null) {
        soundPlayer = global::SoundPlayer.GetInstance();
      }
    }

    private void Start() {
      this.ProcessApiData();
    }

    private void ProcessApiData() {
      this.farmDataAccesser.CallApi = "dalsanix_mate_town_farm_list_api";
      IDictionary sendData = new Dictionary<string, object>();
      sendData["mate_sns_id"] = PlayerPrefs.GetString("dalsanix_town_mate_sns_id");
      // Sends the device's local clock as a 24-hour "yyyy-MM-dd HH:mm:ss" string.
      sendData["date_time_now"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
      this.farmDataAccesser.SendData = sendData;

      // ファーム一覧取得API実行
      this.farmDataAccesser.ApiBegin(false);
    }

    public void ToMateList() {
      // Goes to scene 45 only when AppData.ReturnScene is 45. A value of 55, or any other value,
      // goes to scene 55.
      switch (AppData.ReturnScene) {
        case 55:
          NGUIFadeInAndOut.FadeOutApplicationLoadLevel(55);
          break;
        case 45:
          NGUIFadeInAndOut.FadeOutApplicationLoadLevel(45);
          break;
        default:
          NGUIFadeInAndOut.FadeOutApplicationLoadLevel(55);
          break;
      }
    }
    //Mate取得処理が始まる前の時間不整合メッセージ
    public void DisplayTimeAgreement() {
      // Reuses an existing popup, so repeated calls refresh its messages instead of stacking new
      // windows.
      if (!this.clonePopUpTimeAgreement) {
        this.clonePopUpTimeAgreement = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
        this.clonePopUpTimeAgreement.layer = 0;
        this.clonePopUpTimeAgreement.transform.parent = this.MenuAnchorObject.gameObject.transform;
        this.clonePopUpTimeAgreement.transform.localPosition = new Vector3(0.0f, 0.0f, -90.0f);
        this.clonePopUpTimeAgreement.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      }
      this.clonePopUpTimeAgreement.SendMessage("PULabel", "携帯電話端末の時間を日本時間に自動設定してアクセスし直してください。");
      // The OK button is wired by method name and target object, so it calls OnTimeAgreementOk on
      // this GameObject. That private method must keep its name for this to work.
      this.clonePopUpTimeAgreement.SendMessage("PUOkButtonMethodSetter", "OnTimeAgreementOk");
      this.clonePopUpTimeAgreement.SendMessage("PUOkButton", this.gameObject);
      this.clonePopUpTimeAgreement.SendMessage("CloseButtonDelete");
      this.clonePopUpTimeAgreement.SendMessage("SetSize", "Small");
      this.clonePopUpTimeAgreement.SendMessage("Active", true);
    }

    private void OnTimeAgreementOk() {
      NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
    }
  }
}
