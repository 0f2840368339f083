/*
 * Drives a pop-up window that opens by growing its height and fading in, and closes by running the
 * same per-frame steps in reverse, with a faint black wall behind it. Start caches the child
 * objects and the window's starting scale, then either leaves the window to open or calls Close at
 * once. Each Update runs ScaleChange, AlphaChange and Move while active is set, and only the wall
 * fade once active is cleared. The close flag sets the direction of every step, and Active(true)
 * resets the counters so the opening can play again.
 */
using System.Text;
using UnityEngine;

namespace Mypage
{
	public class MypagePopUpWindowController : MonoBehaviour
	{
		//ポップアップウィンドウが最初に開くのを制御
		public bool default_on = false;

		public float labelSize = 20f;
		//フォントのサイズをインスペクタから変更できるようにする
		public UIFont labelFont;

		//scale、alpha のポップアップアニメーションをオン＝１、
		//オフ＝０　で制御する
		public bool scale_on = true, alpha_on = true;

		private GameObject Backgrownd = null;
		private GameObject CloseButton = null;
		private GameObject Wall = null;

		private Vector3 CloseButtonScale;
		private Vector3 WindowScale;

		private float bg_w, bg_h;   //背景

		private UIPanel PopUpWindowPanel;
		
		//黒壁の大きさが情報ウィンドウと連動しないので
		//透明度だけをここで変更する。
		private UISprite Wall_Sprite;

		/// <summary>
		/// scale and alpha each move 5 units per second (deltaTime * 50 * 0.1), so a full open or
		/// close takes about 0.2 seconds, about 0.083 per frame at 60 fps.
		/// </summary>
		private float scale;
		private float alpha;
		private bool close;

		private bool active;      //情報ウィンドウ用


		//黒壁用
		private bool wall_active;
		/// <summary>
		/// Kept in 0 to 1 by WallScaleChange; Update uses a tenth of it as the wall colour's alpha,
		/// so the wall is at most 0.1 opaque.
		/// </summary>
		private float wall_alpha;
		
		//フォントを使用するために必要
		private UILabel label;
		private StringBuilder strBuilder;
		private GameObject puLabel;

		private void Start ()
		{
			Backgrownd  = transform.FindChild("Pop_Background").gameObject;
			CloseButton = transform.FindChild("CloseButton").gameObject;
			Wall        = transform.FindChild("Wall").gameObject;

			//黒壁の大きさはアスペクト比が3：4で正方形なので変更しない
			Wall_Sprite = (UISprite)Wall.GetComponent<UISprite>();
			Wall_Sprite.transform.localScale = new Vector3(0f,0f,0f);

			//情報ウィンドウがScaleアニメーションで見た目上変わってしまうので
			//閉じるボタンを最初にScaleしたときの値を保持しておく
			//閉じるボタンの子オブジェクトのScaleを使用するのは
			//閉じるボタン本体にはColliderがあってBoxとしてScaleされてしまうため
			CloseButtonScale = CloseButton.transform.FindChild("Background").transform.localScale;


			//情報ウィンドウ本体にScaleアニメーションをかけて
			//scaleの適用に利用する
			WindowScale = transform.localScale;

			//情報ウィンドウ本体にアタッチされているUIPanel
			//情報ウィンドウの透明度を変更したい場合はこのプロパティで行う
			PopUpWindowPanel = (UIPanel)GetComponent<UIPanel>();

			//背景の大きさを情報ウィンドウ端を表すのに使用
			bg_w = Backgrownd.transform.localScale.x;
			bg_h = Backgrownd.transform.localScale.y;

			//閉じるボタンの位置を変更
			//情報ウィンドウから外に飛び出す分を計算で求めて追加している
			Vector3 pos = CloseButton.transform.position;
			// Sets the button's centre half a button in from the background's top-right corner; a
			// 400 by 300 background and a 40 by 40 button give (180, 130, 0).
			pos = new Vector3(bg_w / 2 - CloseButtonScale.x / 2, bg_h / 2 - CloseButtonScale.y / 2, 0);
			CloseButton.transform.localPosition = pos;

			//ウィンドウをひらくときはすぐには開かないので
			//初期値を0にして徐々に変わるようにしておく。
			alpha = 0f;
			scale = 0f;

			if (default_on)
			{
				close    = false;
				active   = true;
			} else
			{
				//ポップアップオフ設定のままシーン開始したら勝手にとじる
				close    = true;
				active   = false;

				// Close writes to Wall_Sprite, so it must come after the lookups above. It sets
				// active back to true, so the first Update takes the closing path; with scale and
				// alpha already 0, that frame clears active and leaves the window collapsed.
				this.Close();
			}

			wall_active = true;
			wall_alpha  = 0f;
		}

		private void Update ()
		{
			if (active)
			{
				//scale をを変更して画面の拡大縮小
				this.ScaleChange();

				//ウィンドウを出すときの透明度調整
				this.AlphaChange();

				//情報ウィンドウの座標変更
				this.Move();

			} else if(wall_active && ! active)
			{
				//情報ウィンドウ側が起動していない間は
				//黒壁の透明度だけを変化させる
				Wall_Sprite.color = new Color(0f,0f,0f,0.1f * wall_alpha);
				this.WallScaleChange();
				Wall_Sprite.transform.localScale = new Vector3(480,854,1);

			}
		}

