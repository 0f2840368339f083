/*
 * A tappable butterfly that a MoveObjectHandler carries from its spawn point to a target set
 * through ButterflyPosition. The butterfly destroys itself when the move finishes. Tapping it
 * plays a sound effect, asks TownMainData to send the tap request, places a particle effect at the
 * butterfly's spot and destroys the butterfly. Because Start begins the move at once, the target
 * must be set before Start runs. The camera's orthographic size is captured in Awake and read
 * again at tap time.
 */
using UnityEngine;

namespace Town.Main {
	public class Butterfly : MonoBehaviour {
		
		// 移動した先のポジション
		private Vector3 MaxPosition = Vector3.zero;
		/// <summary>
		/// Write-only. If it is not assigned before Start, the butterfly flies to Vector3.zero.
		/// </summary>
		public Vector3 ButterflyPosition { set { this.MaxPosition = value; } }
		//タウンData呼び出し用クラス
		private TownMainData TownMainData;

		// 初めのOrthographicSize
		private float firstOrthographicSize = 1f;

	    /// <summary>
	    /// The MoveObjectHandler on this GameObject, fetched in Start. Update uses it every frame
	    /// without a null check.
	    /// </summary>
	    private MoveObjectHandler handler;

		//SE再生用
		private static SoundPlayer sound;

	    void Awake () {
	    	// Objects named "TownMainData" and "ViewCamera" must already exist when Awake runs.
	    	this.TownMainData = GameObject.Find ("TownMainData").GetComponent<TownMainData> ();

			GameObject mainCamera = GameObject.Find("ViewCamera");
			this.firstOrthographicSize = mainCamera.GetComponent<Camera>().orthographicSize;
	    }

	    void Start () {
		handler = base.gameObject.GetComponent<MoveObjectHandler>();
	
		//バタフライを移動する
		MoveButterfly();

	    }
	    
	    void Update () {
		// When the move finishes untapped, the butterfly is removed with no sound, score request
		// or particle.
		if (handler.IsDone())
		{
		    Destroy (base.gameObject);

		}
	    }

		//バタフライが触れらた時
	    void OnClick () {
			//SEをならす
			if(sound == null){
				sound = SoundPlayer.GetInstance();
			}
			sound.Play("se.u05.mp3", SoundPlayer.UseType.ExclusiveSE);
			
			//親タウンフィーバースコアの更新
			UpdateTownFeverScore();

			//ハートを出す
			MakeLoveIcon();

			//バタフライを削除する
			Destroy (base.gameObject);
		}

		//バタフライを目的のポジションまで移動する
		private void MoveButterfly()
		{
			// Moves from the current local position to MaxPosition. The third argument is passed
			// to the handler unchanged.
			handler.SetMovePosition(transform.localPosition, MaxPosition, 40000);
			handler.MoveStart();
		}

		//タウンの親フィーバースコアを更新する
		private void UpdateTownFeverScore()
		{
			this.TownMainData.RequestTownMainTapButterflyApi();
		}

		//ハートを作る
		private void MakeLoveIcon()
		{
			GameObject mainCamera = GameObject.Find("ViewCamera");
		
			// The butterfly must have a parent. The parent's local y decides the particle's y
			// below.
			GameObject getButterflyBalloonObj = transform.parent.gameObject;
	
			var butterflyBalloonPosition = getButterflyBalloonObj.transform.localPosition;
			
			//パーティクルを作る
			GameObject particle = (GameObject)Instantiate (Resources.Load("TownMain/ButterflyParticle"), Vector3.zero, Quaternion.identity);
			particle.name = "ButterflyParticle";
			particle.layer = 0;
			particle.transform.parent = GameObject.Find("Anchor").transform;
			particle.transform.localScale = new Vector3(1,1,1);
			// Read again here so that any zoom change since Awake is used in the x calculation.
			this.firstOrthographicSize = mainCamera.GetComponent<Camera>().orthographicSize;
			//作成したパーティクルを、バタフライのポジションに持ってくる
			particle.transform.position = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
			//取得したポジションを変更して配置する
			
			Vector3 heartPos = new Vector3(particle.transform.localPosition.x,
										particle.transform.localPosition.y,
										particle.transform.localPosition.z);
			//x軸を計算する処理
			float cameraPosX = ((heartPos.x - mainCamera.transform.localPosition.x) / firstOrthographicSize) * (Screen.height/ 1136.0f);
			float heartPosY = heartPos.y;
			//もしタウンを回していたら
			if(butterflyBalloonPosition.y != 0)
			{
				// Example: parent y 120 with orthographic size 4 gives 120 - 30 = 90. When the
				// parent y is exactly 0, the particle keeps its converted local y.
				heartPosY = butterflyBalloonPosition.y - (butterflyBalloonPosition.y / firstOrthographicSize);
			}

			// z is fixed at -100 whatever the butterfly's depth.
			particle.transform.localPosition = new Vector3(cameraPosX, heartPosY, -100);

			//使われるものを取得して、動かす
			particle.transform.GetComponent<LightIcon>().MoveLightIcon();
		}
	}
}
