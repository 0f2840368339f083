/*
 * Runs one farm plot's crop cycle. Update counts RemainTime down each frame and moves the plot
 * from Seed to Bud to Growth, picking an item when a Bud appears, while HarvestItem, FarmTimeShort
 * and ExchangeArea change the plot on user action. Each of those changes is also written as an
 * encrypted JSON row into the "u_request" table with request_flag "0". The lookups found on the
 * "TownFarmController" object are cached in static fields shared by every instance.
 * SetAtlasTownFarm has to run before a Bud or locked sprite is drawn, because UpdateFarmItemImage
 * assigns that atlas.
 */
using UnityEngine;
using System.Collections.Generic;
using FarmItem = Dalsanix.FarmMate.FarmItem;
using Dalsanix.Story.Mission;

namespace Town.Farm
{
	public class AreaManager : MonoBehaviour
	{	
		private const string appliPointGetIcon = "TownAtelier/AppliPointGetIcon";
		private const string eventPointGetIcon = "TownFarm/EventFarmPointGetIcon";
		private const string eventSpecialPointGetIcon = "TownFarm/EventSpecialFarmPointGetIcon";
		private const string fingerIconPath = "Prefab/FingerIconRight";
		private const string timeShortEffectPath = "TownFarm/PetAssistAnimation";
		
		/// <summary>
		/// Holds the plot's state: item id, growth stage, seconds left in the stage, open state and
		/// the reward points paid at harvest. Awake replaces it with a zeroed placeholder.
		/// </summary>
		public Area AreaData;		
		public BoxCollider collider;
		
		/// <summary>
		/// Set by the countdown block of Update when the stage moves on, and cleared by the second
		/// block in the same frame, so the item pick, sound and sprite refresh run once per change.
		/// </summary>
		private bool isStateChanged;
		
		/// <summary>
		/// Static, so the first Awake fills it and later plots reuse the same component.
		/// </summary>
		private static TownFarmDataAccess dataAccess = null;
		private static DBAccessUtility dbUtil;		
		/// <summary>
		/// The first UISprite among the children. UpdateFarmItemImage swaps it, and the harvest
		/// tween scales it.
		/// </summary>
		private UISprite farmItemImage;
		private static TownFarmController farmController;
		private static TownFarmAreaController areaController;
		
		/// <summary>
		/// Tutorial pointer created by UpdateFarmItemImage while a first harvest is pending. It is
		/// removed through DeleteFingerIcon.
		/// </summary>
		private GameObject fingerIcon;
		
		private UIAtlas atlasTownFarm;
		
		/// <summary>
		/// Looked up lazily in HarvestItem on the first event-mission harvest, then reused.
		/// </summary>
		private StoryMissionCheckController missionCheckController;
		
		/// <summary>
		/// Sent as area_id in every queued request.
		/// </summary>
		public int AreaId
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gates the countdown in Update. It is false from Awake until other code sets it.
		/// </summary>
		public bool IsAvailable
		{
			get;
			set;
		}
		
