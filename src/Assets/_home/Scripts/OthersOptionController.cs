/*
 * Runs the sound and push-notification options page. Awake fetches the SoundPlayer from the
 * sceneBGMObject's SceneBGMManager, plus the two volume sliders and the back button's sound. Start
 * restores the slider values and the push flag from PlayerPrefs and sets the push buttons to
 * match. Slider callbacks change the volume live, and the SE value is also stored when the slider
 * is released. OnDestroy writes all three settings back and saves PlayerPrefs.
 */
using UnityEngine;

public class OthersOptionController : MonoBehaviour
{
	public const string NAME_BGM_VOLUME = "BGMVolume";
    public const string NAME_SE_VOLUME = "SEVolume";
    public const string NAME_SLIDER = "Slider";
    public const string NAME_BACK = "BtnBack";
    public const string NAME_ON_BUTTUN = "OnButton";
    public const string NAME_OFF_BUTTUN = "OffButton";
    public const string NAME_BUTTUN_BG = "Background";
    public const string NAME_BUTTON_SPRITE = "BtnOptionPush";
    public const string NAME_BUTTON_SPRITE_G = "BtnOptionPushG";

    private SoundPlayer _player;
    private UISlider _bgmSlider;
    private UISlider _seSlider;
    private UIButtonSound _btnSound;

    private UIButton _onButton;
    private UIButton _offButton;
    private UISprite _onButtonBackground;  
    private UISprite _offButtonBackground;  
    /// <summary>
    /// 1 means push on and 0 means off. It is read from is_push_notification in Start, changed by
    /// the push buttons and written back only in OnDestroy.
    /// </summary>
    private int _pushNotificationFlag;

    //------------------
    //戻るボタン
    //------------------
    public void BtnBack () {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(26);
    }
	
    //---------------------
    //BGMボリュームスライダー
    //---------------------
    public void OnSliderChangeBGM (float aSlider) {
		// Applies the volume immediately without storing it; the BGM value reaches PlayerPrefs
		// only in OnDestroy.
		this._player.SetBGMVolume (aSlider);
	}
	
    //---------------------
    //SEボリュームスライダー
    //---------------------
    public void OnSliderChangeSE (float aSlider) {
		this._player.SetSEVolume (aSlider);
	}
	
    //-------------------
    //ボタン離したとき
    //-------------------
    public void OnReleaseSE () {
		// Stores the SE level as soon as the slider is released, under the se_bolume key Start
		// reads, then plays the back button's UIButtonSound.
		PlayerPrefs.SetFloat("se_bolume", this._seSlider.sliderValue);
		this._btnSound.play();
	}
	
	void Awake () {

        //SoundPlayer 取得
        _player = GameObject.Find("sceneBGMObject")
                            .GetComponent<SceneBGMManager>()
                            .GetSoundPlayerInstance();

		// Each slider is the child named Slider under the BGMVolume or SEVolume object, and those
		// objects must be active for GameObject.Find to return them.
		this._bgmSlider = GameObject.Find (NAME_BGM_VOLUME).transform.FindChild (NAME_SLIDER).GetComponent<UISlider> ();
		this._seSlider = GameObject.Find (NAME_SE_VOLUME).transform.FindChild (NAME_SLIDER).GetComponent<UISlider> ();
		
		this._btnSound = GameObject.Find (NAME_BACK).GetComponent<UIButtonSound>();
	}
	
	void Start () {
		// PlayerPrefs.GetFloat returns 0 for a missing key, so both sliders start at 0 when
		// nothing has been saved; this relies on Awake having found the sliders.
		this._bgmSlider.sliderValue = PlayerPrefs.GetFloat("bgm_bolume");
		this._seSlider.sliderValue = PlayerPrefs.GetFloat("se_bolume");

        this._onButton = GameObject.Find (NAME_ON_BUTTUN).GetComponent<UIButton> ();
        this._offButton = GameObject.Find (NAME_OFF_BUTTUN).GetComponent<UIButton> ();

        this._onButtonBackground = this._onButton.transform.FindChild (NAME_BUTTUN_BG).GetComponent<UISprite> ();
        this._offButtonBackground = this._offButton.transform.FindChild (NAME_BUTTUN_BG).GetComponent<UISprite> ();
        this._pushNotificationFlag = PlayerPrefs.GetInt ("is_push_notification");

        // GetInt returns 0 for a missing key, so push starts off. The button that changes the
        // state is the pressable one: with 0 the On button is enabled and the Off button disabled,
        // and the reverse with 1.
        if(this._pushNotificationFlag == 0) {
            this.SwitchPushButton (this._onButton, this._onButtonBackground, this._offButton, this._offButtonBackground);
        } else {
            this.SwitchPushButton (this._offButton, this._offButtonBackground, this._onButton, this._onButtonBackground);
        }
	}

	void Update () {
	}

    //--------------------------
    // PushON/OFFの情報保存
    //--------------------------
    void OnDestroy() {
        // Reads the sliders found in Awake and stores their current values, so volume changes made
        // without releasing the SE slider are still kept.
        PlayerPrefs.SetFloat("bgm_bolume", this._bgmSlider.sliderValue);
        PlayerPrefs.SetFloat("se_bolume", this._seSlider.sliderValue);
        PlayerPrefs.SetInt ("is_push_notification", this._pushNotificationFlag);

        if(this._pushNotificationFlag == 0) {
            // With push off, the local push badge is cleared before the values are saved.
            LocalNotificationPlugin.SetLocalPushBadgeIconNonDisplay ();	// ローカルPushバッジ表示削除
        }

        // PlayerPrefs.Save writes the values to storage now rather than at application exit.
        PlayerPrefs.Save();
    }

    //------------------
    // Push onボタン
    //------------------
    private void PushOnButton () {
        // Turning push on makes the Off button the pressable one.
        SwitchPushButton (this._offButton, this._offButtonBackground, this._onButton, this._onButtonBackground);

        this._pushNotificationFlag = 1;
    }

    //-------------------
    // Push offボタン
    //-------------------
    private void PushOffButton () {
        SwitchPushButton (this._onButton, this._onButtonBackground, this._offButton, this._offButtonBackground);
        this._pushNotificationFlag = 0;
    }

    //-------------------
    // Push ボタンの切替
    //-------------------
    private void SwitchPushButton (UIButton activeButton, UISprite activeSprite, UIButton inActiveButton, UISprite inactiveSprite) {
        // Enables activeButton and its collider with the BtnOptionPushG sprite. The other button's
        // component and collider are disabled with the BtnOptionPush sprite, so only one of the
        // pair receives taps.
        activeButton.isEnabled = true;
        activeButton.GetComponent<Collider>().enabled = true;
        activeSprite.spriteName = NAME_BUTTON_SPRITE_G;
        inActiveButton.enabled = false;
        inActiveButton.GetComponent<Collider>().enabled = false;
        inactiveSprite.spriteName = NAME_BUTTON_SPRITE;
    }
}
