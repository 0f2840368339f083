/*
 * Posts a form built from the send dictionary to the configured API, waits up to 30 seconds, and
 * parses the UTF-8 reply as a JSON object. Callers either set the API and send data, call
 * startTranceive and poll isDone, TranceiveStatus and getReceiveData, or use TranceiverApiAsync
 * with callbacks. The status is SUCCESS whenever the reply parses as an object, even when its
 * result field is false; only the callbacks tell those cases apart. A loading animation child is
 * shown during the request unless either flag hides it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Net;
using System.Text;
using MiniJSON;

/// <summary>
/// サーバ通信機：APIへ送信データをPOSTし、受信したJSONを受信データにする
/// </summary>
public class DataTranceiver : MonoBehaviour
{
	/// <summary>
	/// 送受信状態
	/// </summary>
	public enum TRANCEIVE_STATUS
	{
		INIT,		// 未送信
		DURING,		// 送受信中
		SUCCESS,	// 受信完了
		ERROR,		// 通信エラー
		TIMEOUT		// タイムアウト
	}

	//タイムアウトまでの秒数
	public const float TIMEOUT_SECONDS = 30f;

	//通信中に表示するローディングアニメーション（プレハブの子）
	private const string LoadingAnimationName = "LoadingAnimation";

	private string apiName;
	private IDictionary sendData;
	private IDictionary receiveData;
	private bool isDisplayLoadingAnimation = true;
	private TRANCEIVE_STATUS tranceiveStatus = TRANCEIVE_STATUS.INIT;

	/// <summary>
	/// アクセスするAPI名
	/// </summary>
	public string ApiName
	{
		get { return apiName; }
	}

	/// <summary>
	/// 送受信状態
	/// </summary>
	public TRANCEIVE_STATUS TranceiveStatus
	{
		get { return tranceiveStatus; }
	}

	/// <summary>
	/// サーバアクセス先API設定
	/// </summary>
	public void setApi(string api)
	{
		apiName = api;
	}

	/// <summary>
	/// 送信データの設定
	/// </summary>
	public void setSendData(IDictionary data)
	{
		sendData = data;
	}

	/// <summary>
	/// 通信中にローディングアニメーションを表示するか
	/// </summary>
	public void setIsDisplayLoadingAnimation(bool flag)
	{
		isDisplayLoadingAnimation = flag;
	}

	/// <summary>
	/// 送受信が終わったか（成功・エラー・タイムアウト）
	/// </summary>
	public bool isDone()
	{
		return tranceiveStatus != TRANCEIVE_STATUS.INIT && tranceiveStatus != TRANCEIVE_STATUS.DURING;
	}

	/// <summary>
	/// 受信データ（通信エラーの時はnull）
	/// </summary>
	public IDictionary getReceiveData()
	{
		return receiveData;
	}

	/// <summary>
	/// データ送受信開始
	/// </summary>
	/// <param name="isHide">ローディングアニメーションを隠す</param>
	public void startTranceive(bool isHide)
	{
		// Passes no callbacks, so results reach the caller only by polling.
		StartCoroutine(Tranceive(isHide, null, null));
	}

	/// <summary>
	/// 非同期でのデータ送受信：成功でonSuccess、通信エラー・result falseでonError
	/// </summary>
	public void TranceiverApiAsync(string api, IDictionary data, Action<IDictionary> onSuccess, Action<HttpStatusCode, string> onError)
	{
		setApi(api);
		setSendData(data);
		// Always hides the loading animation, whatever setIsDisplayLoadingAnimation holds.
		StartCoroutine(Tranceive(true, onSuccess, onError));
	}

	/// <summary>
	/// 通信機の破棄
	/// </summary>
	public void DestroyTranceiver()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// 送信データをPOSTするリクエストの生成
	/// </summary>
	public static WWW CreateRequest(string api, IDictionary data)
	{
		WWWForm form = new WWWForm();
		if (data != null)
		{
			foreach (DictionaryEntry entry in data)
			{
				// Every value is sent in string form; a null value becomes an empty string.
				form.AddField(entry.Key.ToString(), Convert.ToString(entry.Value));
			}
		}
		return new WWW(ApiConfig.ServerUrl + api, form);
	}

	/// <summary>
	/// エラー文字列（"404 Not Found"など）からHTTPステータス
	/// </summary>
	public static HttpStatusCode StatusCodeOf(string error)
	{
		int code;
		// The first word is parsed as the code, and TryParse leaves 0 when it is not a number:
		// "404 Not Found" gives 404, "timeout reached" gives 0.
		int.TryParse(error.Split(' ')[0], out code);
		return (HttpStatusCode)code;
	}

	/// <summary>
	/// データ送受信
	/// </summary>
	private IEnumerator Tranceive(bool isHide, Action<IDictionary> onSuccess, Action<HttpStatusCode, string> onError)
	{
		tranceiveStatus = TRANCEIVE_STATUS.DURING;
		// Cleared first so a failed retry never leaves the previous reply readable.
		receiveData = null;
		DisplayLoadingAnimation(isDisplayLoadingAnimation && !isHide);

		WWW www = CreateRequest(apiName, sendData);
		DateTime startTime = DateTime.Now;
		// Measured with the wall clock, so the limit is 30 real seconds regardless of frame rate.
		while (!www.isDone && (DateTime.Now - startTime).TotalSeconds < TIMEOUT_SECONDS)
		{
			yield return null;
		}

		DisplayLoadingAnimation(false);
		if (!www.isDone)
		{
			tranceiveStatus = TRANCEIVE_STATUS.TIMEOUT;
			Debug.Log("[DataTranceiver:TimeOut] " + apiName);
			if (onError != null) onError(HttpStatusCode.RequestTimeout, "timeout");
			yield break;
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			tranceiveStatus = TRANCEIVE_STATUS.ERROR;
			Debug.Log("[DataTranceiver:Error] " + apiName + ":" + www.error);
			if (onError != null) onError(StatusCodeOf(www.error), www.error);
			yield break;
		}

		// A JSON array or scalar also fails the cast and is handled as not JSON.
		receiveData = Json.Deserialize(Encoding.UTF8.GetString(www.bytes)) as IDictionary;
		if (receiveData == null)
		{
			tranceiveStatus = TRANCEIVE_STATUS.ERROR;
			Debug.Log("[DataTranceiver:Error] " + apiName + ": not JSON");
			if (onError != null) onError(HttpStatusCode.OK, "not JSON");
			yield break;
		}
		tranceiveStatus = TRANCEIVE_STATUS.SUCCESS;
		// A missing result key gives null, which Convert.ToBoolean turns into false, so the error
		// callback runs.
		if (Convert.ToBoolean(receiveData["result"]))
		{
			if (onSuccess != null) onSuccess(receiveData);
		}
		else
		{
			Debug.Log("[DataTranceiver:Error] " + apiName + ": ERROR_CODE=" + receiveData["ERROR_CODE"]);
			if (onError != null) onError(HttpStatusCode.OK, Convert.ToString(receiveData["ERROR_CODE"]));
		}
	}

	/// <summary>
	/// ローディングアニメーションの表示切替
	/// </summary>
	private void DisplayLoadingAnimation(bool isDisplay)
	{
		// Looks only at a direct child of this object; if there is none, nothing is shown or
		// hidden.
		Transform loadingAnimation = transform.Find(LoadingAnimationName);
		if (loadingAnimation)
		{
			loadingAnimation.gameObject.SetActive(isDisplay);
		}
	}
}
