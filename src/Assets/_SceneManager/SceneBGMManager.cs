/*
 * Keeps one persistent object that plays each scene's BGM through the SoundPlayer singleton, after
 * registering every BGM clip listed by AudioConfig at wake-up. On each scene load it unloads
 * unused assets and makes sure the "Camera" object has an AudioListener. It then looks up the
 * scene's track through CommonUtility and starts or stops playback, and moves the BGM and SE
 * player objects under itself with their saved volumes. Each physics step it lowers the BGM volume
 * while the SE player is sounding and raises it back afterwards. On resuming from pause it repeats
 * the scene setup and may load level 1, depending on the current level or the time saved at pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneBGMManager : MonoBehaviour
{
    // 変数など
    GUIStyle _style;
    GUIStyleState _state;
    SoundPlayer _player;
    string _playBgmName;

	// Use this for initialization
	private void Awake ()
    {
        // 画面遷移しても消さない
        DontDestroyOnLoad( gameObject );
        // サウンドプレイヤーのインスタンスを取得
        _player = SoundPlayer.GetInstance();
        InitSoundPlayer();
        // Runs the scene setup for the scene already open when this object wakes; it does nothing
        // while the player's IsLoaded is false.
        OnLevelWasLoaded();
    }

    void InitSoundPlayer()
    {
        _player = SoundPlayer.GetInstance();  
        AudioConfig bgmSongList = new AudioConfig();
        IDictionary<string, string> bgmList = bgmSongList.getBgmList();
        foreach(string bgmAudioFileName in bgmList.Keys)
        {
            // Each key becomes a resource path under "Audio/BGM/" and its dictionary value is
            // passed as the first argument, so a key k registers "Audio/BGM/k".
            _player.AddAudioClipInfo( bgmList[bgmAudioFileName], "Audio/BGM/" + bgmAudioFileName, SoundPlayer.UseType.BGM, null );
        }
    }
	
	void Start ()
    {
        _state = new GUIStyleState();
        _state.textColor = Color.red;

        // Start builds a 64x64 solid yellow texture as the background of a bold, 24-size, red-text
        // style.
        Texture2D teture = new Texture2D(64, 64);
        for (int y = 0; y < teture.height; y++)
        {
            for (int x = 0; x < teture.width; x++)
            {
                teture.SetPixel(x, y, Color.yellow);
            }
        }

        teture.Apply();
        _state.background = teture;

        _style = new GUIStyle();
        _style.fontStyle = FontStyle.Bold;
        _style.fontSize = 24;
        _style.normal = _state;
    }

    private void FixedUpdate()
    {
        // Ducking runs only while an object named "SEPlayer" can be found by name on this step.
        if (_player != null && GameObject.Find("SEPlayer"))
        {
            if (GameObject.Find("SEPlayer").GetComponent<AudioSource>().isPlaying)
            {
                // While SE plays, the volume drops 0.01 per step until it is no longer above the
                // saved volume times AudioConfig.DecayRate, then it is snapped to that floor. For
                // example, with a saved volume of 1.0 and DecayRate 0.5, it goes 1.0, 0.99 and on
                // down to 0.5.
                if (_player.GetBGMPlayer().GetComponent<AudioSource>().volume > PlayerPrefs.GetFloat("bgm_bolume") * AudioConfig.DecayRate)
                {
                    _player.GetBGMPlayer().GetComponent<AudioSource>().volume -= 0.01f;
                }
                else
                {
                    _player.GetBGMPlayer().GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("bgm_bolume") * AudioConfig.DecayRate;
                }
            }
            else if (_player.GetBGMPlayer().GetComponent<AudioSource>().volume != PlayerPrefs.GetFloat("bgm_bolume"))
            {
                // Once SE stops, the volume climbs 0.01 per step toward the saved value, and
                // anything above it is set straight to it.
                if (_player.GetBGMPlayer().GetComponent<AudioSource>().volume < PlayerPrefs.GetFloat("bgm_bolume"))
                {
                    _player.GetBGMPlayer().GetComponent<AudioSource>().volume += 0.01f;
                }
                else
                {
                    _player.GetBGMPlayer().GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("bgm_bolume");
                }
            }
        }
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// BGMセット
    /// </summary>
    /// <param name="aBGMName">A BG mname.</param>
    public bool setBGM( string aBGMName )
    {
        // Storing the name first lets ReStartBGM replay the same track after PauseBGM.
        _playBgmName = aBGMName;

        if (_player == null)
        {
            InitSoundPlayer();
        }

        // PlayBGM is run as a coroutine on this component, and true is returned without waiting
        // for it.
        StartCoroutine( _player.PlayBGM( aBGMName ) );

        return true;
    }

    public void PauseBGM()
    {
        if (_player == null)
        {
            return;
        }
        _player.Stop();
    }

    public void ReStartBGM()
    {
        setBGM( _playBgmName );
    }

    void OnLevelWasLoaded() {

        if( _player != null ) {
            // While the SoundPlayer is not loaded, no asset unloading, listener check or track
            // change happens.
            if (!_player.IsLoaded) return;
            
            Resources.UnloadUnusedAssets();
        
            setAudioListener();
            
            // 画面遷移後流す曲を判定
            string levelName = Application.loadedLevelName;
            _playBgmName = CommonUtility.GetInstance().GetBGMFileName( levelName );
            Debug.Log("_playBgmName:" + _playBgmName);

            // 曲が無いシーンは曲を流さない
            if( string.IsNullOrEmpty( _playBgmName ) )
            {
                // A scene with no mapped track stops whatever BGM was playing.
                _player.Stop();
            }
            else
            {
                // 曲をセットして流す
                setBGM( _playBgmName );
            }

            // 消されたくないオブジェクトを設定
            dontDestroyPlayers();

        }
	}

    /// <summary>
    /// 消されたくないオブジェクトの設定をしています
    /// ゲーム内では、Destroy( gameObject )されたらエラーが起こるため
    /// </summary>
    void dontDestroyPlayers() {

        //BGMおよびSEプレイヤーは、以下に設定
        GameObject gm = _player.GetBGMPlayer();
        if( gm ) {
            // Reparenting and the saved volume apply only while this object has no child named
            // "BGMPlayer". As a child of this DontDestroyOnLoad object, the player survives scene
            // loads.
            Transform tf = gameObject.transform.FindChild( "BGMPlayer" );
            if( tf == null ) {
                gm.transform.parent = gameObject.transform;
                _player.SetBGMVolume( PlayerPrefs.GetFloat( "bgm_bolume" ) );
                Debug.Log( string.Format( "bgm_volume = {0}", PlayerPrefs.GetFloat( "bgm_bolume" ) ) );
            }
        }

        GameObject gmMister = _player.GetSEPlayer();
        if( gmMister ) {
            // Same once-only rule for the SE player, using "se_bolume".
            Transform tf = gameObject.transform.FindChild( "SEPlayer" );
            if( tf == null ) {
                gmMister.transform.parent = gameObject.transform;
                _player.SetSEVolume( PlayerPrefs.GetFloat( "se_bolume" ) );
                Debug.Log( string.Format( "se_volume = {0}", PlayerPrefs.GetFloat( "se_bolume" ) ) );
            }
        }
    }



    void setAudioListener()
    {
        // The listener is added only when missing, so repeated scene loads never stack listeners
        // on the camera.
        GameObject cameraObj = GameObject.Find( "Camera");
        if (cameraObj)
        {
            AudioListener al = cameraObj.GetComponent<AudioListener>();

            // カメラにAudioListenerをセットしていない場合、セットする
            if (al == null)
            {
                //カメラにAudioListenerをアタッチ
                cameraObj.AddComponent<AudioListener>();
                Debug.Log( "AddComponent<AudioListener>() >>>>>>>>>>>>>>>>>>>>>>>>>>>" );
            }
        }
        else
        {
            Debug.Log( "Caamera not found !! >>>>>>>>>>>>>>>>>>>>>>>>>>>" );
        }
    }

    /// <summary>
    /// BGM、SEプレイヤーに関する処理をするとき呼び出す
    /// </summary>
    public SoundPlayer GetSoundPlayerInstance()
    {
        return _player;
    }

    /// <summary>
    /// ゲームがバックグラウンドで起動、フォアグラウンドのとき呼ばれる
    /// </summary>
    /// <param name="status">if set to <c>true</c> [status].</param>
    void OnApplicationPause( bool status )
    {
        // 表示停止（一時停止）
        if( status )
        {
            // 最終起動時間を保存
            PlayerPrefs.SetString( "pause_time", System.DateTime.Now.ToString( "yyyy/MM/dd HH:mm:ss" ) );
        }
        // 表示再開（復帰）
        else
        {
            // On level 18 resume does nothing: no restart of the BGM and no timeout check.
            if( Application.loadedLevel == 18 ){
                return;
            }

            // アプリ再開時
            if( _player != null ) {
                // Stopping and rerunning the scene setup restarts the scene's track from its start
                // on resume.
                _player.Stop();
            }
            OnLevelWasLoaded();

            // 前回停止時時間の読み込み
            string pauseTime = PlayerPrefs.GetString( "pause_time" );

            // 初回起動時には無い
            if( pauseTime.Length <= 0 ) {
                // An empty string means no pause time was ever saved.
                return;
            }

            System.DateTime currentTime = System.DateTime.Parse( pauseTime );
            // The deadline is 30 minutes after the pause time that was saved.
            System.DateTime afterFifteenMinuteDate = currentTime.AddMinutes( 30 );

            int loadedLevel = Application.loadedLevel;
            // On levels 37, 34 and 35 the time is ignored. Level 1 is loaded with a fade unless a
            // "ShopCoin" object exists and its ShopCoinController reports IsPurchasing.
            if( loadedLevel == 37 ||
                loadedLevel == 34 ||
                loadedLevel == 35 )
            {
                if( GameObject.Find( "ShopCoin" ) == null ){
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
                }
                else {

                    GameObject shopCoin = GameObject.Find( "ShopCoin" ).gameObject;
                    if( shopCoin.GetComponent<ShopCoinController>().IsPurchasing == false )
                    {
                        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
                    }
                }
            }

            // 前回停止時から30分以上経過していたら戻す
            else if( afterFifteenMinuteDate.CompareTo( System.DateTime.Now ) < 0 )
            {
                // For example, after a pause at 10:00:00, resuming at 10:31 loads level 1, while
                // resuming at 10:20 keeps the current level.
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
            }
        }
    }
}
