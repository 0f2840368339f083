/*
 * Spawns tappable butterflies on a timer. Start requests the tap game settings from TownMainData.
 * Update waits until a nonzero appearance cycle is known, schedules the first appearance that many
 * seconds ahead, and then checks the schedule every frame. Each spawn schedules the next one.
 */
using UnityEngine;
using System;
using MiniJSON;
using SmoothMoves;

namespace Town.Main
{
	public class TownTapGame : MonoBehaviour {
		
		public GameObject MissionCheckController;
		private TownMainData TownMainData;
		
		private DateTime dtNow = new DateTime(0);
		private DateTime dtTapGameDate = new DateTime(0);
		
		void Awake() {
			TownMainData = GameObject.Find("TownMainData").GetComponent<TownMainData>();
		}
		
		// Use this for initialization
		void Start () {
			TownMainData.RequestTownMainTapGameApi();
		}
		
		// Update is called once per frame
		void Update () {
			// A Ticks value of zero means nothing has been scheduled yet; while
			// TapGameAppearCycles is also 0, nothing happens.
			if (TownMainData.TapGameAppearCycles != 0 && dtTapGameDate.Ticks == 0) {
				NextSetTime();
			} else if (dtTapGameDate.Ticks != 0) {
				CheckButterfly();
			} else { // dtTapGameDate が 0 ticksだったら TapGameAppearCycles も 0
				
			}
		}
		
		private void CheckButterfly() {
			dtNow = DateTime.Now;
			if (dtTapGameDate.Ticks <= dtNow.Ticks) {
				if (GameObject.Find("Butterfly") == null) {
					MakeUpButterfly();
					NextSetTime();
				} else {
					GameObject[] tempObjectList = GameObject.FindGameObjectsWithTag("Butterfly");
					// At the maximum count nothing spawns and the time is not moved on, so the
					// check repeats every frame until the count drops.
					if (tempObjectList.Length < TownMainData.TapGameMaxAppearCount) {
						MakeUpButterfly();
						NextSetTime();
					}
				}
			}
		}
		
		/// <summary>
		/// ミッションチェックを生成する(タップゲームAPI受信後に呼ばれる)
		/// </summary>
		private void makeMissionCheck() {
			// Unity adds a (Clone) suffix to the names of instances, so this finds an earlier copy
			// and keeps at most one.
			if (GameObject.Find("MissionCheckController(Clone)") == null) {
				Instantiate(MissionCheckController);
			}
		}
		
		private void NextSetTime() {
			dtNow = DateTime.Now;
			dtTapGameDate = dtNow.AddSeconds(TownMainData.TapGameAppearCycles);
		}
		
		private void MakeUpButterfly() {
			GameObject tempButterfly = (GameObject) Instantiate(Resources.Load("TownMain/Butterfly"), Vector3.zero, Quaternion.identity);
			int tempX = 0;
			tempButterfly.name = "Butterfly";
			tempButterfly.layer = 9;
			tempButterfly.transform.parent = GameObject.Find("PinchPanel").transform;
			tempButterfly.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			tempButterfly.transform.localPosition = new Vector3(-1281, 30, -100);
			
			// The target x grows by 854 per extension; for example, GetExtendeNum 2 gives 2135 +
			// 1708 = 3843, while the start x is -1281.
			tempX = 2135 + (854*TownMainData.GetExtendeNum());
			
			tempButterfly.transform.GetComponent<Butterfly>().ButterflyPosition = new Vector3(tempX ,30, -100);
		}
	}
}
