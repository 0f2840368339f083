/*
 * Shows one mate row with the mate's full name. OnRequestButton creates a shared popup window
 * under "Anchor" if none exists, then instantiates an exchange popup inside it. The exchange popup
 * receives the mate dictionary, and its button is routed back to OnRequestSendButton. The window
 * is then given its content and size and activated. OnRequestSendButton asks the window to close.
 */
using UnityEngine;
using System.Collections;

public class TestMate : MonoBehaviour {

	// APIデータキー：性
	private const string ApiRecieveDataKeyLastName = "last_name";
	// APIデータキー：名前
	private const string ApiRecieveDataKeyFirstName = "first_name";

	// リソースパス：ポップアップ
	private const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";
	// リソースパス：交換ポップアップ
	private const string ResourcesPathMissionPopUpExchange = "RequestMission/RequestMissionPopUpExchangeItem";

	// オブジェクト名：名前ラベル
	private const string ObjectNameNameLabel = "NameLabel";



	private GameObject popUpWindow;
	private GameObject popUpMissionExchange;

	private UILabel nameLabel;

	private IDictionary mateParam;

	// Use this for initialization
	void Awake ()
	{
		nameLabel = transform.FindChild(ObjectNameNameLabel).gameObject.GetComponent<UILabel>();
	}
	
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}


	
	public void SetParam(IDictionary mate)
	{
		mateParam = mate;
		nameLabel.text = (string)mateParam[ApiRecieveDataKeyLastName] + " " + (string)mateParam[ApiRecieveDataKeyFirstName];
	}


	public void OnRequestButton()
	{
		// Unity's object truth test is false both before creation and after the window has been
		// destroyed, so a destroyed window is recreated on the next press.
		if(!popUpWindow)
		{
			popUpWindow = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpWindowDNGUI),Vector3.zero,Quaternion.identity);
			popUpWindow.layer = 0; 
			popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3(0,0, -250);
			popUpWindow.transform.localScale = new Vector3(1, 1, 1);
		}

		// ペットアイテム獲得ポップアップ
		popUpMissionExchange = (GameObject)Instantiate(Resources.Load(ResourcesPathMissionPopUpExchange),Vector3.zero,Quaternion.identity);
		popUpMissionExchange.layer = 0;
		popUpMissionExchange.transform.parent = popUpWindow.gameObject.transform; 
		popUpMissionExchange.transform.localPosition = new Vector3(0,0, -2);
		popUpMissionExchange.transform.localScale = new Vector3(1, 1, 1);
		// SendMessage invokes SetParam by name on the components of that object and logs an error
		// if no component receives it.
		popUpMissionExchange.SendMessage("SetParam", mateParam);
		popUpMissionExchange.GetComponentInChildren<UIButtonMessage>().target = this.gameObject;
		popUpMissionExchange.GetComponentInChildren<UIButtonMessage>().functionName = "OnRequestSendButton";

		// The window gets its content first, then its size, and is activated last.
		popUpWindow.SendMessage("PUGameObject",popUpMissionExchange);
		popUpWindow.SendMessage("SetSize","Large");
		popUpWindow.SendMessage("Active",true);
	}


	public void OnRequestSendButton()
	{
		popUpWindow.SendMessage("Close");
	}


}
