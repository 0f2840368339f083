/*
 * Builds one popup window under the scene's Anchor object at Start. It then gives two data-access
 * components on the same object the route id read from PlayerPrefs and a reference to this
 * controller. The public confirm and complete methods each redraw that single popup through a
 * series of SendMessage calls and point its buttons at this object's methods by name, which is how
 * private handlers such as OnClickBuyAlbum are reached. ConfirmAlbumEnoughDaia must run before a
 * Yes press, because OnClickBuyAlbum passes the ids it saved to the buy component and starts its
 * API call.
 */
using UnityEngine;
using System;
using System.Collections;
using Dalsanix.Story;

namespace Dalsanix.Mypage
{
    /// <summary>
    /// フェス（イベント）マイページ画面の管理クラス
    /// ストーリー開始、エンドアルバムの購入確認と購入完了の表示
    /// </summary>
    public class DalsanixMypageController : MonoBehaviour
    {
        //ポップアップ
        private const string ResourcePathPopUpWindow = "Prefab/DalsanixPopUpWindowDNGUI";

        //ポップアップ表示用のオブジェクト
        private GameObject _popUpWindow;

        //アルバム購入確認・購入
        private DalsanixMypageAlbumDataAccess albumDataAccess;
        private DalsanixMypageBuyAlbumAccess buyAlbumAccess;

        //購入するアルバム
        private int _storyBranchId;
        private int _conditionId;

        /// <summary>
        /// Start
        /// </summary>
        void Start()
        {
            CreatePopUp();

            // PlayerPrefs.GetInt gives 0 when the key has never been set, so in that case both
            // components get route 0.
            int routeId = PlayerPrefs.GetInt("m_dalsanix_route_id");

            // GetComponent returns null when the component is not on this object, and the next
            // line would then throw, so both components must sit beside this controller.
            albumDataAccess = GetComponent<DalsanixMypageAlbumDataAccess>();
            albumDataAccess.DalsanixMypageController = this;
            albumDataAccess.RouteId = routeId;

            buyAlbumAccess = GetComponent<DalsanixMypageBuyAlbumAccess>();
            buyAlbumAccess.DalsanixMypageController = this;
            buyAlbumAccess.RouteId = routeId;
        }

        /// <summary>
        /// ポップアップの生成
        /// </summary>
        private void CreatePopUp()
        {
            // Unity's bool test on a GameObject also treats a destroyed window as missing, so a
            // new one is made in that case too.
            if (!_popUpWindow)
            {
                _popUpWindow = (GameObject)Instantiate(Resources.Load(ResourcePathPopUpWindow), Vector3.zero, Quaternion.identity);
                _popUpWindow.layer = 0;
                // GameObject.Find needs an active object named Anchor in the scene; without one
                // this line throws.
                _popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
                _popUpWindow.transform.localPosition = new Vector3(0.0f, 0.0f, -250.0f);
                _popUpWindow.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
            }
        }

        /// <summary>
        /// ストーリー開始（スタートボタン、ラブパス補充後）
        /// フェスストーリーの開始APIを呼び、結果に応じてストーリーDL・ミッション・ルート選択へ遷移する
        /// </summary>
        public IEnumerator StartButton()
        {
            // ボタンの押下演出を1フレーム待つ
            yield return null;

            gameObject.AddComponent<StoryDataSet>();
        }

        /// <summary>
        /// ダイヤが足りているときのアルバム購入確認
        /// </summary>
        public void ConfirmAlbumEnoughDaia(int storyBranchId, IDictionary missionData)
        {
            _storyBranchId = storyBranchId;
            // Kept for OnClickBuyAlbum. A missing key reads as null through IDictionary, and
            // Convert.ToInt32 turns null into 0; a stored long 12 or string "12" both give 12.
            _conditionId = Convert.ToInt32(missionData["m_fes_story_condition_id"]);

            _popUpWindow.SendMessage("Close");
            _popUpWindow.SendMessage("SetSize", "Small");
            _popUpWindow.SendMessage("PULabelTextReset");
            // {0} is the album's diamond cost and {1} the player's current count, both shown as
            // missionData holds them.
            _popUpWindow.SendMessage("PULabel", string.Format("ラブダイヤを{0}個使って\nアルバムを購入しますか？\n\n所持ラブダイヤ：{1}個", missionData["condition"], missionData["user"]));
            _popUpWindow.SendMessage("PUYesButtonMethodSetter", "OnClickBuyAlbum");
            _popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnClickClosePopUp");
            _popUpWindow.SendMessage("PUYNButton", gameObject);
            _popUpWindow.SendMessage("CloseButtonDelete");
            _popUpWindow.SendMessage("Active", true);
        }

        /// <summary>
        /// ダイヤが足りないときの表示
        /// </summary>
        public void ConfirmAlbumNotEnoughDaia(IDictionary missionData)
        {
            _popUpWindow.SendMessage("Close");
            _popUpWindow.SendMessage("SetSize", "Small");
            _popUpWindow.SendMessage("PULabelTextReset");
            // Same layout as the purchase prompt, but with a single OK button that only closes the
            // window.
            _popUpWindow.SendMessage("PULabel", string.Format("ラブダイヤが足りません\n\n必要ラブダイヤ：{0}個\n所持ラブダイヤ：{1}個", missionData["condition"], missionData["user"]));
            _popUpWindow.SendMessage("PUOkButtonMethodSetter", "OnClickClosePopUp");
            _popUpWindow.SendMessage("PUOkButton", gameObject);
            _popUpWindow.SendMessage("CloseButtonDelete");
            _popUpWindow.SendMessage("Active", true);
        }

        /// <summary>
        /// 購入確認ではい：アルバム購入APIへ
        /// </summary>
        private void OnClickBuyAlbum()
        {
            // The confirmation is closed before the API call starts; the ids come from the last
            // ConfirmAlbumEnoughDaia call, or stay 0 if it never ran.
            _popUpWindow.SendMessage("Close");

            buyAlbumAccess.ConditionId = _conditionId;
            buyAlbumAccess.StoryBranchId = _storyBranchId;
            buyAlbumAccess.GetAlbumApiStart();
        }

        /// <summary>
        /// 購入完了の表示
        /// </summary>
        public void DisplayBuyCompletePopup(int storyBranchId)
        {
            _popUpWindow.SendMessage("Close");
            _popUpWindow.SendMessage("SetSize", "Small");
            _popUpWindow.SendMessage("PULabelTextReset");
            _popUpWindow.SendMessage("PULabel", "アルバムを購入しました！\nアルバムから見ることができます");
            _popUpWindow.SendMessage("PUOkButtonMethodSetter", "OnClickClosePopUp");
            _popUpWindow.SendMessage("PUOkButton", gameObject);
            _popUpWindow.SendMessage("CloseButtonDelete");
            _popUpWindow.SendMessage("Active", true);
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        private void OnClickClosePopUp()
        {
            _popUpWindow.SendMessage("Close");
        }

        /// <summary>
        /// 予期せぬエラーのポップアップ（アルバムのデータアクセスから）：タイトルへ
        /// </summary>
        private void OnClickGoToTopScene()
        {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
        }
    }
}
