/*
 * Talks to the tutorial status APIs through the shared BaseDataAccess slots: each public method
 * sets CallApi, CallbackFunction and SendData, then starts the call. The update path keeps what it
 * sent, so its callback can apply the same change locally through TutorialStatusController on this
 * GameObject. It then notifies an optional caller by SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialDataAccess : BaseDataAccess 
{
	private const string ApiNameTutorialStatus = "tutorial_status_api";

	private const string ApiNameTutorialStatusUpdate = "tutorial_status_update_api";

	private const string ApiSendDataKeyTutorialStatusIdList = "tutorial_status_id_list";

	private const string ApiSendDataKeyTutorialStatusId = "tutorial_status_id";

	private const string ApiSendDataKeyTutorialStatus = "tutorial_status";

	private const string ApiRecieveDataKeyTutorialStatusData = "tutorial_status_data";

	private const string ApiRecieveDataKeyIsUpdate = "is_update";

	public GameObject CallBackObject = null;
	
	public string CallBackFunctionName;

	private string tutorialStatusId;

	private int tutorialStatus;

	/// <summary>
	/// Empty override; the responses go to the callbacks each request sets.
	/// </summary>
	protected override void ApiFinish (IDictionary receiveData)
	{
	}

	public void TutorialStatusApi(string[] tutorialStatusIdList)
	{
		CallApi = ApiNameTutorialStatus;

		CallbackFunction = this.TutorialStatusFinish;

		IDictionary sendData = new Dictionary<string, object>();

		// チュートリアルID一覧
		for(int i = 0, l = tutorialStatusIdList.Length; i < l; i++)
		{
			// The array is flattened into indexed form keys: ["05", "12"] becomes
			// tutorial_status_id_list[0]=05 and tutorial_status_id_list[1]=12. An empty array
			// sends no ids.
			sendData[ApiSendDataKeyTutorialStatusIdList + "[" + System.Convert.ToString(i) + "]"] = tutorialStatusIdList[i];
		}

		SendData = sendData;

		ApiBegin(false);
	}

	private void TutorialStatusFinish(IDictionary receiveData)
	{
		if(receiveData != null)
		{
			// チュートリアル情報
			IDictionary tutorialStatusData = (IDictionary)receiveData[ApiRecieveDataKeyTutorialStatusData];
		}
	}

	public void TutorialStatusUpdateApi(string updateTutorialStatusId, int updateTutorialStatus)
	{
		// Kept in fields because the callback receives only the response.
		this.tutorialStatusId = updateTutorialStatusId;

		this.tutorialStatus = updateTutorialStatus;

		CallApi = ApiNameTutorialStatusUpdate;

		CallbackFunction = this.TutorialStatusUpdateFinish;

		IDictionary sendData = new Dictionary<string, object>();

		// チュートリアルID
		sendData[ApiSendDataKeyTutorialStatusId] = updateTutorialStatusId;

		// チュートリアルステータス
		sendData[ApiSendDataKeyTutorialStatus] = updateTutorialStatus;

		SendData = sendData;
		
		ApiBegin(false);
	}

	private void TutorialStatusUpdateFinish(IDictionary receiveData)
	{
		if(receiveData != null)
		{
			// The local flags change only after a non-null response.
			this.GetComponent<TutorialStatusController>().UpdateUserDataStatus(tutorialStatusId, tutorialStatus);

			// The callback needs both a target object and a non-empty method name; the message
			// carries no argument.
			if(this.CallBackObject != null && !string.IsNullOrEmpty(this.CallBackFunctionName))
			{
				this.CallBackObject.SendMessage(this.CallBackFunctionName, null);
			}
		}
	}
}
