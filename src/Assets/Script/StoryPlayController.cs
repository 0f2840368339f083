/*
 * Plays one story scene from a binary XML file. Awake caches the scene's panels, sprites and
 * buttons, and reads saved progress and display settings from PlayerPrefs. Start picks a temp file
 * for the current play mode, reads it whole, parses it into a VStory, decodes its images into
 * textures, and places a VStoryPlayer at the saved scenario or the first one. Each frame, Update
 * types out the current text band, plays a sound effect when the scenario/text/line position
 * changes, and slides the choice panel in, while OnGUI drives fades and blocks the text button
 * during them. Clicks move on through nextLine and nextBand; at the end of the story nextBand
 * leaves for a scene that depends on the mode. Fatal errors go through _ErrFatalToTop, whose Error
 * status makes Update do nothing.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Calbezo;
using Story;

/// <summary>
/// MonoBehaviour for the story scene. Start depends on the panels, sprites and saved fields that
/// Awake fills, so Awake has to run first, as Unity's normal order does.
/// </summary>
public class StoryPlayController : MonoBehaviour {
    /// <summary>
    /// セレクター要素名
    /// </summary>
    private const string NAME_SELECTOR_PANEL         = "SelectorDialog";
    /// <summary>
    /// セレクター確認画面要素名
    /// </summary>
    private const string NAME_SELECTOR_CONFIRM_PANEL = "SelectorConfirm";
    /// <summary>
    /// メニュー画面要素名
    /// </summary>
    private const string NAME_MENU_PANEL             = "MenuDialog";
    /// <summary>
    /// 履歴画面要素名
    /// </summary>
    private const string NAME_HISTORY_PANEL          = "HistoryDialog";
    /// <summary>
    /// 画面表示設定要素名
    /// </summary>
    private const string NAME_OPTION_PANEL           = "OptionDialog";
    /// <summary>
    /// チュートリアル表示要素名
    /// </summary>
    private const string NAME_SELECTOR_TUTORIAL_PANEL= "SelectorTutorial";

    /// <summary>
    /// 背景画像要素名
    /// </summary>
    private const string NAME_STORY_PLAY_BG          = "StoryBackGround";
    /// <summary>
    /// 左キャラクター画像要素名
    /// </summary>
    private const string NAME_STORY_PLAY_CHARA_L     = "CharaL";
    /// <summary>
    /// 右キャラクター画像要素名
    /// </summary>
    private const string NAME_STORY_PLAY_CHARA_R     = "CharaR";
    /// <summary>
    /// テキストクリックボタン要素名
    /// </summary>
    private const string NAME_STORY_PLAY_CLEARBUTTON = "ClearButton";
    /// <summary>
    /// 設定ボタン要素名
    /// </summary>
    private const string NAME_STORY_PLAY_SETTINGBUTTON ="SettingButton";
    /// <summary>
    /// テキスト背景画像要素名
    /// </summary>
    private const string NAME_STORY_PLAY_TEXT_BG     = "TextBackGround";
    /// <summary>
    /// テキスト内容要素名
    /// </summary>
    private const string NAME_STORY_PLAY_TEXT_LABEL  = "TextLabel";
    /// <summary>
    /// テキスト名前要素名
    /// </summary>
    private const string NAME_STORY_PLAY_TEXT_NAME_LABEL  = "TextLabelName";
    /// <summary>
    /// テキストクリック促進画像要素名
    /// </summary>
    private const string NAME_STORY_PLAY_GLYPH      = "Glyph";
    /// <summary>
    /// フェードイン・アウト演出対象の画像要素名
    /// </summary>
    private const string NAME_STORY_PLAY_SCENEEFFECT= "SceneEffect";
    /// <summary>
    /// 1,2,3のセレクターボタン表示要素名
    /// </summary>
    private const string NAME_SELECTOR_BUTTON1 = "Choice1";
    private const string NAME_SELECTOR_BUTTON2 = "Choice2";
    private const string NAME_SELECTOR_BUTTON3 = "Choice3";
    /// <summary>
    /// セレクターのチュートリアル表示ボタン要素名
    /// </summary>
    private const string NAME_SELECTOR_TUTORIAL  = "ChoiceTutorial";
    /// <summary>
    /// セレクターのチュートリアルクリックボタン要素名
    /// </summary>
    private const string NAME_SELECTOR_CLEAR_BUTTON  = "ChoiceClearButton";
    /// <summary>
    /// ストーリセレクター確認要素名
    /// </summary>
    private const string NAME_CHOICE_CONFIRM = "ChoiceConfirm/Label";
    /// <summary>
    /// 画面暗さ要素名
    /// </summary>
    private const string NAME_SHADE_SLIDER   = "ShadeSlider";
    /// <summary>
    /// テキスト速度の要素名
    /// </summary>
    private const string NAME_TEXT_SPEED_SLOW = "TextSpeedSlowButton";
    private const string NAME_TEXT_SPEED_NOMAL = "TextSpeedNomalButton";
    private const string NAME_TEXT_SPEED_FAST = "TextSpeedFastButton";

    /// <summary>
    /// Child names used by OnClickHistoryButton to reach the scrolling history list and to rebuild
    /// its grid of text items.
    /// </summary>
    private const string NAME_HISTORY_DRAGGABLE_PANEL   = "DraggablePanel";
    private const string NAME_HISTORY_GRID  = "VerticalGrid";
    private const string NAME_HISTORY_ITEM  = "BaseHistoryTextItem";
    private const string NAME_BG            = "Background";
    private const string NAME_LABEL         = "Label";
    /// <summary>
    /// Confirmation text for a choice: {0} takes the chosen button's label, then a line break and a
    /// full-width space (U+3000) start the question line.
    /// </summary>
    private const string FORMAT_CONFIRM_TEXT = "{0}\n\u3000でよろしいですか？";
    /// <summary>
    /// Base frame count for auto mode. _autoFlame = 50 - shade*50, so a shade of 0.4 waits 30
    /// frames before moving on to the next line.
    /// </summary>
    private const int FLAME_SPEED = 50;
    /// <summary>
    /// Used by the history list. Past three entries, the panel is offset; with 5 entries the
    /// position is (5-3)*90-19 = 161 and the clip range is 180.
    /// </summary>
    private const int HISTORY_FIRST_LIST    = 3;
    private const int HISTORY_LIST_HEIGHT   = 90;
    private const int HISTORY_FIX   = 19;
    
    /// <summary>
    /// 背景画像
    /// </summary>
	private UISprite _spriteBG;
    /// <summary>
    /// キャラクター画像（左）
    /// </summary>
	private UISprite _spriteCharaleft;
    /// <summary>
    /// キャラクター画像（右）
    /// </summary>
	private UISprite _spriteCharaRight;
    /// <summary>
    /// テキスト背景画像
    /// </summary>
	private UISprite _spriteTextBG;
    /// <summary>
    /// テキストクリック促進の▼
    /// </summary>
    private GameObject objGlyph;
    /// <summary>
    /// 内容テキスト
    /// </summary>
	private UILabel _labelText;
    /// <summary>
    /// 名前テキスト
    /// </summary>
	private UILabel _labelTextName;
    /// <summary>
    /// テキストクリック用ボタン
    /// </summary>
    private UIButton _btnClearButton;

    //各座標を変更しないようにする為に辞書型で初期座標を保持する｡
    private Dictionary<UISprite, Vector3> _dicSpliteVectors;

    /// <summary>
    /// セレクター枠
    /// </summary>
    private UIPanel _panelSelector;
    /// <summary>
    /// 選択肢１
    /// </summary>
    private UIButton _btnChoice1;
    /// <summary>
    /// 選択肢２
    /// </summary>
    private UIButton _btnChoice2;
    /// <summary>
    /// 選択肢３
    /// </summary>
    private UIButton _btnChoice3;

    /// <summary>
    /// セレクター選択結果枠
    /// </summary>
    private UIPanel _panelSelectorConfirm;
    /// <summary>
    /// セレクター選択結果
    /// </summary>
    private UILabel _labelChoiceConfirm;

    /// <summary>
    /// メニュー枠
    /// </summary>
    private UIPanel _panelMenuDialog;
    /// <summary>
    /// 履歴枠
    /// </summary>
    private UIPanel _panelHistoryDialog;
    /// <summary>
    /// 画面設定枠
    /// </summary>
    private UIPanel _panelOptionDialog;
    /// <summary>
    /// セレクターチュートリアル
    /// </summary>
    private UIPanel _panelSelectorTutorial;
    /// <summary>
    /// 画面の暗さ設定
    /// </summary>
    private UISlider _sliderShade;
    /// <summary>
    /// Text speed buttons and their Background sprites. The button for the current speed is
    /// disabled, and setBtnTextSpeedSprite picks each sprite from that state.
    /// </summary>
    private UIButton _btnTextSpeedSlow;
    private UIButton _btnTextSpeedNomal;
    private UIButton _btnTextSpeedFast;
    private UISprite spriteBtnTextSpeedSlow;
    private UISprite spriteBtnTextSpeedNormal;
    private UISprite spriteBtnTextSpeedFast;

    /// <summary>
    /// 設定ボタン
    /// </summary>
    private UIButton _btnSetting;

    //ファイルパス
    private string _file_path;

    /// <summary>
    /// BGM用のSoundPlayer
    /// </summary>
    private SoundPlayer _BgmSoundPlayer;
    /// <summary>
    /// SE用のSoundPlayer
    /// </summary>
    private SoundPlayer _SeSoundPlayer;

    /// <summary>
    /// 再生モードオプション
    /// </summary>
    private PlayModeOption _PlayMode = PlayModeOption.Normal;
    
    /// <summary>
    /// ストーリー
    /// </summary>
    private VStory _Story;
    /// <summary>
    /// Xmlストーリーのプレーヤー
    /// </summary>
    private VStoryPlayer _Player;
    
    /// <summary>
    /// 内容テキストの行番号
    /// </summary>
    private int _LineNo;
    /// <summary>
    /// 行表示文字数
    /// </summary>
    private int _LineCount;
    /// <summary>
    /// テキストの行配列
    /// </summary>
    private string _TextAreaLines;

    /// <summary>
    /// シナリオID現在
    /// </summary>
    private int _scenario_id;
    /// <summary>
    /// メインストーリメインテーブル ID
    /// </summary>
    private int _story_id;
    /// <summary>
    /// 選択肢番号
    /// </summary>
    private int _choice;
    /// <summary>
    /// 「セレクターを動かすか」のフラグ
    /// </summary>
    private bool _MoveFlag;
    /// <summary>
    /// セレクダーの初期位置座標
    /// </summary>
    private Vector3  _Vec3SelectorDefault;
    /// <summary>
    /// ポイント
    /// </summary>
    private int _point;
    /// <summary>
    /// ストーリー再生中ステータス
    /// </summary>
    private Config.StoryPlayStatus _playStatus;
	/// <summary>
	/// SE管理クラス
	/// </summary>
	private SEFileManager _seManager;
	/// <summary>
	/// シナリオ番号：ループ数：サウンドファイル名のディクショナリ
	/// </summary>
	private Dictionary<string,string> _seDic;
	/// <summary>
	/// 前シナリオ番号
	/// </summary>
	private int _prevScenarioNo;
	/// <summary>
	/// 前ページ番号
	/// </summary>
	private int _prevTextNo;
	/// <summary>
	/// 前ページ内行番号
	/// </summary>
	private int _prevlineNo;
	/// <summary>
	/// SEファイル存在確認フラグ(存在しない場合 false )
	/// </summary>
	private bool _isSEFileExist = true;

    /// <summary>
    /// ファイル読込みストリーム
    /// </summary>
    private System.IO.FileStream _fs;
    /// <summary>
    /// 全部メモリ版
    /// </summary>
    private byte[] _bs;

    /// <summary>
    /// ポップアップウィンドウのインスタンス
    /// </summary>
    private GameObject _objPopup;
    /// <summary>
    /// Error popup. _DisplayErrorForTitle creates it once, and later calls only show it again.
    /// </summary>
    private GameObject _objPopupTop;

    /// <summary>
    /// ストーリー再生オブジェクト
    /// </summary>
    private GameObject _objStoryPlay;
    /// <summary>
    /// Full-screen image object. It is shown only for full-screen text bands without a blind
    /// effect, and is hidden while a fade runs.
    /// </summary>
    private GameObject _objFrontispiece;

    /// <summary>
    /// レイアウト要素
    /// </summary>
    private Transform transformjStoryPlay;

    /// <summary>
    /// Dialog roots, hidden by terminate before the scene is left.
    /// </summary>
    private GameObject _objHistoryDialog;
    private GameObject _objMenuDialog;
    private GameObject _objOptionDialog;
    private GameObject anchor;
    private Transform transformAnchor;
    /// <summary>
    /// History scroll panel and the offsets computed for it each time the history opens.
    /// </summary>
    private UIDraggablePanel uIDraggablePanelHistoryDialog;
    private float historyListPosition;
    private float historyListPositionRange;
    /// <summary>
    /// Set by Update's sound-effect position check when the position changes. updateText reads it
    /// once to add the current line to the history.
    /// </summary>
    private bool _textUpdateFlag;
    /// <summary>
    /// Lines of text already shown; as a HashSet it stores identical lines only once. It is created
    /// in Start.
    /// </summary>
    public HashSet<string> _arrayHistoryText;
    /// <summary>
    /// Also the typing step: updateText adds _textSpeed + 1 characters per frame.
    /// </summary>
    private int _textSpeed = (int)TextSpeed.Slow;

    /// <summary>
    /// ストーリークリア時のテキスト表示の暗さ
    /// </summary>
    private float _textShade;

    //その他　演出系
    private UISprite _spriteSceneEffect;
    /// <summary>
    /// Alpha change per second of the cover sprite; at 0.7 a full fade takes about 1.4 seconds.
    /// </summary>
    private float _fadeSpeed = 0.7f;
    private EffectStatus _effectStatus;
    /// <summary>
    /// 補間アルファ値
    /// </summary>
    private float _alpha = 1;
    /// <summary>
    /// アルファ変化値
    /// </summary>
    private float _alphaVector = 1;
    /// <summary>
    /// ログテキスト
    /// </summary>
    private string _logText = string.Empty;

    private Story.StoryEndDataAccess storyEndDataAccess;

    /// <summary>
    /// Scene that StoryEndApiResult loads after the end API, written only through the SceneId
    /// setter.
    /// </summary>
    private int sceneId;

    /// <summary>
    /// Makes the end-of-story branch of nextBand run once; it is cleared after that branch's mode
    /// switch.
    /// </summary>
    private bool isEnableNextBand = true;

    public int SceneId {
        set {sceneId = value;}
    }

    private bool _isDebugInfo;
    private bool _isFrontispieceDisp;
    /// <summary>
    /// Frames counted in auto mode since the last line change, compared with _autoFlame.
    /// </summary>
    private int _autoCount;
    private int _autoFlame;

    /// <summary>
    /// 読み込み済みテクスチャ
    /// </summary>
    private List<Texture2D> _Textures = new List<Texture2D>();
    /// <summary>
    /// Points for up to three choices, filled from the selector in nextBand and read as
    /// _choicePoint[choiceNum - 1].
    /// </summary>
    private int[] _choicePoint = new int[] { 1, 1, 1 };

    /// <summary>
    /// Finds every UI element by name under "Anchor", loads saved state, creates the shared popup
    /// and hides all dialogs. The FindChild(...).gameObject and GetComponent chains throw if an
    /// element is missing.
    /// </summary>
    public void Awake() {
        Debug.Log("AppData.StoryPlayMode=" + AppData.StoryPlayMode);
        //anchor
        anchor = GameObject.Find("Anchor").gameObject;
        transformAnchor = anchor.transform;

        //初期変数の初期化
        _scenario_id = PlayerPrefs.GetInt("save_scenario_id");
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts with scenario
        // 0, choice 0 and shade 0.
        _story_id = PlayerPrefs.GetInt("m_story_id");
        _choice = PlayerPrefs.GetInt("choice_id");
        _point = (PlayerPrefs.HasKey("choice_point")) ? PlayerPrefs.GetInt("choice_point") : 0;
        _textShade = PlayerPrefs.GetFloat("story_text_shade");
        _textSpeed = PlayerPrefs.GetInt("story_text_speed");
        // A speed of 0 means nothing was saved yet, so Slow is used.
        if (_textSpeed == 0) {
            _textSpeed = (int)TextSpeed.Slow;
        }
        int statusInteger = PlayerPrefs.GetInt("story_play_status");
        // Enum.Parse on a numeric string accepts any integer, even one that is not a named member
        // of StoryPlayStatus.
        _playStatus = (Config.StoryPlayStatus)Enum.Parse(typeof(Config.StoryPlayStatus), statusInteger.ToString());

        // Same formula as OnSliderChange, without its zero guard. A shade of 0.5 gives 25 frames.
        _autoFlame = FLAME_SPEED - Convert.ToInt32(_textShade * 50);

        //Story Play orjinal
        _objStoryPlay = transformAnchor.FindChild("StoryPlay").gameObject;
        transformjStoryPlay = _objStoryPlay.transform;
        _objFrontispiece = transformjStoryPlay.FindChild("Frontispiece").gameObject;

        _objHistoryDialog = transformAnchor.FindChild(NAME_HISTORY_PANEL).gameObject;
        _objMenuDialog = transformAnchor.FindChild(NAME_MENU_PANEL).gameObject;
        _objOptionDialog = transformAnchor.FindChild(NAME_OPTION_PANEL).gameObject;

        //各要素オブジェクトの代入
        objGlyph                   = transformjStoryPlay.FindChild(NAME_STORY_PLAY_GLYPH).gameObject;
        _spriteBG                  = transformjStoryPlay.FindChild(NAME_STORY_PLAY_BG).GetComponent<UISprite>();
		_spriteCharaleft           = transformjStoryPlay.FindChild(NAME_STORY_PLAY_CHARA_L).GetComponent<UISprite>();
		_spriteCharaRight          = transformjStoryPlay.FindChild(NAME_STORY_PLAY_CHARA_R).GetComponent<UISprite>();
		_spriteTextBG              = transformjStoryPlay.FindChild(NAME_STORY_PLAY_TEXT_BG).GetComponent<UISprite>();
        // The scene-effect cover is looked up over the whole scene, not under StoryPlay.
        _spriteSceneEffect         = GameObject.Find(NAME_STORY_PLAY_SCENEEFFECT).GetComponent<UISprite>();
        _btnClearButton            = transformjStoryPlay.FindChild(NAME_STORY_PLAY_CLEARBUTTON).GetComponent<UIButton>();
		_labelText                 = transformjStoryPlay.FindChild(NAME_STORY_PLAY_TEXT_LABEL).GetComponent<UILabel>();
        _labelTextName             = transformjStoryPlay.FindChild(NAME_STORY_PLAY_TEXT_NAME_LABEL).GetComponent<UILabel>();
        _btnSetting                = transformjStoryPlay.FindChild(NAME_STORY_PLAY_SETTINGBUTTON).GetComponent<UIButton>();

        //Gameobjecct と要素
        Transform panelSelectorTransform = transformAnchor.FindChild(NAME_SELECTOR_PANEL);
        _panelSelector                   = panelSelectorTransform.GetComponent<UIPanel>();
        _btnChoice1                      = panelSelectorTransform.FindChild(NAME_SELECTOR_BUTTON1).GetComponent<UIButton>();
        _btnChoice2                      = panelSelectorTransform.FindChild(NAME_SELECTOR_BUTTON2).GetComponent<UIButton>();
        _btnChoice3                      = panelSelectorTransform.FindChild(NAME_SELECTOR_BUTTON3).GetComponent<UIButton>();

        _panelSelectorConfirm          = transformAnchor.FindChild(NAME_SELECTOR_CONFIRM_PANEL).GetComponent<UIPanel>();
        _labelChoiceConfirm            = _panelSelectorConfirm.transform.FindChild(NAME_CHOICE_CONFIRM).GetComponent<UILabel>();

        // GameObject.Find only returns active objects, so these buttons have to be active when
        // Awake runs.
        GameObject speedSlow = GameObject.Find(NAME_TEXT_SPEED_SLOW);
        GameObject speedNomal = GameObject.Find(NAME_TEXT_SPEED_NOMAL);
        GameObject speedFast = GameObject.Find(NAME_TEXT_SPEED_FAST);
        _btnTextSpeedSlow              = speedSlow.GetComponent<UIButton>();
        _btnTextSpeedNomal             = speedNomal.GetComponent<UIButton>();
        _btnTextSpeedFast              = speedFast.GetComponent<UIButton>();

        GameObject bgSlow = speedSlow.transform.FindChild(NAME_BG).gameObject;
        UISprite bgSlowSprite = bgSlow.GetComponent<UISprite>();
        spriteBtnTextSpeedSlow = speedSlow.transform.FindChild(NAME_BG).gameObject.GetComponent<UISprite>();
        spriteBtnTextSpeedNormal = speedNomal.transform.FindChild(NAME_BG).gameObject.GetComponent<UISprite>();
        spriteBtnTextSpeedFast = speedFast.transform.FindChild(NAME_BG).gameObject.GetComponent<UISprite>();
        // Disables the button for the saved speed. Values other than 1, 10 and 100 leave the
        // buttons in their scene state.
        switch(_textSpeed) {
            case 1:
                _btnTextSpeedSlow.isEnabled = false;
                _btnTextSpeedNomal.isEnabled = true;
                _btnTextSpeedFast.isEnabled = true;
                break;
            case 10:
                _btnTextSpeedSlow.isEnabled = true;
                _btnTextSpeedNomal.isEnabled = false;
                _btnTextSpeedFast.isEnabled = true;
                break;
            case 100:
                _btnTextSpeedSlow.isEnabled = true;
                _btnTextSpeedNomal.isEnabled = true;
                _btnTextSpeedFast.isEnabled = false;
                break;
        }
        setBtnTextSpeedSprite();

        _panelMenuDialog               = transformAnchor.FindChild(NAME_MENU_PANEL).GetComponent<UIPanel>();
        _panelHistoryDialog            = transformAnchor.FindChild(NAME_HISTORY_PANEL).GetComponent<UIPanel>();
        _panelOptionDialog             = transformAnchor.FindChild(NAME_OPTION_PANEL).GetComponent<UIPanel>();
        _panelSelectorTutorial         = transformAnchor.FindChild(NAME_SELECTOR_TUTORIAL_PANEL).GetComponent<UIPanel>();

        uIDraggablePanelHistoryDialog  = _panelHistoryDialog.transform.FindChild(NAME_HISTORY_DRAGGABLE_PANEL).GetComponent<UIDraggablePanel>();

        _sliderShade                   = _panelOptionDialog.transform.FindChild(NAME_SHADE_SLIDER).GetComponent<UISlider>();

        //各画像要素の初期座標登録
        _dicSpliteVectors   = new Dictionary<UISprite, Vector3>();
        _dicSpliteVectors.Add(_spriteBG           ,_spriteBG.transform.localPosition);
        _dicSpliteVectors.Add(_spriteCharaleft    ,_spriteCharaleft.transform.localPosition);
        _dicSpliteVectors.Add(_spriteCharaRight   ,_spriteCharaRight.transform.localPosition);
        _dicSpliteVectors.Add(_spriteTextBG       ,_spriteTextBG.transform.localPosition);
        _dicSpliteVectors.Add(_spriteSceneEffect  ,_spriteSceneEffect.transform.localPosition);

        // Resting position of the choice panel; Move eases back to it after preSelectorDisp moves
        // the panel off screen.
        _Vec3SelectorDefault = new Vector3(_panelSelector.transform.localPosition.x,_panelSelector.transform.localPosition.y,_panelSelector.transform.localPosition.z);

        //ポップアップウィンドウ
        _objPopup = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
        _objPopup.layer = 0;
        _objPopup.transform.parent        = transformAnchor;
        _objPopup.transform.localPosition = new Vector3(0, 0, -90);
        _objPopup.transform.localScale    = Vector3.one;
        // All dialogs start hidden; only the menu button and the story flow open them.
        _panelSelector.gameObject.SetActive(false);
        _panelSelectorConfirm.gameObject.SetActive(false);
        _panelMenuDialog.gameObject.SetActive(false);
        _panelHistoryDialog.gameObject.SetActive(false);
        _panelOptionDialog.gameObject.SetActive(false);
        _panelSelectorTutorial.gameObject.SetActive(false);
        //立ち絵非表示
        updateFrontispieceAlpha(false);
    }

    /// <summary>
    /// TextSpeedButtonの画像を変更する
    /// </summary>
    private void setBtnTextSpeedSprite() {
        // The selected (disabled) button shows the plain sprite name, and the others show the name
        // ending in "G".
        spriteBtnTextSpeedSlow.spriteName = 
            (!_btnTextSpeedSlow.isEnabled)? "StoryPlayButtonSlow": "StoryPlayButtonSlowG";
        spriteBtnTextSpeedNormal.spriteName = 
            (!_btnTextSpeedNomal.isEnabled)? "StoryPlayButtonNomal": "StoryPlayButtonNormalG";
        spriteBtnTextSpeedFast.spriteName = 
            (!_btnTextSpeedFast.isEnabled)? "StoryPlayButtonFast": "StoryPlayButtonFastG";
    }

    /// <summary>
    /// Checks registration data, loads and parses the story for the current mode, builds textures,
    /// sets up sound and the first band, and marks the story as playing. Each failure path calls
    /// _ErrFatalToTop and returns early.
    /// </summary>
    private void Start() {
        // From registration step 3 on, an empty first or last name is treated as fatal.
        if (PlayerPrefs.GetInt("reg_step") >= 3 ) {
            if (PlayerPrefs.GetString("first_name") == string.Empty || PlayerPrefs.GetString("last_name") == string.Empty) {
                Debug.Log("name not found!! >>>>>>>>>>>>>>>");
                _ErrFatalToTop();
                return;
            }
        }

        //return file path | if android No suport File Path : SwitchPersistentDataPath
        String path = SwitchPersistentDataPath.GetPersistentDataPath();

        _file_path = String.Format("{0}/{1}/" , path , "MainStory");
        string temporalFileName;

        // Each play mode reads its own temp file in the MainStory folder. A mode not listed here
        // is fatal.
        switch(AppData.StoryPlayMode) {
            case global::Config.StoryPlayMode.Bingo:         temporalFileName = _file_path + "tmp_bingo.dat";break;
            case global::Config.StoryPlayMode.Collection:    temporalFileName = _file_path + "tmp_c.dat";break;
            case global::Config.StoryPlayMode.Gacha:         temporalFileName = _file_path + "tmp_g.dat";break;
            case global::Config.StoryPlayMode.Original:      temporalFileName = _file_path + "tmp.dat";break;
            case global::Config.StoryPlayMode.ShopStory:     temporalFileName = _file_path + "tmp_shop_story.dat";break;
            case global::Config.StoryPlayMode.ComebackBonus: temporalFileName = _file_path + "tmp_comeback_bonus.dat";break;
            case global::Config.StoryPlayMode.Digest:        temporalFileName = _file_path + "tmp_digest.dat";break;
            case global::Config.StoryPlayMode.Outline:        temporalFileName = _file_path + "tmp_main_outline.dat";break;
            case global::Config.StoryPlayMode.CradItem:       temporalFileName = _file_path + "tmp_card_item.dat";break;
            case global::Config.StoryPlayMode.WebView:        temporalFileName = _file_path + "tmp_webview.dat";break;
            default:
                Debug.Log("err : not mode setting!! >>>>>>>>>>>>>>>>>>");
                _ErrFatalToTop();
                return;
        }

        //ストーリデータを取得 ファイルテストを兼ねる
        try {
            // A missing file loads scene 17 instead of showing the error popup, and the Error
            // status is not set.
            if(!File.Exists( temporalFileName )) {
                Debug.Log("err : file not exists = " + temporalFileName );
                Application.LoadLevel(17); //For OptionSaveDataError
                return;
            }
            // The file is read into memory in one step; the finally block closes the stream again
            // and clears _fs on every path.
            _fs = new System.IO.FileStream(temporalFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            _bs = new byte[(int)_fs.Length];
            _fs.Read(_bs, 0, _bs.Length);
            _fs.Close();
        } catch (Exception e) {
            Debug.Log("file read err : " + e.Message);
            _ErrFatalToTop();
            return;
        } finally {
            if (_fs != null) {
                _fs.Close();
                _fs = null;
            }
        }

        //Calbezo.VStory buffer
        BinaryXmlLoader bl = new BinaryXmlLoader();
        _Story = bl.Load(_bs);
        // The loader reports problems through its Error string rather than by throwing, so a
        // non-empty Error stops playback.
        if  (bl.Error != null && bl.Error.Length >0) {
            Debug.Log("xml loader err : " + bl.Error);
            _ErrFatalToTop();
            return;
        }

        try {
            //テクスチャ
            buildTextures(_Story);
        } catch (Exception e) {
            Debug.Log("texture load image err : " + e.Message);
            _ErrFatalToTop();
            return;
		}
            
        //プレイヤーの作成
        _Player = new VStoryPlayer(_Story);

		// A saved id of 0 means no progress was saved, so scenario 1 is used.
		if (_scenario_id == 0) {
            _scenario_id++;
		}
        Debug.Log("save_scenario_id = " + _scenario_id);
        
        
        //サウンドプレイヤー初期化
        //bgmは、SceneBGMManagerから取得する
        _BgmSoundPlayer = GameObject.Find("sceneBGMObject").GetComponent<SceneBGMManager>().GetSoundPlayerInstance();
        _SeSoundPlayer = SoundPlayer.GetInstance();

		//sepos load
        string csvPath = string.Format("{0}/{1}",path,"sepos.csv");
		_seManager = new SEFileManager();

		// When sepos.csv is missing or bad, _seDic stays null, and Update then plays no effects.
		try {
			_seManager.Load(csvPath, AppData.StoryFileID);
			_seDic = _seManager.getSEDataDictionary();
		} catch(System.Exception ex) {
			Debug.Log("se file read error : " + ex.Message);
		}
        
        //前回ストーリーだったら、シナリオIDの再生
        bool seek = false;
        //オリジナルの場合
        if(AppData.StoryPlayMode == Config.StoryPlayMode.Original) {
            // Only Original mode resumes at the saved scenario. SelectScenario returns false when
            // the id is not found, and the fallback below then starts at 1.
            seek = _Player.SelectScenario(_scenario_id);
        }
        //ストーリーのセーブしたシナリオid
        if (!seek) {
            //(false return) id not found scenario_id 0 || 1
            _Player.SelectScenario(1);
        }

        // Applies the saved shade to the text background and to the option slider.
        _spriteTextBG.alpha = _textShade;
        _sliderShade.sliderValue = _textShade;

        //緩和策
        Resources.UnloadUnusedAssets();

        //演出初期化
        _effectStatus = EffectStatus.Off;

        //テクスチャ初期値代入
        try {
            // isFirst is true here, so the cover starts transparent unless this band starts a
            // fade.
            assignTextImages(_Player.CurrentBand as VStory.Text ,true);
        } catch(System.Exception ex) {
            Debug.Log("texture load image err : " + ex.Message);
        }

        // Marks the story as playing and saves it right away.
        PlayerPrefs.SetInt("story_play_status",(int)Config.StoryPlayStatus.Playing);
        _playStatus = Config.StoryPlayStatus.Playing;
        PlayerPrefs.Save();

		// Created here, after the first band is set up; Update starts adding to it on the next
		// frame.
		_arrayHistoryText = new HashSet<string>();

        _InadtivateContorol();
    }

    /// <summary>
    /// Runs only while the status is not Error. Each frame it types the current text band, checks
    /// whether the scenario/text/line position changed so it can play a keyed sound effect, and
    /// slides the choice panel.
    /// </summary>
    private void Update() {
        if (_playStatus == Config.StoryPlayStatus.Error) {
            return;
        }

        //VStory.Text
        try {
            // Bands that are not Text (a selector, or null at the end) are not typed.
            if ( _Player.CurrentBand is VStory.Text ) {
                updateText((_Player.CurrentBand as VStory.Text));
            }
        } catch (Exception e) {
            Debug.Log(e.Message);
        }

		//assign se
		if (_isSEFileExist) {
            try {
                // The first frame always counts as a change, because the previous values start at
                // 0 and the scenario id is at least 1.
                if (_scenario_id != _prevScenarioNo || _Player.TextNo != _prevTextNo || _LineNo != _prevlineNo) {
                    string seKeyWork = string.Format("{0}_{1}_{2}", _Player.ScenarioNo, _Player.TextNo, _LineNo);
                    if (_seDic != null && _seDic.ContainsKey(seKeyWork)) {
                        _SeSoundPlayer.Play(_seDic[seKeyWork], SoundPlayer.UseType.ExclusiveSE);
                        Debug.Log(string.Format("play one shot!! key = {0}, value = {1}", seKeyWork, _seDic[seKeyWork]));
                    }
                    _prevScenarioNo = _scenario_id;
                    _prevTextNo = _Player.TextNo;
                    _prevlineNo = _LineNo;
                    // Lets updateText add the new line to the history once.
                    _textUpdateFlag = true;
                }
            } catch (Exception ex) {
                // After any exception here, sound-effect checks and history updates stop for the
                // rest of the scene.
                _isSEFileExist = false;
                Debug.Log("not SE data !! >> " + ex);
            }
		}

        //選択肢が表示されていたら動かす。
        if (_MoveFlag) {
            Move();
        }
    }

    /// <summary>
    /// Advances the cover-sprite fade and switches the text button on or off depending on whether a
    /// fade is running.
    /// </summary>
    public void OnGUI() {
        if(_effectStatus == EffectStatus.Effect || _effectStatus == EffectStatus.On) {
            // Example: alpha 1, vector -1, speed 0.7 and a frame time of 0.02 give 1 - 0.014 =
            // 0.986, clamped to the range 0 to 1.
            _alpha += _alphaVector * _fadeSpeed * Time.deltaTime;
            _alpha = Mathf.Clamp01(_alpha);
            _spriteSceneEffect.alpha = _alpha;
            // While a fade runs, or the cover stays opaque, the full-screen image is hidden by the
            // update call below.
            _isFrontispieceDisp = false;
            if (_effectStatus == EffectStatus.Effect) {
                // A fade-in ends at alpha 0 (Off) and a fade-out ends at alpha 1 (On). Both call
                // nextBand at once, so the band that started the fade is left as soon as it
                // finishes.
                if(_alpha <= 0f) {
                    _effectStatus = EffectStatus.Off;//(消えたっ）
                    _spriteTextBG.gameObject.SetActive(true);
                    nextBand();
                } else if(_alpha >= 1f) {
                    _effectStatus = EffectStatus.On;//(また つづくよ）
                    _spriteTextBG.gameObject.SetActive(true);
                    nextBand();
                }
            }
        }

        //update
        updateFrontispieceAlpha(_isFrontispieceDisp);

        //選択肢などのコントロール制御
        if (_effectStatus == EffectStatus.Effect) {
            if (_btnClearButton.isEnabled) {
                validateControl(false);
            }
        } else {
            if (!_btnClearButton.isEnabled) {
                validateControl(true);
            }
        }
    }
    /// <summary>
    /// 設定ボタン停止 {設定バグのため}
    /// </summary>
    private void _InadtivateContorol() {
        if(PlayerPrefs.GetInt("reg_step") < 10) {
            UIButton btnMypage = _panelMenuDialog.transform.FindChild("MypageButton").GetComponent<UIButton>();
            btnMypage.isEnabled = false;
            UISprite spriteBG = btnMypage.transform.FindChild(NAME_BG).GetComponent<UISprite>();
            spriteBG.color = new Color(spriteBG.color.r, spriteBG.color.g, spriteBG.color.b, spriteBG.color.a) * 0.8f;
        }
    }
    /// <summary>
    /// エラーダイアログ表示
    /// </summary>
    /// <param name="aMessage">表示エラーメッセージ</param>
    private void _DisplayErrorForTitle(string aMessage) {
            // Creates and wires the popup on the first call only. Its yes button calls
            // YesButtonForGoToTopScene on this object, and every call shows it again.
            if (!_objPopupTop) {
				_objPopupTop = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
				_objPopupTop.layer = 0;
				_objPopupTop.transform.parent = transformAnchor;
				_objPopupTop.transform.localPosition = new Vector3(0, 0, -200f);
				_objPopupTop.transform.localScale = Vector3.one;
				_objPopupTop.SendMessage("SetSize","Large");
				_objPopupTop.SendMessage("PULabel",aMessage);
				_objPopupTop.SendMessage("PUYesButtonMethodSetter","YesButtonForGoToTopScene");
				_objPopupTop.SendMessage("PUYButton",this.gameObject);
				_objPopupTop.SendMessage("CloseButtonDelete");
            }
				_objPopupTop.SendMessage("Active", true);
    }
    /// <summary>
    /// Yesボタンイベント
    /// </summary>
    public void YesButtonForGoToTopScene() {
        // Removes story resources and the temp file first, then closes the shared popup and loads
        // scene 1.
        terminate();
        _objPopup.SendMessage("Close");
        Application.LoadLevel(1);
    }
    /// <summary>
    /// チュートリアルポップアップのOKボタンイベント
    /// </summary>
    public void OnClickYesButton() {
        // Leaves for scene 19 from the first-choice tutorial popup.
        _objPopup.SendMessage("Close");
        Application.LoadLevel(19);
    }

    public void OnClickSettingButton() {
        _panelMenuDialog.gameObject.SetActive(true);
    }

    /// <summary>
    /// テキストをクリックして次へ進む。
    /// </summary>
    public void OnClickClearButton() {
        // Advances one line and hides the full-screen image.
        nextLine();
        updateFrontispieceAlpha(false);
    }

    /// <summary>
    /// チュートリアル表示クリックボタン
    /// </summary>
    public void OnClickChoiceClearButton() {
        _panelSelectorTutorial.gameObject.SetActive(false);
    }

    /// <summary>
    /// ストーリー選択結果が問題ないかの確認（YES）
    /// </summary>
    public void OnClickConfirmYES() {
        // SelectChoice takes a zero-based index, so choice 1 becomes 0. The line state is reset
        // for the band the player moves to.
        _panelSelectorConfirm.gameObject.SetActive(false);
        _Player.SelectChoice(_choice - 1);
        _LineNo = 0;
        _LineCount = 0;
        // Only Original mode stores the choice and its point, so a resumed story keeps them.
        if(AppData.StoryPlayMode == Config.StoryPlayMode.Original) {
            PlayerPrefs.SetInt("choice_id", _choice);
            PlayerPrefs.SetInt("choice_point", _point);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// ストーリー選択結果が問題ないかの確認（NO）
    /// </summary>
    public void OnClickConfirmNO() {
        // Declining puts the selector back off screen and lets Move slide it in again.
        _panelSelectorConfirm.gameObject.SetActive(false);
        _panelSelector.gameObject.SetActive(true);
        preSelectorDisp();
        _MoveFlag = true;
    }
    /// <summary>
    /// 選択肢１
    /// </summary>
    public void OnClickChoice1() {
        OnClickChoice(1);
    }
    /// <summary>
    /// 選択肢２
    /// </summary>
    public void OnClickChoice2() {
        OnClickChoice(2);
    }
    /// <summary>
    /// 選択肢３
    /// </summary>
    public void OnClickChoice3() {
        OnClickChoice(3);
    }
    /// <summary>
    /// 選択肢共通クリック処理
    /// </summary>
    private void OnClickChoice(int choiceNum) {
        // Hides the selector and shows the confirmation with the chosen label. For choice 2 the
        // point comes from _choicePoint[1]. A number outside 1 to 3 leaves choiceLabel null.
        _panelSelector.gameObject.SetActive(false);
        UILabel choiceLabel = null;
        switch (choiceNum) {
         case 1:
            choiceLabel = (UILabel)_btnChoice1.transform.FindChild(NAME_LABEL).GetComponent("UILabel");
            break;
        case 2:
            choiceLabel = (UILabel)_btnChoice2.transform.FindChild(NAME_LABEL).GetComponent("UILabel");
            break;
        case 3:
            choiceLabel = (UILabel)_btnChoice3.transform.FindChild(NAME_LABEL).GetComponent("UILabel");
            break;
        }
        _choice = choiceNum;
        _point = _choicePoint[choiceNum - 1];
        _logText = string.Format("script_value = {0}", _point);
        _labelChoiceConfirm.text = string.Format(FORMAT_CONFIRM_TEXT, choiceLabel.text);
        _panelSelectorConfirm.gameObject.SetActive(true);
    }
    
    /////////////////////////
    // メニュー画面     [ スタート
    /////////////////////////
	/// <summary>
	/// メニューの閉じるボタンイベント
	/// </summary>
	public void OnClickMenuCloseButton() {
        _panelMenuDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// 履歴ボタンイベント
    /// </summary>
    public void OnClickHistoryButton() {
 		//グリッドオブジェクト削除
		if(uIDraggablePanelHistoryDialog.gameObject.transform.FindChild(NAME_HISTORY_GRID)) {
			Destroy(uIDraggablePanelHistoryDialog.gameObject.transform.FindChild(NAME_HISTORY_GRID).gameObject);
		}
		//リスト要素が多い場合
		if(_arrayHistoryText.Count > HISTORY_FIRST_LIST) {
			historyListPosition = ((_arrayHistoryText.Count-3) * HISTORY_LIST_HEIGHT) - HISTORY_FIX;
			historyListPositionRange = (_arrayHistoryText.Count-3) * HISTORY_LIST_HEIGHT;
	        uIDraggablePanelHistoryDialog.gameObject.transform.localPosition = new Vector3(-10, historyListPosition,  0);
	        uIDraggablePanelHistoryDialog.gameObject.GetComponent<UIPanel>().clipRange = new Vector4(11,-historyListPositionRange,400,260);
		    SpringPanel springPanelCityMapList = uIDraggablePanelHistoryDialog.gameObject.GetComponent<SpringPanel> ();
		    if(springPanelCityMapList != null) {
		       	springPanelCityMapList.enabled = false;
		    }
		}

		//グリッドオブジェクトの生成
		GameObject objGrid = new GameObject(NAME_HISTORY_GRID);
		objGrid.transform.parent = uIDraggablePanelHistoryDialog.gameObject.transform;
		objGrid.transform.localPosition = new Vector3(0,100,0);
		objGrid.transform.localScale = new Vector3(1f,1f,1f);
		objGrid.AddComponent<UIGrid>();
		UIGrid grid = objGrid.GetComponent<UIGrid>();
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellWidth = 385;
		grid.cellHeight = HISTORY_LIST_HEIGHT;

        //すべての要素を表示
        AotSafe.ForEach(_arrayHistoryText, (string text) => {
			GameObject obj = (GameObject)Instantiate(Resources.Load("Story/BaseHistoryTextItem"), Vector3.zero, Quaternion.identity);
			Transform objTransform = obj.transform;
			objTransform.parent = objGrid.transform;
			objTransform.localPosition = new Vector3(0, 0,-10);
			objTransform.localScale    = new Vector3(1f,1f,1f);
			UILabel label = objTransform.FindChild(NAME_LABEL).GetComponent<UILabel>();
			label.text = text;
			});
    	_panelHistoryDialog.gameObject.SetActive(true);
        _panelMenuDialog.gameObject.SetActive(false);
    }
    /// <summary>
    /// 画面設定ボタンイベント
    /// </summary>

    public void OnClickOptionButton() {
        _panelOptionDialog.gameObject.SetActive(true);
        _panelMenuDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// マイページボタン
    /// </summary>
    public void OnClickMypageButton() {
        if(AppData.StoryPlayMode == Config.StoryPlayMode.Original) {
            PlayerPrefs.SetInt("save_scenario_id",_Player.ScenarioNo);
            Debug.Log("_Player.ScenarioNo = " + _Player.ScenarioNo);
            PlayerPrefs.SetInt("choice_id",_choice);
            Debug.Log("_choice = " + _choice);
        }
        _BgmSoundPlayer.Stop();
        _SeSoundPlayer.Stop();
        Application.LoadLevel(4);
    }

    /////////////////////////////////
    // メニュー画面     [ エンド
    /////////////////////////////////

    /// <summary>
    /// 共通「もどる」ボタンイベント
    /// </summary>
    public void OnClickDialogBackButton() {
        // Leaving the history or option dialog saves shade and speed, then shows the menu again.
        _panelHistoryDialog.gameObject.SetActive(false);
        _panelOptionDialog.gameObject.SetActive(false);
        PlayerPrefs.SetFloat("story_text_shade",_textShade);
        PlayerPrefs.SetInt("story_text_speed",_textSpeed);
        PlayerPrefs.Save();
        _panelMenuDialog.gameObject.SetActive(true);
    }

    /// <summary>
    /// スライダーイベント
    /// </summary>
    /// <param name="aSlider"></param>
    public void OnSliderChange(float aSlider) {
        // Applies the shade and recomputes the auto-mode wait. A shade of 1.0 gives 0, which
        // becomes 1 so the wait never reaches zero.
        _spriteTextBG.alpha = aSlider;
        _textShade = aSlider;
        _autoFlame = FLAME_SPEED - Convert.ToInt32(_textShade * 50);
        if (_autoFlame == 0) {
            _autoFlame = 1;
        }
    }

    /// <summary>
    /// Each speed button disables itself, enables the other two and refreshes all three sprites.
    /// </summary>
    public void OnClickTextSpeedSlow() {
        _textSpeed = (int)TextSpeed.Slow;
        _btnTextSpeedSlow.isEnabled = false;
        _btnTextSpeedNomal.isEnabled = true;
        _btnTextSpeedFast.isEnabled = true;
        setBtnTextSpeedSprite();
        Debug.Log(string.Format("speed : {0}", _textSpeed));
    }

    public void OnClickTextSpeedNomal() {
        _textSpeed = (int)TextSpeed.Nomal;
        _btnTextSpeedSlow.isEnabled = true;
        _btnTextSpeedNomal.isEnabled = false;
        _btnTextSpeedFast.isEnabled = true;
        setBtnTextSpeedSprite();
		Debug.Log(string.Format("speed : {0}", _textSpeed));
    }

    public void OnClickTextSpeedFast() {
        _textSpeed = (int)TextSpeed.Fast;
        _btnTextSpeedSlow.isEnabled = true;
        _btnTextSpeedNomal.isEnabled = true;
        _btnTextSpeedFast.isEnabled = false;
        setBtnTextSpeedSprite();
		Debug.Log(string.Format("speed : {0}", _textSpeed));
    }

	/// <summary>
	/// テキスト情報更新
	/// </summary>
    /// <param name="text">表示テキスト</param>
    private void updateText (VStory.Text text) {
        // Rebuilds the label every frame: each earlier line in full with a newline, then the
        // current line cut to _LineCount characters.
        if (text == null) {
            return;
        }

        StringBuilder builder = new StringBuilder();

        if (_PlayMode == PlayModeOption.Normal) {

            for (int i = 0; i < _LineNo; i++) {
                builder.Append(text.Lines[i] + "\n");
            }

            string textLine = text.Lines[_LineNo];

            //_textUpdateFlag で一回呼ばれ
            if (_textUpdateFlag) {//本文更新が行われた場合
                if (textLine.Length > 0) {
                    _arrayHistoryText.Add(textLine);
                }
                _textUpdateFlag = false;
            }

            //一定の文字数を出力したら、動きを止める
            if (_LineCount <= textLine.Length) {
                builder.Append(textLine.Substring(0, _LineCount));
                _LineCount += _textSpeed + 1;
            } else {
                builder.Append(textLine);
            }

        } else if (_PlayMode == PlayModeOption.Auto) {
            for (int i = 0; i < _LineNo; i++) {
                builder.Append(text.Lines[i] + "\n");
            }

            string textLine = text.Lines[_LineNo];
            if (_LineCount <= textLine.Length) {
                builder.Append(textLine.Substring(0, _LineCount));
                _LineCount += _textSpeed + 1;
            } else {
                builder.Append(textLine);
            }
            if(_autoCount >= _autoFlame) {
                nextLine();
                _autoCount = 0;
            } else {
                _autoCount ++;
            }
        }

        _labelText.text = builder.ToString();
    }
    /// <summary>
    /// メインストーリー用 次の文字列へ進む。
    /// </summary>
    private void nextLine() {
        // Resets typing and goes to the next line; after the last line it moves to the next band.
        // With 3 lines, _LineNo goes from 2 to 3 and nextBand runs.
        try {
            if ( _Player.CurrentBand is VStory.Text) {
                VStory.Text text = (_Player.CurrentBand as VStory.Text);
                _LineCount = 0;

                _LineNo++;
                if ( text.Lines.Length <= _LineNo ) {
                    nextBand();
                }
            }
        } catch (Exception e) {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// 帯 を 次へ進める
    /// </summary>
	private void nextBand() {
        // Moves the player one band forward and handles the new band's type: a text band loads its
        // images, a selector shows the choices, and null ends the story with a transition that
        // depends on the mode. Exceptions are logged only.
        if (_Story == null) {
            return;
        }

        try {
            //次へ進む
            _Player.Next();

            if ( _Player.CurrentBand is VStory.Text) {//VStory.Text
                VStory.Text text = (_Player.CurrentBand as VStory.Text);
                _LineNo = 0;
                _LineCount = 0;

                assignTextImages(text,false);

            } else if ( _Player.CurrentBand is VStory.Selector) {
                //VStory.Selector
				//ストーリセレクター
                VStory.Selector selector = (_Player.CurrentBand as VStory.Selector);
               //select前Text
                VStory.Text text = (_Player.PrevBand as VStory.Text);

                StringBuilder builder = new StringBuilder();
                for (int i =0; i<text.Lines.Length; i++) {
                    builder.Append(text.Lines[i] + "\n");
                }
                _labelText.text = builder.ToString();

                List<string> choices = new List<string>();
                // Only three point slots and three buttons exist, so a selector can offer at most
                // three choices.
                for (int i = 0; i < selector.Choices.Count; i++) {
                    choices.Add(selector.Choices[i].Text);
                    _choicePoint[i] = selector.Choices[i].Point;
                }

                UILabel[] buttonLabel = new UILabel[] {
                    _btnChoice1.transform.FindChild(NAME_LABEL).GetComponent<UILabel>(),
                    _btnChoice2.transform.FindChild(NAME_LABEL).GetComponent<UILabel>(),
                    _btnChoice3.transform.FindChild(NAME_LABEL).GetComponent<UILabel>()};

                for (int i = 0; i < choices.Count; i++) {
                    // Replaces the [PET_NAME] placeholder with the saved pet name.
                    buttonLabel[i].text = choices[i].Replace("[PET_NAME]",PlayerPrefs.GetString("pet_name"));
                }

                //2択の場合
                if (choices.Count == 2) {
                    _btnChoice3.gameObject.SetActive(false);
                } else {
                    _btnChoice3.gameObject.SetActive(true);
                }

                // The selector tutorial shows while the saved total score is 0, which includes a
                // missing key.
                if (PlayerPrefs.GetInt("total_story_game_score") == 0) {
                    _panelSelectorTutorial.gameObject.SetActive(true);
                }
                // Starts the panel off screen; Update then calls Move each frame until it is home.
                preSelectorDisp();
                _MoveFlag = true;
                _panelSelector.gameObject.SetActive(true);

                //自動再生モードだったら、解除する。
                if (_PlayMode == PlayModeOption.Auto ) {
                    _isDebugInfo = false;
                    _PlayMode = PlayModeOption.Normal;
                }

            }else if (_Player.CurrentBand == null) {//story_end_api完了の判定
                // Fade completion or clicks can call nextBand again after the end; the flag set
                // after the switch makes such calls return here.
                if (isEnableNextBand == false) { return; }

                Debug.Log("_Player.CurrentBand == null :: AppData.StoryPlayMode=" + AppData.StoryPlayMode);
                switch(AppData.StoryPlayMode) {
                    case Config.StoryPlayMode.Bingo:
                        PlayerPrefs.SetInt("bingo_read_story",AppData.BingoReadStory);
                        Application.LoadLevel(4);
                        break;
                    case Config.StoryPlayMode.Collection:
                        Application.LoadLevel(10);
                        break;
                    case Config.StoryPlayMode.Gacha:
                        Application.LoadLevel(24);
                        break;
                    // Original mode leaves through the end API instead of loading a scene
                    // directly.
                    case Config.StoryPlayMode.Original:
                        _StoryEndAPI_Begin();
                        break;
                    case Config.StoryPlayMode.ShopStory:
                        try {
                            if(File.Exists(_file_path)) {
                                //ここで削除していないので、削除しに行く。
                                File.Delete(_file_path);
                            }
                        } catch(System.Exception ex) {
                            Debug.Log("StoryPlay End : " + ex.Message);
                        }
                        // Marks the story as finished and sets up ShopCategoryData to open the
                        // story category of the shop before scene 4 loads.
                        PlayerPrefs.SetInt("story_play_status",(int)Config.StoryPlayStatus.End);
                        GameObject objShopCategoryData = Instantiate(Resources.Load("Shop/ShopCategoryData")) as GameObject;
                        ShopCategoryData shopCategoryData = objShopCategoryData.GetComponent<ShopCategoryData>();
                        shopCategoryData.ShopStorySeriesId = AppData.ShopStorySeriesId;
                        shopCategoryData.ShopStorySeriesData = AppData.ShopStorySeriesData;
                        shopCategoryData.SetOpenShopScene((int)Config.SceneNumbers.MyPage);
                        shopCategoryData.SetDataShopCategory((int)Config.ShopCategory.Story, (int)Config.SceneNumbers.MyPage);
                        Application.LoadLevel(4);
                        break;
                    case Config.StoryPlayMode.ComebackBonus:
                    case Config.StoryPlayMode.CradItem:
                        Application.LoadLevel(4);
                        break;
                    case Config.StoryPlayMode.Digest:
                    case Config.StoryPlayMode.Outline:
                        // Digest and Outline mark the story as ended and raise the shared end flag
                        // before scene 15 loads.
                        PlayerPrefs.SetInt("story_play_status",(int)Config.StoryPlayStatus.End);
                        AppData.MainOutlineAndDigestEnd = true;
                        Application.LoadLevel(15);
                        break;
                    case Config.StoryPlayMode.WebView:
                        Application.LoadLevel(AppData.StoryPlayBackScene);
                        break;
                    default:
                        Debug.Log("err : not mode setting!! >>>>>>>>>>>>>>>>>> | AppData.StoryPlayMode=" + AppData.StoryPlayMode);
                        _ErrFatalToTop();
                        break;
                }
                isEnableNextBand = false;
			}
        } catch (Exception e) {
            Debug.Log("nextBand err: " + e.Message);
        }
    }

    /// <summary>
    /// 文字列、テクスチャ画像の代入とフェードインアウトの挙動を代入する処理
    /// </summary>
    /// <param name="text"></param>
    private void assignTextImages(VStory.Text text,bool isFirst) {
        // Applies one text band: sound, background, both character images, screen mode and fade. A
        // null band changes nothing.
        if (text == null) {
            return;
        }

        //音声と画像
        var sndName = text.Voice;
        if (sndName == null) {
            sndName = string.Empty;
        }
        // A band's Voice plays through the BGM player; a band without one stops the music.
        if (sndName != string.Empty) {
            try {
                StartCoroutine(_BgmSoundPlayer.PlayBGM(sndName));
            } catch (Exception e) {
                Debug.Log(e.Message);
            }
        } else {
            _BgmSoundPlayer.Stop();
        }

        string backImg = text.BackImg;
        // When a name is given but no texture has that name, the background stays as it was. A
        // null name hides it.
        if (backImg != null) {
            Texture2D backTexture2D = getTexture(backImg) as Texture2D;
            if ( null != backTexture2D) {
                NGUIImageSetter.ImgSetStory(backTexture2D, _spriteBG,_dicSpliteVectors[_spriteBG]);
                _spriteBG.gameObject.SetActive(true);
            }
        } else {
            _spriteBG.gameObject.SetActive(false);
        }
        
        string charaimgLeft  = text.CharImgLeft;
        string charaimgRight = text.CharImgRight;

        //右の立ち絵の有無
        if(!string.IsNullOrEmpty(charaimgRight)) {
            Texture2D charaimgRightTexture = getTexture(charaimgRight) as Texture2D;
            if (null != charaimgRightTexture) {
				NGUIImageSetter.ImgSetStory(charaimgRightTexture, _spriteCharaRight,_dicSpliteVectors[_spriteCharaRight]);
                _spriteCharaRight.alpha = 1f;
            }
        } else {
            _spriteCharaRight.alpha = 0f;
        }

        //左の立ち絵があったら代入
        if(!string.IsNullOrEmpty(charaimgLeft)) {
            Texture2D charaimgLeftTexture = getTexture(charaimgLeft) as Texture2D;
            if(null != charaimgLeftTexture) {
                Vector3 leftVector = _dicSpliteVectors[_spriteCharaleft];

                if(string.IsNullOrEmpty(charaimgRight)) {
                    leftVector.x = 0;
                }

                NGUIImageSetter.ImgSetStory(charaimgLeftTexture, _spriteCharaleft,leftVector);
                _spriteCharaleft.alpha = 1f;
            }
        } else {
            //null だったら画像を無くす。
            _spriteCharaleft.alpha = 0f;
        }

        // Full-screen bands hide the text box, glyph, settings button and cover. The full-screen
        // image is shown only when there is no blind effect.
        if (text.Mode == VStory.Text.ScreenMode.FullScreen) {
            _spriteTextBG.gameObject.SetActive(false);
            objGlyph.SetActive(false);
            _btnSetting.gameObject.SetActive(false);
            _spriteSceneEffect.alpha = 0f;
            if(text.Blind == VStory.Text.Effect.None) {
                updateFrontispieceAlpha(true);
                Debug.Log("Display Frontispiece!!!!!!!!!!!!!!!!!!!!!!");
            }
        } else {
            _spriteTextBG.gameObject.SetActive(true);
            objGlyph.SetActive(true);
            _btnSetting.gameObject.SetActive(true);
            updateFrontispieceAlpha(false);
        }
        
        //以下効果演出
        if (VStory.Text.Effect.None == text.Blind) {
            Debug.Log( String.Format("scenario : {0}.{1}.{2} , fade in!!" , _Player.ScenarioNo, _Player.TextNo ,_LineNo));
            fadeIn();
        } else if(text.Blind == VStory.Text.Effect.Out) {
            Debug.Log(String.Format("scenario : {0}.{1}.{2} , fade Out!!" , _Player.ScenarioNo, _Player.TextNo , _LineNo));
            fadeOut();
        }

        //初回で演出中でない場合、アルファ値0で始める
        if (isFirst && _effectStatus != EffectStatus.Effect) {
            _alpha = 0f;
            _spriteSceneEffect.alpha = _alpha;
            _effectStatus = EffectStatus.Off;
        }
    }

    /// <summary>
    /// テクスチャ画像をオブジェクトのテクスチャ要素に挿入する処理。
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="name"></param>
    private void assignTextureOnGameObject(GameObject obj, string name) {

        //マテリアルが取得できたら,テクスチャ取得
        if (obj.GetComponent<Renderer>().material != null) {
            // Sets the named texture, or null if none matches, as the renderer's main texture,
            // then activates the object.
            obj.GetComponent<Renderer>().material.mainTexture = getTexture(name);
        } else {
            Debug.Log(" objBG not material ");
        }
        obj.SetActive(true);
    }
    
    /// <summary>
    /// Buffer : texture
    /// バッファ作成
    /// </summary>
    private void buildTextures(VStory story) {
        // Decodes each gif, jpg or png resource into a texture named after the resource. The
        // extension match is case-sensitive, and other resources are skipped.
        foreach (VStory.Resource resource in story.Resources.Values ) {
            if (resource.Ext == "gif" || resource.Ext == "jpg" || resource.Ext == "png") {
                Texture2D texture2D = new Texture2D(4,4,TextureFormat.DXT1,false);
                texture2D.LoadImage(resource.Data);
                texture2D.name = resource.Name;
                texture2D.Compress(false);
                _Textures.Add(texture2D);
            }
        }
    }
    /// <summary>
    /// リソース情報を名前を元に取得する
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private Texture getTexture(string name) {
        // Linear search by name; the first texture that matches wins, and null means none.
        foreach (Texture texture in _Textures) {
            if (texture.name == name) {
                return texture;
            }
        }
        return null;
    }

    /// <summary>
    /// ストーリー再生終了イベント
    /// </summary>
    /// <returns></returns>
    private bool storyEnd() {
        // Stops sound, resets the saved scenario to 0 so the next story starts at 1, and marks the
        // story as ended. It always returns true.
        _BgmSoundPlayer.Stop();
        _SeSoundPlayer.Stop();
        PlayerPrefs.SetInt("save_scenario_id",0);
        PlayerPrefs.SetInt("story_play_status",(int)Config.StoryPlayStatus.End);
        _playStatus = Config.StoryPlayStatus.End;
        return true;
    }

    /// <summary>
    /// Destroy Story Instance
    /// ストーリインスタンスを破棄する
    /// </summary>
    /// <returns></returns>
    private bool terminate() {
        // Only tmp.dat, the Original-mode file, is deleted, whatever the play mode.
        String storagePath = _file_path + "tmp.dat";
        try {
            //割り当てられたオブジェクト画像を消す
            if (_objStoryPlay) {
                _objStoryPlay.SetActive(false);
            }
            if (_objPopupTop ) {
                _objPopupTop.SetActive(false);
            }
            if (_objHistoryDialog) {
                _objHistoryDialog.SetActive(false);
            }
            if (_objMenuDialog) {
                _objMenuDialog.SetActive(false);
            }
            if (_objOptionDialog) {
                _objOptionDialog.SetActive(false);
            }

            if(File.Exists(storagePath)) {
                File.Delete(storagePath);
                Debug.Log("File Deleted");
            }
            // Textures are destroyed from a copied array but stay in _Textures. Any exception
            // makes terminate return false.
            foreach (Texture2D texture in _Textures.ToArray() ) {
                if(texture != null) {
                    Destroy(texture);
                }
            }
        } catch (Exception e) {
            Debug.Log("file not found !! or texture destroy err !! : " + e.Message );
            return false;
        }
        Debug.Log("terminate OK!!");
        return true;
    }

    /// <summary>
    /// Story: Effect Fade In
    /// </summary>
    private void fadeIn() {
        // Cover starts opaque and moves toward transparent; OnGUI takes over from here.
        _effectStatus = EffectStatus.Effect;
        _alpha = 1;
        _alphaVector = -1;
        _spriteSceneEffect.alpha = _alpha;
    }

    /// <summary>
    /// Story: End Effect Fade Out
    /// </summary>
    private void fadeOut() {
        // Cover starts transparent and moves toward opaque.
        _effectStatus = EffectStatus.Effect;
        _alpha = 0;
        _alphaVector = 1;
        _spriteSceneEffect.alpha = _alpha;
    }

    /// <summary>
    /// テキストクリックボタンの有効無効の切り替え
    /// </summary>
    /// <param name="aAction"></param>
    private void validateControl(bool aAction) {
        // Switches both the button component and its collider, so the text area neither reacts nor
        // takes clicks.
        if (aAction) {
            _btnClearButton.enabled = true;
            _btnClearButton.GetComponent<Collider>().enabled = true;
        } else {
            _btnClearButton.enabled = false;
            _btnClearButton.GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// 選択肢を-840fの画面外へ移動させる。
    /// </summary>
    private void preSelectorDisp() {
        // Puts the selector at x = -840 and stops movement; callers set _MoveFlag afterwards to
        // start the slide.
        _panelSelector.transform.localPosition = new Vector3(-840,_Vec3SelectorDefault.y,_Vec3SelectorDefault.z);
        _MoveFlag = false;
    }
    
    /// <summary>
    /// セレクター-840fの座標を初期値へ戻す。
    /// </summary>
    private void Move() {
        // Each frame multiplies x by 0.9: -840, -756, -680.4, and so on. It passes -0.1 after 86
        // frames, then snaps to the saved home position.
        if (_panelSelector.transform.localPosition.x>-0.1f) {
            _panelSelector.transform.localPosition = _Vec3SelectorDefault;
            _MoveFlag = false;
        } else {
            _panelSelector.transform.localPosition = new Vector3(_panelSelector.transform.localPosition.x*0.9f,_panelSelector.transform.localPosition.y,_panelSelector.transform.localPosition.z);
        }
    }
    /// <summary>
    /// 立ち絵表示非表示
    /// </summary>
    /// <param name="aDisplayFlag">表示フラグtrue:表示false:非表示</param>
    private void updateFrontispieceAlpha( bool aDisplayFlag ) {
        // Shows or hides the object (it does not change alpha) and records the flag that OnGUI
        // applies each call.
        if(aDisplayFlag ) {
            _objFrontispiece.SetActive(true);
        }else {
            _objFrontispiece.SetActive(false);
        }
        _isFrontispieceDisp = aDisplayFlag;
    }

    /// <summary>
    /// ストーリーエラー時タイトルへ強制遷移させる。
    /// </summary>
    private void _ErrFatalToTop() {
        // Clears resources first, then resets the save and sets Error status so that Update stops
        // before the popup shows.
        terminate();
        PlayerPrefs.SetInt("save_scenario_id",0);
        PlayerPrefs.SetInt("story_play_status",(int)Config.StoryPlayStatus.Error);
        _playStatus = Config.StoryPlayStatus.Error;
        _DisplayErrorForTitle("予期せぬエラーが発生しました\nタイトルページへ移動します");
    }

    /// <summary>
    /// ストーリーエンドAPIを呼び出す
    /// </summary>
    private void _StoryEndAPI_Begin() {
        // Uses the StoryEndDataAccess on this object. The point value is sent under "choice_id",
        // and the choice number goes in Choice. It also hands over this controller.
        storyEndDataAccess               = gameObject.GetComponent<StoryEndDataAccess>();
        storyEndDataAccess.CallApi       = "story_end_api";
        IDictionary sendData             = new Dictionary<string, object>();
        sendData["m_story_id"] = PlayerPrefs.GetInt("m_story_id");
        sendData["choice_id"] = _point;
        storyEndDataAccess.Choice           = _choice;
        storyEndDataAccess.SendData         = sendData;
        storyEndDataAccess.StoryPlayController = gameObject.GetComponent<StoryPlayController>();
        storyEndDataAccess.ApiBegin(false);
    }

    /// <summary>
    /// ストーリーAPI終了後の遷移処理
    /// </summary>
    public void StoryEndApiResult() {
        // Ends and cleans up the story. If terminate fails, nothing loads. A first score increase
        // shows the tutorial popup, whose OK loads scene 19; otherwise the scene from SceneId
        // loads.
        if (storyEnd() && terminate()) {
            if(AppData.IsFirstStoryGameScoreUp) {
                displayFirstChoiseTutorialPopup();
            } else {
                Application.LoadLevel(sceneId);
            }
        }
    }

    /// <summary>
    /// 初回ストーリー終了時ポップアップ表示
    /// </summary>
    private void displayFirstChoiseTutorialPopup() {
        // Closes the shared popup and sets it up again as a medium OK-only dialog that calls
        // OnClickYesButton.
        _objPopup.SendMessage("Close");
        _objPopup.SendMessage("PULabel","このあと、選択肢で\nさっきアナタがえらんだ\n選択が良い答えだったか\n確認することができるよ！");
        _objPopup.SendMessage("PUOkButtonMethodSetter","OnClickYesButton");
        _objPopup.SendMessage("CloseButtonDelete");
        _objPopup.SendMessage("PUOkButton",this.gameObject);
        _objPopup.SendMessage("setSizeMedium");
        _objPopup.SendMessage("Active", true);
    }

    /// <summary>
    /// BGMボリュームスライダー変更用
    /// </summary>
    /// <param name="aSlider"></param>
    public void OnSliderChangeBGM( float aSlider ) {
        // The players are assigned in Start, so slider events that come earlier are ignored.
        if (_BgmSoundPlayer != null ){
            _BgmSoundPlayer.SetBGMVolume(aSlider);
        }
    }

    /// <summary>
    /// SEボリューム変更用
    /// </summary>
    /// <param name="aSlider"></param>
    public void OnSliderChangeSE( float aSlider ) {
        if (_SeSoundPlayer != null ) {
            _SeSoundPlayer.SetSEVolume(aSlider);
        }
    }

    /// <summary>
    /// 演出種類
    /// </summary>
    public enum EffectStatus {
        /// <summary>
        /// On: cover stays opaque after a fade-out; Effect: a fade is running; Off: cover cleared.
        /// </summary>
        On,
        Effect,
        Off,
    }
    /// <summary>
    /// 再生モードオプション
    /// </summary>
    public enum PlayModeOption {
        Normal,
        Debug,
        Auto
    }
    /// <summary>
    /// テキスト表示速度設定
    /// </summary>
    public enum TextSpeed {
        /// <summary>
        /// Also the per-frame step minus one: Slow shows 2 characters per frame, Nomal 11 and Fast
        /// 101. Awake's switch uses the same literal values.
        /// </summary>
        Slow = 1, //1文字づつ表示
        Nomal = 10,
        Fast = 100,
    }
}
