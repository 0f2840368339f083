/*
 * Draws a draggable tab on the right edge of the screen with Unity's immediate-mode GUI and moves
 * it by touch. A press inside the tab's hit zone starts a drag that moves the tab with the finger.
 * On release, the drag distance picks either a glide toward the left edge or a return to the right
 * edge, and Update advances it each frame. OnGUI draws the tab and, to its right, a blank button
 * and box over the screen area the tab has uncovered.
 */
using UnityEngine;

namespace Mypage
{
	public class MypageSideMenu : MonoBehaviour
	{
		public Texture2D sideMenuTab;
		
		//画面サイズ
		private float _sw;
		private float _sh;
		
		//スワイプ
		private Vector2 inputPosition;//入力位置
		private Vector2 outputPosition;//スワイプ状態時出力位置
		private float flickDistance;//フリック距離
		private bool inputflag;
		
		//タブ画像
		public float tab_img_w;
		public float tab_img_h;
		private float tab_img_aspect;//タブ画像のアスペクト比
		private float tab_w;//タブ幅
		private Rect tab_Rect;//タブの大きさと位置
		
		//tabの動き
		private bool tab_revers = false;
		private bool tab_open = false;
		private bool tab_delete = false;
		private float tab_revers_pos;
		private float tab_open_pos;

		//GUIstyleの宣言
		//タブ表示の前に直前にタッチしたGUIを一瞬描画してしまうのを厄介払い
		private GUIStyle no_active_style;

		// Use this for initialization
		void Start () {
			//画面サイズ
			_sw = Screen.width;
			_sh = Screen.height;
					
			//タブ幅
			tab_w = _sw / 30;

			//タブ画像のアスペクト比
			tab_img_aspect = tab_img_h / tab_img_w;

			//タブの大きさと位置
			tab_Rect = new Rect(_sw - tab_w, _sh/2, tab_w, tab_w * tab_img_aspect);

			//直前にタッチしたGUIを厄介払い
			no_active_style = new GUIStyle();
        	no_active_style.active.background = null;
			
		}
		
		// Update is called once per frame
		void Update (){
			
			//タブに触れた時のスワイプ
			if (Input.GetMouseButtonDown(0)){
					inputPosition = Input.mousePosition;
				// Input.mousePosition counts y up from the bottom, while the GUI rect counts down
				// from the top, so this y range and the rect's y of half the screen height both
				// mean the band just below the middle. The second zone, on the left edge, lets the
				// tab be grabbed after it has slid open.
				if (_sw - tab_w -10 < inputPosition.x && _sh/2 > inputPosition.y && inputPosition.y > _sh/2 - tab_w * tab_img_aspect){
					inputflag = true;
				}
				if (inputPosition.x < tab_w +10 && _sh/2 > inputPosition.y && inputPosition.y > _sh/2 - tab_w * tab_img_aspect){
					inputflag = true;
				}
			}		
			
			//スワイプ中の処理
			if (inputflag){				
				// Positive when the finger moves left.
				flickDistance = inputPosition.x - Input.mousePosition.x;
						
				//マイナス方向フリック時にタブ非表示
				if(flickDistance > 0){
					tab_Rect.x = _sw - tab_w -flickDistance;
				}
				//プラス方向フリック時にタブ移動処理
				else if(flickDistance < 0){
					//タブが数センチ以内の時にスワイプを効かないように
					if (tab_Rect.x > _sw - tab_w - 10){
						tab_Rect.x = _sw - tab_w;
					}else{
						tab_Rect.x = - flickDistance;
					}	
				}
				
				//タッチ終了後の処理
				if(Input.GetMouseButtonUp(0)){
					
							outputPosition = Input.mousePosition;
					inputflag = false;
					
					//フリック距離によって出力を変更
					if (flickDistance > _sw / 3)
					{
						tab_open_pos = _sw - tab_w - flickDistance;
						tab_open = true;		
					}else if (flickDistance < -20 && tab_Rect.x < _sw - tab_w)
					{
								tab_revers_pos = - flickDistance;//avoid jump down 10 position
						tab_revers = true;			
						tab_delete = true;
					}else
					{
						tab_revers_pos = _sw - tab_w - flickDistance;
						tab_revers = true;			
					}
				}
			}
			
			//(戻るアニメーション（戻り時）)
			if(tab_revers)
			{	
				
				if (tab_revers_pos + tab_w > _sw){
					tab_revers = false;
					tab_delete = false;
					flickDistance = 0;
					tab_Rect.x = _sw - tab_w;
				}else{
									tab_Rect.x = tab_revers_pos;
				if(tab_delete == false){
					// The position is multiplied each frame, by 1.02 normally or by 1.3 after a
					// rightward flick, until the tab's right edge passes the screen edge. From 300
					// on a 480-pixel screen, the 1.3 path shows 300 and then 390, then snaps to
					// rest.
					tab_revers_pos = tab_revers_pos*1.02f;
				}
				if(tab_delete == true){
					tab_revers_pos = tab_revers_pos*1.3f;
				}
				}
			}

			//(ひらくアニメーション(消えるとき))
			if(tab_open)
			{
				if (tab_open_pos < 0.2f)
				{
					tab_open = false;
					tab_delete = false;
					flickDistance = 0;
				tab_open_pos = 0;
				}else
				{
								tab_Rect.x = tab_open_pos;
				// Each frame moves the tab 10 percent closer to x 0, and stops once it is under
				// 0.2.
				tab_open_pos = tab_open_pos*0.9f;
				}
			}

		}
		
		 void OnGUI(){
			
			GUI.depth = 0;
			GUI.DrawTexture(tab_Rect, sideMenuTab);
			// Both rects begin at the tab's right edge and span a screen width, so while the tab
			// is at rest they lie off screen.
			GUI.Button(new Rect(tab_Rect.x + tab_w, 0, _sw, _sh) , "", no_active_style);
			GUI.Box (new Rect(tab_Rect.x + tab_w, 0, _sw, _sh) , "");
		}
		
	}
}
