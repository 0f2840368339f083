/*
 * Creates one tutorial popup window from a prefab under the scene's "Anchor" object. StartTutorial
 * copies the display flag from the given dictionary, and SetStatus turns it into a status for the
 * illustration tutorial. CollectionIllustTutorialPop_0 then either fills and shows the popup, or
 * goes straight to closing it. The popup's OK button is wired to call
 * CollectionIllustTutorialPop_1 on this object, which closes the popup. All popup control goes
 * through SendMessage with method names as strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionIllustTutorialController : MonoBehaviour
{
    private const string PATH_POPUPWINDOW = "Prefab/PopUpWindowNGUI";
    private const string PATH_TOUCH_IMG_LEFT = "Prefab/TouchIconLeft";
    private const string PATH_TOUCH_IMG_RIGHT = "Prefab/TouchIconRight";
    private const string PATH_LOOK_IMG_LEFT = "Prefab/LookIconLeft";
    private const string NAME_ANCHOR = "Anchor";

    private IDictionary flagDic;
    private IDictionary /* <int,TutorialStatus> */ tutorialStatus;

    private GameObject PopUpMessageClone = null;

    void Start()
    {
        // The popup must exist before StartTutorial runs, since the later steps send messages to
        // it without a null check.
        if (!PopUpMessageClone)
        {
            // Load the Object, be sure to remember to keep it a Resource
            PopUpMessageClone = (GameObject)Instantiate(Resources.Load(PATH_POPUPWINDOW), Vector3.zero, Quaternion.identity);
            PopUpMessageClone.layer = 0;
            // GameObject.Find returns null when no object named "Anchor" is active, and this line
            // then throws.
            PopUpMessageClone.transform.parent = GameObject.Find(NAME_ANCHOR).gameObject.transform;
            PopUpMessageClone.transform.localPosition = new Vector3(0, 0, -100);
            PopUpMessageClone.transform.localScale = new Vector3(1, 1, 1);
            PopUpMessageClone.name = "TutorialPopUpWindow";
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// チュートリアル開始
    /// </summary>
    /// <param name="dic"></param>
    private void StartTutorial(IDictionary dic)
    {
        //フラグ情報取得
        flagDic = new Dictionary<string, object>();
        // Only this one key is copied, so flagDic depends on no other part of the caller's
        // dictionary.
        flagDic["is_illust_tutorial_popup_display_flag"] = dic["is_illust_tutorial_popup_display_flag"];
        SetStatus();
    }

    /// <summary>
    /// チュートリアル状況格納
    /// </summary>
    private void SetStatus()
    {
        tutorialStatus = new Dictionary<int, TutorialStatus>();
        // Convert.ToBoolean gives false for a null value, so a missing flag value leads to END and
        // no popup is shown.
        if (Convert.ToBoolean(flagDic["is_illust_tutorial_popup_display_flag"]))
        {
            tutorialStatus[(int)TutorialVariety.CollectionIllust] = TutorialStatus.POPUP_DISPLAY;
        }
        else
        {
            tutorialStatus[(int)TutorialVariety.CollectionIllust] = TutorialStatus.END;
        }
        ButtonEnable();
    }

    /// <summary>
    /// 各チュートリアル呼び出し
    /// </summary>
    private void ButtonEnable()
    {
        CollectionIllustTutorialPop_0();
    }

    /// <summary>
    /// イラスト一覧について
    /// </summary>
    private void CollectionIllustTutorialPop_0()
    {
        if ((int)tutorialStatus[(int)TutorialVariety.CollectionIllust] == (int)TutorialStatus.POPUP_DISPLAY)
        {
            // Three label lines are sent in order, with an empty line between the two text lines.
            PopUpMessageClone.SendMessage("PULabel", "[fa1464]フォト[9a209a]をタップしたり");
            PopUpMessageClone.SendMessage("PULabel", string.Empty);
            PopUpMessageClone.SendMessage("PULabel", "上の枠にはめたり\n色々触ってみてね！");
            // The OK handler is passed by name as a string, so renaming
            // CollectionIllustTutorialPop_1 breaks this link without any compile error.
            PopUpMessageClone.SendMessage("PUOkButtonMethodSetter", "CollectionIllustTutorialPop_1");
            PopUpMessageClone.SendMessage("PUOkButton", gameObject);
            PopUpMessageClone.SendMessage("CloseButtonDelete");
            PopUpMessageClone.SendMessage("SetSize", "Small");
            PopUpMessageClone.SendMessage("Active", true);
        }
        else
        {
            // With the flag off, the popup is closed at once and the tutorial ends without showing
            // anything.
            CollectionIllustTutorialPop_1();
        }
    }


    /// <summary>
    /// 終了
    /// </summary>
    private void CollectionIllustTutorialPop_1()
    {
        // Close is sent whether or not the popup was ever shown.
        PopUpMessageClone.SendMessage("Close");
        CollectionIllustTutorialPop_end();
    }

    /// <summary>
    /// 終了
    /// </summary>
    private void CollectionIllustTutorialPop_end()
    {
    }

    /// <summary>
    /// チュートリアル種類
    /// </summary>
    private enum TutorialVariety
    {
        CollectionIllust = 0
    }

    /// <summary>
    /// チュートリアル状態
    /// </summary>
    private enum TutorialStatus
    {
        //モード
        BUTTON_ENABLE = 0,
        /// <summary>
        /// Of these states, only POPUP_DISPLAY and END are set or checked in this class.
        /// </summary>
        POPUP_DISPLAY,
        TOUCH_DISPLAY,
        END
    }
}
