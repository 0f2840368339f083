/*
 * Shows a notice popup that grows from zero size, waits for a button press and then destroys
 * itself. Awake hides it at scale 0. SetParam, called by whoever creates it, supplies the texts
 * and the object and method name that the positive button reports back to. Update runs a
 * three-state machine: START grows the window in 0.1 steps, STAY waits, and FINISH, set by Close
 * or by the positive button, destroys the game object on the next frame.
 */
using UnityEngine ;
using System.Collections ;





public class PopUpWindowNoticeController : UnityEngine.MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////
	// 定数
	//////////////////////////////////////////////////////////////////////////
	// 開く時間(s)
	const float SCALE_CHANGE_SPAN = 0.01f ;
	// 最大での大きさ
	const float SCALE_MAX = 1.0f ;


	//////////////////////////////////////////////////////////////////////////
	// 外部定義
	//////////////////////////////////////////////////////////////////////////
	// 外部から代入する表示用の文言
	public enum E_INPUT:int
	{
		/// <summary>
		/// These enum values are themselves the keys of the dictionary passed to SetParam, so
		/// callers must key their entries by this enum.
		/// </summary>
		PARENT_OBJECT = 0 ,	// OnClickされたボタンを持ったオブジェクト
		POSITIVE_METHOD_NAME ,	// OnClickされたボタンの名前
		POSITIVE_BUTTON_TEXT ,	// 肯定側ボタンのテキスト名
		TEXT ,			// 画面に表示するテキスト
	} ;


	//////////////////////////////////////////////////////////////////////////
	// 内部定義
	//////////////////////////////////////////////////////////////////////////
	private enum E_STATUS:int
	{
		START = 0 ,	// 起動開始中
		STAY ,		// 起動完了停滞中
		FINISH ,	// 閉じてよい
	}


	//////////////////////////////////////////////////////////////////////////
	// メンバー変数
	//////////////////////////////////////////////////////////////////////////
	private GameObject	_parentObject;	// OnClickでSendMessageされるアクションを持つオブジェクト
	private string		_sendMessagePositive;	// OnClickで行っているSendMessageの名前
	private E_STATUS	_status ;		// 現在のステータス
	private float		_scale ;		// 現在の拡大度
	private float		_scaleChangeTimer;	// スケール変更用タイマー


	//////////////////////////////////////////////////////////////////////////
	// コンストラクタ
	//////////////////////////////////////////////////////////////////////////
	private void Awake()
	{
		_status = E_STATUS.START ;
		_scale = 0.0f ;
		_scaleChangeTimer = 0.0f;
		// Zero x and y keep the window invisible until ScaleExpand grows it.
		transform.localScale = new Vector3(_scale , _scale , 1.0f) ;
	}


	//////////////////////////////////////////////////////////////////////////
	// メソッド(public)
	//////////////////////////////////////////////////////////////////////////
	private void Start(){}

	//////////////////////////////////////////////////////////////////////////
	// メソッド(private)
	//////////////////////////////////////////////////////////////////////////

	// 毎フレームの処理
	private void Update()
	{
		switch ( _status )
		{
		case E_STATUS.START:	ScaleExpand() ;	break;
		case E_STATUS.STAY:							break;
		case E_STATUS.FINISH:	Object.Destroy( this.gameObject ) ;	break;
		}
	}

	// 開いていく
	private void ScaleExpand()
	{
		if ( _scale < SCALE_MAX )
		{
			// On each step the timer resets to 0 and the leftover time is dropped, so scale grows
			// by at most 0.1 per frame. At 60 frames per second a frame lasts about 0.0167 s,
			// which is over the 0.01 s span, so there is one step per frame and the window opens
			// in about ten frames.
			_scaleChangeTimer += Time.deltaTime;

			if ( _scaleChangeTimer >= SCALE_CHANGE_SPAN)
			{
				_scaleChangeTimer = 0;
				_scale += 0.1f ;
				transform.localScale = new Vector3(_scale , _scale , 1.0f) ;
			}
		}
		else
		{
			// From here the window keeps its size until Close or the positive button sets FINISH.
			_status = E_STATUS.STAY ;
		}
	}


	//////////////////////////////////////////////////////////////////////////
	// 外部からのイベント呼び出し処理
	// メソッドの引数にGameObjectが指定出来ない場合があるので
	// ダミーイベントを作成して処理を転送する
	//////////////////////////////////////////////////////////////////////////

	// 終了イベント
	public void Close()
	{
		// This takes effect even while the window is still growing; destruction happens in the
		// next Update.
		_status = E_STATUS.FINISH ;
	}

	// 初期化パラメータ取得
	public void SetParam( IDictionary dictionary )
	{
		// 自身を呼び出したオブジェクトを保存
		_parentObject = (GameObject)dictionary[ E_INPUT.PARENT_OBJECT ] ;
		// A null parent is only logged. SetParam carries on, and OnButtonPositive will then ignore
		// presses.
		if ( (null == _parentObject) )
		{
			Debug.Log( "null" ) ;
		}
		// ボタンのタッチを検知したオブジェクトのActionを保存
		_sendMessagePositive =  (string)dictionary[ E_INPUT.POSITIVE_METHOD_NAME ] ;

		// 表示オブジェクトを取得
		UILabel objText = transform.FindChild( "Confirm" ).FindChild( "LabelText" ).gameObject.GetComponent<UILabel>() ;
		// Both labels are looked up under the Confirm child by these exact child names.
		UILabel objTextPositive = transform.FindChild( "Confirm" ).FindChild( "ButtonPositive" ).FindChild( "LabelPositive" ).gameObject.GetComponent<UILabel>() ;

		// 表示文言の変更
		objText.text = (string)dictionary[ E_INPUT.TEXT ] ;
		objTextPositive.text = (string)dictionary[ E_INPUT.POSITIVE_BUTTON_TEXT ] ;
	}

	// OnClickでイベント受け取り
	public void OnButtonPositive()
	{
		if ( null != _parentObject )
		{
			Debug.Log( "pos" ) ;
			// The stored method name is invoked on the parent before the popup marks itself for
			// destruction, so the parent hears of the press while this window still exists.
			_parentObject.SendMessage( _sendMessagePositive ) ;
			_status = E_STATUS.FINISH ;
		}
	}
}
