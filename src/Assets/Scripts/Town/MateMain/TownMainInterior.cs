/*
 * Each placed interior puts one status icon on itself at Start. Outside a trial visit, and when
 * TownMainData.SetCleanFlag returns non-zero, it shows the friend-time icon if the parent's
 * grade-up time flag is 1. Otherwise it shows the clean icon and raises cleanFlg, which other code
 * reads through GetCleanFlag.
 */
using UnityEngine;
using FiveRocks.WebApi.MateLibrary;
using FiveRocks.WebAPI;


namespace Town.MateMain
{
	public class TownMainInterior:MonoBehaviour
	{

		private bool cleanFlg = false;
		TownMainData TownMainData;
		GameObject GreadUpIcon;
	

		void Awake ()
		{
			TownMainData = GameObject.Find ("TownMainData").GetComponent<TownMainData> ();
		}

		void Start ()
		{
			// If an object named TrialVisitData exists in the scene, Start returns before creating
			// any icon.
			if(GameObject.Find("TrialVisitData") != null) return;

			// The flag is looked up by the parent transform, so each interior must sit under its
			// area slot.
			int gradeUpTimeFlag = TownMainData.GetInteriorGradeUpTimeFlg (gameObject.transform.parent.transform);

			// A zero result suppresses both icons.
			int startFlag = TownMainData.SetCleanFlag ();

			//アイコンの優先順位は お友達お茶会中 > 汚れ
			if (startFlag != 0) {

					if (gradeUpTimeFlag == 1) {
					MakeUpFriendTimeIcon ();
				} else {
					CleanTimeChecker ();
				}

			}
		}
	
		void Update ()
		{
		}

		public void SetCleanFlag (bool flag)
		{
			cleanFlg = flag;
		}

		public bool GetCleanFlag ()
		{
			return cleanFlg;
		}

		private void CleanTimeChecker ()
		{
			// GreadUpIcon is only read here, so the clean icon is created whenever it is still
			// null.
			if (GreadUpIcon == null) {
					MakeCleanIcon ();
					cleanFlg = true;
			}
		}

		private void MakeCleanIcon ()
		{
			GameObject cleanIcon = (GameObject)Instantiate (Resources.Load ("TownMainMate/CleanIcon"), Vector3.zero, Quaternion.identity);
			cleanIcon.name = "CleanIcon";
			cleanIcon.layer = 9;
			// Parenting happens before the local scale and position are set. This makes (0, 90, 0)
			// an offset above this interior rather than a world position.
			cleanIcon.transform.parent = this.transform;
			cleanIcon.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			cleanIcon.transform.localPosition = new Vector3 (0, 90, 0);
		}

		private void MakeUpFriendTimeIcon ()
		{
			GameObject gradeUpIcon = (GameObject)Instantiate (Resources.Load (TownMainMateConfig.TiME_ICON_OBJ_RESOUCES_PATH), Vector3.zero, Quaternion.identity);
			gradeUpIcon.name = TownMainMateConfig.FRIEND_TIME_ICON_NAME;
			gradeUpIcon.layer = 9;
			gradeUpIcon.transform.parent = this.transform;
			gradeUpIcon.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			gradeUpIcon.transform.localPosition = new Vector3 (0, 90, 0);
		}

		private void MakeCurtainIcon ()
		{
			GameObject curtainIcon = null;
			// The name of the object three levels up picks the curtain size: "Floor" gets the
			// large prefab, and anything else gets the small one.
			if (gameObject.transform.parent.transform.parent.transform.parent.name == "Floor") {
				curtainIcon = (GameObject)Instantiate (Resources.Load (TownMainMateConfig.CURTAIN_ICON_OBJ_RESOUCES_PATH), Vector3.zero, Quaternion.identity);
				curtainIcon.name = "CurtainIcon";
			} else {
				curtainIcon = (GameObject)Instantiate (Resources.Load (TownMainMateConfig.SMALL_CURTAIN_ICON_OBJ_RESOUCES_PATH), Vector3.zero, Quaternion.identity);
				curtainIcon.name = "SmallCurtainIcon";
			}

			curtainIcon.layer = 9;
			// The curtain attaches to the interior's parent, so it sits beside the interior rather
			// than under it.
			curtainIcon.transform.parent = gameObject.transform.parent.transform;
			curtainIcon.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			curtainIcon.transform.localPosition = new Vector3 (0, 90, 0);
		}

		private void SetRepeatObjectHandler (GameObject iconObj)
		{
			// Interval 5 and Distance 5 are set on the component returned by GetComponent after it
			// is added.
			iconObj.AddComponent<RepeatObjectHandler> ();
			iconObj.GetComponent<RepeatObjectHandler> ().Interval = 5.0f;
			iconObj.GetComponent<RepeatObjectHandler> ().Distance = 5.0f;
		}

	}
}
