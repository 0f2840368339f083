/*
 * Animates a pop-up window open and closed by changing its vertical scale and its UIPanel alpha
 * each frame, and blocks touches elsewhere with a wall object while it is open. Active(true)
 * resets the animation and creates the wall. Active(false), or a tap on the wall, calls Close,
 * which removes the wall and starts the closing animation. Update advances the animation only
 * while the active flag is set, and ScaleChange clears that flag when the window finishes opening
 * or closing.
 */
using UnityEngine;


namespace Mypage
{
	public class MyStatusPopUpWindowController : MonoBehaviour {
		/// <summary>
		/// The scale the window had in Awake; Move multiplies only its y by the animated factor.
		/// </summary>
		private Vector3 WindowScale;
		
		/// <summary>パーツID：閉じるボタン</summary>
		private const string ObjectNameCloseButton = "CloseButton";
		
		/// <summary>背景オブジェクト名</summary>
		const string BackgroundObjName = "Statusbackground";
		
		private UIPanel PopUpWindowPanel;
		private float scale;	//ポップアップのscale
		private float alpha;	//ポップアップのalpha
		
		/// <summary>
		/// With scale_on off the factor stays at 1, and with alpha_on off alpha stays at 1.
		/// </summary>
		public bool scale_on = true;	//trueなら拡大縮小、falseならスルー
		public bool alpha_on = true;	//trueなら透明度変化、falseならスルー
		public bool default_on;			//ポップアップ表示状態をセットする
		
		/// <summary>
		/// close makes ScaleChange and AlphaChange shrink instead of grow; active decides whether
		/// Update runs them.
		/// </summary>
		private bool close;		//閉じるトリガー
		private bool active;	//動いているトリガー
		
		/// <summary>背後にウインドウがタッチされないように配置する壁</summary>
		private GameObject DontTotchWallClone;
		
		/// <summary>閉じるボタン</summary>
		private GameObject closeButton;
		
		// Use this for initialization
		void Awake () {
			alpha = 0.0f;
			scale = 0.0f;
			close = false;
			active = false;
			// Cached here because Move sets this panel's alpha on every active frame.
			PopUpWindowPanel = (UIPanel)gameObject.GetComponent("UIPanel");
			WindowScale = transform.localScale;
			// The window must have a child named CloseButton; otherwise Find returns null and this
			// line throws.
			closeButton = this.transform.Find(ObjectNameCloseButton).gameObject;
		}
		
		// Update is called once per frame
		void Update () {
			if(active) {
				ScaleChange();
				AlphaChange();
				Move();
			}
		}
		
		/// <summary>
		/// 動かすメソッド
		/// </summary>
		void Move() {
			// z is forced to 1 rather than kept from WindowScale.
			transform.localScale = new Vector3(WindowScale.x, WindowScale.y * scale, 1);
			PopUpWindowPanel.alpha = alpha;
		}
		
		/// <summary>
		/// 消すトリガーを発動する
		/// </summary>
		void Close() {
			this.close = true;
			this.active = true;
			
			// 壁削除
			if(DontTotchWallClone) {
				Destroy(DontTotchWallClone);
				DontTotchWallClone = null;
			}
			
			// With a MoveObjectHandler present, the close button's collider is turned off so it
			// cannot call Close again. The handler then moves the window from x 90 to x 160 and
			// fades alpha from 1 to 0, with 500 as the duration argument.
			if(gameObject.GetComponent<MoveObjectHandler>()) {
				// 閉じるボタンを無効コライダーにする
				closeButton.GetComponent<Collider>().enabled = false;
				
				MoveObjectHandler moveHandler = gameObject.GetComponent<MoveObjectHandler>();
				moveHandler.SetMovePosition(new Vector3(90, -20, -90), new Vector3(160, -20, -90), 500);
				moveHandler.SetScale(1.0f, 1.0f);
				moveHandler.SetAlpha(1.0f, 0.0f, 500, 0);
				moveHandler.MoveStart();
			}
		}
		
		/// <summary>
		/// 動作する場合は引数にtrue、しない場合はfalseを送る関数
		/// </summary>
		/// <param name="act"></param>
		void Active(bool act) {
			this.active = act;
			// Opening restarts from zero scale and zero alpha and clears any pending close.
			if(act) {
				WallInstatiate();
				alpha = 0.0f;
				scale = 0.0f;
				close = false;
			} else {
				Close ();
			}
		}
		
		/// <summary>
		/// 画面を操作できないように壁を作る
		/// </summary>
		void WallInstatiate() {
			// Only one wall exists at a time; a second Active(true) keeps the existing wall.
			if(! DontTotchWallClone) {
				DontTotchWallClone = (GameObject)Instantiate(Resources.Load("Prefab/DataTranceiverWall"), Vector3.zero, Quaternion.identity);
				DontTotchWallClone.layer = 0;
				DontTotchWallClone.transform.parent = transform.parent;
				// Placed in the window's parent at the parent's origin, 2 units further along z
				// than the window.
				DontTotchWallClone.transform.localPosition = new Vector3(0.0f, 0.0f, transform.localPosition.z + 2.0f);
				DontTotchWallClone.transform.localScale = new Vector3(1.0f, 1.0f ,1.0f);
				DontTotchWallClone.name = this.name+"_Wall";
				// Tapping the wall sends Close to this window, so a touch outside the pop-up
				// closes it.
				UIButtonMessage btnMsg = DontTotchWallClone.AddComponent<UIButtonMessage>();
				btnMsg.target = this.gameObject;
				btnMsg.functionName = "Close";
			}
		}
		
		/// <summary>
		/// 拡大・縮小を操作する関数
		/// </summary>
		void ScaleChange() {
			//拡大縮小
			if(scale_on) {
				if(scale < 1.0f && !close) {
					// Grows by 5 per second, because 50 times 0.1 is 5, so opening from 0 to 1
					// takes about 0.2 seconds; closing shrinks at the same rate.
					scale += Time.deltaTime * 50 * 0.1f;
				} else if(close) {
					if(scale > 0.0f) {
						scale -= Time.deltaTime * 50 * 0.1f;
					} else {
						active = false;
					}
				} else {
					// Once the window is fully open, active is cleared, which stops the per-frame
					// updates.
					active = false;
				}
			} else {
				scale = 1.0f;
			}
			
			if(scale >= 1.0f) {
				scale = 1.0f;
			} else if(scale <= 0.0f) {
				scale = 0.0f;
				// At zero scale, a window without a MoveObjectHandler is destroyed; a window with
				// one is left to the handler's own closing animation.
				if(gameObject.GetComponent<MoveObjectHandler>() == null) {
					Destroy(gameObject);
				}
			}
		}
		
		/// <summary>
		/// 透明度を管理する関数
		/// </summary>
		void AlphaChange() {
			//透明度増減
			if(alpha_on) {
				if(alpha < 1.0f && !close) {
					alpha += Time.deltaTime * 50 * 0.1f;
				} else if(close) {
					if(alpha > 0.0f) {
						// Fades at the same 5 per second rate as the scale.
						alpha -= Time.deltaTime * 50 * 0.1f;
					} else {
						active = false;
					}
				}
			} else {
				alpha = 1.0f;
			}
			
		}

	}
}
