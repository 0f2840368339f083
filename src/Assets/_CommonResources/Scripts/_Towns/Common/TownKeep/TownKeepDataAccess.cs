/*
 * Runs queued send-only API requests one at a time. setSendOnlyApiData creates a DataTranceiver
 * from the inherited dataTranceiverPref and keys it by the concatenated encrypted payloads. It
 * starts processing when the queue was empty. processQueue waits for the head request to finish,
 * and on a true "result" it hands the request ids to TownKeepData.UpdateSuccessFarmData and
 * refreshes the status bar and mission icons. Either way it then drops the head and starts itself
 * again for the next entry.
 */
namespace Town
{
	using UnityEngine;

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using CryptUtils;
	using System.Linq.Expressions;
	using MiniJSON;

	using Title;
	using static Gacha;

	public class TownKeepDataAccess : BaseDataAccess
	{
		/// <summary>
		/// Signature of the completion callbacks that TownKeepData registers for each API.
		/// </summary>
		public delegate void TranceiveFinishTrigger(bool isDone);
		public TranceiveFinishTrigger FarmFinishTrigger = null;
		public TranceiveFinishTrigger TownFinishTrigger = null;
		public TranceiveFinishTrigger EventFarmFinishTrigger = null;
		
		public GameObject DataTranceiverSendOnlyPref;
		private DataTranceiverSendOnly tranceiverSendOnly;
		
		private Queue apiQueue;
		private Queue requestIdQueue;	
		
		private Queue errorTranceiveQueue;
		
		/// <summary>
		/// tranceiveSet maps each queued tranceiver to the u_request ids it carries.
		/// tranceiveQueueSet maps a payload key to its tranceiver and stays in step with apiQueue,
		/// which holds those keys in send order.
		/// </summary>
		private Dictionary<DataTranceiver, string[]> tranceiveSet;

		private Dictionary<string, DataTranceiver> tranceiveQueueSet;
		private Dictionary<string, DataTranceiver> tranceiveErrorQueueSet;
		
		private GameObject PopupClone;
		private GameObject PopupWallClone;

		private List <DataTranceiver> unUsedTranceiver;

		private int errorCode;

		public TownKeepData KeepData;

		void Awake()
		{
			apiQueue = new Queue();
			requestIdQueue = new Queue();
			
			errorTranceiveQueue = new Queue();
			
			PopupClone = null;
			
			KeepData = transform.GetComponent<TownKeepData>();

			unUsedTranceiver = new List <DataTranceiver>();
			tranceiveSet = new Dictionary<DataTranceiver, string[]>();
			tranceiveQueueSet = new Dictionary<string, DataTranceiver>();
			tranceiveErrorQueueSet = new Dictionary<string, DataTranceiver>();
		}
		/// <summary>
		/// Clears every queue and map; TownKeepData calls this on each scene load before queuing
		/// new sends.
		/// </summary>
		public void Init()
		{
			if (apiQueue.Count > 0) {
				apiQueue.Clear ();
			}
			if( requestIdQueue.Count > 0 ){
				requestIdQueue.Clear();
			}
			if (errorTranceiveQueue.Count > 0) {
				errorTranceiveQueue.Clear ();
			}
			if (tranceiveSet.Count > 0) {
				tranceiveSet.Clear ();
			}
			if (tranceiveQueueSet.Count > 0) {
				tranceiveQueueSet.Clear ();
			}
			if (tranceiveErrorQueueSet.Count > 0) {
				tranceiveErrorQueueSet.Clear ();
			}
		}
		
		public void setSendOnlyApiData(String apiName, IDictionary sendData, string[] requestIds, string hashVal)
		{
			// An empty payload key means there is nothing to send, so no tranceiver is created.
			if( string.IsNullOrEmpty(apiName) || string.IsNullOrEmpty(hashVal) ) {
				return;
			}

			// The queue length is read before enqueuing. Only when it was 0 is this request
			// started here, together with a new processQueue coroutine; otherwise the request
			// waits in INIT until it reaches the head.
			int queuecnt = this.apiQueue.Count;

			GameObject obj;
			obj = (GameObject)Instantiate(dataTranceiverPref, Vector3.zero, Quaternion.identity);

			DataTranceiver component = obj.GetComponent<DataTranceiver>();
			component.setApi(apiName);
			component.setSendData(sendData);

			// A key that is already queued is not added again, so identical pending rows are sent
			// only once.
			if( this.tranceiveQueueSet.ContainsKey(hashVal) == false ){
				this.apiQueue.Enqueue(hashVal);
				this.tranceiveQueueSet.Add(hashVal, component);
				this.tranceiveSet.Add(component, requestIds);
			}

			if( queuecnt == 0 ){
				component.startTranceive(true);
				StartCoroutine(this.processQueue());
			}

			if( 0 < requestIds.Length ){
				this.requestIdQueue.Enqueue(requestIds);
			}
		}

