/*
 * Drives a fill-bar progress display with an optional title, message, percent label and inner
 * child. Awake empties the bar and hides every optional part. Callers switch parts on with the
 * SetActive methods and then feed values through setProgress, SetTitle and SetMessage. Update
 * copies the stored progress to the bar each frame.
 */
using UnityEngine;

public class ProgressBarController : MonoBehaviour 
{
	private float progress;								// プログレスバーの進捗度
	private GameObject TitleLabel;						// タイトルテキストオブジェクト
	private GameObject MessageLabel;					// メッセージテキストオブジェクト
	private GameObject PercentLabel;					// パーセント表記テキストオブジェクト
	private GameObject Inner;							// Inner子オブジェクト
	private UISprite uiSpriteBar;						// プログレスバー画像

	public GameObject PercentLabelObj
	{
		get
		{
			return PercentLabel;
		}
	}

	// プログレスバー初期化
	private void Awake()
	{
		// 必要なデータを設定
		uiSpriteBar = transform.FindChild("Bar").gameObject.GetComponent<UISprite>();

		uiSpriteBar.fillAmount = 0;															// 進行％初期値
		Inner = gameObject.transform.FindChild("Inner").gameObject;							// Innerオブジェクト取得
		Inner.SetActive (false);															// Innerオフ
		TitleLabel = gameObject.transform.FindChild("TitleLabel").gameObject;				// タイトルラベルオブジェクト取得
		TitleLabel.SetActive (false);														// タイトルラベルオフ
		MessageLabel = gameObject.transform.FindChild("MessageLabel").gameObject;			// メッセージラベルオブジェクト取得
		MessageLabel.SetActive (false);														// メッセージラベルオフ
		PercentLabel = gameObject.transform.FindChild("PercentLabel").gameObject;			// プログレス割合ラベルオブジェクト取得
		PercentLabel.SetActive (false);														// プログレス割合ラベルオフ
	}

	// プログレスバー処理
	private void Update()
	{
		// Values above 1 are ignored, so the bar and percent keep their last values.
		if (progress <= 1) 
		{
			uiSpriteBar.fillAmount = progress;															// プログレスバー画像の％を変化させる

			// The percent is truncated, not rounded: a progress of 0.456 shows as 45%.
			if (PercentLabel.activeSelf) 
			{
				// プログレス％表記処理
				PercentLabel.GetComponent<UILabel>().text = ((int)(progress * 100)) + "%";				// プログレス％表記	
			}
		}
	}

	// 進捗度設定処理
	public void setProgress(float prog)
	{
		// Only stored here; the bar changes on the next Update.
		progress = prog;
	}

	// メッセージ設定処理
	public void SetMessage(string mes)
	{
		// Text sent while the label is hidden is dropped, so SetActiveMessageLabel must be called
		// first; SetTitle works the same way with its own label.
		if(MessageLabel.activeSelf)
		{
			MessageLabel.GetComponent<UILabel>().text = mes;
		}
	}

	// タイトル設定処理
	public void SetTitle(string mes)
	{
		if(TitleLabel.activeSelf)
		{
			TitleLabel.GetComponent<UILabel>().text = mes;
		}
	}

	// Innerオブジェクトを表示する
	public void SetActiveInner()
	{
		Inner.SetActive (true);
	}

	// タイトル表示
	public void SetActiveTitleLabel()
	{
		TitleLabel.SetActive (true);
	}

	// メッセージ表示
	public void SetActiveMessageLabel()
	{
		MessageLabel.SetActive (true);
	}

	// パーセント表記
	public void SetActivePercentLabel()
	{
		PercentLabel.SetActive (true);
	}

	// バーファイルを取得する
	public float getProgressBar()
	{
		// Returns what the bar shows, which catches up with setProgress only on the next Update.
		return uiSpriteBar.fillAmount;
	}

}
