/*
 * One illustration entry in a room screen. On tap it enlarges its still panel to a given centre
 * and shows the detail text, voice icon and back button. At the same time it hides the status bar,
 * the label and the avatar; StillBackBtn reverses all of this. SetParam must run first to supply
 * the entry's data. SetIllustList then asks TownHisRoomIllustUtility for the image, and either
 * callback sets isSetIllustDone, which DisplayIllust waits on behind a loading animation. Whether
 * an entry has been viewed is stored in PlayerPrefs under the voice name, and that drives the New
 * mark. BGM volume is lowered while the illustration is enlarged and restored to the value read in
 * Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TownHisRoomObjectContent : MonoBehaviour 
{
	/// <summary>
	/// Keys of the dictionary passed to SetParam. Entries are looked up by these enum values
	/// themselves, so callers must key the dictionary with them.
	/// </summary>
	public enum E_INPUT
	{
		TITLE,
		DETAIL,
		ILLUST,
		VOICE,
		CENTER_X,
		CENTER_Y
	}
	
	private const string ObjectNameUIRootName = "RoomUI";

	public delegate void EventHandler (bool isDisplay);
	/// <summary>
	/// Called with false on enlarge and true on back, with no null check, so it must be assigned
	/// before either happens.
	/// </summary>
	public EventHandler AvatarEvent;
	
	private GameObject _objectStillPanel = null;
	private GameObject _objectStillBackButton = null;
	private GameObject _cloneSEPlayer = null;
	private GameObject _objectMessagePanel = null;
	private GameObject _objectMessageLabel = null;
	private GameObject _objectVoiceIcon = null;
	private GameObject _statusBar = null;
	private GameObject _label = null;
    private MoveObjectHandler IllustMoveHandler = null;
	
	/// <summary>
	/// Screen size in UI units, computed in Awake and used as the enlarged panel size and collider
	/// size.
	/// </summary>
	private float MoveObjectWidth = 0;
	private float MoveObjectHight = 0;
	
	//SEのプレイ用の変数
    private AudioConfig audio_config;
    private SoundPlayer player;
	
	private IDictionary _receiveData = null;
	private bool _scailChangeFlag = true;
	private float _alpha;
	private float _scale;
	
	/// <summary>
	/// The still panel's local position before enlarging, saved in SetPositionAndScale and restored
	/// in ResetPositionAndScale.
	/// </summary>
	private float oldPositionX;
	private float oldPositionY;
	private float oldPositionZ;
	
	/// <summary>
	/// Toggled only by ChangeButtonActive: true means the controls are hidden.
	/// </summary>
	private bool fullScreenFlag;
	
	private bool voiceIconFlag;
	
	private string title;
	private string illust;
	private string voice;
	private string detail;
	private int moveStillCenterX;
	private int moveStillCenterY;
	
	/// <summary>
	/// Read once in Awake and used as the volume restored on back.
	/// </summary>
	private float bgmVol;
	[SerializeField]
	private bool isSetIllustDone = false;
	
	//Controller管理呼び出し用の変数
	private TownHisRoomController controller;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		fullScreenFlag = false;

		bgmVol = PlayerPrefs.GetFloat("bgm_bolume");
		
		//デバイスの画面サイズを取得し、格納
		UIRoot uiroot = GameObject.Find( ObjectNameUIRootName ).GetComponent<UIRoot>();
		// Example: activeHeight 960 and Screen.height 480 give a factor of 2, so a 320-pixel-wide
		// screen becomes 640 UI units. Ceil rounds up fractional results.
		float point = ((float)uiroot.activeHeight / (float)Screen.height);
		MoveObjectWidth = Mathf.Ceil(Screen.width * point);
		MoveObjectHight = Mathf.Ceil(Screen.height * point);
        
       	//オブジェクトを見つける
        _objectStillPanel = gameObject.transform.FindChild ("StillPanel").gameObject;
        _objectStillBackButton = gameObject.transform.FindChild ("StillBackButton").gameObject;
        _objectMessagePanel = gameObject.transform.FindChild ("MessagePanel").gameObject;
		_objectMessageLabel = gameObject.transform.FindChild ("MessageLabel").gameObject;
		_objectVoiceIcon = gameObject.transform.FindChild ("PlayingVoiceButton").gameObject;
		
		// Scene-level objects found by name. They are hidden while enlarged and shown again on
		// back.
		_statusBar = GameObject.Find("StatusBarAndMenuBar(Clone)");
		_label = GameObject.Find("HisRoomLabel/Label");
		
		//最初は表示しない
        _objectStillBackButton.SetActive (false);
		_objectMessagePanel.SetActive (false);
		_objectMessageLabel.SetActive (false);
		_objectVoiceIcon.SetActive (false);
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		//スクリプトの取得
		IllustMoveHandler = _objectStillPanel.GetComponent<MoveObjectHandler>();
		
		//SEのプレイ用変数
		audio_config = new AudioConfig();
		player = SoundPlayer.GetInstance();
	}

	/// <summary>
	/// Stills the back button.
	/// </summary>
	void StillBackBtn()
	{
		//BGMの音量を戻す
		GameObject.Find("sceneBGMObject/BGMPlayer").GetComponent<AudioSource>().volume = bgmVol;
		
        //部屋を表示して、小さくさせる
        ResetPositionAndScale();

		//スマホのアバタを再表示
		AvatarEvent(true);
		// The SE player is hidden only if it was found earlier by findSEPlayer.
		if(_cloneSEPlayer) _cloneSEPlayer.SetActive(false);
		_statusBar.SetActive(true);
		_label.SetActive(true);

    }
	
	/// <summary>
	/// Changes the button active.
	/// </summary>
	void ChangeButtonActive()
	{
        //ボタン類の表示非表示
        if (fullScreenFlag == false) {
            // When the controls are shown, this hides them and sets the flag. The next call shows
            // them again, including the voice icon.
            _objectStillBackButton.SetActive(false);
            _objectMessagePanel.SetActive(false);
			_objectMessageLabel.SetActive(false);
			_objectVoiceIcon.SetActive(false);
			
            //フラグを逆にしておく
            fullScreenFlag = true;
        }
        else
        {
            _objectStillBackButton.SetActive(true);
            _objectMessagePanel.SetActive(true);
			_objectMessageLabel.SetActive(true);
			_objectVoiceIcon.SetActive(true);
			
            //フラグを逆にしておく
            fullScreenFlag = false;
            
        }
	}
	
	/// <summary>
	/// Sets the param.
	/// </summary>
	/// <param name="receiveData">Receive data.</param>
	/// <param name="setController">Set controller.</param>
	public void SetParam( IDictionary receiveData, TownHisRoomController setController )
	{
		//受け取ったパラメータを使用する
		//受け取った情報を格納する
		this._receiveData = receiveData;

		// Convert.ToString turns a null value into an empty string, and Convert.ToInt32 turns null
		// into 0.
		title = Convert.ToString(this._receiveData[E_INPUT.TITLE]);
		detail = Convert.ToString(this._receiveData[E_INPUT.DETAIL]);
		illust = Convert.ToString(this._receiveData[E_INPUT.ILLUST]);		
		voice = Convert.ToString(this._receiveData[E_INPUT.VOICE]);
		moveStillCenterX = Convert.ToInt32(this._receiveData[E_INPUT.CENTER_X]);
		moveStillCenterY = Convert.ToInt32(this._receiveData[E_INPUT.CENTER_Y]);
		
		//NEWMARKの表示非表示
		//ボイスを再生していないかつ、イラストがある場合
		//最初のタッチをした時にNewがでる
		Transform newMark = transform.FindChild ("NewIcon");
		// The New mark shows only when this voice has no PlayerPrefs key yet and an illustration
		// name is present. The NewIcon child must carry a ScalingObject.
		if(!PlayerPrefs.HasKey(voice) && illust != null && !illust.Equals(string.Empty)) {
			newMark.gameObject.SetActive(true);
			newMark.GetComponent<ScalingObject>().StartScaling();
		} else {
			newMark.gameObject.SetActive(false);
		}
		
		// The controller may be null; DisplayIllust checks it before each use.
		controller = setController;
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	void OnClick()
	{	
		// Each click starts a new DisplayIllust coroutine.
		StartCoroutine(DisplayIllust());
	}
	
	/// <summary>
	/// Displaies the illust.
	/// </summary>
	/// <returns>The illust.</returns>
	IEnumerator DisplayIllust()
	{
	   
		// If the image has not arrived yet, a loading animation is shown and the coroutine polls
		// once per frame until a callback sets the flag.
		if( ! isSetIllustDone ){
			if( controller ){
				controller.CreateLoadAnimation();
			}
		    while( ! isSetIllustDone ){
		        yield return null;
		    }
		    if( controller ){
		        controller.DeleteLoadAnimation();
		    }
		} 
		
		//見たvoiceを記録しておく
		if(!PlayerPrefs.HasKey(voice)) {
			// The value is only a marker; only HasKey is ever checked.
			PlayerPrefs.SetInt(voice, 1                                                );
		}
		
		//NewMarkがついていたら消す
		Transform icon = transform.FindChild ("NewIcon");
		if(icon && icon.gameObject.activeSelf) {
			icon.gameObject.SetActive(false);	
		}
		
		//初回起動時はNullなので入れておく
		if(_cloneSEPlayer) {
			_cloneSEPlayer.SetActive(true);
		}
		
		//ゲーム運用時、音が被ったのでBGMの音量を調整
		if(bgmVol >= 0.05f)
		{
			GameObject.Find("sceneBGMObject/BGMPlayer").GetComponent<AudioSource>().volume = 0.05f;
		}
		
		//データを格納する
		//アバタを非表示にする
		AvatarEvent(false);
		

		//記憶部屋を表示して、大きくさせる
		SetPositionAndScale();
	}
	
	/// <summary>
	/// Sets the position and scale.
	/// </summary>
	private void SetPositionAndScale()
	{
		_objectStillBackButton.SetActive(true);
		_objectMessagePanel.SetActive(true);
		_objectMessageLabel.SetActive(true);
		
		//元の位置を保存
		oldPositionX = _objectStillPanel.transform.localPosition.x;
		oldPositionY = _objectStillPanel.transform.localPosition.y;
		oldPositionZ = _objectStillPanel.transform.localPosition.z;
		
		//移動経路を取得
		IllustMoveHandler.SetMovePosition(_objectStillPanel.transform.localPosition, new Vector3((float) moveStillCenterX, (float) moveStillCenterY, -110.0f), 300);
		//大きさを変更
		IllustMoveHandler.SetScale(0.213f, 0.25f, MoveObjectWidth, MoveObjectHight);
		//移動
		IllustMoveHandler.MoveStart();
		//リサイズ
		_objectStillPanel.GetComponent<BoxCollider>().size = new Vector3(MoveObjectWidth, MoveObjectHight, 0.0f);

		//メッセージラベルを変更する
		_objectMessageLabel.GetComponent<UILabel>().text = detail;
		
		//ボイスアイコンを常時
		_objectVoiceIcon.SetActive(true);
		//ボイスを再生

		player.Play(voice, SoundPlayer.UseType.ExclusiveSE);
		
		//スマホ画面を隠す
		_statusBar.SetActive(false);
		_label.SetActive(false);

		// The SE player is looked up only while it is still null.
		if( _cloneSEPlayer == null){
			StartCoroutine(findSEPlayer());
		}
	}
	
	/// <summary>
	/// findSEPlayer
	/// </summary>
	IEnumerator findSEPlayer()
	{
		// The lookup for "SEPlayer" happens 0.1 seconds after the voice was started.
		yield return new WaitForSeconds(0.1f);
	                
	    _cloneSEPlayer = GameObject.Find("SEPlayer");
	}
	
	/// <summary>
	/// Resets the position and scale.
	/// </summary>
	private void ResetPositionAndScale()
	{
		Debug.Log(oldPositionX);
		
		//メニューバー等を非表示にする
		_objectStillBackButton.SetActive(false);
		_objectMessagePanel.SetActive(false);
		_objectMessageLabel.SetActive(false);
		_objectVoiceIcon.SetActive(false);
		
		//移動経路を取得
		IllustMoveHandler.SetMovePosition(_objectStillPanel.transform.localPosition, new Vector3(oldPositionX, oldPositionY, oldPositionZ), 300);
		//大きさを変更
		IllustMoveHandler.SetScale(MoveObjectWidth, MoveObjectHight, 0.213f, 0.25f);
		//移動
		IllustMoveHandler.MoveStart();
		//リサイズ
		_objectStillPanel.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.0f);
		
		//いらないものを非表示にする
		_objectStillBackButton.SetActive(false);
		_objectMessagePanel.SetActive(false);		
	}
	
	/// <summary>
	/// Sets the illust list.
	/// </summary>
	/// <returns>The illust list.</returns>
    public IEnumerator SetIllustList()
    {
		// With an empty illustration name, no request is made, so neither callback fires.
		if (illust != string.Empty)
		{
			// The image URL is the server base plus "img/hisroom/", the name and ".png".
			string illustURL = ApiConfig.ServerUrl + "img/hisroom/" + illust + ".png";
	        
			//オブジェクトを取得する
			UITexture objectIllustTexture = gameObject.transform.FindChild ("StillPanel").GetComponent<UITexture>();
			 
			//イラストを差し替える
	        GameObject.Find("TownHisRoomIllustUtility").GetComponent<TownHisRoomIllustUtility>().GetCollectionIllustTexture( objectIllustTexture, illustURL, this.gameObject, "CallBackSuccess");
	   	}
        yield return null;
    }
	
	/// <summary>
	/// Plaies the voice btn.
	/// </summary>
	public void PlayingVoiceBtn()
	{
		//ボイスを再生する
		player.Play(voice, SoundPlayer.UseType.ExclusiveSE);
	}
	
	/// <summary>
	/// Calls the back success.
	/// </summary>
	/// <param name="callBackKey">Call back key.</param>
    public void CallBackSuccess( string callBackKey ){
    	// The key is ignored; any success just ends the wait.
    	isSetIllustDone = true;
    }
	
	/// <summary>
	/// Calls the back failed.
	/// </summary>
	/// <param name="callBackKey">Call back key.</param>
    public void CallBackFailed( string callBackKey ){
        isSetIllustDone = true;
    }
}
