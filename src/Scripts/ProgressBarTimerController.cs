/*
 * Fills the child sprite named Bar by wall-clock time. Update asks updateRealTimeProgress what
 * fraction of the span set by setProgress DateTime.Now has covered, then sends ProgressComplete to
 * the callback once that fraction reaches 1.
 */
using System;
using UnityEngine;

public class ProgressBarTimerController : MonoBehaviour {
	private const string NAME_BAR = "Bar";
	private const string NAME_BASE = "Base";

	private UISprite uiSpriteBar;

	private DateTime dtNow = new DateTime(0);
	private DateTime dtStart = new DateTime(0);
	private DateTime dtEnd = new DateTime(0);

	private float progress;
	private float progressMax;
	private bool sendFlag = true;

	private GameObject CallBack;

	// Use this for initialization
	void Awake () {
		uiSpriteBar = transform.FindChild(NAME_BAR).gameObject.GetComponent<UISprite>();
		uiSpriteBar.fillAmount = 0f;
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		updateRealTimeProgress();

		if(progress <= 1)
		{
			uiSpriteBar.fillAmount = progress;

			// sendFlag is never set back to true, so ProgressComplete goes out at most once per
			// instance, even if setProgress is called again.
			if(progress == 1 && CallBack != null && sendFlag)
			{
				CallBack.SendMessage("ProgressComplete");
				sendFlag = false;
			}
		}
	}

	public void setProgress(DateTime StartDate,DateTime EndDate,GameObject CallbackObj = null)
	{
		dtStart = StartDate;
		dtEnd = EndDate;

		progressMax = dtEnd.Ticks - dtStart.Ticks;

		// A null argument keeps any callback already set, so a later call can change only the
		// dates.
		if (CallBack == null || CallbackObj != null)
		{
			CallBack = CallbackObj;
		}
		
	}

	private void updateRealTimeProgress()
	{
		float progressNow = 0;
	
		// 現在時刻(DateTime型)取得
		dtNow = DateTime.Now;

		// 時間取得(Ticks)
		progressNow = dtNow.Ticks - dtStart.Ticks;
		
		// パーセント計算
		if(progressNow >= progressMax)
		{
			progress = 1;
		}
		else
		{
			// Example: start 10:00, end 10:10 and now 10:05 give 0.5.
			progress = ( progressNow / progressMax );
		}
	}
}
