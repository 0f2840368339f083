/*
 * Keeps an NGUI UIRoot at fixed-size scaling and adjusts its manual height each frame from the
 * screen's aspect ratio, relative to a manualWidth by manualHeight reference; ratio reports screen
 * height per UI unit.
 */
using UnityEngine;

/// <summary>
/// UIRoot 制御クラス
/// </summary>
public class RoomUIRootScale : MonoBehaviour
{
	private UIRoot uiRoot_;
	public int manualWidth = 1280;
	public int manualHeight = 720;

	/// <summary>
	/// UI拡大領域割合
	/// </summary>
	public float ratio
	{
		get
		{
			if ((uiRoot_ == null == false))
			{
				return (float)Screen.height / (float)uiRoot_.manualHeight;
			}
			else
			{
				return 1f;
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		uiRoot_ = GetComponent<UIRoot> ();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		if (!uiRoot_ || manualWidth <= 0 || manualHeight <= 0) return;

		// 基本となる高さを hoge とすると
		// だいたいのばあい hoge : 1280 : 720 = (幅:高さ) となる比率だから、計算すると以下の式になる
		// 基本となる高さの求め方hoge
		int height = manualHeight;

		// The height scales by how much taller the screen is than the reference shape. For
		// example, 1920x1440 with 1280x720 gives y = 1.333 and a height of 960.
		float y = (float)(Screen.height * manualWidth) / (float)(Screen.width * manualHeight);
		if(y!=1.0f)
		{
			height = (int)(height*y);
		}
		if (uiRoot_.scalingStyle != UIRoot.Scaling.FixedSize)
		{
			uiRoot_.scalingStyle = UIRoot.Scaling.FixedSize;
		}
		if (uiRoot_.manualHeight != height)
		{
			uiRoot_.manualHeight = height;
		}
		if (uiRoot_.minimumHeight > 1)
		{
			uiRoot_.minimumHeight = 1;
		}
		if (uiRoot_.maximumHeight < int.MaxValue)
		{
			uiRoot_.maximumHeight = int.MaxValue;
		}
	}
}
