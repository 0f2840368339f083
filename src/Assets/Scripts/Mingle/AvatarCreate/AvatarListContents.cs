/*
 * Holds one purchasable list row. SetParam writes the name, charm and price labels, starts the
 * image load and keeps the dictionary and the callback target. Each button handler writes its
 * E_BUTTON into that same dictionary under ON_BUTTON and sends it to the manager, so the row data
 * and the pressed button arrive together.
 */
using UnityEngine;
using System.Collections;

public class AvatarListContents : MonoBehaviour {
	public enum E_IN_OUT{
		ID = 0,
		POINT,
		COIN,
		IMAGE,
		NAME,
		CHARM,
		PRICE,
		MANAGER,
		SEND_MASSAGE,
		ON_BUTTON
	};
	public enum E_BUTTON{
		PUTON = 0,
		BUY
	};

	private GameObject _objectImage;
	private GameObject _objectName;
	private GameObject _objectType;
	private GameObject _objectCharm;
	private GameObject _objectPrice;

	private GameObject _managerObject;
	private string _sendMessageName = string.Empty;
	private System.Collections.IDictionary _param;
	// Use this for initialization
	void Awake(){
		_objectImage = transform.FindChild("ItemImage").gameObject;
		_objectName = transform.FindChild("ItemName").gameObject;
		_objectCharm = transform.FindChild("ItemCharm").gameObject;
		_objectPrice = transform.FindChild("ItemPrice").gameObject;
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetParam(System.Collections.IDictionary param){
		// A reference is kept, not a copy, so the button handlers later add ON_BUTTON to the
		// caller's dictionary.
		_param = param;
		transform.FindChild("ItemName").gameObject.GetComponent<UILabel>().text =
			string.Format("{0}", (string)param[E_IN_OUT.NAME]);
		// CHARM and PRICE are cast straight to string, so they must be stored as strings.
		transform.FindChild("ItemCharm").gameObject.GetComponent<UILabel>().text =
			string.Format("魅力:{0}", (string)param[E_IN_OUT.CHARM]);
		transform.FindChild("ItemPrice").gameObject.GetComponent<UILabel>().text =
			string.Format("価格:{0}", (string)param[E_IN_OUT.PRICE]);

		_managerObject = (GameObject)param[E_IN_OUT.MANAGER];
		_sendMessageName = (string)param[E_IN_OUT.SEND_MASSAGE];

		_LoadImage((string)param[E_IN_OUT.IMAGE]);
	}

	private void _LoadImage(string imageUrl)
	{
		Vector3 pos = _objectImage.transform.localPosition;
		Vector3 scale = _objectImage.transform.localScale;
		// The current local position is passed twice and the current scale once, so the image
		// keeps its placed layout.
		StartCoroutine(NGUIImageSetter.ImgSetUrl(imageUrl, _objectImage, pos, pos, scale));
	}

	public void OnButtonPuton(){
		// SetParam must have run first, since this uses _param and _managerObject.
		_param[E_IN_OUT.ON_BUTTON] = E_BUTTON.PUTON;
		_managerObject.SendMessage(_sendMessageName, _param);
	}
	public void OnButtonBuy(){
		_param[E_IN_OUT.ON_BUTTON] = E_BUTTON.BUY;
		_managerObject.SendMessage(_sendMessageName, _param);
	}
}
