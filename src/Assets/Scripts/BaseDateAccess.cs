 /*
  * Runs a server API call through a transceiver cloned from dataTranceiverPref and hands the reply
  * to CallbackFunction, or to the subclass's ApiFinish when no callback is set. Callers set
  * CallApi and SendData first. ApiBegin then runs a coroutine that polls the transceiver each
  * frame, while ApiAsyncBegin passes callbacks to TranceiverApiAsync. Both paths share the clone
  * field: an existing clone is reused rather than instantiated, and it is destroyed once a reply
  * is handled, so the next call builds a new one.
  */
 using UnityEngine;
using System.Collections;
using MiniJSON;

public abstract class BaseDataAccess : MonoBehaviour
{
	//返却関数定義
	public delegate void CallFunction(System.Collections.IDictionary receiveData);

	//空きSEND先定義
	public GameObject dataTranceiverPref;	//サーバ通信機プレハブ

	private GameObject dataTranceiverPrefClone;	//サーバ通信機僻複製
	private DataTranceiver dataTranceiver;	//サーバ通信機本体

	//アクセスしているAPI保存用
	protected string callApi;

	//送信データ
	protected System.Collections.IDictionary sendData;

	public CallFunction CallbackFunction;

	/// <summary>
	/// Setting this replaces only the clone reference; the cached DataTranceiver component is
	/// refreshed only when ApiCore or ApiAsyncCore instantiates a new clone.
	/// </summary>
	public GameObject DataTranceiverPrefClone
	{
		set
		{
			dataTranceiverPrefClone = value;
		}
		get
		{
			return dataTranceiverPrefClone;
		}
	}

	/// <summary>
	/// サーバアクセス先API設定
	/// </summary>
	public virtual string CallApi
	{
		set
		{
			callApi = value;
		}
	}

	/// <summary>
	/// 送信データの設定
	/// </summary>
	public virtual IDictionary SendData
	{
		set
		{
			sendData = value;
		}
		get
		{
			return sendData;
		}
	}

	/// <summary>
	/// データ送受信実行
	/// </summary>
	public void ApiBegin(bool isHide = false)
	{
		Debug.Log("ApiBegin");
		// isHide reaches startTranceive unchanged through ApiCore's flag parameter.
		StartCoroutine(ApiCore(isHide));
	}

	/// <summary>
	/// 非同期でのデータ送受信実行
	/// </summary>
	public void ApiAsyncBegin()
	{
		StartCoroutine(ApiAsyncCore());
	}

	/// <summary>
	/// 非同期でのデータ送受信
	/// </summary>
	protected IEnumerator ApiAsyncCore()
	{
		// サーバ通信機の用意
		if(!dataTranceiverPrefClone)
		{
			dataTranceiverPrefClone = (GameObject)Instantiate(dataTranceiverPref);
			dataTranceiver = dataTranceiverPrefClone.GetComponent<DataTranceiver>();
		}

		//データ通信
		dataTranceiver.TranceiverApiAsync(callApi, sendData, ApiAsyncCallBackFunction, ApiAsyncCallBackFuncError);

		yield return null;
	}

	/// <summary>
	/// 非同期通信専用のコールバック関数
	/// </summary>
	/// <param name="recieveData"></param>
	private void ApiAsyncCallBackFunction(System.Collections.IDictionary recieveData)
	{
		CallbackFunction(recieveData);
		// Under Unity's object equality a destroyed clone compares as false, so the next
		// ApiAsyncCore call instantiates a new transceiver even though the field is not set to
		// null.
		Destroy(dataTranceiverPrefClone);
	}

	/// <summary>
	/// 非同期通信専用コールバック関数
	/// </summary>
	/// <param name="statCode"></param>
	/// <param name="error_msg"></param>
	public void ApiAsyncCallBackFuncError(System.Net.HttpStatusCode statCode, string error_msg)
	{
		// Errors are only logged here; the clone is kept and CallbackFunction is not called.
		Debug.Log("[BaseDataAccess:Error] ErroCode=" + statCode + ":" + error_msg);
	}

	/// <summary>
	/// データ送受信
	/// </summary>
	protected IEnumerator ApiCore(bool flag = false)
	{
		Debug.Log("apiCore");
		Debug.Log(dataTranceiverPrefClone);
		//ゲームオブジェクトの生成
		if(!dataTranceiverPrefClone)
		{
			Debug.Log(dataTranceiverPrefClone);
			// Sending starts only when no clone exists; if one is already present, the wait loop
			// is skipped and whatever that transceiver holds is read below.
			dataTranceiverPrefClone = (GameObject)Instantiate(dataTranceiverPref);
			dataTranceiver = dataTranceiverPrefClone.GetComponent<DataTranceiver>();
			Debug.Log(dataTranceiverPrefClone);
			dataTranceiver.setApi(callApi);
			dataTranceiver.setSendData(sendData);
			
			//データ通信開始
			dataTranceiver.startTranceive(flag);

			//送受信完了までwait
			while (dataTranceiver.isDone() == false)
			{
				// １フレーム待機
				yield return null;
			}
		}

		//受信データをゲットする
		System.Collections.IDictionary receiveData = (dataTranceiverPrefClone != null) ? dataTranceiver.getReceiveData() : null;

		if (receiveData != null)
		{
			// The reply must carry a boolean result entry, since the cast throws if it is missing
			// or of another type; a false result skips the callback and leaves cleanup to the
			// check below.
			if ((bool)receiveData["result"])
			{
                if(CallbackFunction == null)
                    ApiFinish(receiveData);
                else
					CallbackFunction(receiveData);
                Destroy(dataTranceiverPrefClone);
			    Debug.Log("BaseDataAccess Destroy");
                dataTranceiverPrefClone = null;
			}
		}
		// 失敗で終わった通信機も破棄し、次のApiBeginで送り直す
		if (dataTranceiverPrefClone && dataTranceiver.isDone())
		{
			Destroy(dataTranceiverPrefClone);
			dataTranceiverPrefClone = null;
		}
		// 一応一フレーム待機しておく
		yield return null;
	}

	protected abstract void ApiFinish(System.Collections.IDictionary receiveData);
}
