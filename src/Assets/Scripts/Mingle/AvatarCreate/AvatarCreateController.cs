/*
 * Runs the avatar-creation tutorial screen. A popup's OK button steps through three prompts
 * indexed by DescriptionCnt. The first OK sends the create API through a DataTranceiver clone,
 * downloads the new avatar image and shows it with particles. The second OK opens the starter
 * picker, where the hair and eye buttons set pending values that Update applies to the visible
 * "hair_eye" panel. The finish button then posts that choice through the tutorial API, which
 * chains into the info API and saves a self image under the persistent Avatar folder. The third OK
 * leaves for the avatar shop.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;


// メニューシーンからのボタン遷移.
public class AvatarCreateController : MonoBehaviour
{

    /// <summary>
    /// Prefab instantiated for each API request; its clone carries one request and is destroyed
    /// once a reply is received.
    /// </summary>
    public GameObject DataTranceiverPref;

    private GameObject DataTranceiverPrefClone;
    /// <summary>
    /// Name of the API the next API_core run sends; it starts as the create API and is advanced in
    /// API_core's result switch and in SaveAvatarStart, so the calls run in the order create,
    /// tutorial, info.
    /// </summary>
    public string callApi = "user_avatar_create_api";

    // パーティクル.
    public GameObject LightEffectParticle;

    // スターターキャラセレクト画面.
    public GameObject StarterThumbAvatarPanel;
    public GameObject BtnOk;
    public GameObject BtnFinish;

    private GameObject PULabel;
    private UILabel label;
    /// <summary>
    /// Prompt for each tutorial step, indexed by DescriptionCnt; OnBtnOk raises the index from 0 to
    /// 1 to 2 and case 2 leaves the scene, so it stays within the three entries.
    /// </summary>
    private string[] DescriptionTxt = { "自分のアバターを作ってみよう!!", "好きなメイクを選択したら\n【これに決定】ボタンを押してね♪", "これでアバター登録は完了だよ!" };
    private int DescriptionCnt = 0;

    // アバター.
    private GameObject UserAvatar;
    private Texture2D UserAvatarPng;
    /// <summary>
    /// Set when an avatar texture has been applied; the next Update consumes it to reveal the panel
    /// and schedule the popup.
    /// </summary>
    private bool display_avatar_flag = false;
    private bool get_panel_flag = false;

    // アバターパネル.
    private GameObject UserAvatarPanel;
    private UIPanel panel;

    // アバターurl.
    private string avatarUrl = null;

    // キャラ喋り.
    private GameObject CharaAvatar;

    // キャラ喋り用の第二吹き出し.
    private GameObject PULabelSecondly;
    private UILabel labelSecondly;
    private string DescriptionTxtSecondly = "[5c4a54]さぁ、[f7398e]つづきのストーリー[5c4a54]を読もう!!";

    // 初回のみフラグ.
    private bool get_first_avatar_flag = false;

    // post用url.
    private IDictionary send_data_arr;

    // スターターキャラ用パネル一覧.
    private IDictionary StarterUserAvatarPanel;

    // スターターアバター選択辞書.
    private IDictionary SelectedUserAvatarPattern;

    // キャラクターパネル更新用フラグ.
    private bool is_change_panel_flag;

    // OKボタンの生成元.
    private GameObject PopUpWindow;

    // アバター保存先.
    private string AvatarSavePath;

    /// <summary>
    /// Taken from this same GameObject at the end of Start; saveAvatar uses it to download the self
    /// image to disk.
    /// </summary>
    private DataDownloader picDownloader;

    /// <summary>
    /// Pending starter choices (1 or 2) set by the hair and eye buttons; updateStarterAvatarPanel
    /// copies hair and eye into SelectedUserAvatarPattern.
    /// </summary>
    private int tmp_hair_num = 1;

    private int tmp_brow_num = 1;

    private int tmp_eye_num = 1;

    private int tmp_mouth_num = 1;

    // default
    private void Start()
    {
        // Must run first, because every later lookup in Start goes through PopUpWindow.
        displayPopUpWindow();
        displayStarterPopup();
        // 初期状態ではパーティクル不要.
        LightEffectParticle.SetActive(false);
        // 初期状態では[これに決定]ボタンをfalse.
        BtnFinish.SetActive(false);
        // ポップアップコントローラーからの吹き出し.
        PULabel = PopUpWindow.transform.FindChild("PULabel").gameObject;
        PULabel.transform.localScale = new Vector3(30, 30, 0);
        PULabel.transform.localPosition = new Vector3(0f, 0f, -10);
        label = PULabel.GetComponent<UILabel>();
        label.depth = -1;
        label.text = DescriptionTxt[DescriptionCnt];

        // スターターキャラからの吹き出し.
        PULabelSecondly = PopUpWindow.transform.Find("PULabelSecondly").gameObject;
        labelSecondly = PULabelSecondly.GetComponent<UILabel>();
        // The second bubble stays hidden until OnBtnOk reaches step 1.
        PULabelSecondly.SetActive(false);


        // アバター画像のパネル.
        UserAvatarPanel = GameObject.Find("UserAvatarPanel");
        // アバター画像.
        UserAvatar = UserAvatarPanel.transform.Find("UserAvatar").gameObject;
        // パネル.
        panel = (UIPanel)UserAvatarPanel.GetComponent("UIPanel");
        // With alpha 0 the avatar panel stays invisible until updateAvatarAlpha sets it to 1 after
        // an image has been applied.
        panel.alpha = 0;
        // Request body shared by all calls: empty for create, hair and eye for the tutorial call,
        // and cleared after each successful create or tutorial reply.
        send_data_arr = new Dictionary<string, object>();

        // キャラアバター.
        CharaAvatar = PopUpWindow.transform.Find("CharaAvatar").gameObject;
        CharaAvatar.SetActive(false);

        // スターターセレクトパネル自体を非表示に設定.
        StarterThumbAvatarPanel.SetActive(false);


        // スターターキャラ用のパネル.
        StarterUserAvatarPanel = new Dictionary<string, GameObject>();
        // Builds the keys "1_1", "1_2", "2_1" and "2_2" (hair_eye). GameObject.Find returns only
        // active objects, so these panels must be active when Start runs.
        for (int hair_cnt = 1; hair_cnt < 3; hair_cnt++)
        {
            for (int eye_cnt = 1; eye_cnt < 3; eye_cnt++)
            {
                string keyName = string.Format("{0}_{1}", hair_cnt, eye_cnt);
                GameObject tmp = GameObject.Find(keyName);
                StarterUserAvatarPanel.Add(keyName, tmp);
                // References are kept in the dictionary before deactivating, since inactive
                // objects can no longer be found by name.
                tmp.SetActive(false);
            }
        }

		// アバター情報辞書.
		// 基礎アバターセットのみ。
		SelectedUserAvatarPattern = new Dictionary<string, int>();
		// The default 1/1 matches the initial tmp values, so the first panel update hides and
		// reshows panel "1_1".
		SelectedUserAvatarPattern.Add("Hair", 1);
		SelectedUserAvatarPattern.Add("Eye", 1);


        // All four selection highlights start off; updateStarterAvatarPanel turns on one hair and
        // one eye highlight.
        StarterThumbAvatarPanel.transform.FindChild("Hair_Short_Selected").gameObject.SetActive(false);
        StarterThumbAvatarPanel.transform.FindChild("Hair_Long_Selected").gameObject.SetActive(false);
        StarterThumbAvatarPanel.transform.FindChild("Eye_Cute_Selected").gameObject.SetActive(false);
        StarterThumbAvatarPanel.transform.FindChild("Eye_Nice_Selected").gameObject.SetActive(false);

        string persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath();
        AvatarSavePath = string.Format("{0}/{1}", persistentDataPath, "Avatar");

        picDownloader = gameObject.GetComponent<DataDownloader>();

    }

    // Update is called once per frame
    void Update()
    {
        updateAvatarAlpha();
        // Panel updates are requested by the hair and eye buttons and by step 1 of OnBtnOk, and
        // are applied here once per request.
        if (is_change_panel_flag)
        {
            updateStarterAvatarPanel();

        }
    }


    // アバター生成
    void BtnCreateAvatar()
    {
        API_Begin();
    }
    private void SetStarterAvatar()
    {
        // Copies the committed selection into the request body; callApi is by now the tutorial API
        // set after the create reply.
        send_data_arr["hair"] = SelectedUserAvatarPattern["Hair"];
        send_data_arr["eye"] = SelectedUserAvatarPattern["Eye"];
        API_Begin();
    }

    private void SaveAvatarStart()
    {
        // Switches to the info API; its reply starts the self-image download.
        callApi = "user_avatar_info_api";
        API_Begin();
    }

    // [OK]ボタンからの。
    void OnBtnOk()
    {
        Debug.Log(DescriptionCnt);
        // DescriptionCnt selects the step: 0 creates the avatar, 1 opens the starter picker, 2
        // moves on to the next scene.
        switch (DescriptionCnt)
        {
            case 0:
                // アバター登録処理.
                BtnOk.SetActive(true);
                PopUpWindow.SendMessage("Close");
                BtnCreateAvatar();
                // The increment runs right after the request coroutine starts, so when
                // waitForPopupWindow later fires, DescriptionCnt is 1 and prompt 1 is shown.
                DescriptionCnt++;
                break;

            // アバター作成したので、画面を切り替える。
            case 1:
                // 次のテキストを表示！
                DescriptionCnt++;
                label.text = DescriptionTxt[DescriptionCnt];
                PULabelSecondly.SetActive(true);
                labelSecondly.text = DescriptionTxtSecondly;
                // スターターアバター選択パネルの表示.
                StarterThumbAvatarPanel.SetActive(true);
                // アバターの非表示.
                UserAvatarPanel.SetActive(false);
                // パーティクル非表示.
                LightEffectParticle.SetActive(false);
                // [OK]ボタンの表示.
                BtnOk.SetActive(true);
                // [これに決定]表示.
                BtnFinish.SetActive(true);
                // アバターパネルの変更を許可.			
                is_change_panel_flag = true;
                // キャラ喋りを表示.
                CharaAvatar.SetActive(true);

                // The popup closes until the finish flow reopens it through waitForPopupWindow.
                PopUpWindow.SendMessage("Close");
                break;

            case 2:
                // Reached only after the finish flow has raised DescriptionCnt to 2.
                TutorialNextStep();
                break;
        }
    }

    private void TutorialNextStep()
    {
        // Stores the current scene index so the next scene can tell where it came from.
        PlayerPrefs.SetInt("prev_scene", Application.loadedLevel);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GameMetaManager.E_SCENE.AVATAR_SHOP);
    }
    void API_Begin()
    {
        StartCoroutine(API_core());
    }

    IEnumerator API_core()
    {
        // A new request is sent only when no clone is held; a clone left from an earlier call is
        // read as it is, without sending again.
        if (!DataTranceiverPrefClone)
        {
            DataTranceiverPrefClone = Instantiate(DataTranceiverPref) as GameObject;
            DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
            DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
            DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);

            // Polls the transceiver once per frame until it reports completion.
            while (!DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
            {
                yield return null;
            }
        }

        // The Unity object comparison treats a destroyed or missing clone as false, which gives
        // null reply data.
        IDictionary receive_data_arr = DataTranceiverPrefClone == false ? null : DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData();
        if (receive_data_arr != null)
        {
            // 通信成功.
            Destroy(DataTranceiverPrefClone);
            DataTranceiverPrefClone = null;
            // When result is false, the clone is still destroyed but callApi and the request body
            // stay the same.
            if ((bool)receive_data_arr["result"])
            {
                // Numeric reply values are converted through double before truncating to int, so
                // any boxed numeric type is accepted.
                PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"]));

                switch (callApi)
                {
                    // アバター生成.
                    case "user_avatar_create_api":
                        PlayerPrefs.SetInt("reg_step", (Int32)Convert.ToDouble(receive_data_arr["reg_step"]));
                        // アバター情報を取得.
                        avatarUrl = (string)receive_data_arr["avatar_url"];
                        // The image download and the 1.5 second particle burst run side by side as
                        // separate coroutines.
                        StartCoroutine(createUserAvatar(avatarUrl));

                        StartCoroutine(controlParticle());

                        // The next API_core run, started by OnBtnFinish, sends the tutorial API
                        // with the chosen hair and eye.
                        callApi = "user_avatar_tutorial_api";
                        send_data_arr.Clear();
                        break;
                    case "user_avatar_tutorial_api":
						PlayerPrefs.SetInt("prev_scene", Application.loadedLevel);
						PlayerPrefs.SetInt("reg_step", (int)Convert.ToDouble(receive_data_arr["reg_step"]));
                        send_data_arr.Clear();
                        // Chains straight into the info API call with an empty body.
                        SaveAvatarStart();
                        break;
                    case "user_avatar_info_api":
                        StartCoroutine(prepareSaveAvatar(receive_data_arr));
                        break;
                }
            }

            receive_data_arr = null;
        }
        yield return null;
    }


    IEnumerator createUserAvatar(string avatar_url)
    {
        // アバター情報（svg）呼び出し
        string avatar_svg_url = avatar_url + ".svg";
        // The .svg request is awaited before the PNG request, but its body is not read here.
        WWW create_avatar = new WWW(avatar_svg_url);
        yield return create_avatar;

        // アバター情報（png）取得
        string avatar_png_url = avatar_url + ".png";
        WWW get_avatar = new WWW(avatar_png_url);
        yield return get_avatar;

        // The PNG becomes UserAvatarPng; saveAvatar later reloads its pixels from the saved file.
        UserAvatarPng = (Texture2D)get_avatar.texture;
        displayUserAvatar();
        yield return null;
    }

    // アバター画像一旦取得
    void displayUserAvatar()
    {
        NGUIImageSetter.ImgSetDestroyTmpAtlas(UserAvatarPng, UserAvatar, 0, 0, -14);
        // updateAvatarAlpha consumes this flag on the next frame.
        display_avatar_flag = true;
    }
    void updateStarterAvatarPanel()
    {
        // Cleared first, so each request produces one pass.
        is_change_panel_flag = false;

        // Hides the panel for the last committed choice. Example: committed 1_1, HairLong pressed,
        // so tmp is 2/1; "1_1" is hidden and "2_1" shown below. If the key is unchanged, the same
        // panel is hidden and then shown again.
        string keyName = string.Format("{0}_{1}", SelectedUserAvatarPattern["Hair"], SelectedUserAvatarPattern["Eye"]);
        GameObject before = (GameObject)StarterUserAvatarPanel[keyName];
        before.SetActive(false);

        string tmp_keyName = string.Format("{0}_{1}", tmp_hair_num, tmp_eye_num);
        GameObject tmp = (GameObject)StarterUserAvatarPanel[tmp_keyName];
        tmp.SetActive(true);

        // スターターセレクトパネルの更新.
        if (tmp_hair_num == 1)
        {
            StarterThumbAvatarPanel.transform.FindChild("Hair_Short_Selected").gameObject.SetActive(true);
            StarterThumbAvatarPanel.transform.FindChild("Hair_Long_Selected").gameObject.SetActive(false);
        }
        else
        {
            StarterThumbAvatarPanel.transform.FindChild("Hair_Short_Selected").gameObject.SetActive(false);
            StarterThumbAvatarPanel.transform.FindChild("Hair_Long_Selected").gameObject.SetActive(true);
        }
        if (tmp_eye_num == 1)
        {
            StarterThumbAvatarPanel.transform.FindChild("Eye_Cute_Selected").gameObject.SetActive(true);
            StarterThumbAvatarPanel.transform.FindChild("Eye_Nice_Selected").gameObject.SetActive(false);
        }
        else
        {
            StarterThumbAvatarPanel.transform.FindChild("Eye_Cute_Selected").gameObject.SetActive(false);
            StarterThumbAvatarPanel.transform.FindChild("Eye_Nice_Selected").gameObject.SetActive(true);
        }

        // アバターの反映を行う.
        SelectedUserAvatarPattern["Hair"] = tmp_hair_num;
        // Commits the pending choice, so the next pass and OnBtnFinish use it.
        SelectedUserAvatarPattern["Eye"] = tmp_eye_num;
    }

    void displayStarterPopup()
    {
        // GameObject.Find returns the first active object named PULabel in the scene.
        PopUpWindow.SendMessage("PULabel", DescriptionTxt[DescriptionCnt]);
        GameObject.Find("PULabel").gameObject.transform.localPosition = new Vector3(0, 0, -10);
    }

    void updateAvatarAlpha()
    {
        // API & 画像の取得が終わっていたら、アルファ値を有効にする.
        if (display_avatar_flag)
        {
            // Cleared right away, so each applied image schedules only one popup.
            display_avatar_flag = false;
            get_panel_flag = true;
            panel.alpha = 1;
            UserAvatarPanel.SetActive(true);
            // The string overload of StartCoroutine passes 2 as the time argument, giving a
            // two-second delay before the popup reopens.
            StartCoroutine("waitForPopupWindow", 2);
        }
    }

    // ポップアップの呼び出し.
    void displayPopUpWindow()
    {
        if (!PopUpWindow)
        {
            // Looked up only while PopUpWindow is unset, as a child of this object's parent.
            PopUpWindow = transform.parent.transform.FindChild("PopUpWindowAvatarCreate").gameObject;
            setOkBtn();
            PopUpWindow.SendMessage("Active", true);
            PopUpWindow.SendMessage("CloseButtonDelete");
            PopUpWindow.layer = 0; // Radiatorに反応しないように
            PopUpWindow.transform.localPosition = new Vector3(0, 0, -90);
            PopUpWindow.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    // スターターアバター決定ボタン.
    public void OnBtnFinish()
    {
        // Sends the choice last committed by updateStarterAvatarPanel; a button press not yet
        // applied by Update is not included.
        SetStarterAvatar();
        // [不要#3]と同じ処理だが、ひとまずはこちらを見て判断するエラー回避.
        BtnFinish.SetActive(false);
        StarterThumbAvatarPanel.SetActive(false);

        // The chosen starter preview is hidden before the avatar panel returns, and the downloaded
        // self image is later shown there.
        string keyName = string.Format("{0}_{1}", SelectedUserAvatarPattern["Hair"], SelectedUserAvatarPattern["Eye"]);
        GameObject tmp = (GameObject)StarterUserAvatarPanel[keyName];
        tmp.SetActive(false);

        // アバター一覧を表示.
        UserAvatarPanel.SetActive(true);
    }


    // 吹き出し作成まで時間差
    IEnumerator waitForPopupWindow(float time)
    {
        Debug.Log("waitForPopup");
        yield return new WaitForSeconds(time);
        // DescriptionCnt is read only after the delay, so the prompt matches the step reached by
        // then.
        PopUpWindow.SendMessage("PULabel", DescriptionTxt[DescriptionCnt]);
        setOkBtn();
        PopUpWindow.SendMessage("Active", true);
        PULabel = this.PopUpWindow.transform.FindChild("PULabel").gameObject;
        PULabel.transform.localScale = new Vector3(30, 30, 0);
        // At step 2 the label moves up 60 units; earlier steps keep it centred.
        if (DescriptionCnt == 2)
        {
            PULabel.transform.localPosition = new Vector3(0f, 60f, -10);
        }
        else
        {
            PULabel.transform.localPosition = new Vector3(0f, 0f, -10);
        }
        label = PULabel.GetComponent<UILabel>();
        label.depth = -1;
        label.text = DescriptionTxt[DescriptionCnt];

    }

    IEnumerator prepareSaveAvatar(IDictionary receive_data_arr)
    {
        ///////////////////////////
        // アバター　即保存確認
        string sns_id = (string)receive_data_arr["sns_id"];

        // The saved file name is "self_normal.png".
        string self_avatar_normal = string.Format("{0}{1}", "self_normal", ".png");

        // The URL is ServerUrl plus the fixed path, the sns_id from the reply and ".png".
        string get_self_normal_url = string.Format("{0}{1}{2}", ApiConfig.ServerUrl + "public_api/self_image/9/",sns_id , ".png");
        IDictionary download_lists = new Dictionary<string, string>
        {
            {self_avatar_normal, get_self_normal_url },
        };

        // Creates the Avatar folder on first use so the download has somewhere to write.
        DirectoryInfo dir = new DirectoryInfo(AvatarSavePath);
        if (!dir.Exists)
        {
            dir.Create();
        }
        int download_cnt = 0;
        foreach (string path in download_lists.Keys)
        {
            // Each entry downloads to completion before the next one starts.
            yield return StartCoroutine(saveAvatar(path, (string)download_lists[path]));
        }
        yield return null;
    }
    IEnumerator saveAvatar(string save_file_name, string request_url)
    {
        ///////////////////////////////////////
        string pic_save_path = string.Format("{0}/{1}", AvatarSavePath, save_file_name);
        // DataDownloader writes to pic_save_path; completion and errors are polled once per frame.
        picDownloader.StartDownload(pic_save_path, request_url);
        while (!picDownloader.isDone())
        {
            yield return null;
        }
        // On error the earlier texture is shown again, so the step-2 popup still appears.
        if (picDownloader.isError())
        {
            Debug.Log(string.Format("load error : {0} ", request_url));
            displayUserAvatar();
        }
        else
        {
            byte[] picData = DataDownloader.ReadLocalData(pic_save_path);
            // LoadImage replaces the existing texture's contents with the bytes read from the
            // saved file.
            UserAvatarPng.LoadImage(picData);
            displayUserAvatar();
        }
        yield return null;
    }

    IEnumerator controlParticle()
    {
        LightEffectParticle.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // After 1.5 seconds both sparkle emitters stop emitting, while LightEffectParticle stays
        // active.
        GameObject.Find("SparkleParticles").gameObject.GetComponent<ParticleEmitter>().emit = false;
        GameObject.Find("SparkleParticlesSecondary").gameObject.GetComponent<ParticleEmitter>().emit = false;
    }

    private void setOkBtn()
    {
        // Registers this object and "OnBtnOk" as the popup's OK callback; this is repeated
        // whenever the popup reopens.
        PopUpWindow.SendMessage("PUOkButtonMethodSetter", "OnBtnOk");
        PopUpWindow.SendMessage("PUOkButton", this.gameObject);
        PopUpWindow.SendMessage("setSizeSmall");
        // OKボタンを小さくする.
        BtnOk.transform.localPosition = new Vector3(0f, -90f, -5f);
        // The collider is given the same 127×53 size as the background, so the clickable area
        // matches the smaller drawn button.
        BtnOk.GetComponent<BoxCollider>().size = new Vector3(127f, 53f, 0f);
        BtnOk.transform.FindChild("Background").transform.localScale = new Vector3(127f, 53f, 1f);
    }

    void HairShort()
    {
        // Short hair is always 1, whatever the current value.
        tmp_hair_num = 1;
        is_change_panel_flag = true;
    }
    void HairLong()
    {
        // Pressing HairLong toggles: from 2 it goes back to 1.
        if (tmp_hair_num == 2)
        {
            tmp_hair_num = 1;
        }
        else
        {
            tmp_hair_num = 2;
        }
        is_change_panel_flag = true;
    }
    void EyeCute()
    {
        // Both branches set 1, so EyeCute always selects eye 1.
        if (tmp_eye_num == 1)
        {
            tmp_eye_num = 1;
        }
        else
        {
            tmp_eye_num = 1;
        }
        is_change_panel_flag = true;
    }
    void EyeNice()
    {
        // Pressing EyeNice toggles: from 2 it goes back to 1.
        if (tmp_eye_num == 2)
        {
            tmp_eye_num = 1;
        }
        else
        {
            tmp_eye_num = 2;
        }
        is_change_panel_flag = true;
    }
}
