/*
 * Shows a friend's page: the friend's SNS ID comes from PlayerPrefs key "town_mate_sns_id", and
 * that ID drives both the avatar image URL and the "mate_mate_mypage" request. The API call is set
 * up through the BaseDataAccess members CallApi, SendData and ApiBegin, and the response is
 * handled in ApiFinish. ApiFinish fills the name bar labels and the greeting, then turns the door
 * on or off from the town open flag. On a player's first mate assist, a swinging finger icon is
 * added, but only when the friend is the NPC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

/// <summary>
/// Mate mypage controller.
/// </summary>
public class MateMypageController : BaseDataAccess
{

   /// <summary>
   /// ゲームオブジェクトMateAvatarのパス.
   /// </summary>
   private const string GameObjectPathMateAvatar = ("MateAvatar");

   /// <summary>
   /// ゲームオブジェクトMateAvatarの子要素のパス.
   /// </summary>
   private const string GameObjectPathMateAvatarChild = ("Avatar");

   /// <summary>
   /// ゲームオブジェクトGreetingのパス
   /// </summary>
   private const string GameObjectPathGreeting = ("GreetingLabel");

   /// <summary>
   /// ゲームオブジェクトGreetingの子要素のパス
   /// </summary>
   private const string GameObjectPathGreetingChild = ("GreetingMessage");

   /// <summary>
   /// ゲームオブジェクトnameBarのパス
   /// </summary>
   private const string GameObjectPathMateNameBar = ("Anchor/OnlyMenuBar(Clone)/LeftInfoPanel/MateNameBar(Clone)");

   /// <summary>
   /// ゲームオブジェクトTownLevellblのパス
   /// </summary>
   private const string GameObjectPathMateTownLevelId = ("TownLevelLabel");

   /// <summary>
   /// ゲームオブジェクトFirstNamelblのパス
   /// </summary>
   private const string GameObjectPathMateFirstName = ("UserNameLabel");

   //ドアのゲームオブジェクト(取得用)
   private const string GameObjectPathFriendLiving = ("Anchor/MateMypage/FriendLiving");

   /// <summary>
   /// 現在town意味
   /// </summary>
   private const string TownLevel = ("Lv.");

   //　友達のアバター取ってくるURL
   private const string PathMateAvatar = ("http://images.example/public_api/self_image/9/");

   /// <summary>
   /// ApiName
   /// </summary>
   private const string ApiNameMateMypage = "mate_mypage_api";

   /// <summary>
   /// npcのsnsid
   /// </summary>
   private const string npcSnsId = "npc001";

   /// <summary>
   /// Resources path that DisplayMoveFingerIcon loads and instantiates when it places the tutorial
   /// pointer.
   /// </summary>
   private const string PATH_FINGER_IMG_RIGHT = "Prefab/FingerIconRight"; // お家訪問用指差しアイコンのパス

   /// <summary>
   /// 【リビングにを訪問】ドアのスプライト名
   /// </summary>
   private const string SPRITE_NAME_DOOR = ("BtnFriendLiving");

   /// <summary>
   /// 【リビングにを訪問】ドアのスプライト名(グレーバージョン)
   /// </summary>
   private const string SPRITE_NAME_DOOR_GRAY = ("BtnMypageLiving_gray");

   /// <summary>
   /// ApiRecieveDataKey：みんなの家開放フラグ
   /// </summary>
   private const string KeyTownOpenFlag = ("town_open_flag");

   public GameObject DataTranceiverPref;						// ハチャメチャに引き継がれているマネージャー

   private GameObject DataTranceiverPrefClone;					// Prefabのクローンプレハブ

   private bool start_tranceiving_flag;						// true:通信中

   private bool end_tranceiving_flag;							//通信終了フラグ

   private GameObject PopUpWindowClone;						// ポップアップコールクローン

   private string mateSnsId;		// 友達の家のSNS

   private int selectCharaId;									//主人公IDを保持

   private int mRouteId;

   // Use this for initialization
   void Awake()
   {

   }

   /// <summary>
   /// The SNS ID must be read first, because both GetMateDataAPI and DisplayMateAvatar use
   /// mateSnsId. The labels filled from the API response are written later, in ApiFinish, not here.
   /// </summary>
   void Start ()
   {

      mateSnsId = PlayerPrefs.GetString("town_mate_sns_id");
      GetMateDataAPI();
      DisplayMateAvatar();
      Debug.Log("tutorial_flag:" + UserData.IsFirstMateAssist);

      // Both conditions must hold: the first-assist flag is true and the stored ID is exactly
      // "npc001". A real friend's page never gets the pointer.
      if (true == UserData.IsFirstMateAssist && true == mateSnsId.Equals(npcSnsId))
      {
         DisplayMoveFingerIcon();
      }

   }


   /// <summary>
   /// 友達のアバター
   /// </summary>
   public void DisplayMateAvatar()
   {
      // Looks up the avatar root by name in the whole scene; its child "Avatar" is the object that
      // receives the downloaded picture.
      GameObject gameObjMateAvatar = GameObject.Find(GameObjectPathMateAvatar);

      GameObject mateAvatarchild = gameObjMateAvatar.transform.FindChild(GameObjectPathMateAvatarChild).gameObject;
      // 友達のアバターをセット
      StartCoroutine(NGUIImageSetter.ImgSetUrl((PathMateAvatar + mateSnsId + ".png"), mateAvatarchild, mateAvatarchild.transform.localPosition));
   }

   /// <summary>
   /// Fs the riving.
   /// </summary>
   public void friendLiving()
   {
      // Fades out and loads scene 43; nothing about the friend is passed here, so the next scene
      // relies on whatever is already stored, such as the PlayerPrefs ID.
      NGUIFadeInAndOut.FadeOutApplicationLoadLevel(43);
   }

   /// <summary>
   /// 友達家APIを呼びだす
   /// </summary>
   public void GetMateDataAPI()
   {
      // Selects the endpoint for BaseDataAccess. The request body carries the device UID saved in
      // PlayerPrefs and the friend's SNS ID.
      CallApi = ApiNameMateMypage;

      // 各パラメータを設定
      IDictionary idic = new Dictionary<string, object>();
      idic["device_uid"] = PlayerPrefs.GetString("device_uid");
      idic["mate_sns_id"] = mateSnsId;

      SendData = idic;

      // API送信開始
      ApiBegin(false);
   }

   /// <summary>
   /// アシスタント取得
   /// </summary>
   /// <param name='receive_data_arr'>
   /// Receive_data_arr.
   /// </param>
   protected override void ApiFinish(IDictionary receive_data_arr)
   {

      // 家の情報
      IDictionary mateInfo = (IDictionary)receive_data_arr["mate_list"];

      // When "mate_list" is missing, the labels are left alone but the door is still processed
      // below. IsEmpty treats a null dictionary as empty, so the flag becomes false and the door
      // turns gray and unclickable.
      if (null != mateInfo)
      {
         // メッセージ番号
         int messageNumber = IsEmpty(mateInfo, "message_number") ? 0 : Convert.ToInt32(mateInfo["message_number"]);

         // 名前
         string lastName = IsEmpty(mateInfo, "first_name") ? string.Empty : Convert.ToString(mateInfo["first_name"]);
         // 今town意味の取ってくる
         string townLevel = IsEmpty(mateInfo, "mate_town_level_id") ? "1" : Convert.ToString(mateInfo["mate_town_level_id"]);

         // パラメータのセット
         GameObject nameBar = GameObject.Find(GameObjectPathMateNameBar);
         // Prefixes the level with "Lv.": a level of 5 shows "Lv.5", and a missing level shows
         // "Lv.1".
         nameBar.transform.FindChild(GameObjectPathMateTownLevelId).GetComponent<UILabel>().text = TownLevel + townLevel;
         nameBar.transform.FindChild(GameObjectPathMateFirstName).GetComponent<UILabel>().text = lastName + " さん";

         GameObject gameObjGreeting = GameObject.Find(GameObjectPathGreeting);
         // message_number is 1-based: a value of 3 selects UserMessageList[2].
         gameObjGreeting.transform.FindChild(GameObjectPathGreetingChild).GetComponent<UILabel>().text = Convert.ToString(MessageList.UserMessageList[messageNumber - 1]);
      }

      // ドアオープンにしますか
      bool townOpenFlag = IsEmpty(mateInfo, KeyTownOpenFlag) ? false : Convert.ToBoolean(mateInfo[KeyTownOpenFlag]);

      // ドアのスプライトを開門フラグに従って変更できるようにする
      GameObject goDoorNGUI = GameObject.Find(GameObjectPathFriendLiving);
      // The door's first child holds the sprite, while the parent holds the BoxCollider that gates
      // clicks.
      UISprite spriteDoor = goDoorNGUI.transform.GetChild(0).GetComponent<UISprite>();
      // 開門
      if (true == townOpenFlag && null != goDoorNGUI)
      {
         goDoorNGUI.GetComponent<BoxCollider>().enabled = true;
         spriteDoor.spriteName = SPRITE_NAME_DOOR;
      }
      else if(false == townOpenFlag && null != goDoorNGUI)
      {
         goDoorNGUI.GetComponent<BoxCollider>().enabled = false;
         spriteDoor.spriteName = SPRITE_NAME_DOOR_GRAY;
      }
      // Resizes the sprite to the inner width and height of whichever atlas sprite was just
      // chosen, so the normal and gray doors each show at their own size.
      spriteDoor.transform.localScale = new Vector3((float)spriteDoor.GetAtlasSprite().inner.width, (float)spriteDoor.GetAtlasSprite().inner.height, 1f);
   }

   /// <summary>
   /// チュートリアル時の指差しを設置メソッド
   /// </summary>
   private void DisplayMoveFingerIcon()
   {
      // The prefab is instantiated at the origin and then parented, placed and scaled. The
      // RepeatObjectHandler start position is copied only after localPosition is set, so the swing
      // starts from (260, -136, -100).
      GameObject goFingerIcon = (GameObject)Instantiate(Resources.Load(PATH_FINGER_IMG_RIGHT),
         Vector3.zero, Quaternion.identity);
      goFingerIcon.layer = 0;
      goFingerIcon.transform.parent = GameObject.Find("Anchor/MateMypage").gameObject.transform;
      goFingerIcon.transform.localPosition = new Vector3(260.0f, -136.0f, -100.0f);
      goFingerIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      goFingerIcon.name = "FingerImgMateMypage";

      RepeatObjectHandler roh = goFingerIcon.GetComponent<RepeatObjectHandler>();
      roh.Vec3PositionStart = goFingerIcon.transform.localPosition;
      roh.IsSwing = true;

   }

   /// <summary>
   /// 判定したデータが空かどうか
   /// </summary>
   private bool IsEmpty(IDictionary checkData, string key)
   {
      // A key that is present counts as filled even if its value is null; only a null dictionary
      // or an absent key returns true.
      if (null != checkData && true == checkData.Contains(key))
      {
         return false;
      }
      return true;
   }
}
