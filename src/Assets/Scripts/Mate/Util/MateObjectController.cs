/*
 * Drives one row of the friend list. Awake caches the row's labels, icons and two buttons by fixed
 * child names. SetParam, or SetNpcParam for the NPC row, then fills them from one friend's API
 * dictionary and binds the button handler names. Every button handler passes that same stored
 * dictionary back to MateListManager, so a fill method must run before any button is pressed.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

/// <summary>
/// 友達アイテムコントローラ
/// </summary>
public class MateObjectController : MonoBehaviour
{
   // API受け取りキー：相手SNSID
   private const string ApiRecieveDataKeyId = "sns_id";
   // API受け取りキー：相手姓
   private const string ApiRecieveDataKeyLastName = "last_name";
   // API受け取りキー：相手名
   private const string ApiRecieveDataKeyFirstName = "first_name";
   // API受け取りキー：最終ログイン日時
   private const string ApiRecieveDataKeyLastLogin = "last_login";
   // API受け取りキー：最終プレゼント送信日時
   private const string ApiRecieveDataKeyLastGiftSendDate = "last_gift_send_date";
   // API受け取りキー：メッセージ送信設定
   private const string ApiRecieveDataKeyEnableSendMessage = "enable_send_message";
   // API受け取りキー：お家LEVEL
   private const string ApiRecieveDataKeyTownLevelId = "town_level_id";
   // API受け取りキー：アバター画像URL
   private const string ApiRecieveDataKeyAvatarUrl = "avatar_url";
   // API受け取りキー：魅力値
   private const string ApiRecieveDataKeyCharm = "charm";
   // API受け取りキー：M_CHARA_ID(スタンプID)
   private const string ApiRecieveDataKeyMCharaId = "m_chara_id";
   // API受け取りキー：M_PET_AVATAR_ID(アーマー画像ID)
   private const string ApiRecieveDataKeyMPetAvatarId = "m_pet_avatar_id";
   // API受け取りキー：AVATAR_PET_ID(ペットID)
   private const string ApiRecieveDataKeyAvatarPetId = "avatar_pet_id";
   // API受け取りキー：ペット種類
   private const string ApiRecieveDataKeyPetType = "pet_type";

   // パネル要素名：友達の画像
   private const string ObjectNameMateImage = "MateImage";
   // パネル要素名：ペット
   private const string ObjectNameMatePetIcon = "MatePetIcon";
   // パネル要素名：ベースパネル
   private const string ObjectNameBasePanel = "BasePanel";
   // パネル要素名：相手の名前
   private const string ObjectNameMateNameLabel = "MateNameLabel";
   // パネル要素名：相手のLv
   private const string ObjectNameHouseLevelLabel = "HouseLevelLabel";
   // パネル要素名：ルート表示アイコン
   private const string ObjectNameCharaIcon = "CharaIcon";
   /// <summary>
   /// ルート使用中表示ラベルオブジェクト名
   /// </summary>
   private const string ObjectNameRouteLabel = "RouteLabel";
   // パネル要素名：相手の魅力値
   private const string ObjectNameCharmLabel = "CharmLabel";
   // パネル要素名：相手のログイン状態
   private const string ObjectNameLoginLabel = "LoginLabel";

   // パネル要素名：送る・申請する・取下げる・取下げる
   private const string ObjectNameButtonPanel = "ButtonPanel";
   // パネル要素名：ボタン１
   private const string ObjectNameButton1 = "Button1";
   // パネル要素名：ボタン２
   private const string ObjectNameButton2 = "Button2";
   // パネル要素名：ボタンのラベル
   private const string ObjectNameButtonLabel = "ButtonLabel";
   // パネル要素名：メッセージ
   private const string ObjectNameMessageLabel = "MessageLabel";

   // ペットアイコンのリソース名：残りX秒ラベル
   private const string ResourceNamePetIcon = "IconFriendPet";
   // 持ってるペットアイコンのリソース名
   private const string ResourceNameCharaIcon = "IconFriendChara";
   // 自分のレベル：レベル%sラベル
   private const string TextHouseLevel = "Lv.{0}";
   // 自分の魅力値：魅力:%s
   private const string TextCharm = "魅力:{0}";
   // 自分のログイン状態：ログイン:%s
   private const string TextLogin = "ログイン:{0}";
   // ベーススプライトのホバー：送る
   private const string TextGift = "贈る";
   // ベーススプライトのホバー：お願いする
   private const string TextExchange = "お願いする";
   // ベーススプライトのホバー：遊びに行く
   private const string TextVisit = "遊びに行く";
   // ベーススプライトのホバー：仲間解除
   private const string TextDissolve = "仲間解除";
   // ベーススプライトのホバー：友達申請
   private const string TextDemand = "仲間申請";
   // ベーススプライトのホバー：取り下げる
   private const string TextDrop = "取り下げる";
   // ベーススプライトのホバー：承認する
   private const string TextAccept = "承認する";
   // ベーススプライトのホバー：拒否する
   private const string TextRefuse = "拒否する";
   // 秒数表示用のテキスト
   private const string TextNotRequestMessage = "あと\n{0}分{1}秒で\nお願いできるよ";
   /// <summary>
   /// ベーススプライトのホバー：見学に行く
   /// </summary>
   private const string TextTrialVisit = "見学に行く";

   // オブジェクトにつけられているファンクション名：【遊びに行く】ボタンPush時のファンクション
   private const string TextFunctionNameVisit = "OnVisitButton";
   // オブジェクトにつけられているファンクション名：【仲間解除】ボタンPush時のファンクション
   private const string TextFunctionNameDissolve = "OnDissolveButton";
   // オブジェクトにつけられているファンクション名：【仲間申請】ボタンPush時のファンクション
   private const string TextFunctionNameDemand = "OnDemandButton";
   // オブジェクトにつけられているファンクション名：【取り下げる】ボタンPush時のファンクション
   private const string TextFunctionNameDrop = "OnDropButton";
   // オブジェクトにつけられているファンクション名：【承認する】ボタンPush時のファンクション
   private const string TextFunctionNameAccept = "OnAcceptButton";
   // オブジェクトにつけられているファンクション名：【拒否する】ボタンPush時のファンクション
   private const string TextFunctionNameRefuse = "OnRefuseButton";
   /// <summary>
   /// 見学に行くアクションオブジェクトコントロールメソッド名
   /// </summary>
   private const string TextFunctionNameTrialVisit = "OnTrialVisitButton";

   /// <summary>
   /// 表示イメージ
   /// </summary>
   private GameObject mateImage;
   /// <summary>
   /// ペットアイコン
   /// </summary>
   private UISprite matePetIcon;
   /// <summary>
   /// 友達の名前
   /// </summary>
   private UILabel mateNameLabel;
   /// <summary>
   /// 友達のお家LV
   /// </summary>
   private UILabel mateHouseLvLabel;
   /// <summary>
   /// ルート表示アイコン
   /// </summary>
   private UISprite charaIcon;
   /// <summary>
   /// ルート表示ラベル要素オブジェクト
   /// </summary>
   private GameObject routeLabel;
   /// <summary>
   /// 友達の魅力値
   /// </summary>
   private UILabel mateCharmLabel;
   /// <summary>
   /// 友達のログイン状態
   /// </summary>
   private UILabel mateLoginLabel;
   /// <summary>
   /// 友達アイテムパネルのボタン１
   /// </summary>
   private GameObject button1;
   /// <summary>
   /// 友達アイテムパネルのボタン１に割り当てられているボタンラベル
   /// </summary>
   private UILabel button1Label;
   /// <summary>
   /// 友達アイテムパネルのボタン２
   /// </summary>
   private GameObject button2;
   /// <summary>
   /// 友達アイテムパネルのボタン２に割り当てられているボタンラベル
   /// </summary>
   private UILabel button2Label;
   /// <summary>
   /// 友達アイテムパネルのメッセージ
   /// </summary>
   private GameObject messageLabel;

   /// <summary>
   /// 友達情報を格納
   /// </summary>
   IDictionary mateParam;

   // マネージャーオブジェクトへの参照
   private MateListManager mateListManager;

   /// <summary>
   /// The row hierarchy is fixed: BasePanel holds the info widgets, with the image and pet icon
   /// under its "Icon" child, and ButtonPanel holds both buttons and the message. A missing child
   /// makes FindChild return null, and the following .gameObject then throws.
   /// </summary>
   void Awake()
   {

      GameObject basePanel = transform.FindChild(ObjectNameBasePanel).gameObject;
      mateImage = basePanel.transform.FindChild("Icon").transform.FindChild(ObjectNameMateImage).gameObject;
      matePetIcon = basePanel.transform.FindChild("Icon").transform.FindChild(ObjectNameMatePetIcon).gameObject.GetComponent<UISprite>();
      mateNameLabel = basePanel.transform.FindChild(ObjectNameMateNameLabel).gameObject.GetComponent<UILabel>();
      mateHouseLvLabel = basePanel.transform.FindChild(ObjectNameHouseLevelLabel).gameObject.GetComponent<UILabel>();
      charaIcon = basePanel.transform.FindChild(ObjectNameCharaIcon).gameObject.GetComponent<UISprite>();
      routeLabel = basePanel.transform.FindChild(ObjectNameRouteLabel).gameObject;
      mateCharmLabel = basePanel.transform.FindChild(ObjectNameCharmLabel).gameObject.GetComponent<UILabel>();
      mateLoginLabel = basePanel.transform.FindChild(ObjectNameLoginLabel).gameObject.GetComponent<UILabel>();

      GameObject buttonPanel = transform.FindChild(ObjectNameButtonPanel).gameObject;

      button1 = buttonPanel.transform.FindChild(ObjectNameButton1).gameObject;
      button1Label = button1.transform.FindChild(ObjectNameButtonLabel).gameObject.GetComponent<UILabel>();
      button2 = buttonPanel.transform.FindChild(ObjectNameButton2).gameObject;
      button2Label = button2.transform.FindChild(ObjectNameButtonLabel).gameObject.GetComponent<UILabel>();
      messageLabel = buttonPanel.transform.FindChild(ObjectNameMessageLabel).gameObject;

   }

   /// <summary>
   /// パネルへのパラメータのセット
   /// </summary>
   /// <param name='dictionary'>
   /// 友達リスト
   /// </param>
   public void SetParam(IDictionary dictionary, MateListManager manager)
   {

      // Both are kept for the button handlers below, which forward mateParam to this manager.
      mateParam = dictionary;
      mateListManager = manager;

      // カランを解析ペットタイプ
      int petType = Convert.ToInt32(mateParam[ApiRecieveDataKeyPetType]);
      int petId = Convert.ToInt32(mateParam[ApiRecieveDataKeyAvatarPetId]);

      // ペットリソースの指定
      if (0 < petType)
      {
         // The sprite name is built from type and ID: pet type 2 and pet ID 15 give
         // "IconFriendPet2_15".
         matePetIcon.spriteName = ResourceNamePetIcon + Convert.ToString(petType) + "_" + Convert.ToString(petId);
      }
      else
      {
         // With no pet (type 0 or less), the icon is hidden by making it transparent rather than
         // deactivating it.
         matePetIcon.alpha = 0.0f;
      }

      // ルート開始しているか
      int route = System.Convert.ToInt16(mateParam[ApiRecieveDataKeyMCharaId]);
      // ルートアイコンのリソースを指定
      if (0 < route)
      {
         // Uses m_chara_id, read as a 16-bit value, so a value outside short range throws; route 3
         // selects "IconFriendChara3".
         charaIcon.spriteName = ResourceNameCharaIcon + System.Convert.ToString(route);
      }
      else
      {
         // With no route, the icon is made transparent and the route label is deactivated.
         charaIcon.alpha = 0.0f;
         routeLabel.SetActive(false);
      }

      // 表示イメージを指定
      string avatarImgUrl = Convert.ToString(mateParam[ApiRecieveDataKeyAvatarUrl]);
      // 友人リストの高さをリストする際に配置位置を調整する時にズレる要因となっていたので相対位置変更を行わない
      StartCoroutine(NGUIImageSetter.ImgSetUrl(avatarImgUrl, mateImage, mateImage.transform.localPosition, mateImage.transform.localPosition, mateImage.transform.localScale));

      // データのセット
      // 相手の名前
      mateNameLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyFirstName]);
      // 相手のお家LV
      mateHouseLvLabel.text = string.Format(TextHouseLevel, (string)mateParam[ApiRecieveDataKeyTownLevelId]);
      // 相手の魅力値
      mateCharmLabel.text = string.Format(TextCharm, (string)mateParam[ApiRecieveDataKeyCharm]);
      // 相手のログイン状態
      mateLoginLabel.text = string.Format(TextLogin, (string)mateParam[ApiRecieveDataKeyLastLogin]);

      // 友達リストを開いているそれぞれの場所による処理
      switch (manager.DisplayType)
      {
         // 仲間リスト
      case (int)MateListManager.MateDisplayType.MateList:

         // 遊びに行くを表示
         button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameVisit;
         // In the friend list, button 1 visits and button 2 dissolves. Each functionName matches a
         // handler method further down this class.
         button1Label.text = TextVisit;
         // 仲間解除を表示
         button2.GetComponent<UIButtonMessage>().functionName = TextFunctionNameDissolve;
         button2Label.text = TextDissolve;
         break;
         // 推薦リスト
      case (int)MateListManager.MateDisplayType.RecommendList:

         // 要請に行くを表示
         button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameDemand;
         // The recommend list offers only a request. Button 2 is deactivated, and nothing in
         // SetParam turns it back on.
         button1Label.text = TextDemand;
         // 仲間解除を非表示
         button2.SetActive(false);
         break;
         // 検索結果リスト
      case (int)MateListManager.MateDisplayType.SearchList:

         // 要請に行くを非表示
         button1.SetActive(false);
         // 取り下げるを表示
         button2.GetComponent<UIButtonMessage>().functionName = TextFunctionNameDrop;
         // Search results keep only button 2, bound to withdrawing a request; button 1 is
         // deactivated.
         button2Label.text = TextDrop;
         break;
         // 仲間申請リスト
      case (int)MateListManager.MateDisplayType.ApplyForMateList:

         // 承認するを表示
         button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameAccept;
         // Incoming requests use both buttons: accept on button 1 and refuse on button 2.
         button1Label.text = TextAccept;
         // 拒否するを表示
         button2.GetComponent<UIButtonMessage>().functionName = TextFunctionNameRefuse;
         button2Label.text = TextRefuse;
         break;
      }
      // A DisplayType matching none of the four cases leaves both buttons as the prefab defines
      // them.
      return;
   }

   /// <summary>
   /// npc専用パネルセット
   /// </summary>
   /// <param name='dictionary'>
   /// Dictionary.
   /// </param>
   /// <param name='manager'>
   /// Manager.
   /// </param>
   public void SetNpcParam(IDictionary dictionary, MateListManager manager)
   {

      // Fills the row the same way SetParam does, but ignores DisplayType and always shows visit
      // and dissolve.
      mateParam = dictionary;
      mateListManager = manager;

      // カランを解析ペットタイプ
      int petType = Convert.ToInt32(mateParam[ApiRecieveDataKeyPetType]);
      int petId = Convert.ToInt32(mateParam[ApiRecieveDataKeyAvatarPetId]);

      // ペットリソースの指定
      if (0 < petType)
      {
         matePetIcon.spriteName = ResourceNamePetIcon + Convert.ToString(petType) + "_" + Convert.ToString(petId);
      }
      else
      {
         matePetIcon.alpha = 0.0f;
      }

      // ルート開始しているか
      int route = System.Convert.ToInt16(mateParam[ApiRecieveDataKeyMCharaId]);
      // ルートアイコンのリソースを指定
      if (0 < route)
      {
         charaIcon.spriteName = ResourceNameCharaIcon + System.Convert.ToString(route);
      }
      else
      {
         charaIcon.alpha = 0.0f;
         routeLabel.SetActive(false);
      }

      // 表示イメージを指定
      string avatarImgUrl = Convert.ToString(mateParam[ApiRecieveDataKeyAvatarUrl]);
      // Passes the image's current position twice and its scale, so the download keeps the layout
      // the prefab already has.
      StartCoroutine(NGUIImageSetter.ImgSetUrl(avatarImgUrl, mateImage, mateImage.transform.localPosition, mateImage.transform.localPosition, mateImage.transform.localScale));

      // データのセット
      // 相手の名前
      mateNameLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyFirstName]);
      // 相手のお家LV
      mateHouseLvLabel.text = string.Format(TextHouseLevel, (string)mateParam[ApiRecieveDataKeyTownLevelId]);
      // 相手の魅力値
      mateCharmLabel.text = string.Format(TextCharm, (string)mateParam[ApiRecieveDataKeyCharm]);
      // 相手のログイン状態
      mateLoginLabel.text = string.Format(TextLogin, (string)mateParam[ApiRecieveDataKeyLastLogin]);

      // 遊びに行くを表示
      button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameVisit;
      // Visit stays active, so the NPC row can still be visited.
      button1Label.text = TextVisit;

      // 仲間解除を表示
      button2.GetComponent<UIButtonMessage>().functionName = TextFunctionNameDissolve;
      button2Label.text = TextDissolve;
      // ボタン無効化
      UIButton btn = button2.GetComponent<UIButton>();
      // The dissolve label is shown but cannot be used: both the UIButton and the collider that
      // receives clicks are disabled.
      btn.enabled = false;
      btn.GetComponent<Collider>().enabled = false;

      return;
   }
   /// <summary>
   /// 遊びに行くボタン
   /// </summary>
   public void OnVisitButton()
   {
      // Depends on a fill method having stored mateListManager; the manager receives this row's
      // whole dictionary.
      mateListManager.OnVisitButton(mateParam);
   }

   /// <summary>
   /// 申請するボタン
   /// </summary>
   void OnDemandButton()
   {
      // Bound only in the recommend list. The dictionary is forwarded, and the manager decides
      // what to send.
      mateListManager.OnDemandButton(mateParam);
   }

   /// <summary>
   /// 取下げるボタン
   /// </summary>
   void OnDropButton()
   {
      // Bound only for search results, on button 2.
      mateListManager.OnDropButton(mateParam);
   }

   /// <summary>
   /// 承認するボタン
   /// </summary>
   void OnAcceptButton()
   {
      // Bound only in the incoming-request list, on button 1.
      mateListManager.OnAcceptButton(mateParam);
   }

   /// <summary>
   /// 拒否するボタン
   /// </summary>
   void OnRefuseButton()
   {
      // Bound only in the incoming-request list, on button 2.
      mateListManager.OnRefuseButton(mateParam);
   }

   /// <summary>
   /// 仲間解除ボタン
   /// </summary>
   public void OnDissolveButton()
   {
      // Bound in the friend list and on the NPC row, where its button is disabled.
      mateListManager.OnDissolveButton(mateParam);

   }

   /// <summary>
   /// 見学に行くボタン
   /// </summary>
   public void OnTrialVisitButton()
   {
      // Neither fill method binds this name to a button, so only a caller that invokes it directly
      // reaches it.
      mateListManager.OnTrialVisitButton(mateParam);
   }



}
