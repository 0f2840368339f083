/*
 * Draws a shop popup with Unity's immediate-mode GUI: a background texture, a centered message and
 * a close button, with optional grow and fade animation. Start sizes everything from the screen
 * width and the images' aspect ratios. The window stays hidden until Active(true) arrives, which
 * restarts the animation from zero. Update steps scale and alpha by 0.1 per frame, and OnGUI draws
 * with those values. Action sets a number that changes the alpha and what the close button tells
 * the ShopMenu object.
 */
using UnityEngine;

/**
 * class PopUpWindowShop
 */
public class PopUpWindowShop : MonoBehaviour
{
	public Texture2D _bg ;
	public Texture2D _Close_Btn ;
	public Texture2D _Close_Btn_On ;

	public float _image_w; // 背景画像のサイズ
	public float _image_h;

	public float _CloseBtn_image_w;
	public float _CloseBtn_image_h;

	public string _message;

	public bool scale_on;
	public bool alpha_on;

	private float _sw;
	private float _sh;

	float BG_aspect;
	float Btn_Close_aspect;

	float window_base_width;
	float close_btn_base_width;
	
	GUIStyle Close_Btn_Style;
	GUIStyle Message_Label_Style;
	GUIStyle Group_Style;
	
	float scale;

	float alpha;

	bool close;
	bool active;

	int action;

	/**
	 * @brief 初期化
	 */
	private void Start()
	{
		_sw = Screen.width;
		_sh = Screen.height;

		// Height over width, so each element's height can be derived from its on-screen width.
		BG_aspect = _image_h / _image_w;
		Btn_Close_aspect = _CloseBtn_image_h / _CloseBtn_image_w;

		// The window is inset by a tenth of the screen on each side: on a 640 px wide screen it is
		// 512 px wide and starts at x 64, and the close button is 64 px wide.
		window_base_width = _sw - (_sw / 10) * 2;
		close_btn_base_width = _sw / 10;
		
		Close_Btn_Style = new GUIStyle();
		Close_Btn_Style.normal.background = _Close_Btn;
		Close_Btn_Style.active.background = _Close_Btn_On;

		Message_Label_Style = new GUIStyle();
		Message_Label_Style.normal.textColor = Color.black;
		Message_Label_Style.alignment = TextAnchor.MiddleCenter;

		alpha = 0;
		scale = 0;
		close = false;
		// Unlike the common popup, this one starts hidden and waits for Active(true).
		active = false;
	}

	/**
	 * @brief 更新
	 */
	private void Update()
	{
		if(active)
		{
			if(scale_on)
			{
				if(scale < 1 && !close)
				{
					scale += 0.1f;
				}
				else if(close)
				{
					if(scale > 0)
					{
						scale -= 0.1f;
					}
					else
					{
						active = false;
					}
				}

			}
			else
			{
				scale = 1;
			}
	
			if(alpha_on)
			{
				if(alpha < 1 && !close)
				{
					alpha += 0.1f;
				}
				else if(close)
				{
					if(alpha > 0)
					{
						alpha -= 0.1f;
					}
					else
					{
						active = false;
					}
				}
				
			}
			else
			{
				alpha = 1;
			}
		}
	}
	
	/**
	 * @brief ウィンドウ描画
	 */
	private void OnGUI()
	{
		if(active)
		{
			GUI.depth = 0;
			
			// For actions 0 and 1, alpha is forced to 0.8 every frame while the window is open,
			// overriding the fade-in; the fade-out still runs once close is set.
			if(action == 0 || action == 1)
			{
				if(!close)
				{
					alpha = 0.8f;
				}
			}

			// カラー
			GUI.color = new Color(1, 1, 1, alpha);
	
			// 初期グループ開始
			GUI.BeginGroup(scaledRect( _sw / 10, _sh / 4, window_base_width, ( window_base_width * BG_aspect ), scale));
	
			// 背景描画
			GUI.DrawTexture(new Rect(0, 0, window_base_width, ( window_base_width * BG_aspect )), _bg);
	
			// メッセージ描画
			GUI.Label(new Rect(0, 0, window_base_width, ( window_base_width * BG_aspect )), _message, Message_Label_Style);
	
			// The group's origin is the window's left edge, so this x equals window_base_width
			// minus the button width, which puts the button at the top-right corner: 512 - 64 =
			// 448 on a 640 px screen.
			if(GUI.Button(new Rect(_sw - close_btn_base_width - (_sw / 10) * 2, 0, close_btn_base_width, close_btn_base_width * Btn_Close_aspect), string.Empty, Close_Btn_Style))
			{
				// With an animation on, Update shrinks or fades the window and then deactivates
				// it; without one, the window disappears at once.
				if(scale_on || alpha_on)
				{
					close = true;
				}
				else
				{
					active = false;
				}
	
				// ShopMenu must exist in the scene, because its menu is reset for actions other
				// than 0 and 1 and it is always sent Active(true) on close.
				GameObject obj = GameObject.Find("ShopMenu");
	
				// メニューのリセット
				if(action != 0 && action != 1)
				{
					obj.SendMessage("ResetMenu");
				}
				
				// ボタン等復活
				obj.SendMessage("Active", true);
			}
			
			GUI.EndGroup();
		}
	}

	/**
	 * @brief 縮尺に合わせて幅調整
	 * @params sx X座標
	 * @params sy Y座標
	 * @params w 幅
	 * @params h 高さ
	 * @params rate 表示倍率
	 * @return
	 */
	private Rect scaledRect(float sx, float sy, float w, float h, float rate)
	{
	    // The width stays full while the height shrinks about the vertical center: with h = 200
	    // and rate = 0.5, the rect starts 50 lower and is 100 high.
	    return new Rect(sx, sy + (1.0f - rate) * h / 2, w, h * rate);
	}
	
	/**
	 * @brief 文章セット
	 */
	private void setMessage(string mes)
	{
		_message = mes;
	}
	
	/**
	 * @brief Active切り替え
	 */
	private void Active(bool act)
	{
		active = act;
		
		if(act)
		{
			alpha = 0;
			scale = 0;
			close = false;
		}
	}
	
	/**
	 * @brief アクションナンバー入手
	 */
	private void Action(int action_number)
	{
		action = action_number;
	}
}
