/*
 * Animates a popup window open and closed by stepping its scale and panel alpha each frame, and
 * darkens a backdrop wall sprite once it is fully open. Start caches scene objects by name, pins
 * the close button to the background's top-right corner, and sets active so the opening animation
 * starts at once. Update advances the values while active and hands them to Move. Close and
 * Active, which can be reached through SendMessage, restart the animation in the closing or the
 * opening direction.
 */
using UnityEngine;

/**
 * class PopUpWindowController
 */
public class PopUpWindowController : MonoBehaviour
{
	GameObject Backgrownd;		// ウィンドウの背景
	GameObject CloseButton;		// 閉じるボタン
	GameObject Wall;			// 壁

	Vector3 CloseButtonScale;
	Vector3 WindowScale;

	float bg_w;		
	float bg_h;

	UIPanel PopUpWindowPanel;
	UISprite Wall_Sprite;

	float scale;
	public bool scale_on;

	float alpha;
	public bool alpha_on;

	bool close;
	bool active;
	
	/**
	 * @brief 初期化
	 */
	private void Start()
	{
		Backgrownd = GameObject.Find ("Pop_Background") ;
		CloseButton = GameObject.Find ("CloseButton") ;
		Wall = GameObject.Find ("Wall") ;

		Wall_Sprite = (UISprite)Wall.GetComponent (typeof(UISprite));

		// 初期のスケール取得
		CloseButtonScale = CloseButton.transform.FindChild("Background").transform.localScale;
		// Prefabスケールの取得
		WindowScale = transform.localScale;

		PopUpWindowPanel = (UIPanel)gameObject.GetComponent (typeof(UIPanel));

		bg_w = Backgrownd.transform.localScale.x;
		bg_h = Backgrownd.transform.localScale.y;

		// 右上に移動
		Vector3 pos = CloseButton.transform.position;

		// The background is centered, so half its size minus half the button's size gives the
		// top-right corner: a 400x300 background with a 40x40 button puts the button at (180,
		// 130).
		pos = new Vector3(bg_w / 2 - CloseButtonScale.x / 2, bg_h / 2 - CloseButtonScale.y / 2, 0);
		CloseButton.transform.localPosition = pos;

		alpha = 0;
		scale = 0;
		close = false;
		active = true;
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
					// Starting from 0 in steps of 0.08, scale is 0.96 after 12 frames and passes 1
					// on the 13th; the next frame falls into the last else and ends the opening.
					scale += 0.08f;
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
				else
				{
					active = false;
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
					alpha += 0.08f;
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
				// With neither scale nor alpha animated there is nothing to fade, so closing hides
				// the window at once.
				if(close && !scale_on)
				{
					alpha = 0;
					active = false;
				}
			}

			Move();
		}
	}

	/**
	 * @brief 移動
	 */
	private void Move()
	{
		transform.localScale = new Vector3(WindowScale.x * scale, WindowScale.y * scale, 1);

		PopUpWindowPanel.alpha = alpha;

		// This is true only on the frame the opening finishes, because Close sets close and clears
		// the wall instead.
		if(!active && !close)
		{
			Wall_Sprite.color = new Color(0f, 0f, 0f, 0.3f);
		}

	}

	/**
	 * @brief 閉じる 
	 */
	private void Close()
	{
		close = true;
		active = true;

		Wall_Sprite.color = new Color(0f, 0f, 0f, 0f);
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

}
