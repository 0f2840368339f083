/*
 * Drives a page of legal-information links. Awake creates one PopUpWindowNGUI instance under the
 * Anchor object. Each link button sends that popup a Config URL through PUWebview and then
 * activates it, and the back button fades to scene index 26.
 */
using UnityEngine;

public class OthersAgreementController : MonoBehaviour
{
	private GameObject PopUpWindowClone;

	void Awake () 
	{
		instantiatePopUpWindow ();
	}
	
    //---------------
    // 戻るボタン
    //---------------
    private void BtnBack () {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(26);
    }

    //--------------
    // 利用規約ボタン
    //--------------
    private void BtnAgreement () {
		Debug.Log ("Config.WEBVIEW_PORTAL_AGREEMENT_URL=" + Config.WEBVIEW_PORTAL_AGREEMENT_URL ); 
		// SendMessage runs synchronously, so the URL is set on the popup before the Active message
		// shows it.
		PopUpWindowClone.SendMessage("PUWebview", Config.WEBVIEW_PORTAL_AGREEMENT_URL);
		PopUpWindowClone.SendMessage("Active", true);
    }

    //--------------------
    // 資金決済法に基づく表示
    //--------------------
    private void BtnFundsTransferAct () {
		PopUpWindowClone.SendMessage("PUWebview", Config.WEBVIEW_PORTAL_FUNDS_TRANSFER_URL);
		PopUpWindowClone.SendMessage("Active", true);
    }

	//--------------------
	// 特定商取引法に基づく表記
	//--------------------
	private void BtnSpecifiedCommercialTransactions () {
		PopUpWindowClone.SendMessage("PUWebview", Config.WEBVIEW_PORTAL_SPECIFIED_COMMERCIAL_TRANSACTIONS_URL);
		PopUpWindowClone.SendMessage("Active", true);
	}

	//--------------------------------------
	// PopUpWindowをインスタンス化し親オブジェクトを変更する
	//--------------------------------------
	private void instantiatePopUpWindow(){
		// Created only when the reference is unset, so repeated calls reuse the existing popup.
		// Local position and scale are set after parenting because reparenting keeps world values.
		if(!PopUpWindowClone) {	
			PopUpWindowClone = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
			PopUpWindowClone.layer = 0;
			PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			PopUpWindowClone.transform.localPosition = new Vector3(0f, 0f, -90.0f); 
			PopUpWindowClone.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
}
