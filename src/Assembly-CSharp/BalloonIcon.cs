/*
 * Moves a balloon up to a point just above the object named "TownIcon". When the balloon hits the
 * object named "TownLevelBar", it applies any pending town level-up, tells the status bar to
 * refresh, and then removes itself. MoveBalloonIcon only starts the flight; all level-up work
 * happens in the collision handler. The town score, the level-up condition and the level id are
 * read from PlayerPrefs and written back there, so other code that reads those keys sees the new
 * values.
 */
using System.Collections;
using UnityEngine;

namespace Town {
	public class BalloonIcon : MonoBehaviour {

		public void MoveBalloonIcon(){
		    
		    GameObject mainCamera = GameObject.Find("ViewCamera");
		    GameObject townIcon = GameObject.Find("TownIcon").gameObject;
		    
		    Vector3 balloonEndPosition = new Vector3();
		    
		    // The target uses TownIcon's local x, adds 10 to its local y, and keeps the balloon's
		    // own local z.
		    balloonEndPosition = new Vector3(townIcon.transform.localPosition.x, townIcon.transform.localPosition.y + 10, this.transform.localPosition.z);
		    
			// A TweenPosition must already be on this GameObject. The tween starts from wherever
			// the balloon is now.
			TweenPosition balloonMovePosition = this.gameObject.GetComponent<TweenPosition>();
	        balloonMovePosition.from = this.transform.localPosition;
			balloonMovePosition.to = balloonEndPosition;
	
	  		balloonMovePosition.Play(true);
		}
		
		/// <summary>
		/// Raises the collision enter event.
		/// </summary>
		/// <param name="collision">Collision.</param>
		private void OnCollisionEnter(Collision collision)
		{
			// All three values are read on every collision, before the name check, so they hold
			// the state from just before any level-up.
			float scoreBarNum = PlayerPrefs.GetFloat("town_score");
			float conditionNum = PlayerPrefs.GetFloat("town_level_up_condition");
			int level = PlayerPrefs.GetInt("town_level_id");
			
			// Only a hit on the object named exactly "TownLevelBar" is handled. Any other
			// collision is ignored and the balloon stays.
			if("TownLevelBar" == collision.gameObject.name)
			{
				//レベルアップタウンレベルアップの処理
				if(scoreBarNum >= conditionNum) {
					//タウンレベルのバーをリセット
					PlayerPrefs.SetFloat("town_score", scoreBarNum - conditionNum);
					//タウンレベルアップのSEを鳴らす
					SoundPlayer.GetInstance().Play("se.u22.mp3", SoundPlayer.UseType.ExclusiveSE);
					//次のレベルを設定
					level++;
					// Surplus score carries over. For example, score 130 with condition 100 stores
					// 30 and raises the level from 4 to 5. Each collision raises the level by at
					// most one, even if the surplus still meets the condition.
					PlayerPrefs.SetInt("town_level_id", level);
					
					//アニメーション版のやつを出す
					GameObject animation = (GameObject)Instantiate(Resources.Load("LWFAnimation/LevelUpAnimation"), Vector3.zero, Quaternion.identity);
					animation.name = "LevelUpAnimation";
					animation.transform.parent = GameObject.Find("Anchor").transform;
					// Position, scale and layer are set after parenting under "Anchor", so these
					// values are relative to Anchor.
					animation.transform.localPosition = new Vector3(-427.0f, 240.0f, -200.0f);
					animation.transform.localScale = Vector3.one;
					animation.layer = 0;
					
					//タウンデータを送信する
					TownKeepData keepData = GameObject.Find("TownKeepDataObject").gameObject.GetComponent<TownKeepData>();
					// Town data is sent only when a level-up happened.
					keepData.TranceiveDbTownMainData();
				}
				
		        //ステータスバーアップデートメッセージ送信
		        GameObject statusBarObj = GameObject.FindObjectOfType<StatusBarAndMenuBarController>().gameObject;
		        // This runs on every TownLevelBar hit, with or without a level-up.
		        statusBarObj.SendMessage("StatusUpdate");

				//バルーンを削除する
				StartCoroutine(balloonDestroy());
			}
		}

		/// <summary>
		/// balloonDestroy
		/// </summary>
		IEnumerator balloonDestroy()
		{
			// Waits one frame before the balloon is destroyed.
			yield return 0;
			Destroy(gameObject);
		}
	}
}
