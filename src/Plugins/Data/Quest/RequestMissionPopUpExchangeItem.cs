/*
 * Fills a request confirmation popup. SetParam writes a message that combines the other user's
 * last and first name from the passed dictionary with the requested item's name. The request
 * button label names the item offered in thanks. Loading of the item image from the passed path
 * starts at the end of SetParam. Awake must have located the image, message label and button label
 * first.
 */
using UnityEngine;
using System.Collections;

public class RequestMissionPopUpExchangeItem : MonoBehaviour {

	private const string ApiRecieveDataKeyImagePath = "image_path";
	private const string ApiRecieveDataKeyLastName = "last_name";
	private const string ApiRecieveDataKeyFirstName = "first_name";
	private const string ApiRecieveDataKeyPetType = "pet_type";

	// オブジェクト名：アイテム画像オブジェクト名
	private const string ObjectNameItemImage = "ItemImage";
	// オブジェクト名：交換メッセージオブジェクト名
	private const string ObjectNameExchangeLabel = "ExchangeLabel";
	// オブジェクト名：リクエスト送信ボタン
	private const string ObjectNameRequestButton = "RequestSendButton";
	// オブジェクト名：リクエスト送信ボタンラベル
	private const string ObjectNameRequestButtonLabel = "RequestButtonLabel";

	// 交換テキスト
	private const string TextExchangeLabel = "[f7398e]{0}[5c4a54]さんに[f7398e]「{1}」[5c4a54]を\nお願いしますか？";
	// リクエスト送信ボタンテキスト
	private const string TextRequestButtonLabel = "お礼に{0}をあげる";

	// カラーコード：ピンク
	private const string CollorCodeMagenta = "[f7398e]";
	// カラーコード：黒
	private const string CollorCodeBlack = "[5c4a54]";

	private GameObject itemImage;
	private UILabel exchangeLabel;
	private UILabel requestButtonLabel;

	private IDictionary requestParam;

	/// <summary>
	/// Cat and Rabbit take the values 2 and 3 by implicit increment from Dog = 1.
	/// </summary>
	public enum EPetType
	{
		Dog = 1,
		Cat,
		Rabbit,
	}


	// Use this for initialization
	void Awake ()
	{
		// The button is found first because its label is a child of the button, not of this
		// object.
		GameObject mRequestButton = transform.FindChild(ObjectNameRequestButton).gameObject;
		itemImage = transform.FindChild(ObjectNameItemImage).gameObject;
		exchangeLabel = transform.FindChild(ObjectNameExchangeLabel).gameObject.GetComponent<UILabel>();
		requestButtonLabel = mRequestButton.transform.FindChild(ObjectNameRequestButtonLabel).gameObject.GetComponent<UILabel>();
	}
	
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}



	/// <summary>
	/// Sets the parameter.
	/// </summary>
	/// <param name="dictionary">Dictionary.</param>
	public void SetParam(IDictionary dictionary, 
						 int sendPetItemId, string sendPetItemName, int requestPetItemId, string requestPetItemName, string itemImagePath)
	{
		requestParam = dictionary;
		// The first placeholder receives the last name, a space and the first name; the second
		// receives the requested item name. The surrounding color tags switch between the pink and
		// dark colors defined above.
		exchangeLabel.text = string.Format(TextExchangeLabel, requestParam[ApiRecieveDataKeyLastName] + " " + requestParam[ApiRecieveDataKeyFirstName] , requestPetItemName);
		requestButtonLabel.text = string.Format(TextRequestButtonLabel, sendPetItemName);

		string path = itemImagePath;

		// Position and scale are read before the coroutine starts and passed on, with the same
		// position given for both position arguments.
		Vector3 position = new Vector3(itemImage.transform.localPosition.x, itemImage.transform.localPosition.y, itemImage.transform.localPosition.z);
		Vector3 scale = itemImage.transform.localScale;
		StartCoroutine (NGUIImageSetter.ImgSetUrl (path, itemImage, position, position, scale));
	}


	/// <summary>
	/// Loads the image.
	/// </summary>
	/// <returns>The image.</returns>
	private IEnumerator LoadImage()
	{
		string imageUrl = (string)requestParam[ApiRecieveDataKeyImagePath];

		Debug.Log(imageUrl);
		
		WWW wwwImage = new WWW(imageUrl);
		yield return wwwImage;

		Vector3 beforePosition = itemImage.transform.localPosition;
		Vector3 beforeScale = itemImage.transform.localScale;
		NGUIImageSetter.ImgSet(wwwImage.texture, itemImage, 1, 1, 1);
		itemImage.transform.localPosition = beforePosition;
		itemImage.transform.localScale = beforeScale;
	}


}
