/*
 * Animates a pop-up's opening and removal. Awake sets the scale to zero, and Update grows it in
 * 0.1 steps until it reaches full size. Close marks the pop-up so the next Update destroys it.
 * SetChildResources and SetChildObject place content under the pop-up at unit scale, with a local
 * z 10 below the pop-up's own local z.
 */
using UnityEngine;


public class PopUpController : MonoBehaviour {
	
	private enum PopUpStatus {
		start,
		stay,
		finish,
	}
	private PopUpStatus _status;		//状態
	
	/// <summary>
	/// Each step needs at least 0.01 seconds to build up. At 60 fps every frame adds one step, so
	/// growing from 0 to 1 takes about ten frames; the timer restarts at zero rather than carrying
	/// over extra time.
	/// </summary>
	private const float SCALE_CHANGE_SPAN = 0.01f; //スケールの変更間隔
	private const float SCALE_MAX = 1.0f; //最大値
	private float _scale;				//スケール
	private float _scaleChangeTimer;	//拡大縮小のタイマー
	
	// Use this for initialization
    void Awake()
    {
		//初期モード
		_status = PopUpStatus.start;
		//拡大率
		_scale = 0.0f;
		//拡大率のタイマー
		_scaleChangeTimer = 0.0f;
		//スケールを設定
		transform.localScale = new Vector3(_scale, _scale, 1);
    }
	
	// Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
	void Update ()
    {
 		switch(_status)
		{
		
		//画面表示直後
		case PopUpStatus.start:
			
			ScaleExpand();
			break;
			
		//画面の表示を維持
		case PopUpStatus.stay:
			
			break;
			
			
		//画面終了依頼
		case PopUpStatus.finish:
			
			//終了依頼がかかっていたら自分を削除
			Destroy(gameObject);
			break;
			
		}
	}
	
	//画面の拡大
	private void ScaleExpand( )
	{
		if ( _scale < SCALE_MAX )
		{
			_scaleChangeTimer += Time.deltaTime;
			
			if ( _scaleChangeTimer >= SCALE_CHANGE_SPAN )
			{
				_scaleChangeTimer = 0.0f;
				
				_scale += 0.1f;
				
				transform.localScale = new Vector3(_scale, _scale, 1);
			}
		}
		else
		{
			// The stay state starts on the frame after the last step, once the check finds the
			// scale at or above the maximum.
			_status = PopUpStatus.stay;
		}
	}
	
	//削除依頼
	public void Close()
	{
		// Only the state changes here. Destruction happens in the next Update, so the object can
		// still be reached during the current frame.
		_status = PopUpStatus.finish;
	}
	
	// ゲームオブジェクトのインスタンスを渡してウィンドウ内にインスタンスを生成する（テキストラベル用）
	public void SetChildResources (string path) {
		
		// Loads the prefab at the given Resources path. The child's z offset depends on the
		// pop-up's own local z, not on a fixed value.
		GameObject childGameObject = (GameObject)Instantiate(Resources.Load(path), Vector3.zero, Quaternion.identity);
		
		// 親に紐づける
		childGameObject.transform.parent = transform;
		
		// ポジションを設定する
		childGameObject.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 10.0f);
		
		// スケールを設定する
		childGameObject.transform.localScale = new Vector3(1, 1, 1);
	}
	
	public void SetChildObject (GameObject childObject) {
		
		// 親に紐づける
		childObject.transform.parent = transform;
		
		// ポジションを設定する
		childObject.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 10.0f);
		
		// スケールを設定する
		childObject.transform.localScale = new Vector3(1, 1, 1);
	}
}
