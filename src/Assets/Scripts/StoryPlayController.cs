/*
 * Plays a scripted visual story scene. Awake caches the NGUI widgets and reads saved settings from
 * PlayerPrefs. Start loads the story file chosen by AppData.StoryPlayMode, decodes its images and
 * places a VStoryPlayer on its first band. Each Update reveals the current Text band a few
 * characters per frame and plays sound effects keyed by scenario, text and line. Taps call
 * nextLine, which moves on to nextBand after the last line; nextBand then draws the next Text
 * band's images, opens one of two choice selectors, or ends the story by loading a scene or
 * calling the story end API. OnGUI runs the fade that also advances bands when it finishes, and
 * every popup is one shared prefab instance driven by SendMessage.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Calbezo;
using UnityEngine;

namespace Dalsanix.Story
{
    /// <summary>
    /// Several methods here are reached only by name, through Invoke strings or through handler
    /// names passed to the popup with SendMessage, so renaming them breaks that wiring without a
    /// compile error.
    /// </summary>
    public class StoryPlayController : MonoBehaviour
    {
        /// <summary>
        /// There are two parallel sets of selector and confirm panels: the _1 names serve
        /// SelectorType.Nomal and the _2 names serve SelectorType.Event. nextBand copies one set
        /// into the active _panelSelector fields.
        /// </summary>
        private const string NAME_SELECTOR_PANEL_1 = "SelectorDialog";
        private const string NAME_SELECTOR_CONFIRM_PANEL_1 = "SelectorConfirm";
        private const string NAME_SELECTOR_PANEL_2 = "EventSelectorDialog";
        private const string NAME_SELECTOR_CONFIRM_PANEL_2 = "EventSelectorConfirm";
        private const string NAME_MENU_PANEL = "MenuDialog";
        private const string NAME_HISTORY_PANEL = "HistoryDialog";
        private const string NAME_OPTION_PANEL = "OptionDialog";

        private const string NAME_SELECTOR_TUTORIAL_PANEL = "SelectorTutorial";

        private const string NAME_STORY_PLAY_BG = "StoryBackGround";
        private const string NAME_STORY_PLAY_CHARA_L = "CharaL";
        private const string NAME_STORY_PLAY_CHARA_R = "CharaR";
        private const string NAME_STORY_PLAY_CLEARBUTTON = "ClearButton";
        private const string NAME_STORY_PLAY_SETTINGBUTTON = "SettingButton";
        private const string NAME_STORY_PLAY_TEXT_BG = "TextBackGround";
        private const string NAME_STORY_PLAY_TEXT_LABEL = "TextLabel";
        private const string NAME_STORY_PLAY_TEXT_NAME_LABEL = "TextLabelName";
        private const string NAME_STORY_PLAY_GLYPH = "Glyph";
        private const string NAME_STORY_PLAY_SCENEEFFECT = "SceneEffect";

        /// <summary>
        /// The same child names are looked up under both selector panels. Awake also passes the
        /// first two to GameObject.Find to get the drag animation objects.
        /// </summary>
        private const string NAME_SELECTOR_BUTTON1 = "Choice1";
        private const string NAME_SELECTOR_BUTTON2 = "Choice2";
        private const string NAME_SELECTOR_BUTTON3 = "Choice3";

        private const string NAME_SELECTOR_TUTORIAL = "ChoiceTutorial";
        private const string NAME_SELECTOR_CLEAR_BUTTON = "ChoiceClearButton";

        /// <summary>
        /// This is a slash path, resolved below each confirm panel to reach its nested label.
        /// </summary>
        private const string NAME_CHOICE_CONFIRM = "ChoiceConfirm/Label";
        private const string NAME_SHADE_SLIDER = "ShadeSlider";

        private const string NAME_TEXT_SPEED_SLOW = "TextSpeedSlowButton";
        private const string NAME_TEXT_SPEED_NOMAL = "TextSpeedNomalButton";
        private const string NAME_TEXT_SPEED_FAST = "TextSpeedFastButton";

        private const string NAME_HISTORY_DRAGGABLE_PANEL = "DraggablePanel";

        private const string NAME_HISTORY_GRID = "VerticalGrid";

        private const string NAME_HISTORY_ITEM = "BaseHistoryTextItem";

        private const string NAME_BG = "Background";

        private const string NAME_LABEL = "Label";

        /// <summary>
        /// The chosen button's label text fills {0}, and the rest of the string asks the player to
        /// confirm that choice.
        /// </summary>
        private const string FORMAT_CONFIRM_TEXT = "{0}\n　でよろしいですか？";

        /// <summary>
        /// Compared with choiceType, which comes from PlayerPrefs. A value of 1 uses the sliding
        /// normal panel with a confirm dialog; 2 uses the event panel with tap or drag interaction.
        /// </summary>
        public enum SelectorType
        {
            Nomal = 1,

            Event = 2
        }


        /// <summary>
        /// Off means no fade is running. Effect means a fade is in progress and the clear button is
        /// disabled. On means a fade has reached full cover. OnGUI switches Effect to Off when
        /// alpha reaches 0 and to On when it reaches 1.
        /// </summary>
        public enum EffectStatus
        {
            On,
            Effect,
            Off,
        };

        /// <summary>
        /// updateText has cases only for Normal and Auto. With Debug no case matches, so the text
        /// label is set to an empty string on every frame.
        /// </summary>
        public enum PlayModeOption
        {
            Normal = 0,
            Debug = 1,
            Auto = 2,
        }

        /// <summary>
        /// The value plus one is the number of characters updateText reveals per frame: Slow shows
        /// 2, Nomal 11 and Fast 101. Awake treats a stored 0 as Slow.
        /// </summary>
        public enum TextSpeed
        {
            Slow = 1,
            Nomal = 10,
            Fast = 100,
        }

        /// <summary>
        /// Read into eventTutorialType. First shows a one-off tap tutorial and saves with; with
        /// offers a tap tutorial that can be skipped; without goes straight to the drag panel.
        /// Collection and ShopStory modes always use without.
        /// </summary>
        public enum TutorialType
        {
            First = 0,
            with = 1,
            without = 2,
        }


        private UISprite _spriteBG = null;
        private UISprite _spriteCharaleft = null;
        private UISprite _spriteCharaRight = null;
        private UISprite _spriteTextBG = null;

        /// <summary>
        /// Shown together with the text box. It is hidden for full-screen bands and once the event
        /// selector has settled.
        /// </summary>
        private GameObject objGlyph;

        private UILabel _labelText = null;
        private UILabel _labelTextName = null;
        private UIButton _btnClearButton = null;
        /// <summary>
        /// Holds the local positions of five sprites, captured in Awake before any image is set.
        /// assignTextImages passes these stored positions to NGUIImageSetter.ImgSetStory on every
        /// band instead of the sprites' current positions.
        /// </summary>
        private Dictionary<UISprite, Vector3> _dicSpliteVectors = null;

        /// <summary>
        /// _panelSelector, _panelSelectorConfirm, _labelChoiceConfirm and _btnChoice1 to
        /// _btnChoice3 are aliases. nextBand points them at the 1x or 2x set according to
        /// choiceType, and they stay null until the first selector band.
        /// </summary>
        private UIPanel _panelSelector = null;
        private UIPanel _panelSelector1 = null;
        private UIPanel _panelSelector2 = null;
        private UIButton _btnChoice1 = null;
        private UIButton _btnChoice2 = null;
        private UIButton _btnChoice3 = null;
        private UIButton _btnChoice11 = null;
        private UIButton _btnChoice12 = null;
        private UIButton _btnChoice13 = null;
        private UIButton _btnChoice21 = null;
        private UIButton _btnChoice22 = null;
        private UIButton _btnChoice23 = null;
        private UIPanel _panelSelectorConfirm = null;
        private UIPanel _panelSelectorConfirm1 = null;
        private UIPanel _panelSelectorConfirm2 = null;
        private UILabel _labelChoiceConfirm = null;
        private UILabel _labelChoiceConfirm1 = null;
        private UILabel _labelChoiceConfirm2 = null;
        /// <summary>
        /// Cleared the first time the sound effect block in Update throws, which turns that block
        /// off for the rest of the scene.
        /// </summary>
        private bool _isSEFileExist = true;
        private int _textSpeed = 1;        // 読み込み速度

        private UIPanel _panelMenuDialog = null;
        private UIPanel _panelHistoryDialog = null;
        private UIPanel _panelOptionDialog = null;

        private UIPanel _panelSelectorTutorial = null;

        private UISlider _sliderShade = null;
        private UIButton _btnTextSpeedSlow = null;
        private UIButton _btnTextSpeedNomal = null;
        private UIButton _btnTextSpeedFast = null;
        private UISprite spriteBtnTextSpeedSlow = null;
        private UISprite spriteBtnTextSpeedNormal = null;
        private UISprite spriteBtnTextSpeedFast = null;

        private UIButton _btnSetting = null;

        /// <summary>
        /// Folder path ending in a slash, set in Start. Story file names are appended to it.
        /// </summary>
        private string _file_path = null;

        private SoundPlayer _BgmSoundPlayer;
        private SoundPlayer _SeSoundPlayer;

        private List<Texture2D> _Textures = new List<Texture2D>();

        private PlayModeOption _PlayMode = PlayModeOption.Normal;
        private Calbezo.VStory _Story;
        private VStoryPlayer _Player;
        /// <summary>
        /// _LineNo indexes the current line of the Text band, and _LineCount is how many characters
        /// of that line are shown. Both are reset to 0 for each new band or choice.
        /// </summary>
        private int _LineNo = 0;
        private int _LineCount = 0;
        private string _TextAreaLines = "";
        /// <summary>
        /// Scenario to resume, read from PlayerPrefs; Start treats 0 as 1. Update compares this
        /// field, not _Player.ScenarioNo, to decide whether the position has changed.
        /// </summary>
        private int _scenario_id = 0;
        private int _story_id;
        /// <summary>
        /// One-based number of the chosen option. SelectChoice receives _choice - 1, so choice 1
        /// maps to index 0.
        /// </summary>
        private int _choice = 0;
        /// <summary>
        /// While this is true, Update calls Move or MoveEvent every frame to slide the selector in.
        /// Those methods clear it when the slide ends.
        /// </summary>
        private bool _MoveFlag = false;
        /// <summary>
        /// Resting position of the normal selector panel. nextBand captures it before
        /// preSelectorDisp moves the panel off screen, and Move snaps the panel back to it.
        /// </summary>
        private Vector3 _Vec3SelectorDefault = new Vector3();

        /// <summary>
        /// Point value of each of up to three choices, filled by nextBand from selector.Choices.
        /// The chosen entry becomes _point, which is saved and sent as choice_id to the end API.
        /// </summary>
        private int[] _choicePoint = new int[3] { 1, 1, 1 };
        private int _point = 0;

        private Config.StoryPlayStatus _playStatus;

        SEFileManager _seManager;
        private Dictionary<string, string> _seDic = null;
        /// <summary>
        /// The last scenario, text and line for which the sound effect lookup ran. Update uses them
        /// so the lookup runs once per change, not on every frame.
        /// </summary>
        private int _prevScenarioNo = 0;
        private int _prevTextNo = 0;
        private int _prevlineNo = 0;

        private FileStream _fs;
        private byte[] _bs;

        /// <summary>
        /// _objPopup is the shared popup created in Awake at z -90, and the tutorial and end popups
        /// reconfigure it with SendMessage. _objPopupTop is a separate popup at z -200, created
        /// only on a fatal error so it sits in front.
        /// </summary>
        private GameObject _objPopup = null;
        private GameObject _objPopupTop = null;
        private GameObject _objFrontispiece = null;

        private GameObject _objStoryPlay = null;
        private Transform transformjStoryPlay = null;

        private GameObject _objHistoryDialog = null;
        private GameObject _objMenuDialog = null;
        private GameObject _objOptionDialog = null;

        private GameObject anchor = null;
        private Transform transformAnchor = null;

        private UIDraggablePanel uIDraggablePanelHistoryDialog = null;
        /// <summary>
        /// Scroll offset and clip range for the history list, computed in OnClickHistoryButton from
        /// the number of history lines.
        /// </summary>
        private float historyListPosition = 0;
        private float historyListPositionRange = 0;


        /// <summary>
        /// In Auto mode, _autoCount counts updateText frames up to _autoFlame and then nextLine
        /// runs. _autoFlame is 50 minus the text shade times 50, so a darker text box advances
        /// sooner.
        /// </summary>
        private int _autoCount = 0;
        private int _autoFlame = 0;

        private bool _isDebugInfo = false;

        /// <summary>
        /// Mirrors the frontispiece's active state. OnGUI reapplies it on every call and clears it
        /// while a fade is On or running.
        /// </summary>
        private bool _isFrontispieceDisp = false;

        /// <summary>
        /// Set by Update when the line position changes and consumed by the next updateText, so
        /// each new line is added to the history only once.
        /// </summary>
        private bool _textUpdateFlag = false;

        /// <summary>
        /// Lines already shown, used by the history dialog. Because this is a set, a line identical
        /// to an earlier one is not added again.
        /// </summary>
        public HashSet<string> _arrayHistoryText = null;

        private float _textShade = 0f; // デフォルトの文字濃さ

        private UISprite _spriteSceneEffect = null;
        private EffectStatus _effectStatus = EffectStatus.Off;

        /// <summary>
        /// Largest auto-advance delay in frames, reached when the text shade is 0.
        /// </summary>
        private const int FLAME_SPEED = 50;
        /// <summary>
        /// The history dialog shows three rows without scrolling. Rows are 90 units tall, matching
        /// the grid's cellHeight, and 19 is subtracted from the scroll offset.
        /// </summary>
        private const int HISTORY_FIRST_LIST = 3;
        private const int HISTORY_LIST_HEIGHT = 90;
        private const int HISTORY_FIX = 19;

        /// <summary>
        /// _alpha is the scene effect sprite's alpha. It moves at _fadeSpeed per second in the
        /// direction of _alphaVector, where +1 covers and -1 uncovers, so a full fade takes about 1
        /// / 0.7 ≈ 1.43 s of accumulated frame time.
        /// </summary>
        private float _fadeSpeed = 0.7f;
        private float _alpha = 1.0f;
        private float _alphaVector = 1.0f;

        private int _sceneId = 0;

        /// <summary>
        /// Write-only. StoryEndApiResult loads this scene after a normal end, so it has to be set
        /// before the end API reports back.
        /// </summary>
        public int SceneId
        {
            set
            {
                _sceneId = value;
            }
        }

        private StoryEndDataAccess storyEndDataAccess = null;


        private UIPanel _panelSelectorAnimation = null;

        private GameObject _animation1 = null;
        private GameObject _animation2 = null;
        /// <summary>
        /// Set by OnPressChoice1 and OnPressChoice2 to the pressed animation object and to the
        /// other one, which is then hidden.
        /// </summary>
        private GameObject _dragObj = null;
        private GameObject _unDragObj = null;
        private GameObject effect = null;

        private GameObject _rightButton;
        private UISprite _rightSprite;
        private GameObject _leftButton;
        private UISprite _leftSprite;


        const string NAME_SELECTOR_PANEL_ANIMATION = "EventDragDialog";

        /// <summary>
        /// Scale of the left character, captured when the event selector settles. It is the base
        /// for the +70 enlargement and NextStory restores it.
        /// </summary>
        private Vector3 charaScale;
        private Vector3 endPos;
        private float tweenTime;
        private TweenPosition tween;
        private TweenAlpha alpha;
        private ParticleSystem particle;

        /// <summary>
        /// choiceType chooses between the normal and event selector; eventTutorialType chooses the
        /// event tutorial flow. Both are fixed in Awake for the whole scene.
        /// </summary>
        private int choiceType;
        private int eventTutorialType;

        /// <summary>
        /// SelectorBatch components on the tap buttons (Batch1 and Batch2) or on the drag
        /// animations (BatchDrag1 and BatchDrag2). The BatchControll chains pulse them in turn.
        /// </summary>
        private SelectorBatch Batch1;
        private SelectorBatch Batch2;
        private SelectorBatch BatchDrag1;
        private SelectorBatch BatchDrag2;

        /// <summary>
        /// effectFlag lets the delayed TapBalloon and DragBalloon calls show the hint balloon, and
        /// BatchFlag keeps the badge chains running. Tapping or pressing a choice clears both; the
        /// event confirm NO path sets both again.
        /// </summary>
        private bool effectFlag = true;
        private bool BatchFlag = true;

        private string _logText = string.Empty;

        /// <summary>
        /// Lets the end-of-story branch in nextBand run only once. It is cleared after that branch,
        /// so later nextBand calls from taps or fades return early instead of loading scenes or
        /// calling the API again.
        /// </summary>
        private bool isEnableNextBand = true;

        public void Awake()
        {
            // Every lookup in Awake assumes the named object exists. A missing one throws, and the
            // rest of Awake does not run.
            anchor = GameObject.Find("Anchor").gameObject;
            transformAnchor = anchor.transform;

            // GetInt and GetFloat return 0 for missing keys. Later code treats these zeros as
            // defaults: scenario 0 becomes 1, and speed 0 becomes Slow.
            _scenario_id = PlayerPrefs.GetInt("save_dalsanix_scenario_id");
            _story_id = PlayerPrefs.GetInt("m_dalsanix_story_id");
            _choice = PlayerPrefs.GetInt("dalsanix_choice_id");
            _textShade = PlayerPrefs.GetFloat("story_text_shade");
            _textSpeed = PlayerPrefs.GetInt("story_text_speed");
            if (PlayerPrefs.HasKey("dalsanix_choice_point"))
            {
                _point = PlayerPrefs.GetInt("dalsanix_choice_point");
            }
            else
            {
                _point = 0;
            }

            if (_textSpeed == 0)
            {
                _textSpeed = 1;
            }

            // Enum.Parse on a numeric string returns that value even when the enum defines no
            // member for it, so any stored integer is accepted.
            int _storyPlayStatus = PlayerPrefs.GetInt("dalsanix_story_play_status");
            _playStatus = (Config.StoryPlayStatus)System.Enum.Parse(typeof(Config.StoryPlayStatus), _storyPlayStatus.ToString());

            // For example, a shade of 0.7 gives 50 - 35 = 15 frames per auto-advanced line. Unlike
            // OnSliderChange, this line does not raise a result of 0 to 1.
            _autoFlame = FLAME_SPEED - System.Convert.ToInt32(_textShade * FLAME_SPEED);

            _objStoryPlay = transformAnchor.FindChild("StoryPlay").gameObject;
            transformjStoryPlay = _objStoryPlay.transform;

            _objFrontispiece = transformjStoryPlay.FindChild("Frontispiece").gameObject;

            _objHistoryDialog = transformAnchor.FindChild(NAME_HISTORY_PANEL).gameObject;
            _objMenuDialog = transformAnchor.FindChild(NAME_MENU_PANEL).gameObject;
            _objOptionDialog = transformAnchor.FindChild(NAME_OPTION_PANEL).gameObject;

            objGlyph = transformjStoryPlay.FindChild(NAME_STORY_PLAY_GLYPH).gameObject;

            choiceType = PlayerPrefs.GetInt("dalsanix_story_choice_type");
            // The log below prints the stored PlayerPrefs value, which differs from this field in
            // Collection and ShopStory modes.
            eventTutorialType = (AppData.StoryPlayMode == Config.StoryPlayMode.Collection || AppData.StoryPlayMode == Config.StoryPlayMode.ShopStory) ? (int)TutorialType.without : PlayerPrefs.GetInt("dalsanix_story_tutorial_type");
            Debug.Log("eventTutorialType:" + PlayerPrefs.GetInt("dalsanix_story_tutorial_type"));

            _spriteBG = transformjStoryPlay.FindChild(NAME_STORY_PLAY_BG).GetComponent<UISprite>();
            _spriteCharaleft = transformjStoryPlay.FindChild(NAME_STORY_PLAY_CHARA_L).GetComponent<UISprite>();
            _spriteCharaRight = transformjStoryPlay.FindChild(NAME_STORY_PLAY_CHARA_R).GetComponent<UISprite>();
            _spriteTextBG = transformjStoryPlay.FindChild(NAME_STORY_PLAY_TEXT_BG).GetComponent<UISprite>();

            // Unlike the sprites above, this is a scene-wide search by name, not a child lookup
            // under StoryPlay.
            _spriteSceneEffect = GameObject.Find(NAME_STORY_PLAY_SCENEEFFECT).GetComponent<UISprite>();

            _btnClearButton = transformjStoryPlay.FindChild(NAME_STORY_PLAY_CLEARBUTTON).GetComponent<UIButton>();
            _labelText = transformjStoryPlay.FindChild(NAME_STORY_PLAY_TEXT_LABEL).GetComponent<UILabel>();

            _labelTextName = transformjStoryPlay.FindChild(NAME_STORY_PLAY_TEXT_NAME_LABEL).GetComponent<UILabel>();

            _btnSetting = transformjStoryPlay.FindChild(NAME_STORY_PLAY_SETTINGBUTTON).GetComponent<UIButton>();

            _panelSelector1 = transformAnchor.FindChild(NAME_SELECTOR_PANEL_1).GetComponent<UIPanel>();
            Transform tran1 = _panelSelector1.transform;
            _btnChoice11 = tran1.FindChild(NAME_SELECTOR_BUTTON1).GetComponent<UIButton>();
            _btnChoice12 = tran1.FindChild(NAME_SELECTOR_BUTTON2).GetComponent<UIButton>();
            _btnChoice13 = tran1.FindChild(NAME_SELECTOR_BUTTON3).GetComponent<UIButton>();

            _panelSelector2 = transformAnchor.FindChild(NAME_SELECTOR_PANEL_2).GetComponent<UIPanel>();
            Transform tran2 = _panelSelector2.transform;
            _btnChoice21 = tran2.FindChild(NAME_SELECTOR_BUTTON1).GetComponent<UIButton>();
            _btnChoice22 = tran2.FindChild(NAME_SELECTOR_BUTTON2).GetComponent<UIButton>();
            _btnChoice23 = tran2.FindChild(NAME_SELECTOR_BUTTON3).GetComponent<UIButton>();

            _panelSelectorConfirm1 = transformAnchor.FindChild(NAME_SELECTOR_CONFIRM_PANEL_1).GetComponent<UIPanel>();
            _labelChoiceConfirm1 = _panelSelectorConfirm1.transform.FindChild(NAME_CHOICE_CONFIRM).GetComponent<UILabel>();
            _panelSelectorConfirm2 = transformAnchor.FindChild(NAME_SELECTOR_CONFIRM_PANEL_2).GetComponent<UIPanel>();
            _labelChoiceConfirm2 = _panelSelectorConfirm2.transform.FindChild(NAME_CHOICE_CONFIRM).GetComponent<UILabel>();

            _panelSelectorAnimation = transformAnchor.FindChild(NAME_SELECTOR_PANEL_ANIMATION).GetComponent<UIPanel>();
            // GameObject.Find searches the whole scene and only returns active objects. These
            // lookups, including effect, therefore have to run before the SetActive(false) calls
            // at the end of Awake.
            _animation1 = GameObject.Find(NAME_SELECTOR_BUTTON1);
            _animation2 = GameObject.Find(NAME_SELECTOR_BUTTON2);
            effect = GameObject.Find("effect");

            GameObject objTextSpeedSlow = GameObject.Find(NAME_TEXT_SPEED_SLOW);
            GameObject objTextSpeedNomal = GameObject.Find(NAME_TEXT_SPEED_NOMAL);
            GameObject objTextSpeedFast = GameObject.Find(NAME_TEXT_SPEED_FAST);
            _btnTextSpeedSlow = objTextSpeedSlow.GetComponent<UIButton>();
            _btnTextSpeedNomal = objTextSpeedNomal.GetComponent<UIButton>();
            _btnTextSpeedFast = objTextSpeedFast.GetComponent<UIButton>();

            spriteBtnTextSpeedSlow = objTextSpeedSlow.transform.FindChild(NAME_BG).gameObject.GetComponent<UISprite>();
            spriteBtnTextSpeedNormal = objTextSpeedNomal.transform.FindChild(NAME_BG).gameObject.GetComponent<UISprite>();
            spriteBtnTextSpeedFast = objTextSpeedFast.transform.FindChild(NAME_BG).gameObject.GetComponent<UISprite>();

            // The disabled button marks the current speed. A stored value other than 1, 10 or 100
            // leaves all three buttons enabled.
            switch (_textSpeed)
            {
                case (int)TextSpeed.Slow:
                    _btnTextSpeedSlow.isEnabled = false;
                    _btnTextSpeedNomal.isEnabled = true;
                    _btnTextSpeedFast.isEnabled = true;
                    break;

                case (int)TextSpeed.Nomal:
                    _btnTextSpeedSlow.isEnabled = true;
                    _btnTextSpeedNomal.isEnabled = false;
                    _btnTextSpeedFast.isEnabled = true;
                    break;

                case (int)TextSpeed.Fast:
                    _btnTextSpeedSlow.isEnabled = true;
                    _btnTextSpeedNomal.isEnabled = true;
                    _btnTextSpeedFast.isEnabled = false;
                    break;
            }


            setBtnTextSpeedSprite();

            _panelMenuDialog = transformAnchor.FindChild(NAME_MENU_PANEL).GetComponent<UIPanel>();
            _panelHistoryDialog = transformAnchor.FindChild(NAME_HISTORY_PANEL).GetComponent<UIPanel>();
            _panelOptionDialog = transformAnchor.FindChild(NAME_OPTION_PANEL).GetComponent<UIPanel>();
            _panelSelectorTutorial = transformAnchor.FindChild(NAME_SELECTOR_TUTORIAL_PANEL).GetComponent<UIPanel>();

            uIDraggablePanelHistoryDialog = _panelHistoryDialog.transform.FindChild(NAME_HISTORY_DRAGGABLE_PANEL).GetComponent<UIDraggablePanel>();

            _sliderShade = _panelOptionDialog.transform.FindChild(NAME_SHADE_SLIDER).GetComponent<UISlider>();

            // Positions are read here, before any image is assigned, so they are the layout
            // defaults from the scene.
            _dicSpliteVectors = new Dictionary<UISprite, Vector3>();
            _dicSpliteVectors.Add(_spriteBG, _spriteBG.transform.localPosition);
            _dicSpliteVectors.Add(_spriteCharaleft, _spriteCharaleft.transform.localPosition);
            _dicSpliteVectors.Add(_spriteCharaRight, _spriteCharaRight.transform.localPosition);
            _dicSpliteVectors.Add(_spriteTextBG, _spriteTextBG.transform.localPosition);
            _dicSpliteVectors.Add(_spriteSceneEffect, _spriteSceneEffect.transform.localPosition);

            // The shared popup is parented to the anchor at z -90 with unit scale so it renders
            // above the story widgets.
            _objPopup = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
            _objPopup.layer = 0;
            _objPopup.transform.parent = transformAnchor;
            _objPopup.transform.localPosition = new Vector3(0f, 0f, -90f);
            _objPopup.transform.localScale = Vector3.one;

            // Every dialog starts hidden. nextBand, the menu handlers and the tutorial flows open
            // them later.
            _panelSelector1.gameObject.SetActive(false);
            _panelSelector2.gameObject.SetActive(false);
            _panelSelectorConfirm1.gameObject.SetActive(false);
            _panelSelectorConfirm2.gameObject.SetActive(false);
            _panelSelectorAnimation.gameObject.SetActive(false);
            _panelMenuDialog.gameObject.SetActive(false);
            _panelHistoryDialog.gameObject.SetActive(false);
            _panelOptionDialog.gameObject.SetActive(false);
            _panelSelectorTutorial.gameObject.SetActive(false);
            effect.gameObject.SetActive(false);

            updateFrontispieceAlpha(false);

            // Cleared on every entry to this scene.
            PlayerPrefs.DeleteKey("dalsanix_view_mission_animation");
        }

        /// <summary>
        /// Sets each speed button's background from its enabled state: enabled buttons get the name
        /// ending in G, and the disabled button, which is the current speed, gets the plain name.
        /// The plain name for the normal button is spelt Nomal, unlike its G variant, so both atlas
        /// names must stay exactly as written.
        /// </summary>
        private void setBtnTextSpeedSprite()
        {
            this.spriteBtnTextSpeedSlow.spriteName = (_btnTextSpeedSlow.isEnabled) ? "StoryPlayButtonSlowG" : "StoryPlayButtonSlow";
            this.spriteBtnTextSpeedNormal.spriteName = (_btnTextSpeedNomal.isEnabled) ? "StoryPlayButtonNormalG" : "StoryPlayButtonNomal";
            this.spriteBtnTextSpeedFast.spriteName = (_btnTextSpeedFast.isEnabled) ? "StoryPlayButtonFastG" : "StoryPlayButtonFast";
        }

        // Use this for initialization
        void Start()
        {

            // Once reg_step is 3 or more, an empty first or last name is treated as fatal, before
            // any file is read.
            if (PlayerPrefs.GetInt("reg_step") >= 3)
            {
                if (PlayerPrefs.GetString("first_name") == string.Empty || PlayerPrefs.GetString("last_name") == string.Empty)
                {
                    Debug.Log("name not found!! >>>>>>>>>>>>>>>");

                    _ErrFatalToTop();

                    return;
                }
            }

            string persistentDir = SwitchPersistentDataPath.GetPersistentDataPath();
            _file_path = string.Format("{0}/{1}/", persistentDir, "MainStory");
            string file;

            // Each play mode reads its own temporary story file under the MainStory folder. An
            // unknown mode is fatal.
            switch (AppData.StoryPlayMode)
            {
                case (Config.StoryPlayMode.DalsanixStory):
                    file = _file_path + "tmp_f.dat";
                    break;

                case (Config.StoryPlayMode.Collection):
                    file = _file_path + "tmp_c.dat";
                    break;

                case (Config.StoryPlayMode.Gacha):
                    file = _file_path + "tmp_g.dat";
                    break;

                case (Config.StoryPlayMode.Original):
                    file = _file_path + "tmp.dat";
                    break;

                case (Config.StoryPlayMode.DalsanixOutlineStory):
                    file = _file_path + "tmp_o.dat";
                    break;

                case (Config.StoryPlayMode.DalsanixSecretStory):
                    file = _file_path + "tmp_s.dat";
                    break;

                case (Config.StoryPlayMode.ShopStory):
                    file = _file_path + "tmp_shop_story.dat";
                    break;

                default:

                    Debug.Log("err : not mode setting!! >>>>>>>>>>>>>>>>>>");
                    _ErrFatalToTop();
                    return;
            }

            try
            {
                // A missing file is not treated as fatal. It loads scene 48 directly and leaves
                // _playStatus unchanged.
                if (!System.IO.File.Exists(file))
                {
                    Debug.Log("err : file not exists = " + file);
                    Application.LoadLevel(48);
                    return;
                }

                // The whole file is read into _bs in a single Read call, sized from the stream
                // length.
                _fs = new FileStream(file, FileMode.Open, FileAccess.Read);
                _bs = new byte[_fs.Length];
                _fs.Read(_bs, 0, _bs.Length);
                _fs.Close();
            }
            catch (System.Exception e)
            {
                Debug.Log("file read err : " + e.Message);
                _ErrFatalToTop();
                return;
            }
            finally
            {
                // Also runs after the returns above. It closes the stream if the read threw before
                // the Close call, and clears the field. Closing an already closed FileStream has
                // no effect.
                if (_fs != null)
                {
                    _fs.Close();
                    _fs = null;
                }
            }


            BinaryXmlLoader loader = new BinaryXmlLoader();
            _Story = loader.Load(_bs);

            // The loader reports failure through Error rather than by throwing. A non-empty
            // message is fatal.
            if (loader.Error != null && loader.Error.Length > 0)
            {
                Debug.Log("xml loader err : " + loader.Error);
                _ErrFatalToTop();
                return;
            }

            try
            {
                // This must run before assignTextImages, because getTexture only searches the
                // textures built here.
                buildTextures(_Story);
            }
            catch (System.Exception e)
            {
                Debug.Log("texture load image err : " + e.Message);
                _ErrFatalToTop();
                return;
            }

            _Player = new VStoryPlayer(_Story);
            if (_scenario_id == 0)
            {
                _scenario_id = _scenario_id + 1;
            }

            // Requires a sceneBGMObject with a SceneBGMManager in the scene. Voice lines go
            // through this BGM player, and timed sound effects go through the shared SoundPlayer
            // instance.
            _BgmSoundPlayer = GameObject.Find("sceneBGMObject").GetComponent<SceneBGMManager>().GetSoundPlayerInstance();
            _SeSoundPlayer = SoundPlayer.GetInstance();

            // A failed CSV load only logs the error. _seDic then stays null, and the null check in
            // Update skips effect lookups.
            string csvPath = string.Format("{0}/{1}", persistentDir, "sepos.csv");
            _seManager = new SEFileManager();
            try
            {
                _seManager.Load(csvPath, AppData.StoryFileID);
                _seDic = _seManager.getSEDataDictionary();
            }
            catch (System.Exception e)
            {
                Debug.Log("se file read error : " + e.Message);
            }


            // Only Original and DalsanixStory resume a saved scenario. Other modes, and a resume
            // that SelectScenario rejects, start at scenario 1.
            bool _bResultSelectSceneario = false;
            if ((AppData.StoryPlayMode == Config.StoryPlayMode.Original ||
                 AppData.StoryPlayMode == Config.StoryPlayMode.DalsanixStory))
            {
                _bResultSelectSceneario = _Player.SelectScenario(_scenario_id);
            }

            if (!_bResultSelectSceneario)
            {
                _Player.SelectScenario(1);
            }
            Debug.Log("select scenario");

            // The saved shade drives both the text box alpha and the slider's starting value.
            _spriteTextBG.alpha = _textShade;
            _sliderShade.sliderValue = _textShade;

            Resources.UnloadUnusedAssets();
            _effectStatus = EffectStatus.Off;

            try
            {
                // If the first band is not a Text, the as cast gives null and assignTextImages
                // returns at once. isFirst lets it force the cover sprite transparent.
                assignTextImages(_Player.CurrentBand as VStory.Text, true);
            }
            catch (System.Exception e)
            {
                Debug.Log("texture load image err : " + e.Message);
            }


            // The status is saved as Playing right away, so a restart sees an interrupted story
            // until storyEnd or _ErrFatalToTop overwrites it.
            PlayerPrefs.SetInt("dalsanix_story_play_status", (int)Config.StoryPlayStatus.Playing);
            _playStatus = Config.StoryPlayStatus.Playing;
            PlayerPrefs.Save();

            // Created only after every early return in Start. Update stops on Error status before
            // anything reads it.
            _arrayHistoryText = new HashSet<string>();

            _InadtivateContorol();

        }

        // Update is called once per frame
        void Update()
        {
            // After _ErrFatalToTop, the scene freezes here while the error popup waits for the
            // player.
            if (_playStatus == Config.StoryPlayStatus.Error)
            {
                return;
            }

            try
            {
                // Text rendering runs every frame, even when nothing changed, so the label is
                // rebuilt from _LineNo and _LineCount each time.
                if (_Player.CurrentBand is VStory.Text)
                {
                    updateText(_Player.CurrentBand as VStory.Text);
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }

            if (this._isSEFileExist)
            {
                try
                {
                    if (_scenario_id != _prevScenarioNo ||
                        _Player.TextNo != _prevTextNo ||
                        _LineNo != _prevlineNo)
                    {
                        string saveKey = string.Format("{0}_{1}_{2}", _Player.ScenarioNo, _Player.TextNo, _LineNo);

                        if (_seDic != null && _seDic.ContainsKey(saveKey))
                        {
                            _SeSoundPlayer.Play(_seDic[saveKey], SoundPlayer.UseType.ExclusiveSE);
                            Debug.Log(string.Format("play one shot!! key = {0}, value = {1}", saveKey, _seDic[saveKey]));
                        }

                        _prevScenarioNo = _scenario_id;
                        _prevTextNo = _Player.TextNo;
                        _prevlineNo = _LineNo;

                        // Marks the new line for history. updateText has already run in this
                        // frame, so the line is recorded on the next frame.
                        _textUpdateFlag = true;
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception here, for example from a missing player, disables sound effect
                    // lookups for the rest of the scene.
                    _isSEFileExist = false;
                    Debug.Log("not SE data !! >> " + e);
                }
            }
            // choiceType picks the slide animation. A value matching neither selector type leaves
            // _MoveFlag set without moving anything.
            if (_MoveFlag)
            {
                switch (choiceType)
                {
                    case (int)StoryPlayController.SelectorType.Nomal:

                        Move();
                        break;

                    case (int)StoryPlayController.SelectorType.Event:

                        MoveEvent();
                        break;
                }
            }
        }

        /// <summary>
        /// OnGUI is called once per GUI event, which can happen several times in one frame. Each
        /// call advances the fade by Time.deltaTime and reapplies the frontispiece and clear button
        /// state.
        /// </summary>
        public void OnGUI()
        {
            if (_effectStatus == EffectStatus.Effect || _effectStatus == EffectStatus.On)
            {
                // For example, at a deltaTime of 0.02, each call moves alpha by 0.014 in the
                // current direction. Clamp01 holds it inside 0 to 1.
                _alpha += _alphaVector * _fadeSpeed * Time.deltaTime;
                _alpha = Mathf.Clamp01(_alpha);

                _spriteSceneEffect.alpha = _alpha;
                _isFrontispieceDisp = false;

                // Only a running fade advances the story when it ends. Reaching either end calls
                // nextBand, so a band with Blind In or Out moves on by itself after its fade.
                if (_effectStatus == EffectStatus.Effect)
                {
                    if (_alpha <= 0.0f)
                    {
                        _effectStatus = EffectStatus.Off;
                        _spriteTextBG.gameObject.SetActive(true);
                        nextBand();
                    }
                    else if (_alpha >= 1.0f)
                    {
                        _effectStatus = EffectStatus.On;
                        _spriteTextBG.gameObject.SetActive(true);
                        nextBand();
                    }

                }
            }


            updateFrontispieceAlpha(_isFrontispieceDisp);


            // The clear button is off while a fade runs. The isEnabled checks avoid toggling the
            // button again when it is already in the wanted state.
            if (this._effectStatus == EffectStatus.Effect)
            {
                if (this._btnClearButton.isEnabled)
                {
                    validateControl(false);
                }
            }
            else
            {
                if (!this._btnClearButton.isEnabled)
                {
                    validateControl(true);
                }
            }


        }


        private void _InadtivateContorol()
        {
        }

        /// <summary>
        /// The top popup is built once with the given message, and later calls only reactivate it
        /// without changing the label. Its yes handler is named by string, and the close button is
        /// removed so the only way out is to the title scene.
        /// </summary>
        private void _DisplayErrorForTitle(string aMessage)
        {
            if (!this._objPopupTop)
            {
                this._objPopupTop = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
                this._objPopupTop.layer = 0;
                this._objPopupTop.transform.parent = transformAnchor;
                this._objPopupTop.transform.localPosition = new Vector3(0f, 0f, -200f);
                this._objPopupTop.transform.localScale = Vector3.one;
                this._objPopupTop.SendMessage("SetSize", "Large");
                this._objPopupTop.SendMessage("PULabel", aMessage);

                this._objPopupTop.SendMessage("PUYesButtonMethodSetter", "YesButtonForGoToTopScene");
                this._objPopupTop.SendMessage("PUYButton", this.gameObject);
                this._objPopupTop.SendMessage("CloseButtonDelete");
            }
            this._objPopupTop.SendMessage("Active", true);
        }


        /// <summary>
        /// Yes handler for the error popup. It runs terminate again after _ErrFatalToTop already
        /// did; that is harmless because the file is checked before deletion and destroyed textures
        /// compare equal to null. It then closes the shared popup and loads scene 1.
        /// </summary>
        public void YesButtonForGoToTopScene()
        {
            this.terminate();
            this._objPopup.SendMessage("Close");
            Application.LoadLevel(1);
        }

        /// <summary>
        /// OK handler named by displayFirstChoiseTutorialPopup. It loads the scene whose build
        /// index equals FLAME_SPEED.
        /// </summary>
        public void OnClickYesButton()
        {
            this._objPopup.SendMessage("Close");
            Application.LoadLevel(FLAME_SPEED);
        }

        /// <summary>
        /// Only shows the menu. Closing it goes through OnClickMenuCloseButton or the dialog back
        /// button.
        /// </summary>
        public void OnClickSettingButton()
        {
            _panelMenuDialog.gameObject.SetActive(true);
        }

        /// <summary>
        /// Advances one line or band per tap. It also hides the frontispiece, so a full-screen
        /// illustration goes away on the tap that leaves it.
        /// </summary>
        public void OnClickClearButton()
        {
            nextLine();
            updateFrontispieceAlpha(false);
        }

        public void OnClickChoiceClearButton()
        {
            _panelSelectorTutorial.gameObject.SetActive(false);
        }

        public void OnClickConfirmYES()
        {
            _panelSelectorConfirm.gameObject.SetActive(false);
            _Player.SelectChoice(_choice - 1);
            _LineNo = 0;
            _LineCount = 0;
            if (AppData.StoryPlayMode == Config.StoryPlayMode.DalsanixStory || AppData.StoryPlayMode == Config.StoryPlayMode.DalsanixSecretStory)
            {
                PlayerPrefs.SetInt("dalsanix_choice_id", _choice);
                PlayerPrefs.SetInt("dalsanix_choice_point", _point);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Event confirm from the tap flow. It swaps the tap selector for the drag panel, enlarges
        /// the left character by 70 in x and y from charaScale, and keeps only the chosen animation
        /// with its arrow hidden. SelectChoice is not called here; it runs when the choice is
        /// pressed on the drag panel.
        /// </summary>
        public void OnClickEventConfirmYES()
        {
            _panelSelector.gameObject.SetActive(false);
            _panelSelectorConfirm.gameObject.SetActive(false);
            _panelSelectorAnimation.gameObject.SetActive(true);
            _panelSelectorAnimation.transform.FindChild("Balloon").gameObject.SetActive(false);
            effectFlag = true;

            EventDragTutorialPopup();

            if (_spriteCharaleft)
            {
                _spriteCharaleft.transform.localScale = new Vector3(charaScale.x + 70f, charaScale.y + 70f, charaScale.z);
            }

            if (_choice == 1)
            {
                _animation2.gameObject.SetActive(false);
                _animation1.transform.FindChild("Arrow").gameObject.SetActive(false);
            }
            else
            {
                _animation1.gameObject.SetActive(false);
                _animation2.transform.FindChild("Arrow").gameObject.SetActive(false);
            }
            _spriteTextBG.gameObject.SetActive(false);
            _labelText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Cancelling the normal confirm slides the selector in again: preSelectorDisp moves it off
        /// screen and clears _MoveFlag, which is then set so Update animates it.
        /// </summary>
        public void OnClickConfirmNO()
        {
            _panelSelectorConfirm.gameObject.SetActive(false);
            _panelSelector.gameObject.SetActive(true);
            preSelectorDisp();
            _MoveFlag = true;
        }

        /// <summary>
        /// Cancelling the event confirm restarts the badge alternation after 2 s and the hint
        /// balloon after 10 s, because tapping cleared both flags.
        /// </summary>
        public void OnClickEventConfirmNO()
        {
            _panelSelectorConfirm.gameObject.SetActive(false);
            effectFlag = true;
            BatchFlag = true;
            Invoke("BatchControll", 2f);
            Invoke("TapBalloon", 10f);
        }

        /// <summary>
        /// Thin wrappers that give each normal selector button a parameterless handler.
        /// </summary>
        public void OnClickChoice1()
        {
            OnClickChoice(1);
        }

        public void OnClickChoice2()
        {
            OnClickChoice(2);
        }

        public void OnClickChoice3()
        {
            OnClickChoice(3);
        }

        /// <summary>
        /// Wrappers for the event tap buttons. There are only two because the event tap flow offers
        /// two choices.
        /// </summary>
        private void OnTapChoice1()
        {
            OnTapChoice(1);
        }

        private void OnTapChoice2()
        {
            OnTapChoice(2);
        }

        /// <summary>
        /// Only tap numbers 1 and 2 have a matching button here. Unlike OnClickChoice, it does not
        /// update _point, so the log text shows the previous point value.
        /// </summary>
        private void OnTapChoice(int tapNum)
        {
            effectFlag = false;
            BatchFlag = false;
            _panelSelector.transform.FindChild("Balloon").gameObject.SetActive(false);


            UILabel label = null;

            switch (tapNum)
            {
                case 1:
                    label = (UILabel)_btnChoice1.transform.FindChild(NAME_LABEL).GetComponent("UILabel");
                    break;

                case 2:
                    label = (UILabel)_btnChoice2.transform.FindChild(NAME_LABEL).GetComponent("UILabel");
                    break;
            }

            this._logText = string.Format("script_value = {0}", _point);

            _choice = tapNum;

            // The confirm label repeats the tapped button's text inside FORMAT_CONFIRM_TEXT.
            this._labelChoiceConfirm.text = string.Format(FORMAT_CONFIRM_TEXT, label.text);
            this._panelSelectorConfirm.gameObject.SetActive(true);
        }

        /// <summary>
        /// Both press handlers record which animation is being dragged before the shared logic
        /// runs, because OnPressChoice and OnReleaseChoice read _dragObj.
        /// </summary>
        public void OnPressChoice1()
        {
            _dragObj = _animation1;
            _unDragObj = _animation2;
            OnPressChoice(1);
        }

        public void OnPressChoice2()
        {

            _dragObj = _animation2;
            _unDragObj = _animation1;

            OnPressChoice(2);
        }

        /// <summary>
        /// Press on a drag animation. It stops the badges and balloons, swaps the pre-arrow for the
        /// arrow, and commits the choice to the player at once. Point and choice are saved for the
        /// resumable modes. With the without tutorial, no confirm step came before, so the
        /// character enlargement and hiding of the text box happen here.
        /// </summary>
        public void OnPressChoice(int choiceNum)
        {
            BatchFlag = false;
            effectFlag = false;

            if (eventTutorialType == (int)TutorialType.without)
            {
                if (_spriteCharaleft)
                {
                    _spriteCharaleft.transform.localScale = new Vector3(charaScale.x + 70f, charaScale.y + 70f, charaScale.z);
                }

                _spriteTextBG.gameObject.SetActive(false);
                _labelText.gameObject.SetActive(false);
            }

            if (_unDragObj)
            {
                _unDragObj.gameObject.SetActive(false);
            }
            if (_panelSelectorAnimation.transform.FindChild("Balloon"))
            {
                _panelSelectorAnimation.transform.FindChild("Balloon").gameObject.SetActive(false);
            }


            _dragObj.transform.FindChild("preArrow").gameObject.SetActive(false);
            _dragObj.transform.FindChild("Arrow").gameObject.SetActive(true);

            _choice = choiceNum;
            _point = _choicePoint[choiceNum - 1];

            _Player.SelectChoice(_choice - 1);

            if (AppData.StoryPlayMode == Config.StoryPlayMode.DalsanixStory || AppData.StoryPlayMode == Config.StoryPlayMode.DalsanixSecretStory)
            {
                PlayerPrefs.SetInt("dalsanix_choice_id", _choice);
                PlayerPrefs.SetInt("dalsanix_choice_point", _point);
                PlayerPrefs.Save();
            }
        }


        /// <summary>
        /// Hides the arrow and starts the dragged object's MoveSelector icon motion.
        /// </summary>
        public void OnReleaseChoice()
        {
            _dragObj.transform.FindChild("Arrow").gameObject.SetActive(false);

            MoveSelector anime = _dragObj.GetComponent<MoveSelector>();

            anime.MoveIcon();
        }

        /// <summary>
        /// Hides the drag panel, shows the effect object, plays its kira1 and kira3 particle
        /// systems and cross-fades to KiraEffect. NextStory is then invoked by name 4 seconds
        /// later.
        /// </summary>
        public void OnAnimationFinish()
        {
            _panelSelectorAnimation.gameObject.SetActive(false);
            effect.gameObject.SetActive(true);
            Animation anim = effect.gameObject.GetComponent<Animation>();
            ParticleSystem kira1 = effect.transform.FindChild("kira1").gameObject.GetComponent<ParticleSystem>();
            ParticleSystem kira3 = effect.transform.FindChild("kira3").gameObject.GetComponent<ParticleSystem>();
            kira1.Play();
            kira3.Play();
            anim.CrossFade("KiraEffect");
            Invoke("NextStory", 4.0f);
        }

        public void NextStory()
        {
            effect.gameObject.SetActive(false);
            _spriteCharaleft.transform.localScale = charaScale;
            _spriteTextBG.gameObject.SetActive(true);
            _labelText.gameObject.SetActive(true);
            objGlyph.SetActive(true);
            _LineNo = 0;
            _LineCount = 0;
        }
        /// <summary>
        /// Normal selector click. It hides the selector, looks up the label and point of the chosen
        /// option and opens the confirm dialog. For example, with points {3, 1, 2} and choice 2,
        /// _point becomes 1. SelectChoice waits for OnClickConfirmYES.
        /// </summary>
        private void OnClickChoice(int choiceNum)
        {
            _panelSelector.gameObject.SetActive(false);
            UILabel label = null;
            switch (choiceNum)
            {
                case 1:
                    label = (UILabel)_btnChoice1.transform.FindChild(NAME_LABEL).GetComponent("UILabel");
                    break;

                case 2:
                    label = (UILabel)_btnChoice2.transform.FindChild(NAME_LABEL).GetComponent("UILabel");
                    break;

                case 3:
                    label = (UILabel)_btnChoice3.transform.FindChild(NAME_LABEL).GetComponent("UILabel");
                    break;
            }

            _choice = choiceNum;
            _point = _choicePoint[choiceNum - 1];

            this._logText = string.Format("script_value = {0}", _point);
            _labelChoiceConfirm.text = string.Format(FORMAT_CONFIRM_TEXT, label.text);
            _panelSelectorConfirm.gameObject.SetActive(true);

        }

        public void OnClickMenuCloseButton()
        {
            _panelMenuDialog.gameObject.SetActive(false);
        }

        public void OnClickHistoryButton()
        {
            // Removes the grid built last time so its rows are not shown twice.
            if (uIDraggablePanelHistoryDialog.gameObject.transform.FindChild(NAME_HISTORY_GRID))
            {
                GameObject.Destroy(uIDraggablePanelHistoryDialog.gameObject.transform.FindChild(NAME_HISTORY_GRID).gameObject);
            }

            if (_arrayHistoryText.Count > HISTORY_FIRST_LIST)
            {
                // For example, with 5 history lines, the offset is (5 - 3) * 90 - 19 = 161 and the
                // range is 180, so the clip window starts 180 units down. With 3 or fewer lines,
                // the panel keeps its previous position.
                historyListPosition = ((_arrayHistoryText.Count - HISTORY_FIRST_LIST) * HISTORY_LIST_HEIGHT) - HISTORY_FIX;
                historyListPositionRange = (_arrayHistoryText.Count - HISTORY_FIRST_LIST) * HISTORY_LIST_HEIGHT;
                uIDraggablePanelHistoryDialog.gameObject.transform.localPosition = new Vector3(-10.0f, historyListPosition, 0.0f);
                uIDraggablePanelHistoryDialog.gameObject.GetComponent<UIPanel>().clipRange = new Vector4(11f, -historyListPositionRange, 400.0f, 260.0f);

                // The SpringPanel is turned off so it does not pull the newly set position back.
                SpringPanel spring = uIDraggablePanelHistoryDialog.gameObject.GetComponent<SpringPanel>();
                if (spring != null)
                {
                    spring.enabled = false;
                }
            }

            // The new grid is a fresh object under the draggable panel, laid out vertically with
            // 90-unit cells to match HISTORY_LIST_HEIGHT.
            GameObject objGrid = new GameObject(NAME_HISTORY_GRID);
            objGrid.transform.parent = uIDraggablePanelHistoryDialog.gameObject.transform;
            objGrid.transform.localPosition = new Vector3(0.0f, 100f, 0.0f);
            objGrid.transform.localScale = new Vector3(1f, 1f, 1f);


            objGrid.AddComponent<UIGrid>();
            UIGrid uIGrid = objGrid.GetComponent<UIGrid>();
            uIGrid.arrangement = UIGrid.Arrangement.Vertical;
            uIGrid.cellWidth = 385f;
            uIGrid.cellHeight = 90f;


            // Each history string gets its own instance of the BaseHistoryTextItem resource under
            // the grid, placed at z -10, with its Label text set to the line.
            AotSafe.ForEach(_arrayHistoryText,
                            (string text) =>
            {

                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Story/BaseHistoryTextItem"), Vector3.zero, Quaternion.identity);


                Transform transformjobj = obj.transform;
                transformjobj.parent = objGrid.transform;
                transformjobj.localPosition = new Vector3(0f, 0f, -10f);
                transformjobj.localScale = new Vector3(1f, 1f, 1f);

                UILabel labelHistoryText = transformjobj.FindChild(NAME_LABEL).GetComponent<UILabel>();
                labelHistoryText.text = text;
            }
            );
            _panelHistoryDialog.gameObject.SetActive(true);
            _panelMenuDialog.gameObject.SetActive(false);
        }

        public void OnClickOptionButton()
        {
            _panelOptionDialog.gameObject.SetActive(true);
            _panelMenuDialog.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the resumable modes save the current scenario and choice before leaving. Both sound
        /// players are stopped, and then scene 4 is loaded.
        /// </summary>
        public void OnClickMypageButton()
        {
            if (AppData.StoryPlayMode == Config.StoryPlayMode.DalsanixStory || AppData.StoryPlayMode == Config.StoryPlayMode.DalsanixSecretStory)
            {
                PlayerPrefs.SetInt("save_dalsanix_scenario_id", _Player.ScenarioNo);
                Debug.Log("_Player.ScenarioNo = " + _Player.ScenarioNo);
                PlayerPrefs.SetInt("dalsanix_choice_id", _choice);
                Debug.Log("_choice = " + _choice);
            }
            _BgmSoundPlayer.Stop();
            _SeSoundPlayer.Stop();
            Application.LoadLevel(4);
        }

        /// <summary>
        /// Shade and speed are saved only here, when the player backs out of the history or option
        /// dialog to the menu.
        /// </summary>
        public void OnClickDialogBackButton()
        {
            _panelHistoryDialog.gameObject.SetActive(false);
            _panelOptionDialog.gameObject.SetActive(false);
            PlayerPrefs.SetFloat("story_text_shade", _textShade);
            PlayerPrefs.SetInt("story_text_speed", _textSpeed);
            PlayerPrefs.Save();
            _panelMenuDialog.gameObject.SetActive(true);

        }

        /// <summary>
        /// The shade slider also sets the auto-advance delay. For example, 0.2 gives 50 - 10 = 40
        /// frames, while 1.0 gives 0, which is raised to 1.
        /// </summary>
        public void OnSliderChange(float aSlider)
        {
            _spriteTextBG.alpha = aSlider;
            _textShade = aSlider;
            _autoFlame = FLAME_SPEED - System.Convert.ToInt32(_textShade * FLAME_SPEED);
            if (_autoFlame == 0)
            {
                _autoFlame = 1;
            }
        }

        /// <summary>
        /// The three speed handlers set _textSpeed, disable the chosen button as the current-speed
        /// marker and refresh the button sprites. The value is saved later in
        /// OnClickDialogBackButton.
        /// </summary>
        public void OnClickTextSpeedSlow()
        {
            _textSpeed = (int)TextSpeed.Slow;
            _btnTextSpeedSlow.isEnabled = false;
            _btnTextSpeedNomal.isEnabled = true;
            _btnTextSpeedFast.isEnabled = true;
            setBtnTextSpeedSprite();
            Debug.Log(string.Format("speed : {0}", (int)TextSpeed.Slow));
        }

        public void OnClickTextSpeedNomal()
        {
            _textSpeed = (int)TextSpeed.Nomal;
            _btnTextSpeedSlow.isEnabled = true;
            _btnTextSpeedNomal.isEnabled = false;
            _btnTextSpeedFast.isEnabled = true;
            setBtnTextSpeedSprite();
            Debug.Log(string.Format("speed : {0}", (int)TextSpeed.Nomal));
        }

        public void OnClickTextSpeedFast()
        {
            _textSpeed = (int)TextSpeed.Fast;
            _btnTextSpeedSlow.isEnabled = true;
            _btnTextSpeedNomal.isEnabled = true;
            _btnTextSpeedFast.isEnabled = false;
            setBtnTextSpeedSprite();
            Debug.Log(string.Format("speed : {0}", (int)TextSpeed.Fast));
        }

        /// <summary>
        /// Rebuilds the whole label every frame: earlier lines in full, each followed by a newline,
        /// then the current line cut to _LineCount characters. A null band leaves the label
        /// untouched.
        /// </summary>
        private void updateText(VStory.Text text)
        {
            if (text == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            switch (_PlayMode)
            {
                case PlayModeOption.Normal:
                    {
                        // When _LineNo is past the last line, nothing is appended and the label is
                        // cleared.
                        if (text.Lines.Length > _LineNo)
                        {
                            for (int i = 0; i < _LineNo; i++)
                            {
                                sb.Append(text.Lines[i] + "\n");
                            }
                            string line = text.Lines[_LineNo];

                            // Normal mode only. Empty lines are not recorded in the history.
                            if (_textUpdateFlag)
                            {
                                if (line.Length > 0)
                                {
                                    _arrayHistoryText.Add(line);
                                }
                                _textUpdateFlag = false;
                            }

                            // Reveal example at Slow, adding 2 per frame, on a 5-character line:
                            // 0, 2 and 4 characters are shown, then _LineCount 6 exceeds 5 and the
                            // full line is shown. The check stops Substring from reading past the
                            // end.
                            if (_LineCount <= line.Length)
                            {
                                sb.Append(line.Substring(0, _LineCount));
                                _LineCount += (_textSpeed + 1);
                            }
                            else
                            {
                                sb.Append(line);
                            }
                        }

                        break;
                    }

                case PlayModeOption.Auto:
                    {
                        if (text.Lines.Length > _LineNo)
                        {
                            for (int i = 0; i < _LineNo; i++)
                            {
                                sb.Append(text.Lines[i] + "\n");
                            }
                            string line = text.Lines[_LineNo];

                            if (_LineCount <= line.Length)
                            {
                                sb.Append(line.Substring(0, _LineCount));
                                _LineCount += (_textSpeed + 1);
                            }
                            else
                            {
                                sb.Append(line);
                            }

                        }
                        // The auto timer counts from the start of the line whether or not it is
                        // fully revealed. With _autoFlame 15, the count runs 0 to 15, so nextLine
                        // runs every 16 frames.
                        if (_autoCount >= _autoFlame)
                        {
                            nextLine();
                            _autoCount = 0;
                        }
                        else
                        {
                            _autoCount++;
                        }
                        break;
                    }
            }

            _labelText.text = sb.ToString();

        }


        /// <summary>
        /// Moves to the next line and restarts the reveal. After the last line, it moves on to the
        /// next band. It does nothing when the current band is not Text, such as while a selector
        /// is open.
        /// </summary>
        private void nextLine()
        {
            Debug.Log("next line");
            try
            {
                if (_Player.CurrentBand is VStory.Text)
                {
                    VStory.Text text = _Player.CurrentBand as VStory.Text;

                    _LineCount = 0;
                    _LineNo++;
                    if (text.Lines.Length <= _LineNo)
                    {
                        nextBand();
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        /// <summary>
        /// Advances the player one band and reacts to what comes next: a Text band, a choice
        /// selector, or null for the end of the story. All exceptions are caught and logged, so a
        /// failure leaves the scene on the previous band.
        /// </summary>
        private void nextBand()
        {
            Debug.Log("next Band");
            if (_Story == null)
            {
                return;
            }

            try
            {
                // Next runs before the checks, so CurrentBand below is already the new band and
                // PrevBand is the one just left.
                _Player.Next();

                if (_Player.CurrentBand is VStory.Text)
                {
                    VStory.Text text = _Player.CurrentBand as VStory.Text;
                    _LineNo = 0;
                    _LineCount = 0;
                    // isFirst is false, so a fade on this band keeps the alpha set by fadeIn or
                    // fadeOut.
                    assignTextImages(text, false);

                }
                else if (_Player.CurrentBand is VStory.Selector)
                {
                    // Points the shared selector aliases at the panel set for this choice type.
                    // Only the normal set records its resting position, because only Move returns
                    // to it.
                    switch (choiceType)
                    {
                        case (int)StoryPlayController.SelectorType.Nomal:

                            _panelSelector = this._panelSelector1;
                            _panelSelectorConfirm = this._panelSelectorConfirm1;
                            _labelChoiceConfirm = this._labelChoiceConfirm1;
                            _btnChoice1 = this._btnChoice11;
                            _btnChoice2 = this._btnChoice12;
                            _btnChoice3 = this._btnChoice13;
                            _Vec3SelectorDefault = new Vector3(_panelSelector.transform.localPosition.x, _panelSelector.transform.localPosition.y, _panelSelector.transform.localPosition.z);
                            Debug.Log("default pos = " + _Vec3SelectorDefault);
                            Debug.Log("name : " + base.gameObject.name);
                            break;

                        case (int)StoryPlayController.SelectorType.Event:

                            _panelSelector = this._panelSelector2;
                            _panelSelectorConfirm = this._panelSelectorConfirm2;
                            _labelChoiceConfirm = this._labelChoiceConfirm2;
                            _btnChoice1 = this._btnChoice21;
                            _btnChoice2 = this._btnChoice22;
                            _btnChoice3 = this._btnChoice23;

                            break;
                    }

                    VStory.Selector selector = _Player.CurrentBand as VStory.Selector;

                    // The selector reuses the previous Text band's lines as its prompt. If that
                    // band is not Text, the cast gives null and the loop throws into the catch
                    // below.
                    VStory.Text text = _Player.PrevBand as VStory.Text;

                    StringBuilder sb = new StringBuilder();

                    for (int i = 0; i < text.Lines.Length; i++)
                    {
                        sb.Append(text.Lines[i] + "\n");
                    }

                    _labelText.text = sb.ToString();

                    List<string> list = new List<string>();
                    // Fills up to three labels and points. _choicePoint and lbl have three slots,
                    // so a fourth choice throws.
                    for (int i = 0; i < selector.Choices.Count; i++)
                    {
                        list.Add(selector.Choices[i].Text);
                        _choicePoint[i] = selector.Choices[i].Point;
                    }

                    UILabel[] lbl = new UILabel[3] { _btnChoice1.transform.FindChild(NAME_LABEL).GetComponent<UILabel>(), _btnChoice2.transform.FindChild(NAME_LABEL).GetComponent<UILabel>(), _btnChoice3.transform.FindChild(NAME_LABEL).GetComponent<UILabel>() };

                    for (int i = 0; i < list.Count; i++)
                    {
                        // Replaces [PET_NAME] with the saved pet name. Event selectors also list
                        // every choice under the prompt in the main text label.
                        lbl[i].text = list[i].Replace("[PET_NAME]", PlayerPrefs.GetString("pet_name"));
                        if (choiceType == (int)SelectorType.Event)
                        {
                            _labelText.text += list[i].Replace("[PET_NAME]", PlayerPrefs.GetString("pet_name")) + "\n";
                        }
                    }

                    // The third button is hidden only when there are exactly two choices.
                    _btnChoice3.gameObject.SetActive(list.Count != 2);

                    // The selector tutorial panel appears while the saved total score is 0, and
                    // only for the normal selector.
                    if (PlayerPrefs.GetInt("total_story_game_score") == 0 && (choiceType == (int)StoryPlayController.SelectorType.Nomal))
                    {
                        _panelSelectorTutorial.gameObject.SetActive(true);
                    }
                    // The pre-display step puts the widgets off screen and clears _MoveFlag.
                    // Setting the flag right after starts the slide in Update.
                    switch
                    (choiceType)
                    {
                        case (int)StoryPlayController.SelectorType.Nomal:

                            preSelectorDisp();
                            break;

                        case (int)StoryPlayController.SelectorType.Event:

                            preEventSelectorDisp();
                            break;
                    }

                    _MoveFlag = true;

                    _panelSelector.gameObject.SetActive(true);

                    if (choiceType == (int)StoryPlayController.SelectorType.Event)
                    {
                        // The event balloon starts hidden and is shown later by TapBalloon or
                        // DragBalloon.
                        _panelSelector.transform.FindChild("Balloon").gameObject.SetActive(false);
                    }

                    // 自動プレイの場合は、選択肢が表示されたら通常プレイに戻る
                    if (_PlayMode == PlayModeOption.Auto)
                    {
                        _isDebugInfo = false;
                        _PlayMode = PlayModeOption.Normal;
                    }
                }
                else if (_Player.CurrentBand == null)
                {
                    // End of story. Every end path either loads a scene or starts the end API, so
                    // this runs only once.
                    if (!this.isEnableNextBand)
                    {
                        return;
                    }

                    Debug.Log("_Player.CurrentBand == null :: AppData.StoryPlayMode=" + AppData.StoryPlayMode);

                    // Collection, Gacha and DalsanixSecretStory load fixed scenes. Original and
                    // DalsanixStory wait for the end API result, which loads the next scene.
                    switch (AppData.StoryPlayMode)
                    {
                        case (Config.StoryPlayMode.Collection):

                            Application.LoadLevel(10);
                            break;

                        case (Config.StoryPlayMode.Gacha):

                            Application.LoadLevel(24);
                            break;

                        case (Config.StoryPlayMode.Original):

                            _StoryEndAPI_Begin();
                            break;

                        case (Config.StoryPlayMode.DalsanixStory):
                            _StoryEndAPI_Begin();
                            break;

                        case (Config.StoryPlayMode.DalsanixOutlineStory):

                            // The outline story returns to scene 61 only when AppData.ReturnScene
                            // was 61, and loads 46 otherwise. ReturnScene is reset to -1 and the
                            // end flag is set for the next scene.
                            int prevSceneId = AppData.ReturnScene;
                            AppData.ReturnScene = -1;
                            AppData.isDalsanixOutlineEnd = true;

                            if (prevSceneId == 61)
                            {
                                Application.LoadLevel(61);
                            }
                            else
                            {
                                Application.LoadLevel(46);
                            }
                            break;

                        case (Config.StoryPlayMode.DalsanixSecretStory):
                            Application.LoadLevel(44);
                            break;

                        case (Config.StoryPlayMode.ShopStory):
                            try
                            {
                                if (System.IO.File.Exists(_file_path))
                                {
                                    System.IO.File.Delete(_file_path);
                                }
                            }
                            catch (System.Exception e)
                            {
                                Debug.Log("StoryPlay End : " + e.Message);
                            }

                            // The shop story ends here without storyEnd, so only the saved status
                            // is set to End.
                            PlayerPrefs.SetInt("dalsanix_story_play_status", (int)Config.StoryPlayStatus.End);

                            // A ShopCategoryData object is instantiated from a resource and filled
                            // with the series id and data so the shop scene, loaded next, can
                            // reopen the right category.
                            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Shop/ShopCategoryData")) as GameObject;
                            ShopCategoryData shopCategoryData = obj.GetComponent<ShopCategoryData>();
                            shopCategoryData.ShopStorySeriesId = AppData.ShopStorySeriesId;
                            shopCategoryData.ShopStorySeriesData = AppData.ShopStorySeriesData;
                            shopCategoryData.SetOpenShopScene(4);
                            shopCategoryData.SetDataShopCategory(6, 4);

                            Application.LoadLevel(4);
                            break;

                        default:

                            Debug.Log("err : not mode setting!! >>>>>>>>>>>>>>>>>> | AppData.StoryPlayMode=" + AppData.StoryPlayMode);
                            _ErrFatalToTop();
                            break;
                    }

                    // Set after every end branch, including the error default, so repeated calls
                    // return at the guard above.
                    this.isEnableNextBand = false;
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("nextBand err: " + e.Message);
            }

        }

        /// <summary>
        /// Applies one Text band's media: BGM from Voice, background, left and right characters,
        /// text box visibility and the fade effect. Images are looked up by name in _Textures. A
        /// name with no texture leaves that sprite as it was.
        /// </summary>
        private void assignTextImages(VStory.Text text, bool isFirst)
        {
            if (text == null)
            {
                return;
            }

            var voice = text.Voice;

            if (voice == null)
            {
                voice = string.Empty;
            }


            // A non-empty Voice starts the BGM player's coroutine. A null or empty Voice stops the
            // BGM, so a band without one silences the previous track.
            if (voice != string.Empty)
            {
                try
                {
                    StartCoroutine(_BgmSoundPlayer.PlayBGM(voice));
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
            else
            {
                _BgmSoundPlayer.Stop();
            }

            string work;

            // A null background name hides the background sprite. A name that is set but not found
            // keeps the previous image and visibility.
            work = text.BackImg;
            if (work != null)
            {
                Texture2D tex = getTexture(work) as Texture2D;
                if (null != tex)
                {
                    NGUIImageSetter.ImgSetStory(tex, _spriteBG, _dicSpliteVectors[_spriteBG]);
                    _spriteBG.gameObject.SetActive(true);
                }
            }
            else
            {
                _spriteBG.gameObject.SetActive(false);
            }


            string workCharaLeft = text.CharImgLeft;
            string workCharaRight = text.CharImgRight;

            // Characters are shown or hidden through alpha rather than active state, so their
            // objects stay active.
            if (!string.IsNullOrEmpty(workCharaRight))
            {
                Texture2D tex = getTexture(workCharaRight) as Texture2D;
                if (null != tex)
                {
                    NGUIImageSetter.ImgSetStory(tex, _spriteCharaRight, _dicSpliteVectors[_spriteCharaRight]);
                    _spriteCharaRight.alpha = 1.0f;
                }
            }
            else
            {
                _spriteCharaRight.alpha = 0.0f;
            }

            if (!string.IsNullOrEmpty(workCharaLeft))
            {
                Texture2D tex = getTexture(workCharaLeft) as Texture2D;
                if (null != tex)
                {
                    Vector3 posVec3 = _dicSpliteVectors[_spriteCharaleft];
                    // A lone left character is moved to x 0 to centre it. With a right character
                    // present, it keeps its stored x.
                    if (string.IsNullOrEmpty(workCharaRight))
                    {
                        posVec3.x = 0f;
                    }
                    NGUIImageSetter.ImgSetStory(tex, _spriteCharaleft, posVec3);
                    _spriteCharaleft.alpha = 1.0f;
                }
            }
            else
            {
                _spriteCharaleft.alpha = 0f;
            }

            // FullScreen bands hide the text box, glyph and setting button and clear the cover
            // sprite. The frontispiece is shown only when the band has no fade, so a fade there
            // keeps it hidden.
            if (text.Mode == VStory.Text.ScreenMode.FullScreen)
            {
                _spriteTextBG.gameObject.SetActive(false);
                objGlyph.SetActive(false);
                _btnSetting.gameObject.SetActive(false);
                _spriteSceneEffect.alpha = 0f;

                if (text.Blind == VStory.Text.Effect.None)
                {
                    updateFrontispieceAlpha(true);
                    Debug.Log("Display Frontispiece!!!!!!!!!!!!!!!!!!!!!!");
                }
            }
            else
            {
                _spriteTextBG.gameObject.SetActive(true);
                objGlyph.SetActive(true);
                _btnSetting.gameObject.SetActive(true);
                updateFrontispieceAlpha(false);
            }

            // Fades start here and are driven by OnGUI, which calls nextBand when they finish.
            if (text.Blind == VStory.Text.Effect.In)
            {
                Debug.Log(string.Format("scenario : {0}.{1}.{2} , fade in!!", _Player.ScenarioNo, _Player.TextNo, _LineNo));
                fadeIn();
            }
            else if (text.Blind == VStory.Text.Effect.Out)
            {
                Debug.Log(string.Format("scenario : {0}.{1}.{2} , fade Out!!", _Player.ScenarioNo, _Player.TextNo, _LineNo));
                fadeOut();
            }

            // 初回ロード時かつエフェクト再生中でない場合は透過状態を強制する
            if (isFirst && _effectStatus != EffectStatus.Effect)
            {
                // Start sets the status to Off before the first call, so this branch is skipped
                // only when the first band itself starts a fade.
                _alpha = 0.0f;
                _spriteSceneEffect.alpha = _alpha;
                _effectStatus = EffectStatus.Off;
            }
        }

        private void assignTextureOnGameObject(GameObject obj, string name)
        {
            if (obj.GetComponent<Renderer>().material != null)
            {
                obj.GetComponent<Renderer>().material.mainTexture = getTexture(name);
            }
            else
            {
                Debug.Log(" objBG not material ");
            }
            obj.SetActive(true);
        }

        /// <summary>
        /// Decodes every gif, jpg or png resource into a named Texture2D once at load. The 4×4 DXT1
        /// size is replaced by LoadImage with the decoded image, and Compress(false) then
        /// compresses it at lower quality. Extensions are compared case-sensitively, so PNG in
        /// capitals is skipped. A non-Resource value would make res null and throw into Start's
        /// fatal catch.
        /// </summary>
        private void buildTextures(VStory story)
        {
            IEnumerator ie = story.Resources.Values.GetEnumerator();
            while (ie.MoveNext())
            {
                VStory.Resource res = ie.Current as VStory.Resource;
                if (res.Ext == "gif" ||
                    res.Ext == "jpg" ||
                    res.Ext == "png")
                {
                    Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
                    tex.LoadImage(res.Data);
                    tex.name = res.Name;
                    tex.Compress(false);
                    _Textures.Add(tex);
                }
            }
        }

        /// <summary>
        /// Linear search by name that returns the first match or null. With duplicate names, only
        /// the first texture is ever used.
        /// </summary>
        private Texture getTexture(string name)
        {
            IEnumerator ie = _Textures.GetEnumerator();
            while (ie.MoveNext())
            {
                Texture texture = ie.Current as Texture;
                if (texture.name == name)
                {
                    return texture;
                }
            }
            return null;
        }

        /// <summary>
        /// Stops audio and saves a finished state: scenario 0, so nothing resumes, and status End.
        /// It always returns true, so StoryEndApiResult's check depends only on terminate.
        /// </summary>
        private bool storyEnd()
        {
            _BgmSoundPlayer.Stop();
            _SeSoundPlayer.Stop();
            PlayerPrefs.SetInt("save_dalsanix_scenario_id", 0);
            PlayerPrefs.SetInt("dalsanix_story_play_status", (int)Config.StoryPlayStatus.End);
            _playStatus = Config.StoryPlayStatus.End;
            return true;
        }

        /// <summary>
        /// Hides the story UI, deletes tmp_f.dat and destroys the decoded textures. It returns
        /// false if any step throws. The same file name is used whatever the play mode, and the
        /// texture list keeps its destroyed entries.
        /// </summary>
        private bool terminate()
        {
            string file = _file_path + "tmp_f.dat";
            try
            {
                if (_objStoryPlay)
                {
                    _objStoryPlay.SetActive(false);
                }

                if (_objPopupTop)
                {
                    _objPopupTop.SetActive(false);
                }

                if (_objHistoryDialog)
                {
                    _objHistoryDialog.SetActive(false);
                }

                if (_objMenuDialog)
                {
                    _objMenuDialog.SetActive(false);
                }

                if (_objOptionDialog)
                {
                    _objOptionDialog.SetActive(false);
                }

                if (System.IO.File.Exists(file))
                {
                    System.IO.File.Delete(file);
                    Debug.Log("File Deleted");
                }

                Texture2D[] arrayTextures = _Textures.ToArray();
                foreach (Texture2D tex2d in arrayTextures)
                {
                    if (tex2d != null)
                    {
                        GameObject.Destroy(tex2d);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("file not found !! or texture destroy err !! : " + e.Message);
                return false;
            }

            Debug.Log("terminate OK!!");
            return true;
        }

        /// <summary>
        /// Fade in starts fully covered (alpha 1) and uncovers toward 0, where OnGUI sets Off.
        /// </summary>
        private void fadeIn()
        {
            _effectStatus = EffectStatus.Effect;
            _alpha = 1.0f;
            _alphaVector = -1.0f;

            _spriteSceneEffect.alpha = _alpha;
        }

        /// <summary>
        /// Fade out starts uncovered (alpha 0) and covers toward 1, where OnGUI sets On and the
        /// cover stays.
        /// </summary>
        private void fadeOut()
        {
            _effectStatus = EffectStatus.Effect;

            _alpha = 0.0f;
            _alphaVector = 1.0f;

            _spriteSceneEffect.alpha = _alpha;

        }

        /// <summary>
        /// Turns off both the button component and its collider so taps during a fade reach neither
        /// the button nor its handler.
        /// </summary>
        private void validateControl(bool aAction)
        {
            if (aAction)
            {
                this._btnClearButton.enabled = true;
                this._btnClearButton.GetComponent<Collider>().enabled = true;
            }
            else
            {
                this._btnClearButton.enabled = false;
                this._btnClearButton.GetComponent<Collider>().enabled = false;
            }
        }
        /// <summary>
        /// Parks the normal selector at x -840, keeping its resting y and z. Callers set _MoveFlag
        /// afterwards so Move slides it in.
        /// </summary>
        void preSelectorDisp()
        {
            this._panelSelector.transform.localPosition = new Vector3(-840f, _Vec3SelectorDefault.y, _Vec3SelectorDefault.z);


            _MoveFlag = false;
        }


        /// <summary>
        /// Parks the two event buttons on opposite sides at ±840 with their labels hidden.
        /// MoveEvent brings them toward the centre.
        /// </summary>
        void preEventSelectorDisp()
        {
            _btnChoice1.transform.localPosition = new Vector3(-840f, -50f, 0f);
            _btnChoice2.transform.localPosition = new Vector3(840f, -50f, 0f);
            _MoveFlag = false;

            _btnChoice1.transform.FindChild(NAME_LABEL).gameObject.SetActive(false);
            _btnChoice2.transform.FindChild(NAME_LABEL).gameObject.SetActive(false);
        }

        /// <summary>
        /// Each frame multiplies x by 0.9. From -840, x passes -0.1 after about 86 frames, since
        /// 840 × 0.9^86 ≈ 0.09. The panel then snaps to its resting position.
        /// </summary>
        void Move()
        {
            if (_panelSelector.transform.localPosition.x > -0.1f)
            {
                _panelSelector.transform.localPosition = _Vec3SelectorDefault;
                _MoveFlag = false;
            }
            else
            {
                _panelSelector.transform.localPosition = new Vector3(_panelSelector.transform.localPosition.x * 0.9f, _panelSelector.transform.localPosition.y, _panelSelector.transform.localPosition.z);

            }
        }

        /// <summary>
        /// Each frame multiplies both x positions by 0.95. From ±840, they pass ±200 after 28
        /// frames (840 × 0.95^28 ≈ 198). The buttons then snap to ±180 and the tutorial flow
        /// starts.
        /// </summary>
        void MoveEvent()
        {
            if (_btnChoice1.transform.localPosition.x > -200f)
            {
                if (_btnChoice2.transform.localPosition.x < 200f)
                {
                    _btnChoice1.transform.localPosition = new Vector3(-180f, -50f, 0f);
                    _btnChoice2.transform.localPosition = new Vector3(180f, -50f, 0f);
                    _MoveFlag = false;
                    objGlyph.SetActive(false);

                    // The left character's scale is captured once the selector settles. The +70
                    // enlargement and NextStory both work from this value.
                    charaScale = new Vector3(_spriteCharaleft.transform.localScale.x, _spriteCharaleft.transform.localScale.y, _spriteCharaleft.transform.localScale.z);

                    // First and with show a tap tutorial popup and start the tap badge chain.
                    // without skips the tap selector, opens the drag panel directly and starts the
                    // drag badges after 2 s and the balloon after 10 s.
                    switch (eventTutorialType)
                    {
                        case (int)TutorialType.First:

                            EventFirstTapTutorialPopup();
                            Batch1 = _btnChoice1.GetComponent<SelectorBatch>();
                            Batch2 = _btnChoice2.GetComponent<SelectorBatch>();
                            BatchControll();
                            break;

                        case (int)TutorialType.with:

                            EventTapTutorialPopup();
                            Batch1 = _btnChoice1.GetComponent<SelectorBatch>();
                            Batch2 = _btnChoice2.GetComponent<SelectorBatch>();
                            BatchControll();
                            break;

                        case (int)TutorialType.without:

                            _panelSelector.gameObject.SetActive(false);
                            BatchDrag1 = _animation1.GetComponent<SelectorBatch>();
                            BatchDrag2 = _animation2.GetComponent<SelectorBatch>();
                            _panelSelectorAnimation.gameObject.SetActive(true);
                            _animation1.transform.FindChild("Arrow").gameObject.SetActive(false);
                            _animation2.transform.FindChild("Arrow").gameObject.SetActive(false);
                            _panelSelectorAnimation.transform.FindChild("Balloon").gameObject.SetActive(false);
                            Invoke("BatchDragControll", 2f);
                            Invoke("DragBalloon", 10f);
                            break;
                    }

                    return;

                }
            }
            _btnChoice1.transform.localPosition = new Vector3(_btnChoice1.transform.localPosition.x * 0.95f, -50f, 0f);
            _btnChoice2.transform.localPosition = new Vector3(_btnChoice2.transform.localPosition.x * 0.95f, -50f, 0f);
        }

        /// <summary>
        /// BatchControll and BatchControll2 invoke each other by name every 2 s, pulsing Batch1 and
        /// Batch2 in turn. Clearing BatchFlag ends the chain at its next tick. The drag pair below
        /// works the same way.
        /// </summary>
        public void BatchControll()
        {
            if (BatchFlag)
            {
                Batch1.BatchController();
                Invoke("BatchControll2", 2f);
            }
        }

        public void BatchControll2()
        {
            if (BatchFlag)
            {
                Batch2.BatchController();
                Invoke("BatchControll", 2f);
            }
        }

        public void BatchDragControll()
        {
            if (BatchFlag)
            {
                BatchDrag1.BatchController();
                Invoke("BatchDragControll2", 2f);
            }
        }

        public void BatchDragControll2()
        {
            if (BatchFlag)
            {
                BatchDrag2.BatchController();
                Invoke("BatchDragControll", 2f);
            }
        }

        /// <summary>
        /// Delayed hint. It shows the tap balloon unless a tap or press cleared effectFlag in the
        /// meantime.
        /// </summary>
        public void TapBalloon()
        {
            if (effectFlag)
            {
                _panelSelector.transform.FindChild("Balloon").gameObject.SetActive(true);
            }
        }

        public void DragBalloon()
        {
            if (effectFlag)
            {
                _panelSelectorAnimation.transform.FindChild("Balloon").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// First-time tap tutorial. It reuses the shared popup with only an OK button and saves
        /// with, so later event selectors offer the skippable version. eventTutorialType is not
        /// changed for the current scene.
        /// </summary>
        private void EventFirstTapTutorialPopup()
        {
            _objPopup.SendMessage("Close");
            _objPopup.SendMessage("PUOkButtonMethodSetter", "OnTapEventYesButton");
            _objPopup.SendMessage("PUGameObject", "Dalsanix/Story/EventTapTutorial");
            _objPopup.SendMessage("CloseButtonDelete");
            _objPopup.SendMessage("PUOkButton", this.gameObject);
            _objPopup.SendMessage("setSizeLarge");
            _objPopup.SendMessage("Active", true);

            PlayerPrefs.SetInt("dalsanix_story_tutorial_type", (int)TutorialType.with);
        }

        /// <summary>
        /// Skippable tap tutorial: yes continues and no opens the skip confirmation. The yes and no
        /// button clones are looked up by name after PUYNButton, because SendMessage runs
        /// synchronously, so they already exist when FindChild runs.
        /// </summary>
        private void EventTapTutorialPopup()
        {
            _objPopup.SendMessage("PULabelTextReset");
            _objPopup.SendMessage("PUYesButtonMethodSetter", "OnTapEventYesButton");
            _objPopup.SendMessage("PUNoButtonMethodSetter", "EventCutTutorialPopup");
            _objPopup.SendMessage("PUGameObject", "Dalsanix/Story/EventTapTutorial");
            _objPopup.SendMessage("CloseButtonDelete");
            _objPopup.SendMessage("PUYNButton", this.gameObject);
            _objPopup.SendMessage("setSizeLarge");

            _rightButton = _objPopup.transform.FindChild("PUNoButton(Clone)").gameObject;
            _rightSprite = _rightButton.transform.FindChild(NAME_BG).gameObject.GetComponent<UISprite>();
            _rightSprite.spriteName = "Btn";

            _leftButton = _objPopup.transform.FindChild("PUYesButton(Clone)").gameObject;
            _leftSprite = _leftButton.transform.FindChild(NAME_BG).gameObject.GetComponent<UISprite>();
            _leftSprite.spriteName = "BtnOk";
            GameObject.Find("Avatar").SetActive(false);
            _objPopup.SendMessage("Active", true);

        }

        /// <summary>
        /// Drag tutorial shown after an event choice is confirmed. Its OK handler schedules the
        /// drag balloon.
        /// </summary>
        private void EventDragTutorialPopup()
        {
            _objPopup.SendMessage("Close");
            _objPopup.SendMessage("PUOkButtonMethodSetter", "OnDragEventYesButton");
            _objPopup.SendMessage("PUGameObject", "Dalsanix/Story/EventDragTutorial");
            _objPopup.SendMessage("CloseButtonDelete");
            _objPopup.SendMessage("PUOkButton", this.gameObject);
            _objPopup.SendMessage("setSizeLarge");
            _objPopup.SendMessage("Active", true);
        }

        /// <summary>
        /// Asks for confirmation before skipping the tutorial. Yes saves the without setting; no
        /// returns to the tap tutorial popup.
        /// </summary>
        private void EventCutTutorialPopup()
        {
            _objPopup.SendMessage("Close");
            _objPopup.SendMessage("PULabel", "チュートリアルを省略して\nよろしいですか？\n\n！選択肢確認画面も省略されます！\n！設定は後から変更できます！");
            _objPopup.SendMessage("PUYesButtonMethodSetter", "EventCutOkPopUp");
            _objPopup.SendMessage("PUNoButtonMethodSetter", "EventTapTutorialPopup");
            _objPopup.SendMessage("CloseButtonDelete");
            _objPopup.SendMessage("PUYNButton", this.gameObject);
            _objPopup.SendMessage("setSizeLarge");
            _objPopup.SendMessage("Active", true);
        }

        /// <summary>
        /// Closes the popup and schedules the tap balloon 10 s later. It is also the OK handler
        /// after skipping.
        /// </summary>
        private void OnTapEventYesButton()
        {
            _objPopup.SendMessage("Close");
            Invoke("TapBalloon", 10f);
        }

        private void OnDragEventYesButton()
        {
            _objPopup.SendMessage("Close");
            Invoke("DragBalloon", 10f);
        }


        /// <summary>
        /// Saves without for later event selectors and explains where the setting can be changed.
        /// The current selector continues in tap mode.
        /// </summary>
        private void EventCutOkPopUp()
        {
            PlayerPrefs.SetInt("dalsanix_story_tutorial_type", (int)TutorialType.without);
            _objPopup.SendMessage("Close");
            _objPopup.SendMessage("PULabel", "選択肢チュートリアルを\n省略設定にしました！\n\nイベントメニュー＞イベントサポートより\n変更できます");
            _objPopup.SendMessage("PUOkButtonMethodSetter", "OnTapEventYesButton");
            _objPopup.SendMessage("CloseButtonDelete");
            _objPopup.SendMessage("PUOkButton", this.gameObject);
            _objPopup.SendMessage("setSizeLarge");
            _objPopup.SendMessage("Active", true);
        }

        /// <summary>
        /// Turns the frontispiece on or off and keeps _isFrontispieceDisp in step, because OnGUI
        /// reapplies that flag on every call.
        /// </summary>
        private void updateFrontispieceAlpha(bool aDisplayFlag)
        {
            if (aDisplayFlag)
            {
                _objFrontispiece.SetActive(true);
            }
            else
            {
                _objFrontispiece.SetActive(false);
            }

            _isFrontispieceDisp = aDisplayFlag;
        }

        /// <summary>
        /// Fatal path: cleans up, saves scenario 0 and status Error, freezes Update through
        /// _playStatus and shows the title-scene popup.
        /// </summary>
        private void _ErrFatalToTop()
        {
            this.terminate();
            PlayerPrefs.SetInt("save_dalsanix_scenario_id", 0);
            PlayerPrefs.SetInt("dalsanix_story_play_status", (int)Config.StoryPlayStatus.Error);
            _playStatus = Config.StoryPlayStatus.Error;

            this._DisplayErrorForTitle("予期せぬエラーが発生しました\nタイトルページへ移動します");
        }

        /// <summary>
        /// Sends the story id and _point as choice_id to the end API through the StoryEndDataAccess
        /// component on this object. It also passes the choice number and this controller, which
        /// StoryEndApiResult expects to be called back on.
        /// </summary>
        private void _StoryEndAPI_Begin()
        {
            storyEndDataAccess = this.gameObject.GetComponent<StoryEndDataAccess>();
            storyEndDataAccess.CallApi = "dalsanix_story_end_api";
            IDictionary dicSend = new Dictionary<string, object>();
            dicSend["m_story_id"] = PlayerPrefs.GetInt("m_dalsanix_story_id");
            dicSend["choice_id"] = _point;
            storyEndDataAccess.Choice = this._choice;
            storyEndDataAccess.SendData = dicSend;
            storyEndDataAccess.StoryPlayController = this.gameObject.GetComponent<StoryPlayController>();
            storyEndDataAccess.ApiBegin(false);

        }

        /// <summary>
        /// Finishes a normal end only when storyEnd and terminate both succeed. A failed terminate
        /// leaves the scene where it is. The first score increase shows a tutorial popup whose OK
        /// loads the next scene; otherwise the scene set through SceneId is loaded.
        /// </summary>
        public void StoryEndApiResult()
        {
            if ((this.storyEnd()) && (this.terminate()))
            {
                if (AppData.IsFirstStoryGameScoreUp)
                {
                    displayFirstChoiseTutorialPopup();
                }
                else
                {
                    Application.LoadLevel(_sceneId);
                }
            }
        }

        /// <summary>
        /// Uses the medium popup size. Its OK button goes through OnClickYesButton.
        /// </summary>
        private void displayFirstChoiseTutorialPopup()
        {
            _objPopup.SendMessage("Close");
            _objPopup.SendMessage("PULabel", "このあと、選択肢で\nさっきアナタがえらんだ\n選択が良い答えだったか\n確認することができるよ！");
            _objPopup.SendMessage("PUOkButtonMethodSetter", "OnClickYesButton");
            _objPopup.SendMessage("CloseButtonDelete");
            _objPopup.SendMessage("PUOkButton", this.gameObject);
            _objPopup.SendMessage("setSizeMedium");
            _objPopup.SendMessage("Active", true);
        }

        /// <summary>
        /// Volume sliders are ignored while their player reference is still null, as it is before
        /// Start assigns both players.
        /// </summary>
        public void OnSliderChangeBGM(float aSlider)
        {
            if (_BgmSoundPlayer != null)
            {
                _BgmSoundPlayer.SetBGMVolume(aSlider);
            }
        }
        public void OnSliderChangeSE(float aSlider)
        {
            if (_SeSoundPlayer != null)
            {
                _SeSoundPlayer.SetSEVolume(aSlider);
            }
        }



    }

}
