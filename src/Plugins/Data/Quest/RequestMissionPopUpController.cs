using UnityEngine;

/// <summary>
/// Opens and closes a popup panel by stretching its Y scale and fading its alpha. While open, it
/// keeps a wall object beside it.
/// </summary>
public class RequestMissionPopUpController : MonoBehaviour {

	/// <summary>
	/// 初期化時表示
	/// </summary>
	public bool default_on;
	/// <summary>
	/// スケールを利用する
	/// </summary>
	public bool scale_on = true;
	/// <summary>
	/// アルファを利用する
	/// </summary>
	public bool alpha_on = true;

	private Vector3 WindowScale;
	private UIPanel PopUpWindowPanel;

	/// <summary>
	/// スケール値
	/// </summary>
	private float scale;
	/// <summary>
	/// アルファ値
	/// </summary>
	private float alpha;
	/// <summary>
	/// クローズフラグ
	/// </summary>
	private bool close;
	/// <summary>
	/// アクティブフラグ
	/// </summary>
	private bool active;

	/// <summary>
	/// ギャラリーウォール的な何か
	/// </summary>
	private GameObject DontTotchWallClone;

	/// <summary>
	/// ポップアウィンドウの中身
	/// </summary>
	private GameObject itemData;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake ()
	{
		alpha = 0;
		scale = 0;
		close = false;
		active = false;

		// A UIPanel is required on this object, because Move writes its alpha every active frame.
		PopUpWindowPanel = (UIPanel)GetComponent("UIPanel");
		// 初期スケール
		WindowScale = transform.localScale;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// The animation runs only while active. ScaleChange and AlphaChange clear the flag when
		// they finish.
		if (active) {
			ScaleChange ();
			AlphaChange ();
			Move ();
		}
	}

	/// <summary>
	/// Move this instance.
	/// </summary>
	private void Move ()
	{
		// Only Y is animated, from 0 up to the scale captured in Awake. Z is always forced to 1.
		transform.localScale = new Vector3 (WindowScale.x, WindowScale.y * scale, 1);
		PopUpWindowPanel.alpha = alpha;
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	private void Close ()
	{
		close = true;
		// Setting active makes Update play the closing animation. The wall is destroyed at once,
		// not after the fade.
		active = true;
		if (DontTotchWallClone) {
			Destroy (DontTotchWallClone);
			DontTotchWallClone = null;
		}
	}

	/// <summary>
	/// Active the specified act.
	/// </summary>
	/// <param name="act">If set to <c>true</c> act.</param>
	private void Active (bool act)
	{
		active = act;
		if (act) {
			// ウォール関連
			WallInstatiate ();

			// Opening always restarts from collapsed and transparent, even when a close is still
			// under way.
			alpha = 0;
			scale = 0;
			close = false;
		} else {
			Close ();
		}

	}

	//##################################################
	// ギャラリーウォール
	//##################################################
	/// <summary>
	/// Walls the instatiate.
	/// </summary>
	private void WallInstatiate ()
	{
		// At most one wall exists per popup.
		if (!DontTotchWallClone) {
			// ギャラリーウォールの生成
			DontTotchWallClone = (GameObject)Instantiate (Resources.Load ("Prefab/DataTranceiverWall"), Vector3.zero, Quaternion.identity);
			DontTotchWallClone.layer = 0;
			DontTotchWallClone.transform.parent = transform.parent;
			// The wall is a sibling of the popup, placed two units further along z.
			DontTotchWallClone.transform.localPosition = new Vector3 (0, 0, transform.localPosition.z + 2);
			DontTotchWallClone.transform.localScale = new Vector3 (1, 1, 1);
			// 名前付け
			DontTotchWallClone.name = name + "_Wall";
		}
	}

	//##################################################
	// 各パラメータ変化
	//##################################################
	/// <summary>
	/// Scales the change.
	/// </summary>
	private void ScaleChange ()
	{
		if (scale_on) {
			//Y軸にスケール値を合わせて開く
			if (scale < 1 && !close) {
				// The step is 50 * 0.1 = 5 per second, so opening from 0 to 1 takes about 0.2 s.
				scale += Time.deltaTime * 50 * 0.1f;
			} else if (close) {
				if (scale > 0) {
					scale -= Time.deltaTime * 50 * 0.1f;
				} else {
					// scale and alpha share the active flag, so whichever finishes closing first
					// stops both.
					active = false;
				}
			} else {
				active = false;
			}
		} else {
			scale = 1;
		}

		// Clamps the overshoot of the last step. For example, 0.95 plus a 0.1 step becomes 1.
		if (scale >= 1) {
			scale = 1;
		} else if (scale <= 0) {
			scale = 0;
		}
	}

	/// <summary>
	/// Alphas the change.
	/// </summary>
	private void AlphaChange ()
	{
		if (alpha_on) {
			//alphaちょっとずつ上げてく
			if (alpha < 1 && !close) {
				alpha += Time.deltaTime * 50 * 0.1f;
			} else if (close) {
				if (alpha > 0) {
					alpha -= Time.deltaTime * 50 * 0.1f;
				} else {
					active = false;
				}
			}
		} else {
			alpha = 1;
		}
	}

}
