/*
 * Shows a chain of popups on the story result screen, all in one shared window created in Awake
 * and driven only through SendMessage calls. displayPopup checks AppData flags in a fixed priority
 * order and shows the first match. Each chained popup clears its own flag and points its OK or No
 * button back at displayPopup, so dismissing one shows the next. When nothing is left, the window
 * is closed. The error, ticket-refill and ticket-purchase popups are opened on demand by
 * StoryResultController and are not part of this chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
namespace Story
{
    public class StoryResultPopupManager : MonoBehaviour
    {
        // Constants
        private const int MaxCharaNum = 13;
        // end Constants

        // members
        GameObject objPopup;
        /// <summary>
        /// Set in StoryResultController.Awake; used only by OnClickMailRegistApi.
        /// </summary>
        private StoryResultController controller;
        /// <summary>
        /// Only decides whether the Sweet-avatar popup adds its extra line.
        /// </summary>
        private int storyGameScore;
        private string bonusItemName;
        private string bonusItemImgPath;
        /// <summary>
        /// Replaced on every displayBonus call with a fresh GetItemPanel instance and its widgets.
        /// </summary>
        private GameObject objBonusItem;
        private Transform transformBonusItem;
        private UILabel labelItemName;
        private UISprite spriteBonusItem;
        private GameObject objBonusItemImg;
        private Vector3 vectorObjBonusItemImgLocalPos;
        private UILabel labelTitle;

        public StoryResultController StoryResultController {
            set {
                controller = value;
            }
        }

        public int StoryGameScore {
            set {
                storyGameScore = value;
            }
        }
        // end members

        void Awake() 
        {
            // Runs before the controller's Start calls displayPopup, so the window already exists.
            // Needs a GameObject named Anchor. Because reparenting keeps the world transform,
            // local position and scale are set afterwards.
            objPopup = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
            
            objPopup.layer = 0;
            objPopup.transform.parent = GameObject.Find("Anchor").gameObject.transform;
            objPopup.transform.localPosition = new Vector3(0, 0, -150);
            objPopup.transform.localScale = Vector3.one;
        }
            
        /// <summary>
        /// Each branch must clear its own condition, or the OK button would show the same popup
        /// again. For example, with IsFirstStoryGameScoreUp set and two bonus entries, OK walks
        /// through the score popup, then bonus one, then bonus two, then closes. The mail popup is
        /// shown only while no mail_address is saved.
        /// </summary>
        public void displayPopup() 
        {
            if (AppData.IsFirstStoryGameScoreUp) {
                displayFirstStoryGameScoreUpPopup();
            }
            else if (AppData.TypeClearEnd > 0) {
                displayEndClearPopup();
            }
            else if (AppData.TypeInteriorUp > 0) {
                displayInteriorUp();
            }
            else if (AppData.isPesterMission) {
                displayPesterMission();
            }
            else if (AppData.isAvatarMissionSweetClear) {
                displayAvatarMissionSweetClearPopup();
            }
            else if (!string.IsNullOrEmpty(AppData.StoryAlbumTitle) || !string.IsNullOrEmpty(AppData.IllustTitle)) {
                displayGetStoryAlbumPopup();
            }
            else if (AppData.isMateCountMaxUp) {
                displayMateCountMaxUpPopup();
            }
            else if (AppData.isFirstTownMissionClear) {
                displayFirstInteriorMissionClearPopup();
            }
            else if (AppData.isRegistMailAddressTutorial && PlayerPrefs.GetString("mail_address").Length == 0) {
                displayRegistMailPopup();
            }
            else if (AppData.BonusList != null) {
                displayBonus();
            }
            else {
                // No flag is left, so the shared window is closed.
                objPopup.SendMessage("Close");
            }
        }
        
        public void displayPesterMission() 
        {
            // The flag is cleared first, so the next displayPopup call moves past this popup. Each
            // display method also sends Close before putting new content in the window.
            AppData.isPesterMission = false;
            objPopup.SendMessage("Close");
            objPopup.SendMessage("PUGameObject", "Story/PesterMission");
            objPopup.SendMessage("PUOkButton", gameObject);
            objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("Active", true);
        }

        public void displayAvatarMissionSweetClearPopup() 
        {
            AppData.isAvatarMissionSweetClear = false;
            objPopup.SendMessage("Close");
            objPopup.SendMessage("PULabel", 
                string.Format("{0}Sweetアバターでのクリアおめでとう！", "[f7398e]"));
            // The extra line appears only when the chapter's choice score is positive.
            if (storyGameScore > 0) {
                objPopup.SendMessage("PULabel", 
                    string.Format("\n\n{0}Sweetアバターでクリアしたから\nラブ度が大きく上がったよ！", "[5c4a54]")); 
            } 
            objPopup.SendMessage("PUOkButton", gameObject);
            objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("Active", true);
        }

        public void displayGetStoryAlbumPopup() 
        {
            Debug.Log("AppData.StoryAlbumTitle:" + AppData.StoryAlbumTitle);
            Debug.Log("AppData.IllustTitle:" + AppData.IllustTitle);
            // The titles are copied and then cleared, so the chain moves on. The three branches
            // below cover "both", "album only" and "illustration only"; displayPopup never calls
            // this with both empty.
            string title = AppData.StoryAlbumTitle;
            string illustTitle = AppData.IllustTitle;
            AppData.StoryAlbumTitle = null;
            AppData.IllustTitle = null;
            objPopup.SendMessage("Close");
            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(illustTitle)) {
                objPopup.SendMessage("PULabel", 
                    string.Format("{0}Sweetストーリー\n「{1}{2}{3}」と\nイラストがアルバムに保存されたよ！！", "[5c4a54]", "[f7398e]", title, "[5c4a54]"));
            }
            else if (!string.IsNullOrEmpty(title) && string.IsNullOrEmpty(illustTitle)) {
                objPopup.SendMessage("PULabel", 
                    string.Format("{0}Sweetストーリー\n「{1}{2}{3}」が\nアルバムに保存されたよ！！", "[5c4a54]", "[f7398e]", title, "[5c4a54]"));
            }
            else if (string.IsNullOrEmpty (title) && !string.IsNullOrEmpty(illustTitle)) {
                objPopup.SendMessage("PULabel", 
                    string.Format("{0}イラストがアルバムに保存されたよ！！", "[5c4a54]", "[f7398e]", illustTitle, "[5c4a54]"));
            }
            objPopup.SendMessage("PUOkButton", gameObject);
            objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("Active", true);
        }

        public void displayMateCountMaxUpPopup() 
        {
            AppData.isMateCountMaxUp = false;
            objPopup.SendMessage("Close");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("PULabel", "仲間枠が増えたよ！\n");
            objPopup.SendMessage("PULabel", 
                string.Format("{0} ⇒ {1}{2}", (UserData.MateCountMax - 1), "[f7398e]", UserData.MateCountMax));
            objPopup.SendMessage("PUOkButton", gameObject);
            objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("SetSize", "Small");
            objPopup.SendMessage("Active", true);
        }

        public void displayFirstInteriorMissionClearPopup() 
        {
            AppData.isFirstTownMissionClear = false;
            objPopup.SendMessage("Close");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("PUGameObject", "Story/FirstInteriorMissionClear");
            objPopup.SendMessage("PUOkButton", gameObject);
            objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("Active", true);
        }

        public void displayRegistMailPopup() 
        {
            AppData.isRegistMailAddressTutorial = false;
            objPopup.SendMessage("Close");
            objPopup.SendMessage("PULabel", 
                string.Format("{0}メールアドレスを登録すると\n彼から{1}甘いメール{2}が届くよ♪\n\n【アドレスの登録方法】\n①下の「はい」ボタンを押してメールを送信\n②返ってきたメールのアドレスに\nアクセスして登録完了♪\n※登録完了したらホームからアプリを再起動してね♪\n\nメールアドレスを登録しますか？",
                              "[5c4a54]", "[f7398e]", "[5c4a54]")); 
            // Widens the first UILabel found under the window so the long registration text fits.
            UILabel label = objPopup.GetComponentInChildren<UILabel>();
            if (label) {
                label.lineWidth = 580;
            }
            // Yes starts mail registration; No continues the chain.
            objPopup.SendMessage("PUYesButtonMethodSetter", "OnClickMailRegistApi");
            objPopup.SendMessage("PUNoButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("PUYNButton", gameObject);
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("Active", true);
        }

        /// <summary>
        /// Not chained: its only button goes to OnClickTopButton, which loads scene 1.
        /// </summary>
        public void displayErrorPopup() 
        {
            objPopup.SendMessage("Close");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("PULabel", "予期せぬエラーが発生しました\nタイトルページへ移動します");
            objPopup.SendMessage("PUYButton", gameObject);
            objPopup.SendMessage("PUYesButtonMethodSetter", "OnClickTopButton");
            objPopup.SendMessage("Active", true);
        }

        /// <summary>
        /// Not chained: it uses a close button routed to OnCloseButton on this component, not an OK
        /// button.
        /// </summary>
        public void displayFillupTicketPopup() 
        {
            objPopup.SendMessage("Close");
            objPopup.SendMessage("CloseButtonCreate");
            objPopup.SendMessage("PUCloseButtonMethodSetter", "OnCloseButton");
            objPopup.SendMessage("PUCloseButtonObjectSetter", gameObject);
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("PUGameObject", "Story/FillupStoryTicket");
            objPopup.SendMessage("Active", true);
        }

        private void displayInteriorUp() 
        {
            objPopup.SendMessage("Close");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("PULabel",
                string.Format("{0}の部屋にインテリアが\n増えたよ", Collection.Common.CollectionConfig.charaNameList[AppData.TypeInteriorUp]));
            objPopup.SendMessage("PUOkButton", gameObject);
            objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("Active", true);
            AppData.TypeInteriorUp = 0;
        }

        private void displayEndClearPopup() 
        {
            objPopup.SendMessage("Close");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("PULabel",
                AppData.EndClearMessage);
            objPopup.SendMessage("PUOkButton", gameObject);
            objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("Active", true);
            // Reset after the popup is set up, so the chain's next displayPopup call skips this
            // popup.
            AppData.TypeClearEnd = 0;
        }

        private void displayFirstStoryGameScoreUpPopup() 
        {
            objPopup.SendMessage("Close");
            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("PULabel",
                string.Format("{0}おめでとう！\nカレとの親密度が上がったよ\n{1}この調子で良い選択肢を選んで\nカレとのHappyEndを迎えよう！", "[f7398e]", "[5c4a54]"));
            objPopup.SendMessage("PUOkButton", gameObject);
            objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("Active", true);
            AppData.IsFirstStoryGameScoreUp = false;
        }

        /// <summary>
        /// Yes opens the shop through the status bar; No closes the window.
        /// </summary>
        public void displayBuyTicketPopup() 
        {
            objPopup.SendMessage("Close");
            objPopup.SendMessage("PULabel",
                string.Format("{0}ラブパスが不足しています。\nショップでラブパスを購入しますか？", "[5c4a54]"));
            objPopup.SendMessage("PUYesButtonMethodSetter", "OpenShopTop");
            objPopup.SendMessage("PUNoButtonMethodSetter", "OnCloseButton");
            objPopup.SendMessage("PUYNButton", gameObject);
            objPopup.SendMessage("SetSize", "Small");
            objPopup.SendMessage("Active", true);
        }

        private void OpenShopTop() 
        {
            objPopup.SendMessage("Close");
            // Does nothing beyond closing when no StatusBarAndMenuBar(Clone) object exists.
            if (GameObject.Find("StatusBarAndMenuBar(Clone)")) {
                GameObject.Find("StatusBarAndMenuBar(Clone)").SendMessage("OnShopBtn");
            }
        }

        private void OnCloseButton() 
        {
            objPopup.SendMessage("Close");
            if (GameObject.Find("StatusBarAndMenuBar(Clone)")) {
                // Sends OnMainButton only in loaded level 19 and only while the menu is closed.
                if (GameObject.Find("StatusBarAndMenuBar(Clone)") && Application.loadedLevel == 19 
                        && !GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<StatusBarAndMenuBarController>().isMenuOpen) {
                    GameObject.Find("StatusBarAndMenuBar(Clone)").SendMessage("OnMainButton");
                }
            }
        }

        private void displayBonus() 
        {
            objPopup.SendMessage("Close");
            // Takes the first entry off BonusList, so each call shows one bonus.
            IDictionary tableBonus = (IDictionary)AppData.BonusList[0];
            AppData.BonusList.RemoveAt(0);
            // The name is shortened to MaxCharaNum characters by CheckEllipsisText.
            bonusItemName = CommonUtility.GetInstance().CheckEllipsisText(tableBonus["name"].ToString(), MaxCharaNum);
            bonusItemImgPath = System.Convert.ToString(tableBonus["path"]);

            objBonusItem = (GameObject)GameObject.Instantiate(Resources.Load("Story/GetItemPanel"), Vector3.zero, Quaternion.identity);
            transformBonusItem = objBonusItem.transform;
            labelTitle = transformBonusItem.FindChild("TitleLabel").GetComponent<UILabel>();
            labelItemName = transformBonusItem.FindChild("ItemNameLabel").GetComponent<UILabel>();
            objBonusItemImg = transformBonusItem.FindChild("ItemImage").gameObject;
            spriteBonusItem = objBonusItemImg.GetComponent<UISprite>();
            vectorObjBonusItemImgLocalPos = objBonusItemImg.transform.localPosition;
            Debug.Log("vectorObjBonusItemImgLocalPos:" + vectorObjBonusItemImgLocalPos); 
            labelItemName.text = 
                string.Format("{0}{1} {2}を、GETしたよ♪", "[f7398e]", bonusItemName, "[5c4a54]"); 
            labelTitle.text = 
                string.Format("{0}", tableBonus["title"]);
            // The image loads in a coroutine on this component at a 160×160 scale, so the popup
            // opens before the download finishes.
            StartCoroutine(NGUIImageSetter.ImgSetUrl(bonusItemImgPath, objBonusItemImg, vectorObjBonusItemImgLocalPos, vectorObjBonusItemImgLocalPos, new Vector3(160, 160, 1)));

            objPopup.SendMessage("CloseButtonDelete");
            objPopup.SendMessage("PUGameObject", objBonusItem);
            // Yes loads the stock-box scene 12; No continues the chain with the next bonus or
            // flag.
            objPopup.SendMessage("PUYesButtonMethodSetter", "OnClickLoadStockBox");
            objPopup.SendMessage("PUNoButtonMethodSetter", "displayPopup");
            objPopup.SendMessage("PUYNButton", gameObject);
            objPopup.SendMessage("SetSize", "Large");
            objPopup.SendMessage("Active", true);
            // The list is set to null once it is empty, so the BonusList != null check in
            // displayPopup stops offering bonuses. For example, two entries take two calls, and
            // the second call sets it to null.
            if (AppData.BonusList.Count == 0) {
                AppData.BonusList = null;
            }
        }

        private void OnClickMailRegistApi() 
        {
            // The window is closed after the API starts; the controller's MailRegistApiResult
            // later opens the mail client.
            controller.ExecuteMailRegistApi();
            objPopup.SendMessage("Close");
        }

        public void OnClickTopButton()
        {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
        }

        private void OnClickLoadStockBox()
        {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(12);
        }
    }
}
