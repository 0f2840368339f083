/*
 * Starts moving this icon toward the TownIcon object as soon as it starts. It hands
 * MoveObjectHandler the icon's own position, the TownIcon position and the ViewCamera position.
 */
using UnityEngine;

namespace Town.MateMain {
	public class LoveIcon : MonoBehaviour
	{
		void Start ()
		{
			MoveLoveIcon ();
		}

		void Update ()
		{
		}

		void MoveLoveIcon ()
		{
			Camera emotionCamera = GameObject.Find ("2DCamera").GetComponent<Camera> ();
			GameObject viewCamera = GameObject.Find ("ViewCamera");
			Vector3 vCamera = viewCamera.transform.localPosition;
			GameObject townIcon = GameObject.Find ("TownIcon").gameObject;
			//移動処理につかうクラスにtownIconのポジション情報とTownIcon画面のポジション情報、ラブアイコンのポジション情報を渡して共通化させる。
			MoveObjectHandler moveObject = gameObject.GetComponent<MoveObjectHandler> ();
			moveObject.SetMovePosition (transform.localPosition, townIcon.transform.localPosition, vCamera, 2000, "TownIcon");
			moveObject.MoveStart ();
		}
	}
}
