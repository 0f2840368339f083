/*
 * Runs a shop screen with seven top-level category tabs and swaps the item list under them. Awake
 * resolves the tab buttons and their background sprites, and builds one shared popup window. Start
 * opens a first category, either from a "ShopCategoryData" object or from the current scene. Each
 * setShopType coroutine follows the same order: reset all tabs through offShopCategoryButton,
 * highlight and lock its own tab, clear the old list with DeleteListProc, then hand off to a
 * category controller. The jewel and ticket tabs first pass an age check that is repeated monthly,
 * and the fields itemCategory and ageType carry the request through the popup callbacks until the
 * coin list is fetched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Town;
using Town.Main;
using UnityEngine;

public class ShopManager : MonoBehaviour {
    /// <summary>
    /// Found lazily by the name "ShopAvatar"; the same object hosts ShopSpecialController and
    /// ShopAvatarItemController, so the special, fashion and interior tabs all drive it.
    /// </summary>
    [SerializeField] private GameObject objectShopAvatar;
    [SerializeField] private GameObject objectShopCloset;
    /// <summary>
    /// Hosts ShopCoinController and is found lazily only in setShopTypeJewel and setShopTypeTicket,
    /// so the age callbacks that use it rely on one of those having run first.
    /// </summary>
    [SerializeField] private GameObject objectShopCoin;
    /// <summary>
    /// Never looked up by name, so it must be assigned in the inspector; offShopCategoryButton
    /// messages it on every tab switch.
    /// </summary>
    [SerializeField] private GameObject objectShopStory;

    /// <summary>
    /// Created in Awake and reused for both the age popup and the parent-caution popup by swapping
    /// its content; DeleteShopwindow destroys it.
    /// </summary>
    public GameObject popUpWindow;
	
    /// <summary>
    /// Null when no object named "ShopCategoryData" exists, which Start takes as the signal to pick
    /// a category from the scene.
    /// </summary>
    private GameObject selectShopCategoryData;
    /// <summary>
    /// 1 for the jewel list and 2 for the ticket list; kept in a field so the age callbacks, which
    /// run later, request the category that triggered the check.
    /// </summary>
    private int itemCategory = 1;
    /// <summary>
    /// 1, 2 or 3 once the player picks low, middle or high in the age popup; otherwise read from
    /// the PlayerPrefs key "age_type", where a missing key gives 0.
    /// </summary>
    private int ageType = 0;

    /// <summary>
    /// Awake fills six of these by name when empty, but not the story button or its sprite, so
    /// those two must be set in the inspector.
    /// </summary>
    [SerializeField] private UIButton uibuttonBtnSpecial;
    [SerializeField] private UIButton uibuttonBtnFasion;
    [SerializeField] private UIButton uibuttonBtnInterior;
    [SerializeField] private UIButton uibuttonBtnCloset;
    [SerializeField] private UIButton uibuttonBtnJewel;
    [SerializeField] private UIButton uibuttonBtnTicket;
    [SerializeField] private UIButton uibuttonBtnStory;

    [SerializeField] private UISprite uispriteBtnSpecial;
    [SerializeField] private UISprite uispriteBtnFashion;
    [SerializeField] private UISprite uispriteBtnInterior;
    [SerializeField] private UISprite uispriteBtnCloset;
    [SerializeField] private UISprite uispriteBtnJewel;
    [SerializeField] private UISprite uispriteBtnTicket;
    [SerializeField] private UISprite uispriteBtnStory;
    
    public GameObject noAvatarLabel;
    /// <summary>
    /// Containers whose children are the listed items; DeleteListProc empties each one on every tab
    /// switch.
    /// </summary>
    [SerializeField] private Transform[] parentArray;

    private void Awake ()
    {
        // Find returns null when the object is absent, and Start, setShopTypeSpecial,
        // setShopTypeStory and DeleteShopwindow each branch on that.
        selectShopCategoryData = GameObject.Find ("ShopCategoryData");

        //ショップ大カテゴリのアタッチ
        if (null == uibuttonBtnSpecial) {
            // Used only when the inspector field is empty; if no object has this name, the
            // GetComponent call on the null result throws.
            uibuttonBtnSpecial = GameObject.Find ("BtnShopSpecial").GetComponent<UIButton>();
        }
        if (null == uibuttonBtnFasion) {
            uibuttonBtnFasion = GameObject.Find ("BtnShopFashion").GetComponent<UIButton>();
        }
        if (null == uibuttonBtnInterior) {
            uibuttonBtnInterior = GameObject.Find ("BtnShopInterior").GetComponent<UIButton>();
        }
        if (null == uibuttonBtnCloset) {
            uibuttonBtnCloset = GameObject.Find ("BtnShopCloset").GetComponent<UIButton>();
        }
        if (null == uibuttonBtnJewel) {
            uibuttonBtnJewel = GameObject.Find ("BtnShopJewel").GetComponent<UIButton>();
        }
        if (null == uibuttonBtnTicket) {
            uibuttonBtnTicket = GameObject.Find ("BtnShopTicket").GetComponent<UIButton>();
        }

        if (null == uispriteBtnSpecial) {
            // Each tab's icon is the UISprite on its child "Background"; the tabs switch its
            // spriteName between a highlighted name and a name ending in "G".
            uispriteBtnSpecial = (UISprite)uibuttonBtnSpecial.gameObject.transform.FindChild("Background").GetComponent("UISprite");
        }
        if (null == uispriteBtnFashion) {
            uispriteBtnFashion = (UISprite)uibuttonBtnFasion.gameObject.transform.FindChild("Background").GetComponent("UISprite");
        }
        if (null == uispriteBtnInterior) {
            uispriteBtnInterior = (UISprite)uibuttonBtnInterior.gameObject.transform.FindChild("Background").GetComponent("UISprite");
        }
        if (null == uispriteBtnCloset) {
            uispriteBtnCloset = (UISprite)uibuttonBtnCloset.gameObject.transform.FindChild("Background").GetComponent("UISprite");
        }
        if (null == uispriteBtnJewel) {
            uispriteBtnJewel = (UISprite)uibuttonBtnJewel.gameObject.transform.FindChild("Background").GetComponent("UISprite");
        }
        if (null == uispriteBtnTicket) {
            uispriteBtnTicket = (UISprite)uibuttonBtnTicket.gameObject.transform.FindChild("Background").GetComponent("UISprite");
        }
        //ここまで

        if (GameObject.Find ("ShopCommonPopupWindow")) {
            Destroy(GameObject.Find ("ShopCommonPopupWindow").gameObject);
        }
        // Loads the popup prefab from Resources and reparents it under "Anchor" at a fixed local
        // offset.
        popUpWindow = (GameObject)Instantiate(Resources.Load ("Prefab/PopUpWindowDNGUI"), Vector3.zero ,Quaternion.identity);
        popUpWindow.name = "ShopCommonPopupWindow";
        popUpWindow.layer = 0;

        popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
        popUpWindow.transform.localPosition = new Vector3 (0, 0, -270);
        // Assigning transform.parent keeps world scale, so local scale is reset to 1 after
        // reparenting.
        popUpWindow.transform.localScale = new Vector3 (1, 1, 1);
        popUpWindow.SendMessage ("CloseButtonDelete");
    }

    private void Start ()
    {
        // Furniture-only mode is active when interior buying is enabled but the full shop is not.
        // The colliders are turned off after StartCoroutine because the coroutine's body up to its
        // first yield, including offShopCategoryButton, runs inside that call. Those tabs then
        // show their "G" sprite, so later offShopCategoryButton calls skip them and they stay
        // locked.
        if (UserData.IsBtnShopInteriorEnable && !UserData.IsShopAllEnable)
        {
            StartCoroutine (this.setShopTypeInterior ());
            //家具のみの購入ができるイベント
            //ショップ大カテゴリのボタンを非選択状態にする START
            uibuttonBtnSpecial.GetComponent<BoxCollider>().enabled = false;
            uibuttonBtnFasion.GetComponent<BoxCollider>().enabled = false;
            uibuttonBtnCloset.GetComponent<BoxCollider>().enabled = false;
            uibuttonBtnJewel.GetComponent<BoxCollider>().enabled = false;
            uibuttonBtnTicket.GetComponent<BoxCollider>().enabled = false;
            uibuttonBtnStory.GetComponent<BoxCollider>().enabled = false;
            //ショップ大カテゴリのボタンを非選択状態にする END
            uibuttonBtnSpecial.GetComponent<BoxCollider>().enabled = false;

            // Skips the normal category choice so only the interior list opens.
            return;
        }

        // Same scene-to-category mapping as the default branch of ShopOpen.
        if (null == selectShopCategoryData) {
            if (Application.loadedLevel == (int)GameScene.Town)
            {
                StartCoroutine(this.setShopTypeInterior());
            }
            else if (Application.loadedLevel == (int)GameScene.Move_BfHome1 ||
                     Application.loadedLevel == (int)GameScene.Move_BFHome2 ||
                     Application.loadedLevel == (int)GameScene.Move_Home_Dot)
            {
                StartCoroutine(this.setShopTypeJewel());
            }
            else if (Application.loadedLevel == (int)GameScene.CharameMake_V2 ||
                     Application.loadedLevel == (int)GameScene.CharameMake)
            {
                StartCoroutine(this.setShopTypeTicket());
            }
            else
            {
                StartCoroutine(this.setShopTypeFashionAvatar());
            }
        }else{
            //値を取得してショップを開く
            int selectData = Convert.ToInt32(selectShopCategoryData.GetComponent<ShopCategoryData>().GetSelectShopCategoryData());
            ShopOpen(selectData);
        }

    }

    //スペシャルアイテムを開く
    public IEnumerator setShopTypeSpecial ()
    {
        noAvatarLabel.SetActive (false);
        offShopCategoryButton ();
        uispriteBtnSpecial.spriteName = "IconShopSpecial";
        //連打防止
        BoxCollider collider = uibuttonBtnSpecial.GetComponent<BoxCollider>();
        collider.enabled = false;

        // 表示中及び取得中の商品リストを削除
        DeleteListProc ();

        if (null == objectShopAvatar) {
            objectShopAvatar = GameObject.Find ("ShopAvatar");

        }

        // ShopType from the category data is passed on when present; otherwise the controller gets
        // 0.
        int shopType = 0;
        if (selectShopCategoryData != null) {
            shopType = selectShopCategoryData.GetComponent<ShopCategoryData>().ShopType;
        }
        StartCoroutine (objectShopAvatar.GetComponent<ShopSpecialController> ().SetShopTypeSpecialDefault (shopType));

        yield return null;
    }

    //アバターの着せ替えアイテムを開く
    public IEnumerator setShopTypeFashionAvatar ()
    {
        noAvatarLabel.SetActive (false);
        offShopCategoryButton ();
        uispriteBtnFashion.spriteName = "IconShopFashon";
        //連打防止
        BoxCollider collider = uibuttonBtnFasion.GetComponent<BoxCollider>();
        collider.enabled = false;
        //表示中及び取得中の商品リストを削除
        DeleteListProc ();

        if (null == objectShopAvatar)
        {
            objectShopAvatar = GameObject.Find ("ShopAvatar");

        }
        StartCoroutine (objectShopAvatar.GetComponent<ShopAvatarItemController> ().SetShopTypeAvatarDefault ());

        yield return null;
    }

    //家具アイテムを開く
    public IEnumerator setShopTypeInterior ()
    {
        noAvatarLabel.SetActive (false);
        offShopCategoryButton ();
        uispriteBtnInterior.spriteName = "IconShopInterior";
        //連打防止
        BoxCollider collider = uibuttonBtnInterior.GetComponent<BoxCollider>();
        collider.enabled = false;
        //表示中及び取得中の商品リストを削除
        DeleteListProc ();

        if (null == objectShopAvatar)
        {
            objectShopAvatar = GameObject.Find ("ShopAvatar");

        }
        StartCoroutine (objectShopAvatar.GetComponent<ShopAvatarItemController> ().SetShopTypeInteriorDefault ());
        
        yield return null;
    }

    //クローゼットアイテムを開く
    public IEnumerator setShopTypeCloset ()
    {
        noAvatarLabel.SetActive (false);
        offShopCategoryButton ();
        uispriteBtnCloset.spriteName = "IconShopCloset";
        //連打防止
        BoxCollider collider = uibuttonBtnCloset.GetComponent<BoxCollider>();
        collider.enabled = false;
        //表示中及び取得中の商品リストを削除
        DeleteListProc ();
       
        if (null == objectShopCloset)
        {
            objectShopCloset = GameObject.Find("ShopCloset");
        }
        // The closet uses its own object and controller rather than the avatar object shared by
        // special, fashion and interior.
        StartCoroutine(objectShopCloset.GetComponent<ShopClosetController>().setShopTypeCloset());
        yield return null;
    }

    //ダイヤアイテムを開く
    public IEnumerator setShopTypeJewel ()
    {
        noAvatarLabel.SetActive (false);
        // Must be set before the age check, because the popup callbacks read this field when they
        // finally request the list.
        itemCategory = 1;
        offShopCategoryButton ();
        uispriteBtnJewel.spriteName = "IconShopDia";
        //連打防止
        BoxCollider collider = uibuttonBtnJewel.GetComponent<BoxCollider>();
        collider.enabled = false;
        //表示中及び取得中の商品リストを削除
        DeleteListProc ();

        if (null == objectShopCoin) {
            objectShopCoin = GameObject.Find("ShopCoin");
        }

        //年齢別課金対象者の判定
        if (IsAgeCheckTime())
        {
            ShowAgeCheckPopUpWindow();
        }
        else
        {
            ageType = PlayerPrefs.GetInt("age_type");
            StartCoroutine (objectShopCoin.GetComponent<ShopCoinController> ().ShopListAPIBegin (itemCategory, ageType));
        }

        yield return null;
    }

    //チケットアイテムを開く
    public IEnumerator setShopTypeTicket ()
    {
        noAvatarLabel.SetActive (false);
        // Same flow as setShopTypeJewel, but with category 2.
        itemCategory = 2;
        offShopCategoryButton ();
        uispriteBtnTicket.spriteName = "IconShopTicket";
        //連打防止
        BoxCollider collider = uibuttonBtnTicket.GetComponent<BoxCollider>();
        collider.enabled = false;
        //表示中及び取得中の商品リストを削除
        DeleteListProc ();

        if (null == objectShopCoin)
        {
            objectShopCoin = GameObject.Find ("ShopCoin");

        }

        //年齢別課金対象者の判定
        if (IsAgeCheckTime())
        {
            ShowAgeCheckPopUpWindow();
        }
        else
        {
            ageType = PlayerPrefs.GetInt("age_type");
            StartCoroutine (objectShopCoin.GetComponent<ShopCoinController> ().ShopListAPIBegin (itemCategory, ageType));
        }

        yield return null;
    }

    public IEnumerator setShopTypeStory()
    {
        noAvatarLabel.SetActive(false);

        offShopCategoryButton();
        uispriteBtnStory.spriteName = "IconShopStory";
        // Must come after offShopCategoryButton, which sends SetActiveTab false to this same
        // object.
        objectShopStory.SendMessage("SetActiveTab", true);

        //連打防止
        BoxCollider collider = uibuttonBtnStory.GetComponent<BoxCollider>();
        collider.enabled = false;
        //表示中及び取得中の商品リストを削除
        DeleteListProc();

        IDictionary keepData = null;
        // -1 marks "no stored series". A saved series resumes only when both its data and a
        // non-negative id exist; otherwise the list starts from null data and id 0.
        int seriesId = -1;
        ShopCategoryData categoryData = null;
        if (selectShopCategoryData != null)
        {
            categoryData = selectShopCategoryData.GetComponent<ShopCategoryData>();
            keepData = categoryData.ShopStorySeriesData;
            seriesId = categoryData.ShopStorySeriesId;
        }
        if (categoryData != null && keepData != null && seriesId >= 0)
        {
            StartCoroutine(objectShopStory.GetComponent<Shop.ShopStoryController>().InitList(keepData, seriesId));
        }
        else
        {
            StartCoroutine(objectShopStory.GetComponent<Shop.ShopStoryController>().InitList(null, 0));
        }

        yield return null;
    }
    /// <summary>
    /// 商品一覧を削除（表示中及び取得中の商品リストを削除）
    /// </summary>
    public void DeleteListProc()
    {
        for (int i = 0; i < parentArray.Length; i++)
        {
            DeleteChild(parentArray[i]);
        }

        // objectShopCloset is used here without a null check, so it must be assigned before any
        // category opens; setShopTypeCloset calls this method before its own lookup.
        Transform objectLabel = objectShopCloset.transform.FindChild("ShopClosetLabel");
        if (objectLabel != null)
        {
            Destroy(objectLabel.gameObject);
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so destroying children while iterating the
    /// parent's Transform does not disturb the loop.
    /// </summary>
    public void DeleteChild (Transform parent)
    {
        if (parent.childCount <= 0) {
            return;
        }
        foreach(Transform child in parent){
            GameObject.Destroy (child.gameObject);
        }
    }

    /// <summary>
    /// 年齢別課金対象者の判定
    /// </summary>
    private void ShowAgeCheckPopUpWindow () 
    {
        // The age popup gets three buttons, each told which method on this object to call. The
        // same dictionary is reused with MethodName overwritten; SendMessage runs synchronously,
        // so each button receives it while it holds that button's method name.
        GameObject PopUpObject = (GameObject)Instantiate (Resources.Load ("Shop/PopUpWindowAgeChack"), Vector3.zero, Quaternion.identity);

        IDictionary sendDict = new Dictionary<string, object> ();
        sendDict ["ManagerObject"] = this.gameObject;

        //低年齢層
        sendDict ["MethodName"] = "OnAgeCheckLow";
        PopUpObject.transform.FindChild("ButtonAgeLow").SendMessage ("SetManagerMethod", sendDict);

        //中年齢層
        sendDict ["MethodName"] = "OnAgeCheckMiddle";
        PopUpObject.transform.FindChild("ButtonAgeMiddle").SendMessage ("SetManagerMethod", sendDict);

        //高年齢層
        sendDict ["MethodName"] = "OnAgeCheckHigh";
        PopUpObject.transform.FindChild("ButtonAgeHigh").SendMessage ("SetManagerMethod", sendDict);

        // Large size with the close button removed, so the popup can only be left by picking an
        // age.
        popUpWindow.SendMessage ("PUGameObject", PopUpObject);
        popUpWindow.SendMessage ("SetSize", "Large");
        popUpWindow.SendMessage ("CloseButtonDelete");
        popUpWindow.SendMessage ("Active", true);
    }

    /// <summary>
    /// Low and middle ages get a parent-caution popup next; the list loads only when
    /// OnParentCheckPositive is called.
    /// </summary>
    public void OnAgeCheckLow () 
    {
        popUpWindow.SendMessage ("Active", false);
        ageType = 1;
        UpdateAgeCheckTime ();
        ShowParentCheckPopUpWindow ();
    }

    public void OnAgeCheckMiddle () 
    {
        popUpWindow.SendMessage ("Active", false);
        ageType = 2;
        UpdateAgeCheckTime();
        ShowParentCheckPopUpWindow();
    }

    /// <summary>
    /// The high age skips the caution and loads the list at once, using the itemCategory left by
    /// the jewel or ticket tab.
    /// </summary>
    public void OnAgeCheckHigh () 
    {
        popUpWindow.SendMessage ("Active", false);
        ageType = 3;
        UpdateAgeCheckTime();
        StartCoroutine (objectShopCoin.GetComponent<ShopCoinController> ().ShopListAPIBegin (itemCategory, ageType));
    }

    /// <summary>
    /// Returns true when no check was stored, because GetString returns an empty string for a
    /// missing key. It also returns true when more than one calendar month has passed since the
    /// stored time. AddMonths clamps the day, so a check saved on a 31st is due again on the 30th
    /// of a 30-day next month. A stored value that DateTime.Parse cannot read throws
    /// FormatException.
    /// </summary>
    private bool IsAgeCheckTime () 
    {
        string checkTime = PlayerPrefs.GetString("age_check_time");
        Debug.Log(checkTime);

        if (checkTime.Length <= 0) {
            Debug.Log("1");
            return true;
        }

        DateTime updateTime = DateTime.Parse(checkTime);
        DateTime judgeDate = updateTime.AddMonths(1);
        Debug.Log (judgeDate.ToString ("yyyy/MM/dd HH:mm:ss"));
        Debug.Log (DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss"));
        if (judgeDate.CompareTo(DateTime.Now) < 0) {
            Debug.Log("2");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes the time and age only while a check is due; within the month both stored values stay
    /// unchanged.
    /// </summary>
    private void UpdateAgeCheckTime () 
    {
        if (IsAgeCheckTime ()) {
            // The format written here is the one IsAgeCheckTime parses back.
            PlayerPrefs.SetString ("age_check_time", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            PlayerPrefs.SetInt ("age_type", ageType);
        }
    }

    private void ShowParentCheckPopUpWindow () 
    {
        GameObject PopUpObject = (GameObject)Instantiate (Resources.Load ("PopUpWindow/PopUpWindowCautionInner"), Vector3.zero, Quaternion.identity);

        IDictionary sendDict = new Dictionary<string, object> ();
        sendDict ["ManagerObject"] = this.gameObject;
        sendDict ["MethodName"] = "OnParentCheckPositive";
        PopUpObject.transform.FindChild("ButtonOk").SendMessage ("SetManagerMethod", sendDict);
        PopUpObject.transform.FindChild("LabelCaution").GetComponent<UILabel>().text = "必ずお父さんやお母さんのおゆるしを\nもらってから買ってください";

        popUpWindow.SendMessage ("PUGameObject", PopUpObject);
        popUpWindow.SendMessage ("SetSize", "Medium");
        popUpWindow.SendMessage ("Active", true);
    }

    /// <summary>
    /// Resumes the request held in itemCategory and ageType once the player confirms the caution.
    /// </summary>
    public void OnParentCheckPositive () {
        popUpWindow.SendMessage ("Active", false);
        StartCoroutine (objectShopCoin.GetComponent<ShopCoinController> ().ShopListAPIBegin (itemCategory, ageType));
    }

    /// <summary>
    /// ショップのカテゴリボタンを選択してない状態にする
    /// </summary>
    //家具のみの購入ができるイベント
    //ショップ大カテゴリのボタンを選択状態を元に戻す START
    public void offShopCategoryButton ()
    {
        if (uispriteBtnSpecial.spriteName != "IconShopSpecialG")
        {
            uispriteBtnSpecial.spriteName = "IconShopSpecialG";
            uibuttonBtnSpecial.GetComponent<BoxCollider>().enabled = true;
        }
        if (uispriteBtnFashion.spriteName != "IconShopFashonG")
        {
            uispriteBtnFashion.spriteName = "IconShopFashonG";
            uibuttonBtnFasion.GetComponent<BoxCollider>().enabled = true;
        }
        if (uispriteBtnInterior.spriteName != "IconShopInteriorG")
        {
            uispriteBtnInterior.spriteName = "IconShopInteriorG";
            uibuttonBtnInterior.GetComponent<BoxCollider>().enabled = true;
        }
        if (uispriteBtnCloset.spriteName != "IconShopClosetG")
        {
            uispriteBtnCloset.spriteName = "IconShopClosetG";
            uibuttonBtnCloset.GetComponent<BoxCollider>().enabled = true;
        }
        if (uispriteBtnJewel.spriteName != "IconShopDiaG")
        {
            uispriteBtnJewel.spriteName = "IconShopDiaG";
            uibuttonBtnJewel.GetComponent<BoxCollider>().enabled = true;
        }
        if (uispriteBtnTicket.spriteName != "IconShopTicketG")
        {
            uispriteBtnTicket.spriteName = "IconShopTicketG";
            uibuttonBtnTicket.GetComponent<BoxCollider>().enabled = true;
        }
        if (uispriteBtnStory.spriteName != "IconShopStoryG")
        {
            uispriteBtnStory.spriteName = "IconShopStoryG";
            uibuttonBtnStory.GetComponent<BoxCollider>().enabled = true;
        }
        // Sent on every reset; setShopTypeStory sends true afterwards when the story tab opens.
        objectShopStory.SendMessage("SetActiveTab", false);
    }
    //ショップ大カテゴリのボタンを選択状態を元に戻す END

    //ショップウィンドウを削除
    public void DeleteShopwindow ()
    {
        // Outside the Town scene the "ShopItemData" object is always destroyed. In Town it is
        // destroyed only when the update mode is not Trial.
        if (Application.loadedLevel != (int)GameScene.Town) {
            //ショップの購入可能リストを持ってる変数を削除
            GameObject repositoryOBJ = GameObject.Find("ShopItemData");
            Destroy(repositoryOBJ);
        } else {
            //家具のみの購入ができるイベント
            //家具のみの購入なら削除しない START
            TownMainController townMain = GameObject.Find("TownMainController").gameObject.GetComponent<TownMainController>();
            if (townMain.GetUpdateMode() != TownMainConfig.UpdateMode.Trial) {
                GameObject repositoryOBJ = GameObject.Find ("ShopItemData");
                Destroy (repositoryOBJ);
            }
            //家具のみの購入なら削除しない END
        }

        // Destroy is deferred to the end of the frame, so the lines after destroying this object
        // still run.
        Destroy(popUpWindow);
        Destroy(this.gameObject);

        if (null != selectShopCategoryData)
        {
            Destroy(selectShopCategoryData);
        }
    }

    /// <summary>
    /// ショップ開く
    /// </summary>
    public void ShopOpen(int selectedCategory = 99) {
        //ショップ呼び出し
        switch (selectedCategory)
        {
            //スペシャルショップ
            case 0:
                StartCoroutine(this.setShopTypeSpecial());
                break;
            //アバターのコーディネート
            case 1:
                StartCoroutine(this.setShopTypeFashionAvatar());
                break;
            //家具
            case 2:
                StartCoroutine(this.setShopTypeInterior());
                break;
            //クローゼット
            case 3:
                StartCoroutine(this.setShopTypeCloset());
                break;
            //ダイヤ
            case 4:
                StartCoroutine(this.setShopTypeJewel());
                break;
            //チケット
            case 5:
                StartCoroutine(this.setShopTypeTicket());
                break;
            //ストーリー
            case 6:
                StartCoroutine(this.setShopTypeStory());
                break;
            default:
                //選択した値がなければシーンに応じたカテゴリを開く
                if (Application.loadedLevel == (int)GameScene.Town)
                {
                    StartCoroutine(this.setShopTypeInterior());
                }
                else if (Application.loadedLevel == (int)GameScene.Move_BfHome1 ||
                         Application.loadedLevel == (int)GameScene.Move_BFHome2 ||
                         Application.loadedLevel == (int)GameScene.Move_Home_Dot)
                {
                    StartCoroutine(this.setShopTypeJewel());
                }
                else if (Application.loadedLevel == (int)GameScene.CharameMake_V2 ||
                         Application.loadedLevel == (int)GameScene.CharameMake)
                {
                    StartCoroutine(this.setShopTypeTicket());
                }
                else
                {
                    StartCoroutine(this.setShopTypeFashionAvatar());
                }
                break;
        }


    }

}
