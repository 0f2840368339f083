using UnityEngine;
using System.Collections;

/// <summary>
/// WebFriend画面のボタンｘ５にアタッチするクラス.
/// </summary>
public class RecallButton : MonoBehaviour {
	/// <summary>
	/// 送信先.
	/// </summary>
	private GameObject _managerObject;
	/// <summary>
	/// データ.
	/// </summary>
	private IDictionary _dictionary;
	/// <summary>
	/// メソッド名.
	/// </summary>
	private string _sendMessageName = string.Empty;

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake ()
	{
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Start ()
	{
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update ()
	{
		
	}

	/// <summary>
	/// 送信先とメソッド名の取得.
	/// </summary>
	/// <param name="dictionary">データ</param>
	public void SetManagerMethod(IDictionary dictionary)
	{
		// The dictionary must hold a GameObject under "ManagerObject" and a string under
		// "MethodName". Other types make these casts throw.
		_managerObject = (GameObject)dictionary["ManagerObject"];
		_sendMessageName = (string)dictionary["MethodName"];
	}

	/// <summary>
	/// データ取得.
	/// </summary>
	/// <param name="dictionary">データ</param>
	public void SetParam(IDictionary dictionary)
	{
		_dictionary = dictionary;
	}

	/// <summary>
	/// ボタンタップで飛ばす.
	/// </summary>
	public void OnButton()
	{
		// Until SetManagerMethod has run, a tap sends nothing and the tutorial step is left
		// unchanged.
		if (null != _managerObject) {
			_managerObject.SendMessage(_sendMessageName, _dictionary);

			//賞賛するチュートリアルでミッションを開始した時にステップ4から5にする
			if(Application.loadedLevel == 37 && PlayerPrefs.GetInt("mission_type") == 2 && PlayerPrefs.GetInt("tutorial_mission_step") != 10 && PlayerPrefs.GetInt("tutorial_mission_step") == 4)
			{
				// The step advances only after the message has been sent, and only in scene index
				// 37 with mission_type 2.
				PlayerPrefs.SetInt("tutorial_mission_step",5);
			}
		}
	}
}
