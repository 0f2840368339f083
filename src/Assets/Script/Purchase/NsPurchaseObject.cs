using UnityEngine;

public class NsPurchaseObject : MonoBehaviour {
    private const string ANDROID_API_START_URL = "https://purchase-api.example/purchase_start_android_api.php";
	private const string ANDROID_API_FINISH_URL = "https://purchase-api.example/purchase_finish_android_api.php";
    private const string IOS_API_FINISH_URL  = "https://purchase-api.example/purchase_finish_ios_api.php";

    GameObject _popUpWindow;
	bool _InTransaction;
	
	// Use this for initialization
	void Awake () {
		_popUpWindow = Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
		_popUpWindow.layer = 0;
		_popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		_popUpWindow.transform.localPosition = new Vector3(0f, 0f, -95f);
		_popUpWindow.transform.localScale = new Vector3(1f, 1f, 1f);
		_popUpWindow.SendMessage("CloseButtonDelete");
	}

	public void StartPurchase(string nsid, string uid, string productId) {
		if (_InTransaction == false) {
			_InTransaction = true;
#if UNITY_ANDROID
			AndroidJavaObject niPuraObj = new AndroidJavaObject("com.voltage.nspurchaseplugin.Purchase");
			niPuraObj.Call("startNsPurchase", nsid, uid, productId, ANDROID_API_START_URL, ANDROID_API_FINISH_URL);
#endif
		}
	}
	
	public void EndPurchase(string param) {
		_InTransaction = false;
		this.transform.parent.SendMessage("ReturnNsPurchase",param);
	}

	public bool GetIntransaction() {
		return _InTransaction;
	}
}