		//引数の文字を出力する
		private void PULabel(string mes)
		{
			// The first call builds the label on a new child named PULabel; later calls append a
			// line and show the whole buffer, so messages stack downward.
			if (label == null)
			{
				//UILabelをアタッチするためだけの空オブジェクトを作成
				puLabel = new GameObject("PULabel");
				puLabel.transform.parent = transform;
				puLabel.transform.localPosition = new Vector3(0,0,transform.localPosition.z);
				puLabel.AddComponent<UILabel>();

				label = puLabel.GetComponent<UILabel>();
				
				//UILabelプロパティの設定				
				label.font = labelFont;
				label.transform.localScale = new Vector3(labelSize,labelSize,0);
				label.color = new Color(0,0,0,1);
				label.depth = -1;
				label.text = mes;

				//文字の出力バッファ
				strBuilder = new StringBuilder();
				strBuilder.AppendLine(mes);
			} else
			{
				//では、ラベルを改行して増やしていく
				strBuilder.AppendLine(mes);
				label.text = strBuilder.ToString();
			}
		}

		/// <summary>
		/// Only the height follows scale; the width stays at the value cached in Start and z is
		/// forced to 1.
		/// </summary>
		private void Move()
		{
			//ウィンドウのscale を変更
			transform.localScale = new Vector3(WindowScale.x, WindowScale.y * scale, 1);

			//ウィンドウ透明度の変更
			PopUpWindowPanel.alpha = alpha;
		}

		//ボタン情報に従って操作するほうが良いが
		//ボタンが１つしかついていないので決め打ち
		private void Close()
		{
			//OK ボタンか Canceボタンが押されたときの処理
			close    = true;

			//閉じるアニメーションは Update 内で行い、
			//アニメーション終了時に active を false にする
			active   = true;
			wall_active = true;
			Wall_Sprite.color = new Color(0f,0f,0f,0f);
			Wall_Sprite.transform.localScale = new Vector3(0f,0f,0f);

			if (label != null)
			{
				Destroy(transform.FindChild("PULabel").transform.gameObject);
				strBuilder = null;
			}

			//情報ボタンを非表示にする
			transform.FindChild("Information").gameObject.SendMessage("SetVisible",false);
		}

		//アクティブフラグを変更する
		private void Active(bool act)
		{
			active = act;

			// Zeroing all three counters and clearing close makes the next Updates replay the
			// opening from nothing.
			if (act == true)
			{
				//開くアニメーションのために初期化する
				alpha = 0f;
				scale = 0f;

				wall_alpha = 0f;

				close    = false;

				wall_active = true;
			}
		}

		//情報ウィンドウ scale のアニメーション
		private void ScaleChange()
		{
			//scale_onがオフの時はアニメーション機能を付けない
			if (scale_on)
			{
				// While opening, scale grows until it reaches 1; on the next call the final else
				// clears active, so the window stops updating and the wall branch of Update takes
				// over. While closing, it shrinks to 0 and then clears active.
				if (scale < 1f && ! close)
				{
					scale += Time.deltaTime * 50f * 0.1f;
				} else if (close)
				{
					if (scale > 0f)
					{
						scale -= Time.deltaTime * 50f * 0.1f;
					} else
					{
						active = false;
					}
				} else
				{
					active   = false;
				}
			} else
			{
				scale = 1f;
			}

			//ウィンドウを開く時のscaleのアニメーション
			if (scale >= 1f)
			{
				scale = 1f;
				// Sent on each call that ends at full size, to the first object in the scene named
				// Information.
				GameObject.Find("Information").SendMessage("SetVisible",true);
			} else if (scale <= 0f)
			{
				scale = 0f;
			}
		}

		//情報ウィンドウの Alpha を使用したアニメーション
		private void AlphaChange()
		{
			//alpha_on がオフの時はアニメーション機能を付けない
			if (alpha_on)
			{
				if (alpha < 1f && ! close)
				{
					alpha += Time.deltaTime * 50f * 0.1f;							
				} else if (close)
				{
					if (alpha > 0f)
					{
						alpha -= Time.deltaTime * 50f * 0.1f;
					} else
					{
						active = false;
					}
				}
			} else
			{
				alpha = 1f;
			}
		}

		//黒壁の Alphaをしようしたアニメーション
		private void WallScaleChange()
		{
			// Same pattern as ScaleChange for the wall: reaching 1 while opening, or 0 while
			// closing, clears wall_active and leaves the wall at its last colour.
			if (wall_alpha < 1f && ! close)
			{
				wall_alpha += Time.deltaTime * 50f * 0.1f;
			} else if (close)
			{
				if (wall_alpha > 0f)
				{
					wall_alpha -= Time.deltaTime * 50f * 0.1f;
				} else
				{
					wall_active = false;
				}
			} else
			{
				wall_active = false;
			}

			if (wall_alpha >= 1f)
			{
				wall_alpha = 1f;
			} else if (wall_alpha <= 0f)
			{
				wall_alpha = 0f;
			}
		}
		
	}
}