		/// <summary>
		/// Selects the event item lottery, the event request key, and the event point and mission
		/// bookkeeping.
		/// </summary>
		public bool IsEventArea
		{
			get;
			set;
		}
		
		
		private void Awake()
		{
			// A Seed-state, open placeholder with zeroed fields. Because IsAvailable is false,
			// Update does not tick it until real data arrives.
			AreaData = new Area(0, 0, 0, Area.ItemState.Seed, 0, 0, Area.AreaOpenState.Open, 0, string.Empty, 0);
			
			IsAvailable = false;
			collider = gameObject.GetComponent<BoxCollider>();
			
			// Shared by the four lookups below, so GameObject.Find runs at most once per Awake.
			// Each static is filled only if it is still null.
			GameObject obj = null;
			
			if (dataAccess == null)
			{
				if (obj == null)
				{
					obj = GameObject.Find("TownFarmController").gameObject;
				}
				
				dataAccess = obj.GetComponent<TownFarmDataAccess>();
			}
			
			if (dbUtil == null)
			{
				if (obj == null)
				{
					obj = GameObject.Find("TownFarmController").gameObject;
				}

				dbUtil = obj.GetComponent<DBAccessUtility>();
			}
			
			if (farmController == null)
			{
				if (obj == null)
				{
					obj = GameObject.Find("TownFarmController").gameObject;
				}

				farmController = obj.GetComponent<TownFarmController>();
			}
			
			if (areaController == null)
			{
				if (obj == null)
				{
					obj = GameObject.Find("TownFarmController").gameObject;
				}
				
				areaController = obj.GetComponent<TownFarmAreaController>();
			}
			
			farmItemImage = gameObject.GetComponentInChildren<UISprite>();
			
			// Forwards drags that start on this plot to the main camera's UIDraggableCamera.
			gameObject.GetComponent<UIDragCamera>().draggableCamera = Camera.main.GetComponent<UIDraggableCamera>();
		}
		
