using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// アイテムリクエストメイトリストのオブジェクト制御
/// </summary>
public class ItemRequestMateObjectController : MonoBehaviour
{
	/// <summary>
	/// ID
	/// </summary>
	private const string ApiRecieveDataKeyId = "sns_id";
	/// <summary>
	/// ラストネーム
	/// </summary>
	private const string ApiRecieveDataKeyLastName = "last_name";
	/// <summary>
	/// ファーストネーム
	/// </summary>
	private const string ApiRecieveDataKeyFirstName = "first_name";
	/// <summary>
	/// ラストログイン
	/// </summary>
	private const string ApiRecieveDataKeyLastLogin = "last_login";
	/// <summary>
	/// ラストギフト送信日
	/// </summary>
	private const string ApiRecieveDataKeyLastGiftSendDate = "last_gift_send_date";
	/// <summary>
	/// メッセージ送信許可フラグ
	/// </summary>
	private const string ApiRecieveDataKeyEnableSendMessage = "enable_send_message";
	/// <summary>
	/// タウンレベル
	/// </summary>
	private const string ApiRecieveDataKeyTownLevelId = "town_level_id";
	/// <summary>
	/// メイトのアバター
	/// </summary>
	private const string ApiRecieveDataKeyAvatarUrl = "avatar_url";
	/// <summary>
	/// 魅力
	/// </summary>
	private const string ApiRecieveDataKeyCharm = "charm";
	/// <summary>
	/// キャラID
	/// </summary>
	private const string ApiRecieveDataKeyMCharaId = "m_chara_id";
	/// <summary>
	/// ペットID
	/// </summary>
	private const string ApiRecieveDataKeyMPetAvatarId = "m_pet_avatar_id";
	/// <summary>
	/// ペットID
	/// </summary>
	private const string ApiRecieveDataKeyAvatarPetId = "avatar_pet_id";
	/// <summary>
	/// ペット種別
	/// </summary>
	private const string ApiRecieveDataKeyPetType = "pet_type";
	/// <summary>
	/// リクエスト残り時間
	/// </summary>
	private const string ApiRecieveDataKeyRequestRemainingTime = "request_remaining_time";
	/// <summary>
	/// ギフト残り時間
	/// </summary>
	private const string ApiRecieveDataKeyGiftRemainingTime = "gift_remaining_time";
	/// <summary>
	/// メイト画像のオブジェクト名
	/// </summary>
	private const string ObjectNameMateImage = "MateImage";
	/// <summary>
	/// メイトペットアイコンのオブジェクト名
	/// </summary>
	private const string ObjectNameMatePetIcon = "MatePetIcon";
	/// <summary>
	/// メイト名ラベルのオブジェクト名
	/// </summary>
	private const string ObjectNameMateNameLabel = "MateNameLabel";
	/// <summary>
	/// ハウスレベルラベルのオブジェクト名
	/// </summary>
	private const string ObjectNameHouseLevelLabel = "HouseLevelLabel";
	/// <summary>
	/// キャラアイコンのオブジェクト名
	/// </summary>
	private const string ObjectNameCharaIcon = "CharaIcon";
	/// <summary>
	/// ルートラベルのオブジェクト名
	/// </summary>
	private const string ObjectNameRouteLabel = "RouteLabel";
	/// <summary>
	/// ログインラベルのオブジェクト名
	/// </summary>
	private const string ObjectNameLoginLabel = "LoginLabel";
	/// <summary>
	/// リクエストボタンのオブジェクト名
	/// </summary>
	private const string ObjectNameRequestButton = "RequestButton";
	/// <summary>
	/// リクエストボタンラベルのオブジェクト名
	/// </summary>
	private const string ObjectNameRequestButtonLabel = "ButtonLabel";
	/// <summary>
	/// 時間待ちメッセージのオブジェクト名
	/// </summary>
	private const string ObjectNameNotRequestMessage = "NotRequestMessage";
	/// <summary>
	/// PetIconImage名
	/// </summary>
	private const string ResourceNamePetIcon = "IconFriendPet";
	/// <summary>
	/// CharaIconImage名
	/// </summary>
	private const string ResourceNameCharaIcon = "IconFriendChara";
	/// <summary>
	/// HouseLv表記
	/// </summary>
	private const string TextHouseLevel = "Lv.{0}";
	/// <summary>
	/// ログイン表記
	/// </summary>
	private const string TextLogin = "ログイン:{0}";
	/// <summary>
	/// 贈る表記
	/// </summary>
	private const string TextGift = "贈　る";
	/// <summary>
	/// お願いする表記
	/// </summary>
	private const string TextExchange = "お願いする";
	/// <summary>
	/// 時間まち表記中の表記
	/// </summary>
	private const string TextNotRequestMessage = "あと\n{0}で\nお願い出来るよ";
	/// <summary>
	/// 時間まち表記中の表記
	/// </summary>
	private const string TextNotGiftMessage = "あと\n{0}で\n新しく贈れる\nようになるよ";
	/// <summary>
	/// メイト画像オブジェクト
	/// </summary>
	private GameObject mateImage = null;
	/// <summary>
	/// メイトペットアイコン
	/// </summary>
	private UISprite matePetIcon = null;
	/// <summary>
	/// メイト名ラベル
	/// </summary>
	private UILabel mateNameLabel = null;
	/// <summary>
	/// ハウスレベルラベル
	/// </summary>
	private UILabel mateHouseLvLabel = null;
	/// <summary>
	/// キャラアイコン
	/// </summary>
	private UISprite charaIcon = null;
	/// <summary>
	/// ルートオブジェクト
	/// </summary>
	private GameObject routeLabel = null;
	/// <summary>
	/// ログインラベル
	/// </summary>
	private UILabel mateLoginLabel = null;
	/// <summary>
	/// リクエストボタンオブジェクト
	/// </summary>
	private GameObject requestButton = null;
	/// <summary>
	/// リクエストボタンラベル
	/// </summary>
	private UILabel requestButtonLabel = null;
	/// <summary>
	/// 時間待ち表記
	/// </summary>
	private GameObject notRequestMessage = null;
	/// <summary>
	/// メイトデータのディクショナリー
	/// </summary>
	private IDictionary mateParam = null;
	/// <summary>
	/// メイトリストコントローラー
	/// </summary>
	private ItemRequestMateListController itemRequestMateListController = null;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Every child must exist under exactly these names. If one is missing, FindChild returns
		// null, .gameObject throws, and the fields after it stay null.
		mateImage = transform.FindChild(ObjectNameMateImage).gameObject;
		matePetIcon = transform.FindChild(ObjectNameMatePetIcon).gameObject.GetComponent<UISprite>();
		mateNameLabel = transform.FindChild(ObjectNameMateNameLabel).gameObject.GetComponent<UILabel>();
		mateHouseLvLabel = transform.FindChild(ObjectNameHouseLevelLabel).gameObject.GetComponent<UILabel>();
		charaIcon = transform.FindChild(ObjectNameCharaIcon).gameObject.GetComponent<UISprite>();
		routeLabel = transform.FindChild(ObjectNameRouteLabel).gameObject;
		mateLoginLabel = transform.FindChild(ObjectNameLoginLabel).gameObject.GetComponent<UILabel>();
		requestButton = transform.FindChild(ObjectNameRequestButton).gameObject;
		// The label is searched under the button, not under this object, so the button must be
		// found before this line.
		requestButtonLabel = requestButton.transform.FindChild(ObjectNameRequestButtonLabel).gameObject.GetComponent<UILabel>();
		notRequestMessage = transform.FindChild(ObjectNameNotRequestMessage).gameObject;
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// メイトデータのセット
	/// </summary>
	/// <param name="dictionary">メイトデータ</param>
	/// <param name="mateListController">メイトリストコントローラー</param>
	public void SetParam(IDictionary dictionary, ItemRequestMateListController mateListController)
	{
		// This requires Awake to have run. Both arguments are kept for OnRequestButton, so that
		// handler depends on this call happening first.
		mateParam = dictionary;
		itemRequestMateListController = mateListController;
		string petType = Convert.ToString(mateParam[ApiRecieveDataKeyPetType]);
		string petAvatarId = Convert.ToString(mateParam[ApiRecieveDataKeyAvatarPetId]);

		if ("0" != petType){
			// The sprite name joins the prefix, the type, "_" and the avatar id, e.g. type "2" and
			// id "15" give "IconFriendPet2_15". Only the exact string "0" means no pet. The icon
			// is then hidden by alpha and stays active.
			matePetIcon.spriteName = ResourceNamePetIcon + petType + "_" + petAvatarId;
		} else {
			matePetIcon.alpha = 0.0f;
		}

		// Convert.ToInt16 throws OverflowException above 32767. A null value becomes 0, which
		// hides both the chara icon and the route label.
		int charaId = Convert.ToInt16(mateParam[ApiRecieveDataKeyMCharaId]);
		if( 0 < charaId ){
			charaIcon.spriteName = ResourceNameCharaIcon + Convert.ToString(charaId);
		} else {
			charaIcon.alpha = 0.0f;
			routeLabel.SetActive(false);
		}

		//アバター画像の差し替え
		string avatorUrl = Convert.ToString(mateParam[ApiRecieveDataKeyAvatarUrl]);
		// The coroutine runs on this component, so it stops if this object is deactivated or
		// destroyed before the image arrives.
		StartCoroutine(NGUIImageSetter.ImgSetUrl(avatorUrl, mateImage, mateImage.transform.localPosition, mateImage.transform.localPosition, mateImage.transform.localScale));

		//その他標示テキストの操作
		mateNameLabel.text = (string)mateParam[ApiRecieveDataKeyFirstName];
		mateHouseLvLabel.text = string.Format(TextHouseLevel, (string)mateParam[ApiRecieveDataKeyTownLevelId]);
		mateLoginLabel.text = string.Format(TextLogin, (string)mateParam[ApiRecieveDataKeyLastLogin]);

		//送信タイプで動作を切り変える
		if (itemRequestMateListController.GetSendType() == 1)
		{
			int giftRemainingTime = Convert.ToInt32(mateParam[ApiRecieveDataKeyGiftRemainingTime]);
			//時間フラグ確認
			if ( giftRemainingTime <= 0 )
			{
				requestButton.SetActive(true);
				notRequestMessage.SetActive(false);
				requestButtonLabel.text = TextGift;
			}
			else
			{
				requestButton.SetActive(false);
				notRequestMessage.SetActive(true);
				notRequestMessage.GetComponent<UILabel>().text = string.Format(TextNotGiftMessage, calcTime(giftRemainingTime));
			}
		}
		else if ( itemRequestMateListController.GetSendType() == 2)
		{
			int requestRemainingTime = Convert.ToInt32(mateParam[ApiRecieveDataKeyRequestRemainingTime]);
			//時間フラグ確認
			if ( requestRemainingTime <= 0 )
			{
				requestButton.SetActive(true);
				notRequestMessage.SetActive(false);
				requestButtonLabel.text = TextExchange;
			}
			else
			{
				requestButton.SetActive(false);
				notRequestMessage.SetActive(true);
				notRequestMessage.GetComponent<UILabel>().text = string.Format(TextNotRequestMessage, calcTime(requestRemainingTime));
			}
		}
	}

