/*
 * Runs the party screen. makeTownMain builds the venue's town area from TownPartyData, sets the
 * sky and walls, tells TownAvatarController the town is ready and starts the opening animation.
 * Setting TimerStart to true loads the party time into remainTime. Update then counts it down each
 * frame. On reaching zero it stops the timer, sends the collected items through TownPartyData and
 * shows the finish popup.
 */
using System;
using System.Collections;
using UnityEngine;
using Town.Main;

namespace Town.Party
{
	/// <summary>
	/// パーティー画面のコントローラー
	/// 会場(街)を作り、開始アニメーションの後、制限時間が過ぎたらパーティーを終える
	/// </summary>
	public class TownPartyController : MonoBehaviour
	{
		private const string PARTY_ANIMATION_PATH = "LWFAnimation/PartyAnimation";

		private TownPartyData townPartyData;
		private TownOneAreaInteriorSetter townOneAreaInteriorSetter;
		private TownTwoAreaInteriorSetter townTwoAreaInteriorSetter;
		private TownSkySetter townSkySetter;
		private TownWallInteriorSetter townWallInteriorSetter;
		/// <summary>
		/// Seconds left; counted down only while timerStart is true.
		/// </summary>
		private float remainTime = 0;
		private bool timerStart = false;

		/// <summary>
		/// パーティーの制限時間のカウントを始める(開始アニメーションの終了時)
		/// </summary>
		public bool TimerStart {
			get { return timerStart; }
			set {
				timerStart = value;
				if (value) {
					remainTime = (float)townPartyData.PartyTime;
				}
			}
		}

		private void Awake()
		{
			townPartyData = GameObject.Find("TownPartyData").GetComponent<TownPartyData>();
			townOneAreaInteriorSetter = gameObject.GetComponent<TownOneAreaInteriorSetter>();
			townTwoAreaInteriorSetter = gameObject.GetComponent<TownTwoAreaInteriorSetter>();
			townSkySetter = gameObject.GetComponent<TownSkySetter>();
			townWallInteriorSetter = gameObject.GetComponent<TownWallInteriorSetter>();
		}

		private void Update()
		{
			if (!timerStart) {
				return;
			}
			remainTime -= Time.deltaTime;
			if (remainTime <= 0) {
				// The flag is cleared first, so the item request and the finish popup happen only
				// once.
				timerStart = false;
				// 獲得したアイテムを送信して結果を表示
				townPartyData.RequestTownHomePartyGetItemApi();
				gameObject.GetComponent<TownPartyPopup>().partyFinish();
			}
		}

		/// <summary>
		/// パーティー会場を作る(TownPartyDataのAPI受信後に呼ばれる)
		/// </summary>
		private void makeTownMain()
		{
			GameObject townContainerObj = GameObject.Find("TownContainer");
			IDictionary townInteriorList = townPartyData.GetTownPartsData();
			if (townInteriorList != null) {
				foreach (string areaName in townInteriorList.Keys) {
					// Each key must name a TownPartyConfig.TownArea member; Enum.Parse throws for
					// any other name.
					int areaKey = (int)Enum.Parse(typeof(TownPartyConfig.TownArea), areaName);
					int areaId = townPartyData.GetTownPartAreaId(areaKey);
					// areaId picks the setter and the floor: 1 gives one-area Floor, 2 two-area
					// Floor, 3 one-area SmallFloor and 4 two-area SmallFloor; ids above 4 use the
					// one-area setter with SmallFloor.
					string floorType = (areaId >= 3) ? "SmallFloor" : "Floor";
					GameObject interiorObj;
					if (areaId == 2 || areaId == 4) {
						interiorObj = townTwoAreaInteriorSetter.SetInterior(townContainerObj.transform, floorType, areaName, townPartyData.GetTownInteriorMHouseItemId(areaKey), townPartyData.GetTownInteriorLevel(areaKey), 0);
					} else {
						interiorObj = townOneAreaInteriorSetter.SetInterior(townContainerObj.transform, floorType, areaName, townPartyData.GetTownInteriorMHouseItemId(areaKey), townPartyData.GetTownInteriorLevel(areaKey), 0);
					}
					// With the collider disabled, the venue's interiors do not receive taps or
					// raycasts.
					interiorObj.GetComponent<Collider>().enabled = false;
				}
			}
			townSkySetter.SetSky();
			townWallInteriorSetter.SetWallAll(0);
			// SendMessage reaches finishTownMainInit by name, even though that method is private.
			GameObject.Find("TownAvatarController").SendMessage("finishTownMainInit");

			// パーティー開始アニメーション(終了時にTimerStartが立つ)
			GameObject partyAnimation = (GameObject)Instantiate(Resources.Load(PARTY_ANIMATION_PATH), Vector3.zero, Quaternion.identity);
			partyAnimation.name = "PartyAnimation";
			partyAnimation.transform.parent = GameObject.Find("Anchor").transform;
			partyAnimation.transform.localPosition = new Vector3(-427.0f, 240.0f, -200.0f);
			partyAnimation.transform.localScale = Vector3.one;
			partyAnimation.layer = 0;
		}
	}
}
