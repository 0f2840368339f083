/*
 * Floats a tappable icon above a town interior, at a height set by that interior's category, and
 * hands it to a RepeatObjectHandler. Tapping it plays a sound, clears the interior's clean flag,
 * reports a count of "1" with a local timestamp through TownMainData, then destroys the icon.
 */
using Town.Main;
using UnityEngine;

namespace Town.MateMain
{
	public class CleanIcon : MonoBehaviour
	{

		private TownMainData TownMainData;
		private TownMainInterior TownMainInterior;
		DBAccessUtility DBAccessUtility;

		private void Awake ()
		{
			// Scene objects are looked up by name here in Awake, so TownMainData is already set
			// when Start reads the category.
			TownMainData = GameObject.Find ("TownMainData").GetComponent<TownMainData> ();
			DBAccessUtility = GameObject.Find ("TownMainController").GetComponent<DBAccessUtility> ();
		}

		private void Start ()
		{
			// The icon must sit directly under the interior object, and its grandparent is what
			// TownMainData is asked about. For example, category 5 puts the icon at y 180, while
			// an unlisted category leaves the prefab's position unchanged.
			TownMainInterior = transform.parent.gameObject.GetComponent<TownMainInterior> ();
			switch (TownMainData.GetInteriorCategoryId (transform.parent.transform.parent)) {
				case 10:
				transform.localPosition = new Vector3 (0F, 40F, -40F);
				break;
				case 2:
				case 3:
				case 7:
				case 8:
				transform.localPosition = new Vector3 (0F, 70F, -40F);
				break;
				case 11:
				transform.localPosition = new Vector3 (0F, 100F, -40F);
				break;
				case 4:
				case 6:
				case 9:
				transform.localPosition = new Vector3 (0F, 150F, -40F);
				break;
				case 5:
				transform.localPosition = new Vector3 (0F, 180F, -40F);
				break;
			default:
				break;
			}
			gameObject.AddComponent<RepeatObjectHandler> ();
			gameObject.GetComponent<RepeatObjectHandler> ().Interval = 5F;
			gameObject.GetComponent<RepeatObjectHandler> ().Distance = 5F;
		}

		private void Update ()
		{
		}

		/// <summary>
		/// TownMainInterior is assigned in Start, so this relies on Start having run. The
		/// interior's part id comes from the grandparent transform.
		/// </summary>
		private void OnClick ()
		{
			//SE
			SoundPlayer.GetInstance ().Play ("se.u07.mp3", SoundPlayer.UseType.ExclusiveSE);
			//画像を非表示
			TownMainInterior.SetCleanFlag (false);
			// ポイント加算のAPIを呼ぶ
			TownMainData.ChangeCleanCount (System.Convert.ToString (TownMainData.GetInteriorUTownPartsId (transform.parent.transform.parent)), System.Convert.ToString (1), System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss"));
			//アイコン削除
			GameObject.Destroy (gameObject);
		}
	}
}
