/*
 * Posts SendData with the same request builder and 30-second limit as DataTranceiver but never
 * reads the reply body. The coroutine records only whether the request timed out, failed or
 * finished. Callers poll IsDone and TranceiveStatus, and calling StartTranceive again reruns the
 * same request.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 送信専用のサーバ通信機：受信データは使わず、送れたかどうかだけを持つ
/// エラー・タイムアウトの時は呼び出し側がStartTranceiveで送り直す
/// </summary>
public class DataTranceiverSendOnly : MonoBehaviour
{
	private string apiName;
	private TranceiveStatus tranceiveStatus = global::TranceiveStatus.Init;

	/// <summary>
	/// 送信データ
	/// </summary>
	public IDictionary SendData { get; set; }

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
	public TranceiveStatus TranceiveStatus
	{
		get { return tranceiveStatus; }
	}

	/// <summary>
	/// サーバアクセス先API設定
	/// </summary>
	public void SetApi(string api)
	{
		apiName = api;
	}

	/// <summary>
	/// 送信が終わったか（成功・エラー・タイムアウト）
	/// </summary>
	public bool IsDone()
	{
		return tranceiveStatus != global::TranceiveStatus.Init && tranceiveStatus != global::TranceiveStatus.During;
	}

	/// <summary>
	/// 送信開始（送り直しも同じ）
	/// </summary>
	public void StartTranceive()
	{
		StartCoroutine(Tranceive());
	}

	/// <summary>
	/// 通信機の破棄
	/// </summary>
	public void DestoyTranceiver()
	{
		Destroy(gameObject);
	}

	private IEnumerator Tranceive()
	{
		// Set at once, so IsDone reads false for the whole retry even after an earlier Error.
		tranceiveStatus = global::TranceiveStatus.During;

		WWW www = DataTranceiver.CreateRequest(apiName, SendData);
		DateTime startTime = DateTime.Now;
		while (!www.isDone && (DateTime.Now - startTime).TotalSeconds < DataTranceiver.TIMEOUT_SECONDS)
		{
			yield return null;
		}

		if (!www.isDone)
		{
			tranceiveStatus = global::TranceiveStatus.TimeOut;
		}
		else if (!string.IsNullOrEmpty(www.error))
		{
			tranceiveStatus = global::TranceiveStatus.Error;
		}
		else
		{
			// Success means only that the HTTP request finished without an error; the body is not
			// checked.
			tranceiveStatus = global::TranceiveStatus.Success;
		}
		Debug.Log("[DataTranceiverSendOnly] " + apiName + ":" + tranceiveStatus);
	}
}
