/*
 * Calls login_stamp_api through a cloned DataTranceiver prefab as soon as this component starts,
 * and on a successful reply stores the returned ticket count in PlayerPrefs and writes
 * stamp_max_count into the child label found in Awake. _LoginStampAPI_Begin starts the coroutine,
 * which polls the transceiver each frame until it is done and then hands the reply to
 * _LoginStampAPI_finish. The class also has builders for notice popups that each name a callback
 * method on this object for their OK button.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mypage
{
	public class LoginStamp : MonoBehaviour
	{
		//入力窓（ユザが入力する）
		private UILabel _inputLabel;
		
		//APIデータ送受信処理プレハブ
		public GameObject dataTranceiverPref;
		
		//APIデータ送受信処理プレハブクローン
		private GameObject _dataTranceiverPrefClone;
		
		
		
		/// <summary>
		/// Awake runs before Start, so the label is found before the request that later writes to
		/// it; a child named Label must exist.
		/// </summary>
		void Awake()
		{
			//入力窓（ユザが入力する）
			_inputLabel = this.transform.FindChild("Label").GetComponent<UILabel>();
		}
	
		
		/// <summary>
		/// Use this for initialization
		/// </summary>
		void Start ()
		{
			//招待ログインスタンプAPI通信開始
			_LoginStampAPI_Begin();
		}
		
		/// <summary>
		/// Update is called once per frame
		/// </summary>
		void Update ()
		{
		}
		
		/// <summary>
		/// 入力エラーポップアップウィンドウ表示
		/// </summary>
		private void _ShowInputErrorPopUpWindow()
		{
			// Each popup is a child of this object, placed 100 units nearer in z than this
			// object's local z.
			GameObject popUpWindow = (GameObject)Instantiate(Resources.Load("PopUpWindow/PopUpWindowNotice"), Vector3.zero, Quaternion.identity);
			popUpWindow.transform.parent = this.transform;
			popUpWindow.transform.localPosition = new Vector3(0, 0, this.transform.localPosition.z - 100);
			
			// The popup reads its parent, the OK callback name, the button text and the message
			// from this dictionary, which it receives through SetParam.
			IDictionary popUpWindowNoticeDic = new Dictionary<PopUpWindowNoticeController.E_INPUT, object>();
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.PARENT_OBJECT] = this.gameObject;
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.POSITIVE_METHOD_NAME] = "OnInputErrorPopUpWindowPositive";
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.POSITIVE_BUTTON_TEXT] = "OK";
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.TEXT] = "招待コードが未入力です。";
			popUpWindow.SendMessage("SetParam", popUpWindowNoticeDic);
		}
		
		/// <summary>
		/// 入力エラーポップアップウィンドウ実行処理
		/// </summary>
		public void OnInputErrorPopUpWindowPositive()
		{
		}
		
		/// <summary>
		/// 投稿エラーポップアップウィンドウ表示
		/// </summary>
		private void _ShowPostErrorPopUpWindow()
		{
			GameObject popUpWindow = (GameObject)Instantiate(Resources.Load("PopUpWindow/PopUpWindowNotice"), Vector3.zero, Quaternion.identity);
			popUpWindow.transform.parent = this.transform;
			popUpWindow.transform.localPosition = new Vector3(0, 0, this.transform.localPosition.z - 100);
			
			IDictionary popUpWindowNoticeDic = new Dictionary<PopUpWindowNoticeController.E_INPUT, object>();
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.PARENT_OBJECT] = this.gameObject;
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.POSITIVE_METHOD_NAME] = "OnPostErrorPopUpWindowPositive";
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.POSITIVE_BUTTON_TEXT] = "OK";
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.TEXT] = "招待コードが間違っています。";
			popUpWindow.SendMessage("SetParam", popUpWindowNoticeDic);
		}
		
		/// <summary>
		/// 投稿エラーポップアップウィンドウ実行処理
		/// </summary>
		public void OnPostErrorPopUpWindowPositive()
		{
		}
		
		/// <summary>
		/// 投稿成功ポップアップウィンドウ表示
		/// </summary>
		private void _ShowPostSuccessPopUpWindow()
		{
			GameObject popUpWindow = (GameObject)Instantiate(Resources.Load("PopUpWindow/PopUpWindowNotice"), Vector3.zero, Quaternion.identity);
			popUpWindow.transform.parent = this.transform;
			popUpWindow.transform.localPosition = new Vector3(0, 0, this.transform.localPosition.z - 100);
			
			IDictionary popUpWindowNoticeDic = new Dictionary<PopUpWindowNoticeController.E_INPUT, object>();
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.PARENT_OBJECT] = this.gameObject;
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.POSITIVE_METHOD_NAME] = "OnPostSuccessPopUpWindowPositive";
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.POSITIVE_BUTTON_TEXT] = "OK";
			popUpWindowNoticeDic[PopUpWindowNoticeController.E_INPUT.TEXT] = "招待特典が付与されました。";
			popUpWindow.SendMessage("SetParam", popUpWindowNoticeDic);
		}
		
		/// <summary>
		/// 投稿成功ポップアップウィンドウ実行処理
		/// </summary>
		public void OnPostSuccessPopUpWindowPositive()
		{
			//ウィンドウを閉じる
			Destroy(this.gameObject.transform.parent.gameObject);
		}
		
		/// <summary>
		/// 招待ログインスタンプAPI通信開始
		/// </summary>
		private void _LoginStampAPI_Begin()
		{
			StartCoroutine(_LoginStampAPI_core());
		}
		
		/// <summary>
		/// 招待ログインスタンプAPI通信コルーチン
		/// </summary>
		private IEnumerator _LoginStampAPI_core()
		{
			//データ送受信処理プレハブインスタンス生成
			if (!_dataTranceiverPrefClone) {
				// A transceiver is only created when none exists; it is sent the login_stamp_api
				// name and an empty data dictionary, and the coroutine waits frame by frame until
				// it reports done.
				_dataTranceiverPrefClone = Instantiate(dataTranceiverPref) as GameObject;
				string callApi = "login_stamp_api";
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
				IDictionary send_data_arr = new Dictionary<string, object>();
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
				_dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
				while (!_dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()) yield return null;

			}
		
			//実行結果
			IDictionary receive_data_arr = _dataTranceiverPrefClone 
											? _dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData()
											: null;
			
			//実行結果の判定
			if (receive_data_arr != null) {
				// result must be a bool; only when it is true is the transceiver destroyed and the
				// reply passed on, otherwise the clone is kept and nothing is written.
				if ((bool)receive_data_arr["result"]) {
					Destroy(_dataTranceiverPrefClone);
					_dataTranceiverPrefClone = null;

					_LoginStampAPI_finish(receive_data_arr);
				}
			}
			
			//投降内容削除
			receive_data_arr =null;
			
			//コルーチン終了を伝える
			yield return null;
		}
		
		/// <summary>
		/// 招待ログインスタンプAPI通信終了時の処理
		/// </summary>
		/// <returns>通信結果</returns>
		private void _LoginStampAPI_finish(IDictionary receive_data_arr)
		{
			//データがある？
			if (receive_data_arr != null) {
				PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"]));
				_inputLabel.text = " stamp_max_count:" + (string)receive_data_arr["stamp_max_count"];
			}
		}
	}
}