		public IEnumerator processQueue()
		{
			this.unUsedTranceiver.Clear ();

			if (this.apiQueue.Count > 0) {
				string tranceiverKey = this.apiQueue.Peek().ToString();

				DataTranceiver inQueueTranceiver = this.tranceiveQueueSet[tranceiverKey];
				
				// The head may already have been started by setSendOnlyApiData or by the previous
				// run, so only a tranceiver still in INIT is started here.
				if (inQueueTranceiver.TranceiveStatus == DataTranceiver.TRANCEIVE_STATUS.INIT) {
					inQueueTranceiver.startTranceive(true);
				}
				
				// Polls once per frame until the tranceiver reports that it is done.
				while (inQueueTranceiver.isDone() == false) {
					yield return null;
				}	
				
				// A destroyed tranceiver, or a response that is not a dictionary, counts as a
				// failed send.
				var tempData = inQueueTranceiver ? inQueueTranceiver.getReceiveData() : null;
				var receiveData = tempData is IDictionary ? tempData : null;
				if (receiveData != null) {
					if ((bool)receiveData ["result"]) {
						// The ids are looked up by this tranceiver in tranceiveSet and passed back
						// before the tranceiver is destroyed.
						this.KeepData.UpdateSuccessFarmData(this.tranceiveSet[inQueueTranceiver], inQueueTranceiver.ApiName);
						inQueueTranceiver.DestroyTranceiver();
						
						// 処理が終わった分開放
						this.apiQueue.Dequeue();
						this.tranceiveQueueSet.Remove(tranceiverKey);
						this.unUsedTranceiver.Add(inQueueTranceiver);
						
						GameObject StatusBarAndMenuBarController  = UnityEngine.Object.FindObjectOfType<StatusBarAndMenuBarController>().gameObject;
						StatusBarAndMenuBarController.SendMessage("StatusUpdate");
						
						// Mission icons are reloaded only when the stored mission type matches and
						// a controller with that exact name exists in the scene.
						if( PlayerPrefs.GetInt("reqeust_mission_type") == 4 ){
							if( GameObject.Find ("MissionCheckController(Clone)") != null ) {
								// ミッションコントローラ
								GameObject missionCheckController = GameObject.Find ("MissionCheckController(Clone)").gameObject;
								missionCheckController.GetComponent<global::Story.Mission.StoryMissionCheckController>().ReLoadMissionIcon();
							}
						}

						if( PlayerPrefs.GetInt("reqeust_mission_type_hunt") == 4 ){
							if( GameObject.Find ("MissionCheckController(Clone)") != null ) {
								// ミッションコントローラ
								GameObject missionCheckController = GameObject.Find ("MissionCheckController(Clone)").gameObject;
								missionCheckController.GetComponent<global::Story.Mission.StoryMissionCheckController>().ReLoadMissionIcon();
							}
						}

						if( PlayerPrefs.GetInt("dalsanix_mission_type") == 2
						   || PlayerPrefs.GetInt("dalsanix_mission_type") == 4 ){
							if( GameObject.Find ("DalsanixMissionCheckController") != null ) {
								// ミッションコントローラ
								GameObject missionCheckController = GameObject.Find ("DalsanixMissionCheckController").gameObject;
								missionCheckController.GetComponent<global::Dalsanix.Story.Mission.StoryMissionCheckController>().ReLoadMissionIcon();
							}
						}

						// キューに残りがある場合、次の更新処理をスタートする
						if (this.apiQueue.Count > 0) {
							string nextTranceiverKey = this.apiQueue.Peek().ToString();
							
							DataTranceiver nextQueueTranceiver = this.tranceiveQueueSet[nextTranceiverKey];
							
							if (nextQueueTranceiver.TranceiveStatus == DataTranceiver.TRANCEIVE_STATUS.INIT) {
								nextQueueTranceiver.startTranceive(true);
							}

							// A fresh coroutine handles the next entry, and this one ends after
							// the steps below.
							this.StartCoroutine( this.processQueue() );
						}

						// On a level up, the new town score and level-up condition are saved to
						// PlayerPrefs as floats.
						if(receiveData["level_up_flag"] != null && (bool)receiveData["level_up_flag"]){

							PlayerPrefs.SetFloat("town_score", (float)System.Convert.ToDouble(receiveData["town_score"]));
							PlayerPrefs.SetFloat("town_level_up_condition", (float)System.Convert.ToDouble(receiveData["town_level_up_condition"]));
							
						}
						
					} 
					
					receiveData = null;
				}

				// After a success the key was already removed, so this block runs only when the
				// send failed or returned no dictionary. The head is dropped without touching
				// u_request, so those rows stay unsent and are read again on a later scene load.
				if (this.tranceiveQueueSet.ContainsKey(tranceiverKey) && this.tranceiveQueueSet[tranceiverKey] == inQueueTranceiver) {
					if (inQueueTranceiver) {
						inQueueTranceiver.DestroyTranceiver();
					}
					this.apiQueue.Dequeue();
					this.tranceiveQueueSet.Remove(tranceiverKey);
					if (this.apiQueue.Count > 0) {
						this.StartCoroutine( this.processQueue() );
					}
				}

				yield return null;
			}
			
			// 残りがない場合、何もない
			yield return null;
		}
		
		/// <summary>
		/// Completion is polled in processQueue, so this base hook does nothing here.
		/// </summary>
		protected override void ApiFinish( IDictionary receiveData )
		{
			// キューを使ってないのでここはだめだよ
		}

		// APIが終了したタイミングでトリガーを異なるクラスに伝える
		private void TriggerSet(DataTranceiverSendOnly tranceiver){
			// Maps the tranceiver's API name to the matching registered callback and always
			// reports true. Unknown names and callbacks that were never set are ignored.
			switch( tranceiver.ApiName ) {
				case "town_parts_count_up_api":
				if( this.TownFinishTrigger != null ) {
					this.TownFinishTrigger(true);
				}
				break;
				case "town_farm_touch_crop_api":
				if( this.FarmFinishTrigger != null ) {
					this.FarmFinishTrigger(true);
				}
				break;
				case "dalsanix_town_farm_touch_crop_api":
				if( this.EventFarmFinishTrigger != null ) {
					this.EventFarmFinishTrigger(true);
				}
				break;
				default:
				break;
			}
		}
	}
}