	/// <summary>
	/// リクエストボタンを押した時の処理
	/// </summary>
	public void OnRequestButton(){
		// The mate id is stored before the popup is shown. Send types other than 1 and 2 store the
		// id but open no popup.
		itemRequestMateListController.SetRequestMateId(Convert.ToInt32(mateParam[ApiRecieveDataKeyId]));
		if (itemRequestMateListController.GetSendType() == 1){
			itemRequestMateListController.DisplayPresentPopUp(mateParam);
		} else if (itemRequestMateListController.GetSendType() == 2){
			itemRequestMateListController.DisplayExchangePopUp(mateParam);
		}
	}
	
	/// <summary>
	/// 秒数を分時秒に変換
	/// </summary>
	/// <param name="time">秒数</param>
	/// <returns>変換後の文字</returns>
	private string calcTime(float time){
		int second = 0;
		int minutes = 0;
		int hour = 0;

		// This splits whole seconds into hours, minutes and seconds and leaves out zero parts. For
		// example, 3725 gives 1時間2分5秒 and 3605 gives 1時間5秒. The float is truncated first. Callers
		// only pass values of at least 1, so at least one unit always appears.
		second = (int)time % 60; //あまりが秒数
		int temp = (int)time / 60;

		if (temp > 0){
			minutes = temp % 60; //あまりが分数
			temp = temp / 60;
			if (temp > 0){
				hour = temp; //残りが時間
			}
		}
		
		String str = String.Empty;
		if (hour > 0){
			str +=hour + "時間";
		}

		if (minutes > 0){
			str +=minutes + "分";
		}
		
		if (second > 0){
			str +=second + "秒";
		}
		
		return str;
	}
}
