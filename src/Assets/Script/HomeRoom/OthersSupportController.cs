/*
 * Loads the support screen's account status and opens help pages in a pop-up. Awake builds one
 * NGUI pop-up under the "Anchor" object. Start runs a coroutine that sends an empty request for
 * "support_top_api" through a DataTranceiver prefab clone. When the reply's "result" is true,
 * SupportTopAPI_finish writes the ticket count and invite codes to PlayerPrefs and keeps the mail
 * and password registration values in fields. GetMailStatus and GetPassStatus read those fields,
 * and SetMailStatus and SetPassStatus overwrite them. The Q&A and contact buttons reuse the single
 * pop-up, sending it a page to show and then activating it.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class OthersSupportController : MonoBehaviour {
    GameObject PopUpWindow;
	public GameObject dataTranceiverPref; //通信用プレハブ

	// データ送受信プレハブ

	GameObject dataTranceiverPrefClone;

    // メールステータス取得用
    string isRegistMailAddress;
    // パスステータス取得用
    string isRegistPassword;
    // メールアドレス仮登録済
    string mailAdress;
    // パスワード仮登録済
    string password;

    void Awake(){
        // The pop-up is made once here and kept for the life of the screen; the button handlers
        // below only send it new content.
        PopUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
        PopUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
        PopUpWindow.transform.localPosition = new Vector3(0f, 0f, -90f);
        PopUpWindow.transform.localScale = new Vector3(1f, 1f, 1);
        PopUpWindow.layer = 0;
    }
    void Start() {
        SupportTopAPI_Begin();
    }

    /// <summary>
    /// Each call builds a new dictionary from the current strings. The values stay null until the
    /// API reply or SetMailStatus fills them.
    /// </summary>
    public IDictionary GetMailStatus()
    {
        IDictionary dic = new Dictionary<string, string>();
        dic["is_regist_mailaddress"] = isRegistMailAddress;
        dic["mail_address"] = mailAdress;
        return dic;
    }

    public IDictionary GetPassStatus()
    {
        IDictionary dic = new Dictionary<string, string>();
        dic["is_regist_password"] = isRegistPassword;
        dic["password"] = password;
        return dic;
    }

    /// <summary>
    /// Both mail values are replaced together. A later reply handled by SupportTopAPI_finish
    /// overwrites them again.
    /// </summary>
    public void SetMailStatus(string isRegist, string adress)
    {
        isRegistMailAddress = isRegist;
        mailAdress = adress;
    }

    public void SetPassStatus(string isRegist,string pass)
    {
        isRegistPassword = isRegist;
        password = pass;
    }

    void BtnBack() {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(26); 
    }

    void QandAButton() {
        // The page is sent before Active(true), so the window already has its content when it is
        // shown. Both calls use SendMessage, so the pop-up prefab needs receivers with exactly
        // these method names.
        PopUpWindow.SendMessage("PUWebview", "http://room.game-portal.example/webview/portal_help.php");
        PopUpWindow.SendMessage("Active", true);
    }

    void ContactButton() {
        PopUpWindow.SendMessage("PUWebview", "http://room.game-portal.example/webview/inquire_app.php");
        PopUpWindow.SendMessage("Active", true);
    }

	/* support_top.php */
	void SupportTopAPI_Begin()
	{
	    base.StartCoroutine(SupportTopAPI_core());
	}

	/// <summary>
	/// A request is sent only when no clone exists yet. If a clone is still alive, the code skips
	/// straight to reading that clone's reply.
	/// </summary>
	private IEnumerator SupportTopAPI_core()
	{
		// 通信用プレハブが未生成の場合
		if (!dataTranceiverPrefClone) {
			// 通信用プレハブの生成
			dataTranceiverPrefClone = (GameObject)Instantiate(dataTranceiverPref);

			string callApi = "support_top_api";
			
			// データ送受信プレハブへのパラメータ設定
			dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
			
			IDictionary send_data_arr = new Dictionary<string, object>();
			dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
			
			// データの送受信を行う
			dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false); //通信中に表示したくないのでセルフマネジで処理させる
			
			// 完了するまで待機
			while (!dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()) {
				// Waits one frame per check until the transceiver reports it is done; no timeout
				// is applied here.
				yield return null;
			}
		}
		
		// 通信用プレハブが生成された場合
		if (dataTranceiverPrefClone) {
			// 通信処理取得結果の退避
			IDictionary receive_data_arr = dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData();
			
			// 正常終了の場合
			if (receive_data_arr != null) {
				
				// 成功の場合
				if ((bool)receive_data_arr["result"]) {
					
					// Controllerへ諸々のデータをすっ飛ばす
					SupportTopAPI_finish(receive_data_arr);
					
					// The clone is destroyed and cleared only when "result" is true. On a failed
					// result only the error code is logged, and the clone stays in the field.
					Destroy(dataTranceiverPrefClone);
					
					dataTranceiverPrefClone = null;
				}
				// 失敗の場合
				else {
					Debug.Log("ERROR_CODE:" + receive_data_arr["ERROR_CODE"]);
				}
				receive_data_arr = null;
			}
		}
		
		yield return null;
	}

	void SupportTopAPI_finish(IDictionary receive_data_arr)
	{
		if (receive_data_arr != null) {
			PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receive_data_arr["ticket_count"]));
			PlayerPrefs.SetString("invite_code", receive_data_arr["invite_code"].ToString());
			PlayerPrefs.SetString("invite_code_display", receive_data_arr["invite_code_display"].ToString());
			isRegistMailAddress = receive_data_arr["is_regist_mailaddress"].ToString();
			isRegistPassword = receive_data_arr["is_regist_password"].ToString();

            // The mail address and password are overwritten only when the reply carries them, so
            // earlier values survive otherwise. The registration flags above are read
            // unconditionally and must be present.
            if (receive_data_arr["mail_address"] != null)
            {
                mailAdress = receive_data_arr["mail_address"].ToString();
            }
            if (receive_data_arr["password"] != null)
            {
                password = receive_data_arr["password"].ToString();
            }
        }
	}
	/* END support_top.php */ 
}
