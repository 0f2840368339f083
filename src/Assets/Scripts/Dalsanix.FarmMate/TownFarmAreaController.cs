/*
 * Owns the grid of event farm plots and the shared assist budget. Start clones one plot table per
 * prefab and registers each child plot under an "EventArea_NNN" key. TownFarmDataAccess then calls
 * setParam for each server box, sets AreaActiveLists and calls SetMateFarmLabel. AreaManager reads
 * RemainingAssistCount to decide whether to show assist icons and calls ChangeAssistCount when one
 * is tapped. That method collects the tapped farm ids and, when the count reaches zero, sends them
 * in one touch-crop request through TownFarmDataAccess.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Dalsanix.FarmMate
{
	
	public class TownFarmAreaController : MonoBehaviour {
	    // 変数
		
		public GameObject[]	EventAreaTablePref;
		private Dictionary<string, GameObject> areaTables;
		
		private IDictionary<string, bool> areaActiveLists;
		
		public GameObject	EventFarmAreaParent;		
		
		public GameObject	EventFarmBackground1;
		public GameObject	EventFarmBackground2;
		public GameObject	EventFarmBackgroundArrow1;
		public GameObject	EventFarmBackgroundArrow2;
		
		public GameObject	MenuAnchor;

		private AreaManager selectArea;
		
		private GameObject clonePopUp;
		
		private TownFarmDataAccess dataAccess;
		
		public UIAtlas	AtlasTownFarm;
		
		private int remainingAssistCount;
		
		private int assistIndex;
		
		/// <summary>
		/// Form fields for the touch-crop request, filled across several taps and sent only when
		/// the assist count reaches zero.
		/// </summary>
		private System.Collections.IDictionary assistDic;
		
		
		/// <summary>
		/// Cached by SetMateFarmLabel, which must run before ChangeAssistCount can update it.
		/// </summary>
		private UILabel mateMainLabelCount;

		public Dictionary<string, GameObject> AreaTables{
			get{ return areaTables; }
			set{ areaTables = value; }
		}
		
		public IDictionary<string, bool> AreaActiveLists{
			get{ return areaActiveLists; }
			set{ areaActiveLists = value; }
		}
		
		public int RemainingAssistCount{
			get{ return remainingAssistCount; }
			set{ remainingAssistCount = value; }
		}
		
		/// <summary>
		/// D2 and D3 zero-pad the number; for example, 1 becomes "EventFarmArea_01" and 8 becomes
		/// "EventArea_008".
		/// </summary>
		private readonly string eventFarmAreaFormat = "EventFarmArea_{0:D2}";
		private readonly string eventAreaFormat = "EventArea_{0:D3}";
		
		private void Awake () {
			areaTables = new Dictionary<string, GameObject>();
			
			areaActiveLists = new Dictionary<string, bool>();
			
			selectArea = null;
			clonePopUp = null;
			
			dataAccess = transform.GetComponent<TownFarmDataAccess>();
			
			// This default is replaced by TownFarmDataAccess with 3 or 0, depending on the
			// server's mate and assist flags.
			remainingAssistCount = 3;
			
			assistIndex = 0;
			
			assistDic = new System.Collections.Generic.Dictionary<string, object>();
		}
		
		private void Start () {
			for(int i = 0; i < EventAreaTablePref.Length; i++){	
				// Table i is placed under the child "EventFarmArea_{i+1}/FarmArea"; if that child
				// is missing, FindChild returns null and this line throws.
				GameObject eventFarmArea = EventFarmAreaParent.transform.FindChild(string.Format(eventFarmAreaFormat, i + 1)).transform.FindChild("FarmArea").gameObject;
				GameObject eventAreaTable = (GameObject)Instantiate(EventAreaTablePref[i], Vector3.zero, Quaternion.identity);			
				
				eventAreaTable.transform.parent = eventFarmArea.transform;
				eventAreaTable.transform.localPosition = new Vector3(-425, 21, -10);
				eventAreaTable.transform.localScale = new Vector3(1, 1, 1);	
				
				for(int j = 0 ; j < eventAreaTable.transform.childCount ; j++){
					// Numbering assumes seven plots per table: table 1, child 0 gets id 8. A table
					// with more than seven children would repeat a key, and Dictionary.Add would
					// throw.
					int areaId = i * 7 + j + 1;
					areaTables.Add(string.Format(eventAreaFormat, areaId), eventAreaTable.transform.GetChild(j).gameObject);
				}
			}
			
			instantiatePopUpWindow();
		}
		
		private void Update () {
			
		}		
		
		private void instantiatePopUpWindow(){
			// Unity's bool conversion of a GameObject keeps this popup from being created more
			// than once.
			if(!clonePopUp){
				clonePopUp = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
				clonePopUp.layer = 0;
				
				clonePopUp.transform.parent = MenuAnchor.transform;
				clonePopUp.transform.localPosition = new Vector3(0, 0, -90);
				clonePopUp.transform.localScale = new Vector3(1, 1, 1);		
				
				clonePopUp.SendMessage("SetSize", "Medium");
				clonePopUp.SendMessage("CloseButtonCreate");
			}
		}	
		
	    public void OnArea(GameObject areaObject)
   	    {
	        var areaName = areaObject.name;
	        this.AreaTouched(areaName);
	    }		
		
		public void AreaTouched(string areaName)
		{
		}
		
		public void AreaLongTouched(string areaName)
		{
		}
		
		/// <summary>
		/// areaId is a numeric string such as "8", mapped to the key "EventArea_008"; ids with no
		/// registered plot are ignored.
		/// </summary>
		public void setParam(string areaId, System.Collections.IDictionary areaData, bool isAvailable, FarmItem item, bool isEventArea, Area.AreaOpenState openState)
		{
			string convartedAreaId = string.Format(eventAreaFormat, System.Convert.ToInt32(areaId));
			if(areaTables.ContainsKey(convartedAreaId)){
				UIButtonMessage	button = areaTables[convartedAreaId].GetComponent<UIButtonMessage>();
				if(button != null){
					button.target = gameObject;
					button.functionName = "OnArea";
				}
			
				AreaManager	area = areaTables[convartedAreaId].GetComponent<AreaManager>();
				area.SetAtlasTownFarm(AtlasTownFarm);
				// Only open plots read areaData, so an unopened plot can be passed a null farm
				// box.
				if(openState == Area.AreaOpenState.Open){
					area.IsAvailable = isAvailable;
					area.AreaId = System.Convert.ToInt32(areaId);
					area.AreaData.TownFarmId = System.Convert.ToInt32(	areaData["u_fes_town_farm_id"]);
					area.AreaData.ItemId	= System.Convert.ToInt32(	areaData["farm_item_id"]);
					area.AreaData.AppliPoint = item.AppliPoint;
					// The numeric status is cast directly to Area.ItemState, so server values must
					// match the enum's numbers.
					area.AreaData.State		= (Area.ItemState)System.Enum.ToObject(typeof(Area.ItemState), System.Convert.ToInt32(	areaData["farm_item_status"]));
					area.AreaData.RemainTime= System.Convert.ToInt32(	areaData["rest_time"]);
					// complete_time is read as DateTime ticks.
					area.AreaData.RemainTimeDateTime = new System.DateTime(System.Convert.ToInt64(areaData["complete_time"]));
					area.AreaData.ItemFileName = item.ItemFileName;
					area.IsEventArea = isEventArea;
				} else {
					area.IsAvailable = isAvailable;
					area.AreaId = System.Convert.ToInt32(areaId);
					area.IsEventArea = isEventArea;
				}
				// The collider decides whether the plot can be tapped at all.
				if(isAvailable){
					area.collider.enabled = true;
				} else {
					area.collider.enabled = false;
				}
				
				// OpenState is set before the two update calls because both of them branch on it.
				area.AreaData.OpenState = openState;
			
				area.UpdateFarmItem();
				area.UpdateFarmItemImage();
			}
		}
		
		/// <summary>
		/// Coroutine that adds a temporary WebBaseSceneCreater, queues the four background and
		/// arrow images, polls once a frame until it reports done, then removes the component.
		/// </summary>
		public IEnumerator SetEventFarmBackground (string path1, string path2, string arrow1, string arrow2)
		{
			WebBaseSceneCreater webBaseSceneCreater = gameObject.AddComponent<WebBaseSceneCreater>();
			webBaseSceneCreater.AddSpriteObjectsInfoList(path1, EventFarmBackground1, false, true);
			webBaseSceneCreater.AddSpriteObjectsInfoList(path2, EventFarmBackground2, false, true);
			webBaseSceneCreater.AddSpriteObjectsInfoList(arrow1, EventFarmBackgroundArrow1, false, true);
			webBaseSceneCreater.AddSpriteObjectsInfoList(arrow2, EventFarmBackgroundArrow2, false, true);
			StartCoroutine(webBaseSceneCreater.CreateStart());
			
			while(!webBaseSceneCreater.isDone()){
				yield return null;
			}
			
			Destroy(gameObject.GetComponent<WebBaseSceneCreater>());
		}
		
		public void SetMateFarmLabel(string mateName, bool isAssistFlag, System.Collections.IList assistTime, bool isMate)
		{
			// Throws if no "MateFarmLabel" object exists in the scene.
			var mateFarmLabel = GameObject.Find("MateFarmLabel").gameObject;
			var mateMainLabelName = mateFarmLabel.transform.FindChild("MateMainLabelName").GetComponent<UILabel>();
			mateMainLabelCount = mateFarmLabel.transform.FindChild("MateMainLabelCount").GetComponent<UILabel>();
			
			mateMainLabelName.text = mateName;
			
			if(isMate){
				if(isAssistFlag){
					mateMainLabelCount.text = string.Format("あと{0}回お手伝いできるよ", remainingAssistCount);
				} else {
					// A mate who cannot assist now has no assists left, and the label shows a
					// countdown to the next assist window instead.
					remainingAssistCount = 0;
					
					int day = System.DateTime.Now.Day;
					int month = System.DateTime.Now.Month;
					int year = System.DateTime.Now.Year;
					
					System.TimeSpan timeSpan = System.TimeSpan.Zero;
					bool deteFlag = false;
					// Takes the first entry in list order whose start time today has not passed.
					// Example: at 14:30 with [09:00, 15:00], 15:00 is chosen and the label reads
					// 30 minutes.
					for(int i=0; i < assistTime.Count; i++){
						int j = i;
						System.Collections.IDictionary time = (System.Collections.IDictionary)assistTime[j];
						int assistHour = System.Convert.ToInt32(time["assist_start_hour"]);
						int assistMinute = System.Convert.ToInt32(time["assist_start_minute"]);
						
						System.DateTime sendTime = new System.DateTime(year, month, day, assistHour, assistMinute, 0);
						
						timeSpan = sendTime - System.DateTime.Now;
						
						if(timeSpan.TotalSeconds >= 0){
							deteFlag = true;
							break;
						}
					}

					// If every start time today has passed, the first entry is used for tomorrow.
					// Example: at 16:00, 09:00 the next day gives 17 hours. This requires at least
					// one entry in assistTime.
					if(!deteFlag){
						System.Collections.IDictionary time = (System.Collections.IDictionary)assistTime[0];
						int assistHour = System.Convert.ToInt32(time["assist_start_hour"]);
						int assistMinute = System.Convert.ToInt32(time["assist_start_minute"]);
						
						System.DateTime sendTime = new System.DateTime(year, month, day, assistHour, assistMinute, 0);
						sendTime = sendTime.AddDays(1);
						
						timeSpan = sendTime - System.DateTime.Now;											
					}
					
					// TimeSpan.Hours ignores whole days, which is enough because the target is
					// never more than a day ahead; leftover seconds are dropped.
					if(timeSpan.Hours > 0){
						mateMainLabelCount.text = string.Format("あと{0}時間{1}分でお手伝いできるよ", timeSpan.Hours, timeSpan.Minutes);
					} else {
						mateMainLabelCount.text = string.Format("あと{0}分でお手伝いできるよ", timeSpan.Minutes);
					}
				}
			} else {
				mateMainLabelCount.text = "仲間になるとお手伝いができるよ。";
			}
		}
		
		/// <summary>
		/// Despite the parameter name, callers pass AreaData.TownFarmId.
		/// </summary>
		public void ChangeAssistCount(int townFarmItemId)
		{
			remainingAssistCount--;
			mateMainLabelCount.text = string.Format("あと{0}回お手伝いできるよ", remainingAssistCount);
		
			// Each tap adds the indexed field area_list[n][u_fes_town_farm_id], with n counting up
			// from 0 through assistIndex.
			assistDic.Add("area_list[" + assistIndex + "][u_fes_town_farm_id]", townFarmItemId);			
			assistIndex++;
			
			// At zero, the assist icon is removed from every plot whose active flag is true, and
			// all collected taps are sent in one request.
			if(remainingAssistCount == 0){
                AotSafe.ForEach(AreaActiveLists.Keys, (string areaId) => {
                    if(AreaActiveLists[areaId]){
                        // Uses the same pattern as eventAreaFormat; a key with no plot would make
                        // the indexer throw.
                        string convertedAreaId  = string.Format("EventArea_{0:D3}", System.Convert.ToInt32(areaId));
                        areaTables[convertedAreaId].GetComponent<AreaManager>().DeleteAssistIcon();
                    }
                });
				
				assistDic.Add("mate_sns_id",  PlayerPrefs.GetString("dalsanix_town_mate_sns_id"));
				assistDic.Add("last_tap_date", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				DalsanixMateTownFarmTouchCropApi(assistDic);
			}
		}
		
		/// <summary>
		/// ApiFinish in TownFarmDataAccess handles the reply under its touch-crop case.
		/// </summary>
		private void DalsanixMateTownFarmTouchCropApi(System.Collections.IDictionary sendDic)
		{
			dataAccess.CallApi = "dalsanix_mate_town_farm_touch_crop_api";
			dataAccess.SendData = sendDic;
			dataAccess.ApiBegin(false);
		}
	}
	
}
