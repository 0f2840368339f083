/*
 * Keeps the UIRoot on this GameObject in fixed-size scaling, with its manual height stretched so
 * that a manualWidth by manualHeight layout fits the screen width. Awake caches the UIRoot and a
 * rounding factor. Update also runs in the editor, and each frame it recomputes the aspect and
 * rewrites the UIRoot settings. A separate routine finds or loads anchors under an object named
 * Anchor and sizes fill margins for any span beyond a fixed display height.
 */
using System;
using UnityEngine;

/// <summary>
/// Usage:
/// 1.Add script to your scene by selecting UIRoot
/// 2.Set the Default Width and Height that will be used for scaling purposes (use only if OnStart pass unsuccessfully)
/// </summary>
[ExecuteInEditMode]
public class UIRootScale : MonoBehaviour
{
    /// <summary>
    /// Reference layout size; Update stops early when either value is zero or negative.
    /// </summary>
    public int manualWidth = 1280;
    public int manualHeight = 720;
    
    float DisplayMaxHeight = 480f;
    private const string _objNameMarginAnchorRoot = "Prefab/MarginAnchorRoot";
    private const string _objNameAnchorTopLeft = "Prefab/AnchorTopLeft";
    private const string _objNameAnchorBottomLeft = "Prefab/AnchorBottomLeft";
    private const string _objNameAnchor = "Anchor";

    /// <summary>
    /// Set to 100 in Awake so that calcScreenRatio keeps two decimals.
    /// </summary>
    double dCoef;
    /// <summary>
    /// Screen width over height, truncated to two decimals: 1920x1080 gives 1.7777, times 100 is
    /// 177.77, floored to 177, so 1.77.
    /// </summary>
    public double rate;
    /// <summary>
    /// Manual height times rate over manual width: the defaults on 1920x1080 give 720 * 1.77 / 1280
    /// = 0.9956.
    /// </summary>
    private double mRate;

    private UIRoot uiRoot_;

    #region スマホ解像度対応

    private GameObject marginAnchorRoot;
    private GameObject AnchorTopLeft;
    private GameObject AnchorBottomLeft;
    private GameObject topFillMargin;
    private GameObject bottomFillMargin;
    public float marginSize;

    private bool playFlag = false;

    #endregion

    #region Global properties

    /// <summary>
    /// UI's ratio is scaling depending on the screen height
    /// </summary>
    public float ratio
    {
        get
        {
            // A destroyed or missing UIRoot converts to false, so the ratio is 1.
            if (uiRoot_ == false) return 1f;
            return (float)Screen.height / (float)uiRoot_.manualHeight;
        }
    }

    #endregion

