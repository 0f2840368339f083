/*
 * Sends an error message to application_error_api through BaseDataAccess, prefixed with the loaded
 * scene name and this object's string form, as in "[Scene][obj]text". ApiFinish is empty, so the
 * response is not used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// エラーがあったときの情報収集
/// </summary>

public class ApplicationError : BaseDataAccess
{
	private const string CallApiAplicationErrorApi = "application_error_api";

	/// <summary>
	/// アプリケーションエラーの連絡
	/// </summary>
	public void RequestAplicationErrorApi(string errorMessege)
	{
		base.CallApi = ApplicationError.CallApiAplicationErrorApi;
		IDictionary sendData = new Dictionary<string, object>();
		sendData["error_messege"] = string.Format("[{0}][{1}]{2}", Application.loadedLevelName,this,errorMessege);
		base.SendData = sendData;
		base.ApiBegin(false);
	}

	protected override void ApiFinish(System.Collections.IDictionary receiveData)
	{
	}

}
