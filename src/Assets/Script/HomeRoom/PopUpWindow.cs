/*
 * Shows an IMGUI pop-up with a background texture, a centred black message and a close button.
 * Start sizes the window to the screen width minus a tenth on each side, keeping the texture's
 * aspect ratio. While active, Update moves scale and alpha by 0.1 per frame toward 1, or toward 0
 * after the close button is pressed, and hides the window when either one reaches 0. Receiving
 * Active(true) resets the animation so the window opens again from nothing.
 */
using UnityEngine;

public class PopUpWindow : MonoBehaviour {
	
	public Texture2D _bg;
	
	public Texture2D _Close_Btn;
	public Texture2D _Close_Btn_On;

	public float _image_w;
	public float _image_h;
	public float _CloseBtn_image_w;
	public float _CloseBtn_image_h;

	public string _message;
	
	public bool scale_on;
	public bool alpha_on;
	
	private float _sw;
	private float _sh;
	private float BG_aspect;
	private float Btn_Close_aspect;

	private float window_base_width;
	private float close_btn_base_width;
	
	private GUIStyle Close_Btn_Style;
	private GUIStyle Message_Label_Style;
	private GUIStyle Group_Style;
	
	// 拡大率
	private float scale;
	
	//透明度
	private float alpha;
	
	//　消えるときのオンオフ
	private bool close;
	
	//　表示するときのオンオフ
	private bool active;
	
	void Start(){
		
		// 画面の縦横の大きさ取得
		_sw = Screen.width;
		_sh = Screen.height;
		
		// Each aspect is height over width, so the image sizes set in the inspector must be
		// non-zero. For example, 400x300 gives 0.75, and the window's height becomes its width
		// times 0.75.
		BG_aspect = _image_h / _image_w;
		Btn_Close_aspect = _CloseBtn_image_h / _CloseBtn_image_w;

		//ウィンドウの横サイズ
		window_base_width = _sw - (_sw  / 10.0f ) * 2;
		// On a screen 1080 wide: the margin is 108, the window is 864 wide and the close button is
		// 108 wide.
		close_btn_base_width = _sw  / 10.0f;

		Close_Btn_Style = new GUIStyle();
		Close_Btn_Style.normal.background = _Close_Btn;
		Close_Btn_Style.active.background = _Close_Btn_On;

		Message_Label_Style = new GUIStyle();
		Message_Label_Style.normal.textColor = Color.black;
		Message_Label_Style.alignment = TextAnchor.MiddleCenter;
		
		alpha = 0.0f;
		scale = 0.0f;
		close = false;
		active = true;
			
	}
	
	void Update (){
		if(active){
			
			// 拡大縮小の設定
			if (scale_on) {
				// The steps are per frame, not per second. When only one effect is on, the other
				// stays at 1 and the animating one decides when active turns false; with both on,
				// whichever reaches 0 first hides the window.
				if (scale < 1 && !close) {
					scale += 0.1f;
				}else if (close) {
					if (scale > 0) {
						scale-=0.1f;
					}else{
						active = false;
					}
				}
			}else{
				scale = 1;
			}
			
			// 不透明の設定
			if (alpha_on) {
				if (alpha < 1 && !close) {
					alpha += 0.1f;
				}else if (close){
					if (alpha > 0) {
						alpha-=0.1f;
					}else{
						active = false;
					}
				}
			}else{
				alpha = 1;
			}
			
		}
		
		
		
		
	}
	
	void OnGUI () {
		
		// 表示されていれば
		if(active){
			
			GUI.depth = 0;
			
			// 透明度設定
			GUI.color = new Color (1, 1, 1, alpha);
			
			
			// スケーリング範囲をスタートになる
			// 拡大率の変更が適用


			GUI.BeginGroup(scaledRect(_sw / 10.0f,_sh / 4.0f,window_base_width, window_base_width * (BG_aspect),scale));
			
			
			// 内容物の原寸大描画
			GUI.DrawTexture(new Rect(0, 0,window_base_width,window_base_width * (BG_aspect)), _bg);
			
			// メッセージを背景の上に描画
			GUI.Label(new Rect(0, 0,window_base_width,window_base_width * (BG_aspect)), _message, Message_Label_Style);


			// 閉じるボタンを右上に描画
			if (GUI.Button(new Rect(_sw - close_btn_base_width - ((_sw / 10.0f )* 2), 0, close_btn_base_width,  close_btn_base_width * (Btn_Close_aspect)), "", Close_Btn_Style)){
				
				// The button's x works out to window width minus button width, which is the
				// group's top-right corner. With no animation enabled the window hides at once;
				// otherwise close starts the shrink or fade.
				if (scale_on || alpha_on) {
					close = true;
				}else{
					active = false;
				}
				
			}
			
			//終了
			GUI.EndGroup();
		}
	}
	
	Rect scaledRect(float sx, float sy,float w, float h,float rate) {
		// Shrinks the rect about its centre. For example, x 108, width 864 and rate 0.5 give x 324
		// and width 432.
		return new Rect(sx + ((1 - rate) * w / 2), sy + ((1 - rate) * h / 2), w * rate, h * rate);
	}

	void setMessage(string mes){
		_message = mes;	
	}

	void Active(bool act)
	{
		// Active(false) hides the window at once, without the closing animation.
		active = act;
		if (act) {
			alpha = 0.0f;
			scale = 0.0f;
			close = false;
		}
	}


	
}
