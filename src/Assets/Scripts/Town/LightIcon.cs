/*
 * Flies a light icon to a point 10 units above the party icon with a TweenPosition, and removes it
 * on any collision, first refreshing the status bar if the hit object is PartyBar.
 */
using UnityEngine;
using System.Collections;

namespace Town {
	public class LightIcon : MonoBehaviour {
		
		public void MoveLightIcon()
		{
			GameObject viewCamera = GameObject.Find("ViewCamera");
			GameObject partyIcon = GameObject.Find("PartyIcon").gameObject;
			//パーティーアイコンの座標+10に飛ばす
			Vector3 movePos = new Vector3(partyIcon.transform.localPosition.x , partyIcon.transform.localPosition.y + 10 , transform.localPosition.z);
			
			//アニメーションで使用する計算用 
			TweenPosition pos = this.gameObject.GetComponent<TweenPosition>();
			pos.from= transform.localPosition;
			pos.to = movePos;
			
			// Plays the tween forward from the current position.
			pos.Play(true);
		}
	
		void OnCollisionEnter(Collision collision)
		{
			//パーティーアイコン取得
			if("PartyBar" == collision.gameObject.name)
			{
				GameObject statusBar = FindObjectOfType<StatusBarAndMenuBarController>().gameObject;
				statusBar.SendMessage("StatusUpdate");
			}
			
			StartCoroutine(lightDestroy());
		}
		
		/// <summary>
		/// //ライトオブジェクトの削除
		/// </summary>
		IEnumerator lightDestroy()
		{
			// Waits one frame before destroying the icon.
			yield return 0;
			Destroy(this.gameObject);
		}
	}
}
