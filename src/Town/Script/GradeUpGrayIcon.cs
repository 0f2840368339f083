/*
 * Shows a small popup saying there are not enough coins for an interior grade-up. The popup is
 * created on demand and its OK button calls back into this icon, which then removes both the popup
 * and itself.
 */
using UnityEngine;
namespace Town.MateMain {
	public class GradeUpGrayIcon : MonoBehaviour
	{
		GameObject PopUpWindowClone;

		void Start ()
		{
		}

		void Update ()
		{
		}

		/// <summary>
		/// Builds the popup only when none exists. A destroyed clone also tests false, so a later
		/// call rebuilds it under the Anchor object at z -90.
		/// </summary>
		void instantiatePopUpWindow ()
		{
			if (!PopUpWindowClone) {
				PopUpWindowClone = Instantiate (Resources.Load ("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
				PopUpWindowClone.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
				PopUpWindowClone.transform.localPosition = new Vector3 (0, 0, -90f);
				PopUpWindowClone.transform.localScale = new Vector3 (1, 1, 1);
				PopUpWindowClone.layer = 0;
			}
		}

		void OnGradeUpUnAchieve ()
		{
			instantiatePopUpWindow ();
			PopUpWindowClone.SendMessage ("SetSize", "Small");
			PopUpWindowClone.SendMessage ("PULabel", "インテリアのグレードアップに");
			PopUpWindowClone.SendMessage ("PULabel", "コインが足りません。");
			PopUpWindowClone.SendMessage ("PULabel", "畑で収穫してコインを獲得できます。");
			PopUpWindowClone.SendMessage ("PUOkButton", gameObject);
			PopUpWindowClone.SendMessage ("PUOkButtonMethodSetter", "OnOkGradeUp");
			PopUpWindowClone.SendMessage ("Active", true);
		}

		void OnOkGradeUp ()
		{
			PopUpWindowClone.SendMessage ("Active", false);
			Destroy (PopUpWindowClone);
			Destroy (gameObject);
		}
	}
}