		// Update is called once per frame
		private void Update ()
		{
			// Counting runs only on available, open plots that have not reached Growth. Growth is
			// final until a harvest or exchange resets it. For example, RemainTime 0.3 with
			// deltaTime 0.5 becomes -0.2 and the stage advances. The negative overshoot is kept,
			// and SetNextItem uses it.
			if (IsAvailable && AreaData.State != Area.ItemState.Growth && AreaData.OpenState == Area.AreaOpenState.Open)
			{
				AreaData.RemainTime -= Time.deltaTime;
				
				if (AreaData.RemainTime <= 0)
				{
					switch (AreaData.State)
					{
						case Area.ItemState.Seed:
							AreaData.State = Area.ItemState.Bud;
							isStateChanged = true;						
							break;
						
						case Area.ItemState.Bud:
							AreaData.State = Area.ItemState.Growth;
							isStateChanged = true;						
							break;
					}
				}
			}
			
			// Applies the effects of a stage change detected above or set earlier in the frame.
			if (isStateChanged)
			{
				isStateChanged = false;
				
				switch (AreaData.State)
				{
					// On reaching Bud, the item already assigned to the plot is used. If none is
					// found, a new one is drawn, and on event plots the event lottery result
					// replaces the normal draw. SetNextItem then restarts the timer for the Bud
					// stage.
					case Area.ItemState.Bud:
						FarmItem data = dataAccess.GetFarmItem(AreaData.ItemId, IsEventArea);
						if (data == null)
						{
							data = dataAccess.LotNextFarmItem();
							if (IsEventArea)
							{
								data = dataAccess.LotNextEventFarmItem();
							}
						}
						SetNextItem(data);
						farmController.SoundPlayer.Play("se.u10.mp3", SoundPlayer.UseType.ExclusiveSE);
					break;
					
					case Area.ItemState.Growth:
						farmController.SoundPlayer.Play("se.u10.mp3", SoundPlayer.UseType.ExclusiveSE);
					break;
				}
				
				UpdateFarmItemImage();
			}
		}
		
		
		/// <summary>
		/// Makes nextItem the plot's Bud item, queues the change, and restarts the countdown to
		/// Growth, shortened by any time already overrun.
		/// </summary>
		public void SetNextItem(FarmItem nextItem)
		{
			// The overshoot in seconds. When this is called from Update, RemainTime is at or below
			// zero, so diffTime is zero or positive.
			float diffTime = AreaData.RemainTime * -1;
			
			DBAccessUtility.InsertCondition cond = new DBAccessUtility.InsertCondition();
			
			Dictionary<string, object> contentDic = new Dictionary<string, object>();
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString(), AreaId);
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.farm_item_id.ToString(), nextItem.ItemId);
			// Example: RemainTime -0.4 and PickTime 300 give 299.6, and Convert.ToInt32 rounds
			// that to 300 seconds for grow_date.
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.grow_date.ToString(), dbUtil.ConvertToUnixTimestamp(System.DateTime.Now.ToUniversalTime(), System.Convert.ToInt32(nextItem.PickTime - diffTime)));
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.grow_level.ToString(), 1);
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString(), 0);
			// The payload is serialized to JSON and stored encrypted in hash_value. The four
			// request writers in this class build the row the same way.
			string content = MiniJSON.Json.Serialize(contentDic);
			
			cond.TableName = "u_request";
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.hash_value.ToString(), dbUtil.Encrypt(content));
		
			// Event plots queue under a separate request key. The other columns are shared.
			if (!IsEventArea)
			{
				cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "town_farm_touch_crop_api");
			}
			else
			{
				cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "dalsanix_town_farm_touch_crop_api");
			}
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString(), "0");
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.timestamp.ToString(), dbUtil.ConvertToUnixTimestamp(System.DateTime.Now.ToUniversalTime(), 0));
			dbUtil.DBInsert(cond);
		
			// Local state changes only after the row is inserted. The rewards are copied from the
			// item here so that a later harvest can pay them.
			AreaData.ItemId = nextItem.ItemId;
			AreaData.State = Area.ItemState.Bud;
			AreaData.RemainTime = nextItem.PickTime - diffTime;
			AreaData.AppliPoint = nextItem.AppliPoint;
			AreaData.RankPoint = nextItem.RankCoin;
			AreaData.ItemFileName = nextItem.ItemFileName;
			AreaData.EffectPoint = nextItem.EventPoint;
			AreaData.SpecialEffectPoint = nextItem.SpecialEventPoint;
			UpdateFarmItemImage();
		}
		
		
		/// <summary>
		/// Pays out the current crop and replants. It draws the next item, queues a request
		/// carrying the rewards, adds the points to PlayerPrefs, plays the shrink tween, resets the
		/// plot to a 60-second Seed, and moves the harvest notification.
		/// </summary>
		public void HarvestItem()
		{
			FarmItem nextFarmData = dataAccess.LotNextFarmItem();
			if (IsEventArea)
			{
				nextFarmData = dataAccess.LotNextEventFarmItem();
			}
			// Only ItemId changes here, so the point fields read below still belong to the crop
			// being harvested.
			AreaData.ItemId = nextFarmData.ItemId;
			
			DBAccessUtility.InsertCondition cond = new DBAccessUtility.InsertCondition();
			
			Dictionary<string, object> contentDic = new Dictionary<string, object>();
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString(), AreaId);
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.farm_item_id.ToString(), AreaData.ItemId);
			// A grow_date 60 seconds ahead with grow_level 0 matches the Seed reset with
			// RemainTime 60 further down.
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.grow_date.ToString(), dbUtil.ConvertToUnixTimestamp(System.DateTime.Now.ToUniversalTime(), System.Convert.ToInt32(60f)));
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.grow_level.ToString(), 0);
			// The app point and rank bonus are sent together, and only when the app point is
			// positive. For example, AppliPoint 5 with RankPoint 2 sends 7, while AppliPoint 0
			// sends nothing even if RankPoint is set.
			if (AreaData.AppliPoint > 0)
			{
				contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString(), AreaData.AppliPoint + AreaData.RankPoint);
			}
			if (IsEventArea)
			{
				contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.get_farm_point.ToString(), AreaData.EffectPoint);
				contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.get_special_farm_point.ToString(), AreaData.SpecialEffectPoint);
			}
			string content = MiniJSON.Json.Serialize(contentDic);
			
			cond.TableName = "u_request";
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.hash_value.ToString(), dbUtil.Encrypt(content));
		
			if (!IsEventArea)
			{
				cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "town_farm_touch_crop_api");
			}
			else
			{
				cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "dalsanix_town_farm_touch_crop_api");
			}
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString(), "0");
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.timestamp.ToString(), dbUtil.ConvertToUnixTimestamp(System.DateTime.Now.ToUniversalTime(), 0));
			dbUtil.DBInsert(cond);
			
			// The local running total gets the same sum that was sent.
			if (AreaData.AppliPoint > 0)
			{
				int appliPoint = PlayerPrefs.GetInt("appli_point");
				appliPoint = appliPoint + AreaData.AppliPoint + AreaData.RankPoint;
				PlayerPrefs.SetInt("appli_point", appliPoint);
			}
			
			if (IsEventArea)
			{
				// These stay 0 when the plot gives no points of that kind, so the mission counter
				// receives only this harvest's gain. For example, EffectPoint 3 with
				// SpecialEffectPoint 0 passes (3, 0).
				int eventPoint = 0;
				if (AreaData.EffectPoint > 0)
				{
					eventPoint = PlayerPrefs.GetInt("dalsanix_farm_effect_point");
					eventPoint = eventPoint + AreaData.EffectPoint;
					PlayerPrefs.SetInt("dalsanix_farm_effect_point", eventPoint);
				}
				
				int specialEventPoint = 0;
				if (AreaData.SpecialEffectPoint > 0)
				{
					specialEventPoint = PlayerPrefs.GetInt("dalsanix_sp_farm_effect_point");
					specialEventPoint = specialEventPoint + AreaData.SpecialEffectPoint;
					PlayerPrefs.SetInt("dalsanix_sp_farm_effect_point", specialEventPoint);
				}
				
				// Mission counting happens only when the mission flag is 1 and the mission type is
				// 2 or 4.
				if (PlayerPrefs.GetInt("is_dalsanix_mission") == 1)
				{
					if (PlayerPrefs.GetInt("dalsanix_mission_type") == 2 || PlayerPrefs.GetInt("dalsanix_mission_type") == 4)
					{
						if (missionCheckController == null)
						{
							missionCheckController = GameObject.Find("DalsanixMissionCheckController").GetComponent<StoryMissionCheckController>();
						}
						
						missionCheckController.AddPointMissionOwnCount(eventPoint, specialEventPoint);
					}
				}
			}
			
			// The tween starts from the sprite's current scale. The points are not cleared here,
			// because FarmScaleChangeFinish still reads them to show the reward icons.
			TweenScale tween = farmItemImage.GetComponent<TweenScale>();
			tween.from = new Vector3(farmItemImage.transform.localScale.x, farmItemImage.transform.localScale.y, 1);
			tween.Play(true);
			farmController.SoundPlayer.Play("se.u10.mp3", SoundPlayer.UseType.ExclusiveSE);
			
			//次に表示する
			System.DateTime tempDateTime = new System.DateTime(0);
			System.DateTime alarmTime = new System.DateTime(0);
			double remainTime = 0;
			
			// Seed hides the sprite in UpdateFarmItemImage, and its 60 seconds must match the
			// grow_date queued above.
			AreaData.State = Area.ItemState.Seed;
			AreaData.RemainTime = 60;
			UpdateFarmItemImage();
			
			//ローカル通知の更新
			tempDateTime = System.DateTime.Now;
			// The alarm time is now plus 60 seconds plus the new item's PickTime. For example,
			// PickTime 300 puts the alarm 360 seconds ahead.
			remainTime = GetRemainingHarvestTime ();
			alarmTime = tempDateTime.AddSeconds (remainTime);
			LocalNotificationUtility.UpdateLocalNotificationHarvest (alarmTime, false);

			if (IsEventArea)
			{
				//エリアコントローラの更新
				areaController.UpdateEventHarvestTime (alarmTime, false);
			}
			
			// Flushes the point totals written above.
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// Refreshes the status window and then shows one icon for each nonzero reward, in the
		/// order app point, special point, event point. Each icon gets the next counter value, so
		/// three rewards get counters 0, 1 and 2. The shown points are then zeroed, so a second
		/// call shows nothing. RankPoint is left as it is.
		/// </summary>
		public void FarmScaleChangeFinish()
		{
			GameObject obj = GameObject.Find("BaseWindowController");
			BaseWindowController baseWindowController = obj.GetComponent<BaseWindowController>();
			baseWindowController.StatusUpdate();
			
			int counter = 0;
			if (AreaData.AppliPoint > 0)
			{
				DisplayAppliPointGetIcon(AreaData.AppliPoint + AreaData.RankPoint, counter);
				counter++;
			}
			
			if (AreaData.SpecialEffectPoint > 0)
			{
				DisplayEventSpecialPointGetIcon(AreaData.SpecialEffectPoint, counter);
				counter++;
			}
			
			if (AreaData.EffectPoint > 0)
			{
				DisplayEventPointGetIcon(AreaData.EffectPoint, counter);
				counter++;
			}
			
			AreaData.AppliPoint = 0;
			AreaData.EffectPoint = 0;
			AreaData.SpecialEffectPoint = 0;
			
			// Only on the first-harvest tutorial, a comment is shown and the area finger icon is
			// removed.
			if (UserData.IsFirstFarmItem)
			{
				farmController.DisplayTutorialFirstHarvestComment();
				areaController.DeleteAreaFingerIcon();
			}
		}
		
		public void DeleteFingerIcon()
		{
			// Unity's overloaded null check treats an already destroyed icon as null, so a
			// repeated call does nothing.
			if (fingerIcon != null)
			{
				Destroy(fingerIcon);
			}
		}
		
		/// <summary>
		/// Cuts the current stage's remaining time by effectPoint seconds. RemainTime is first
		/// rounded with Convert.ToInt32, so 120.6 with effectPoint 30 gives 91. The result can drop
		/// below zero, in which case the next eligible Update advances the stage.
		/// </summary>
		public void FarmTimeShort(int effectPoint)
		{
			int reducedTime = System.Convert.ToInt32(AreaData.RemainTime) - effectPoint;
		
			DBAccessUtility.InsertCondition cond = new DBAccessUtility.InsertCondition();
			
			Dictionary<string, object> contentDic = new Dictionary<string, object>();
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString(), AreaId);
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.farm_item_id.ToString(), AreaData.ItemId);
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.grow_date.ToString(), dbUtil.ConvertToUnixTimestamp(System.DateTime.Now.ToUniversalTime(), reducedTime));
			// Sends the current stage as its integer enum value, unlike the fixed levels used by
			// the other writers.
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.grow_level.ToString(), (int)AreaData.State);
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString(), 0);
			string content = MiniJSON.Json.Serialize(contentDic);
			
			cond.TableName = "u_request";
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.hash_value.ToString(), dbUtil.Encrypt(content));
			
			if (!IsEventArea)
			{
				cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "town_farm_touch_crop_api");
			}
			else
			{
				cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "dalsanix_town_farm_touch_crop_api");
			}
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString(), "0");
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.timestamp.ToString(), dbUtil.ConvertToUnixTimestamp(System.DateTime.Now.ToUniversalTime(), 0));
			dbUtil.DBInsert(cond);
			
			AreaData.RemainTime = reducedTime;
			
			// The effect is parented to the plot and put on its layer, so the same camera renders
			// it at the given offset.
			GameObject effectObj = (GameObject)Instantiate(Resources.Load(timeShortEffectPath), Vector3.zero, Quaternion.identity);
			effectObj.layer = this.gameObject.layer;
			effectObj.transform.parent = transform;
			effectObj.transform.localPosition = new Vector3(-30f, 50f, -150f);
			effectObj.transform.localScale = new Vector3(1f, 1f, 1f);
			
			// Only event plots refresh the area controller's event harvest times.
			if (IsEventArea)
			{
				areaController.UpdateEventHarvestAll();
			}
		}
		
		/// <summary>
		/// Replants the plot with a fresh draw whatever its stage, and reopens it as a 60-second
		/// Seed with its app and event points zeroed. No points are paid.
		/// </summary>
		public void ExchangeArea()
		{
			//次に表示する
			System.DateTime tempDateTime = new System.DateTime(0);
			System.DateTime alarmTime = new System.DateTime(0);
			double remainTime = 0;
			
			FarmItem nextFarmData = dataAccess.LotNextFarmItem();
			if (IsEventArea)
			{
				nextFarmData = dataAccess.LotNextEventFarmItem();
			}
			AreaData.ItemId = nextFarmData.ItemId;
			
			DBAccessUtility.InsertCondition cond = new DBAccessUtility.InsertCondition();
			
			Dictionary<string, object> contentDic = new Dictionary<string, object>();
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString(), AreaId);
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.farm_item_id.ToString(), AreaData.ItemId);
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.grow_date.ToString(), dbUtil.ConvertToUnixTimestamp(System.DateTime.Now.ToUniversalTime(), System.Convert.ToInt32(60f)));
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.grow_level.ToString(), 0);
			contentDic.Add(FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString(), 0);
			string content = MiniJSON.Json.Serialize(contentDic);
			
			cond.TableName = "u_request";
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.hash_value.ToString(), dbUtil.Encrypt(content));
			
			if (!IsEventArea)
			{
				cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "town_farm_touch_crop_api");
			}
			else
			{
				cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString(), "dalsanix_town_farm_touch_crop_api");
			}
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString(), "0");
			cond.Condition.Add(FarmConfig.CACHE_TABLE_COLUMN.timestamp.ToString(), dbUtil.ConvertToUnixTimestamp(System.DateTime.Now.ToUniversalTime(), 0));
			dbUtil.DBInsert(cond);
			
			// Setting OpenState to Open here makes Update start counting again on an available
			// plot.
			AreaData.State = Area.ItemState.Seed;
			AreaData.RemainTime = 60;
			AreaData.AppliPoint = 0;
			AreaData.OpenState = Area.AreaOpenState.Open;
			AreaData.EffectPoint = 0;
			AreaData.SpecialEffectPoint = 0;
			UpdateFarmItemImage();
			
			//ローカル通知の更新
			tempDateTime = System.DateTime.Now;
			remainTime = GetRemainingHarvestTime ();
			alarmTime = tempDateTime.AddSeconds (remainTime);
			LocalNotificationUtility.UpdateLocalNotificationHarvest (alarmTime, false);
			
			//エリアコントローラの更新
			areaController.UpdateEventHarvestTime (alarmTime, false);
		}
		
		/// <summary>
		/// Chooses the sprite from OpenState and State. Seed hides it, Bud shows an atlas sprite,
		/// and Growth downloads the item's image by its file name. A plot that is not open shows
		/// the extend button whether or not it is available, since both branches are identical.
		/// </summary>
		public void UpdateFarmItemImage()
		{
			bool useNetImg = false;
			
			if (AreaData.OpenState == Area.AreaOpenState.Open)
			{
				switch (AreaData.State)
				{
					case Area.ItemState.Seed:
						farmItemImage.enabled = false;
					break;
					
					case Area.ItemState.Bud:
						farmItemImage.enabled = true;
						farmItemImage.atlas = atlasTownFarm;						
						farmItemImage.spriteName = "imgFarm00";
					break;
					
					case Area.ItemState.Growth:
						farmItemImage.enabled = true;
						farmItemImage.spriteName = string.Empty;
						useNetImg = true;
					break;					
				}
				
				if (useNetImg)
				{
					string imgUrl = "http://cdn.example/" + AreaData.ItemFileName + ".png";
				
					Vector3 pos = new Vector3(farmItemImage.gameObject.transform.localPosition.x, farmItemImage.gameObject.transform.localPosition.y, farmItemImage.gameObject.transform.localPosition.z);
					Vector3 scale = new Vector3(160f, 160f, 1f);
					// The download runs as a coroutine and places the image at the sprite's
					// current position with a fixed 160 by 160 scale.
					StartCoroutine(NGUIImageSetter.ImgSetUrl(imgUrl, farmItemImage.gameObject, pos, pos, scale));
					
					// The pointer appears only once, because IsFirstHarvest is cleared as soon as
					// it is created.
					if (AreaData.State == Area.ItemState.Growth && areaController.IsFirstHarvest)
					{
						fingerIcon = (GameObject)Instantiate(Resources.Load(fingerIconPath), Vector3.zero, Quaternion.identity);
						fingerIcon.layer = this.gameObject.layer;
						fingerIcon.transform.parent = transform;
						fingerIcon.transform.localPosition = new Vector3(30f, -30f, -50f);
						fingerIcon.transform.localScale = new Vector3(1f, 1f, 1f);
						
						RepeatObjectHandler objHandler = fingerIcon.GetComponent<RepeatObjectHandler>();
						objHandler.Vec3PositionStart = fingerIcon.transform.localPosition;
						objHandler.IsSwing = true;
						
						areaController.IsFirstHarvest = false;
					}
				}
			}
			else if (IsAvailable)
			{
				farmItemImage.enabled = true;
				farmItemImage.atlas = atlasTownFarm;				
				farmItemImage.spriteName = "BtnFarmExtend";
			}
			else
			{
				farmItemImage.enabled = true;
				farmItemImage.atlas = atlasTownFarm;				
				farmItemImage.spriteName = "BtnFarmExtend";
			}
			
			// Atlas sprites are sized to their native pixels, while the downloaded image keeps the
			// scale given to the setter.
			if (!useNetImg)
			{
				UIWidget widget = farmItemImage.transform.GetComponent<UIWidget>();
				if (widget != null)
				{
					widget.MakePixelPerfect();
				}
				else
				{
					farmItemImage.transform.localScale = Vector3.one;
				}
			}
		}
		
		/// <summary>
		/// アプリチアイテム獲得アイコンを再生します。
		/// </summary>
		/// <param name='appliPoint'>
		/// アプリチポイント
		/// </param>
		/// <param name='counter'>
		/// 現在実行されているエフェクトの数
		/// </param>
		public void DisplayAppliPointGetIcon(int appliPoint, int counter)
		{
			GameObject iconObj = (GameObject)Instantiate(Resources.Load(appliPointGetIcon), Vector3.zero, Quaternion.identity);
			iconObj.layer = this.gameObject.layer;
			iconObj.transform.parent = transform;	
			
			iconObj.transform.localPosition = new Vector3(0f, 0f, -100f);
			iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
			
			AppliPointGetIconController appliPointGetIconController = iconObj.GetComponent<AppliPointGetIconController>();
			appliPointGetIconController.SetAppliPoint(appliPoint);
			
			TweenAlpha[] tweenAlpha = iconObj.transform.GetComponentsInChildren<TweenAlpha>();
			foreach (TweenAlpha m in tweenAlpha)
			{
				// The stagger comes from the counter. Counter 2 gives a 0.8-second fade and a
				// 0.8-second position delay, while counter 0 gives a 0.01-second fade and no
				// delay.
				m.duration = counter != 0 ? counter * 0.4f : 0.01f;
			}
			
			TweenPosition[] tweenPosition = iconObj.transform.GetComponentsInChildren<TweenPosition>();
			foreach (TweenPosition m in tweenPosition)
			{
				m.delay = counter != 0 ? counter * 0.4f : 0f;
			}
		}
		
		/// <summary>
		/// イベントポイント獲得アイコンを再生します。
		/// </summary>
		/// <param name='eventPoint'>
		/// イベントポイント
		/// </param>
		/// <param name='counter'>
		/// 現在実行されているエフェクトの数
		/// </param>
		public void DisplayEventPointGetIcon(int eventPoint, int counter)
		{
			GameObject iconObj = (GameObject)Instantiate(Resources.Load(eventPointGetIcon), Vector3.zero, Quaternion.identity);
			iconObj.layer = this.gameObject.layer;
			iconObj.transform.parent = transform;	
			
			iconObj.transform.localPosition = new Vector3(0f, 0f, -100f);
			iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
			
			AppliPointGetIconController appliPointGetIconController = iconObj.GetComponent<AppliPointGetIconController>();
			// The event icon reuses the app point icon controller to show its number.
			appliPointGetIconController.SetAppliPoint(eventPoint);
			
			TweenAlpha[] tweenAlpha = iconObj.transform.GetComponentsInChildren<TweenAlpha>();
			foreach (TweenAlpha m in tweenAlpha)
			{
				m.duration = counter != 0 ? counter * 0.4f : 0.01f;
			}
			
			TweenPosition[] tweenPosition = iconObj.transform.GetComponentsInChildren<TweenPosition>();
			foreach (TweenPosition m in tweenPosition)
			{
				m.delay = counter != 0 ? counter * 0.4f : 0f;
			}
		}
		
		/// <summary>
		/// スペシャルイベントポイント獲得アイコンを再生します。
		/// </summary>
		/// <param name='eventSpecialPoint'>
		/// スペシャルイベントポイント
		/// </param>
		/// <param name='counter'>
		/// 現在実行されているエフェクトの数
		/// </param>
		public void DisplayEventSpecialPointGetIcon(int eventSpecialPoint, int counter)
		{
			GameObject iconObj = (GameObject)Instantiate(Resources.Load(eventSpecialPointGetIcon), Vector3.zero, Quaternion.identity);
			iconObj.layer = this.gameObject.layer;
			iconObj.transform.parent = transform;	
			
			iconObj.transform.localPosition = new Vector3(0f, 0f, -100f);
			iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
			
			AppliPointGetIconController appliPointGetIconController = iconObj.GetComponent<AppliPointGetIconController>();
			// The special icon also shows its number through the app point icon controller, with
			// the same stagger as the other icons.
			appliPointGetIconController.SetAppliPoint(eventSpecialPoint);
			
			TweenAlpha[] tweenAlpha = iconObj.transform.GetComponentsInChildren<TweenAlpha>();
			foreach (TweenAlpha m in tweenAlpha)
			{
				m.duration = counter != 0 ? counter * 0.4f : 0.01f;
			}
			
			TweenPosition[] tweenPosition = iconObj.transform.GetComponentsInChildren<TweenPosition>();
			foreach (TweenPosition m in tweenPosition)
			{
				m.delay = counter != 0 ? counter * 0.4f : 0f;
			}
		}
		
		/// <summary>
		/// タウンファーム用アトラスをセットする
		/// </summary>
		/// <param name="atlas">アトラス</param>
		public void SetAtlasTownFarm(UIAtlas atlas)
		{
			// UpdateFarmItemImage assigns this atlas for Bud and locked plots, so it has to be set
			// before those sprites are drawn.
			this.atlasTownFarm = atlas;
		}
		
		public float GetRemainingHarvestTime()
		{
			// Returns the seconds until Growth. In Seed, RemainTime covers only the seed wait, so
			// the Bud wait of the current item is added, and 40 seconds left with PickTime 300
			// gives 340. In Bud it is returned as is, and in Growth it is zero or negative.
			float remainTime = AreaData.RemainTime;
			if (AreaData.State == Area.ItemState.Seed)
			{
				FarmItem bffIref = dataAccess.GetFarmItem(AreaData.ItemId, IsEventArea);
				remainTime += bffIref.PickTime;
			}
			return remainTime;
		}
	}
}
