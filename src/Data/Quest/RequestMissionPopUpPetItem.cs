using UnityEngine;
using System;
using System.Collections;

public class RequestMissionPopUpPetItem : MonoBehaviour {

	private const string ApiRecieveDataKeyItemId = "m_item_id";
	private const string ApiRecieveDataKeyImagePath = "item_image";
	private const string ApiRecieveDataKeyName = "name";
	private const string ApiRecieveDataKeyOwnCount = "own_count";
	private const string ApiRecieveDataKeyConditionCount = "condition_count";

	// オブジェクト名：アイテム画像オブジェクト名
	private const string ObjectNameItemImage = "ItemImage";
	// オブジェクト名：リクエスト数ラベル
	private const string ObjectNameRequestCountLabel = "RequestCountLabel";
	// オブジェクト名：達成アイコン
	private const string ObjectNameCheckIcon = "ClearIcon";
	// オブジェクト名：リクエストボタン
	private const string ObjectNameMateRequestButton = "MateRequestButton";


	private GameObject itemImage;
	private UILabel requestCountLabel;
	private GameObject checkIcon;
	private GameObject mateRequestButton;

	private IDictionary itemParam;

	private int myPetItemId;
	private string myPetItemName = string.Empty;


	// Use this for initialization
	void Awake ()
	{
		itemImage = transform.FindChild(ObjectNameItemImage).gameObject;
		requestCountLabel = transform.FindChild(ObjectNameRequestCountLabel).gameObject.GetComponent<UILabel>();
		checkIcon = transform.FindChild(ObjectNameCheckIcon).gameObject;
		mateRequestButton = transform.FindChild(ObjectNameMateRequestButton).gameObject;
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
	public void SetParam(IDictionary dictionary, int petItemId, string petItemName)
	{
		itemParam = dictionary;
		myPetItemId = petItemId;
		myPetItemName = petItemName;

		// Convert.ToInt32 accepts the boxed numbers or numeric strings of parsed data and turns a
		// null value into 0. For example, own 3 and condition 5 give "3/5" and show the request
		// button, while own 5 and condition 5 show the clear icon.
		int ownCount = Convert.ToInt32(itemParam[ApiRecieveDataKeyOwnCount]);
		int conditionCount = Convert.ToInt32(itemParam[ApiRecieveDataKeyConditionCount]);
		requestCountLabel.text = ownCount.ToString() + "/" + conditionCount.ToString();
		if(ownCount >= conditionCount)
		{
			checkIcon.SetActive(true);
			mateRequestButton.SetActive(false);
		}
		else
		{
			checkIcon.SetActive(false);
			mateRequestButton.SetActive(true);
		}
		
		// The coroutine runs on this component, so it stops if this object is destroyed or
		// deactivated before the download finishes.
		StartCoroutine(LoadImage());
	}


	/// <summary>
	/// Loads the image.
	/// </summary>
	/// <returns>The image.</returns>
	private IEnumerator LoadImage()
	{
		string imageUrl = (string)itemParam[ApiRecieveDataKeyImagePath];

		Debug.Log(imageUrl);
		
		WWW wwwImage = new WWW(imageUrl);
		// Yielding the WWW object suspends the coroutine until the download completes.
		yield return wwwImage;

		// Position and scale are saved before ImgSet and restored after it, so any transform
		// change the setter makes to the image is undone.
		Vector3 beforePosition = itemImage.transform.localPosition;
		Vector3 beforeScale = itemImage.transform.localScale;
		NGUIImageSetter.ImgSet(wwwImage.texture, itemImage, 1, 1, 1);
		itemImage.transform.localPosition = beforePosition;
		itemImage.transform.localScale = beforeScale;
	}


	/// <summary>
	/// Raises the mate request button event.
	/// </summary>
	public void OnMateRequestButton()
	{
		// Both Find calls here require an active object with that exact name in the scene;
		// otherwise the following member access throws.
		GameObject popupAvatar = GameObject.Find("RequestMissionPopupAvatar");
		popupAvatar.transform.localScale = new Vector3(1,1,1);

		GameObject popup = (GameObject)Instantiate(Resources.Load("Item/ItemRequestMateListPanel"),Vector3.zero,Quaternion.identity);
		popup.layer = 0;
		popup.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		popup.transform.localPosition = new Vector3 (0,0, -200);
		popup.transform.localScale = new Vector3(1, 1, 1);
		popup.GetComponent<ItemRequestMateListController>().SetCallBack(null,string.Empty);
		// The mate list receives the pet item first, then this row's item id converted from
		// "m_item_id", its name and its image path.
		popup.GetComponent<ItemRequestMateListController>().SetParam(myPetItemId, myPetItemName, Convert.ToInt32(itemParam[ApiRecieveDataKeyItemId]), (string)itemParam[ApiRecieveDataKeyName], 2 ,(string)itemParam[ApiRecieveDataKeyImagePath]);
	}


}