    void Awake()
    {
        this.playFlag = true;

        uiRoot_ = this.GetComponent<UIRoot>();
        dCoef = Math.Pow(10, 2);

        calcScreenRatio();
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {
        this.playFlag = true;

        if (uiRoot_ == false || manualWidth <= 0 || manualHeight <= 0) return;

        calcScreenRatio();

        int height = manualHeight;

        // Screen aspect relative to the manual aspect: 1280x720 on 2048x1536 gives (1536 * 1280) /
        // (2048 * 720) = 1.333, so the height becomes 960, and 960 units tall at 4:3 are 1280
        // units wide.
        float ratioInt = ((float)Screen.height * manualWidth) / ((float)Screen.width * manualHeight);

        if (ratioInt != 1) {
            height = (int)((float)height * ratioInt);
        }

        // Each setting is written only when it differs; FixedSize makes the UIRoot size the UI by
        // manualHeight.
        if (uiRoot_.scalingStyle != UIRoot.Scaling.FixedSize) {
            uiRoot_.scalingStyle = UIRoot.Scaling.FixedSize;
        }
        if (uiRoot_.manualHeight != height) {
            uiRoot_.manualHeight = height;
        }
        if (uiRoot_.minimumHeight > 1) {
            uiRoot_.minimumHeight = 1;
        }
        if (uiRoot_.maximumHeight < int.MaxValue) {
            uiRoot_.maximumHeight = int.MaxValue;
        }
    }

    private void calcScreenRatio()
    {
        // Math.Floor truncates rather than rounds, so 1.7777 becomes 1.77, not 1.78.
        rate = Math.Floor( ( (float)Screen.width / (float)Screen.height * dCoef ) ) / dCoef;

        mRate = ( (float)manualHeight * rate ) / manualWidth;
    }

    /// <summary>
    /// 縦長画面
    /// </summary>
    private void setFillMargin()
    {
        //AnchorTopLeftの取得
        AnchorTopLeft = GameObject.FindWithTag("AnchorTopLeft");
        if(!AnchorTopLeft)
        {
            // Fallback when no object carries the tag: load the prefab, parent it under Anchor and
            // reset it to unit scale, because setting transform.parent keeps the world scale.
            AnchorTopLeft = (GameObject)Instantiate(Resources.Load(_objNameAnchorTopLeft), Vector3.zero, Quaternion.identity);
            AnchorTopLeft.transform.parent = GameObject.Find(_objNameAnchor).gameObject.transform;
            AnchorTopLeft.transform.localScale = new Vector3(1,1,1);
            AnchorTopLeft.name = "AnchorTopLeft";
        }

        //AnchorBottomLeftの取得
        AnchorBottomLeft = GameObject.FindWithTag("AnchorBottomLeft");
        if(!AnchorBottomLeft)
        {
            AnchorBottomLeft = (GameObject)Instantiate(Resources.Load(_objNameAnchorBottomLeft), Vector3.zero, Quaternion.identity);
            AnchorBottomLeft.transform.parent = GameObject.Find(_objNameAnchor).gameObject.transform;
            AnchorBottomLeft.transform.localScale = new Vector3(1,1,1);
            AnchorBottomLeft.name = "AnchorBottomLeft";
        }

        // 黒塗り
        if (topFillMargin == null) {
            // Cached after the first lookup; each anchor needs a child named FillMargin, or the
            // .gameObject access throws.
            topFillMargin = AnchorTopLeft.transform.Find ("FillMargin").gameObject;
        }
        
        if (bottomFillMargin == null) {
            bottomFillMargin = AnchorBottomLeft.transform.Find ("FillMargin").gameObject;
        }

        ///　スマホ対応
        if (AnchorTopLeft.transform.localPosition.y - AnchorBottomLeft.transform.localPosition.y - DisplayMaxHeight > 0) {
            //黒塗り有効化
            topFillMargin.SetActive(true);
            bottomFillMargin.SetActive(true);
            
            //黒塗りのスケールを算出
            marginSize = (AnchorTopLeft.transform.localPosition.y - AnchorBottomLeft.transform.localPosition.y
                          - DisplayMaxHeight) / 2;
            
            // marginSize is half the anchor span beyond DisplayMaxHeight: anchors at y 400 and
            // -400 give (800 - 480) / 2 = 160, so each margin is 160 units tall.
            topFillMargin.transform.localScale = new Vector3(topFillMargin.transform.localScale.x, marginSize,
                                                             topFillMargin.transform.localScale.z);

            bottomFillMargin.transform.localScale = new Vector3(bottomFillMargin.transform.localScale.x, marginSize,
                                                                bottomFillMargin.transform.localScale.z);
            bottomFillMargin.transform.localPosition = new Vector3(bottomFillMargin.transform.localPosition.x, marginSize,
                                                                   bottomFillMargin.transform.localPosition.z);
            topFillMargin.GetComponent<BoxCollider>().center = new Vector3(0.5f, -0.5f, 0);
            bottomFillMargin.GetComponent<BoxCollider>().center = new Vector3(0.5f, -0.5f, 0);
        }
        else {
            //黒塗り無効化
            topFillMargin.SetActive(false);
            bottomFillMargin.SetActive(false);
        }
    }
}
