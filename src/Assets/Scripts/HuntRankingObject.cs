/*
 * Fills one row of the hunt ranking list from a per-user dictionary. Initialize handles each field
 * the same way: a missing or null key, or a negative number, falls back to zero or hides the
 * related icon. It also renames the row's GameObject to its zero-padded rank and hides the visit
 * button on the player's own row. The visit button sends the stored SNS id back to the
 * HuntRankingController.
 */
using UnityEngine;

namespace Hunt
{
    public class HuntRankingObject : MonoBehaviour
    {
        // Gameobjectから直接は弄らない。インスペクタでパスを設定する。
        [SerializeField] private GameObject buttonVisit;

        [SerializeField] private UILabel labelrank;
        [SerializeField] private UILabel labelUserName;
        [SerializeField] private UILabel labelMissionClear;
        [SerializeField] private UILabel labelHuntItemName;
        [SerializeField] private UILabel labelHuntPoint;

        [SerializeField] private GameObject objectUserAvatar;

        [SerializeField] private UISprite spriteCrownIcon;
        [SerializeField] private UISprite spritePetIcon;

        // ランキングパネルコントローラ
        private HuntRankingController controller;

        // SNSID
        private int snsId;

        // ====================
        // インポート時に設定する項目
        // ====================
        // おねだり完遂テキスト
        private string TextMissionClearTitle = "おねだりクリア回数：";

        // おねだり完遂単位
        private string TextMissionClearUnit = "回";

        // 順位単位
        private string TextRankUnit = "位";

        // 王冠アイコン取得用SpriteName
        private string SpriteNameCrown = "IconRanking"; // 順位の数字を付けて【IconRanking1】【IconRanking2】【IconRanking3】として使用する。

        // ペットアイコン取得用SpriteName
        private string SpriteNamePet = "IconFriendPet";
        // =====================

        // ランキング生情報設定処理
        public void Initialize(UIDraggablePanel setDraggablePanel, HuntRankingController setHuntRankingController, System.Collections.IDictionary setUserData, string setHuntItemNamne)
        {
            // 親drag panelを取得
            GetComponent<UIDragPanelContents>().draggablePanel = setDraggablePanel;

            // コントローラを保持
            this.controller = setHuntRankingController;

            // SNSID
            if (!isEmpty(setUserData, "sns_id"))
            {
                // Convert.ToInt32 accepts numbers or numeric strings; any other string throws. A
                // negative id is clamped to 0.
                snsId = System.Convert.ToInt32(setUserData["sns_id"]);
                if (snsId < 0)
                {
                    snsId = 0;
                }
            }
            else
            {
                snsId = 0;
            }

            // おねだり完遂数
            if (!isEmpty(setUserData, "request_mission_count"))
            {
                int countMissionClear = System.Convert.ToInt32(setUserData["request_mission_count"]);
                if (countMissionClear < 0)
                {
                    countMissionClear = 0;
                }
                // The leading bracketed hex is an NGUI color tag. For a count of 5, the label
                // reads the title, then "5", then "回".
                labelMissionClear.text = "[5c4a54]" + TextMissionClearTitle + countMissionClear.ToString() + TextMissionClearUnit;
            }
            else
            {
                labelMissionClear.text = "[5c4a54]" + TextMissionClearTitle + "0" + TextMissionClearUnit;
            }

            // ハント特典名
            if (!setHuntItemNamne.Equals(string.Empty))
            {
                // setHuntItemNamne must not be null, because Equals is called on it. Only an empty
                // name switches to the fallback.
                labelHuntItemName.text = "[5c4a54]" + setHuntItemNamne;
            }
            else
            {
                // This fallback text carries no color tag, unlike the other labels.
                labelHuntItemName.text = "ハントポイント"; // テキスト未設定の場合
            }

            // ハント特典数
            if (!isEmpty(setUserData, "total_hunt_point"))
            {
                int pointHunt = System.Convert.ToInt32(setUserData["total_hunt_point"]);
                if (pointHunt < 0)
                {
                    pointHunt = 0;
                }
                // For 1200 points the label shows "1200pt" after the color tag.
                labelHuntPoint.text = "[5c4a54]" + pointHunt.ToString() + "pt";
            }
            else
            {
                labelHuntPoint.text = "[5c4a54]0pt";
            }


            // ユーザー名
            if (!isEmpty(setUserData, "first_name"))
            {
                labelUserName.text = System.Convert.ToString(setUserData["first_name"]);
            }
            else
            {
                labelUserName.text = string.Empty;
            }

            // 順位
            if (!isEmpty(setUserData, "ranking_number"))
            {
                int rank = System.Convert.ToInt32(setUserData["ranking_number"]);
                if (rank < 1)
                {
                    // Any rank below 1 becomes 0, so it displays as "0位".
                    rank = 0;
                }
                labelrank.text = rank.ToString() + TextRankUnit;

                // ゲーム内の表示順の順番にするためのゼロ埋め処理。
                string zero = string.Empty;
                // Pads the rank to three digits: 7 becomes "007", 42 becomes "042", and 123 stays
                // "123". Ranks of four or more digits get no padding, so name order matches rank
                // order only up to 999.
                for (int i = 3 - rank.ToString().Length; i > 0; i--)
                {
                    zero += "0";
                }
                gameObject.name = zero + rank.ToString();

                // 王冠アイコン。上位３名にのみ王冠が付く。
                if (rank <= 3)
                {
                    // Ranks 1 to 3 use sprites "IconRanking1" to "IconRanking3".
                    spriteCrownIcon.spriteName = SpriteNameCrown + rank.ToString();
                }
                else
                {
                    spriteCrownIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                // With no rank, the label shows only the unit and the crown is hidden.
                labelrank.text = TextRankUnit;
                spriteCrownIcon.gameObject.SetActive(false);
            }

            // ペットアイコン。ペットを持っている場合の設定。
            if (!isEmpty(setUserData, "m_pet_avatar_id") && !isEmpty(setUserData, "pet_type"))
            {
                int petAvatarId = System.Convert.ToInt32(setUserData["m_pet_avatar_id"]);
                int petType = System.Convert.ToInt32(setUserData["pet_type"]);
                if (petType > 0 && petAvatarId > 0)
                {
                    // For pet type 2 and avatar 15, the sprite name is "IconFriendPet2_15". Both
                    // values must be positive, or the icon is hidden.
                    spritePetIcon.spriteName = SpriteNamePet + petType.ToString() + "_" + petAvatarId.ToString();
                }
                else
                {
                    spritePetIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                spritePetIcon.gameObject.SetActive(false);
            }

            // 自分とパネルのユーザーが一緒の場合、訪問ボタンを非表示にする
            if (snsId == int.Parse(PlayerPrefs.GetString("sns_id")))
            {
                // The stored "sns_id" preference must parse as an int or int.Parse throws. A row
                // with no sns_id has snsId 0.
                buttonVisit.SetActive(false);
            }
            else
            {
                // 訪問ボタン
                buttonVisit.GetComponent<UIDragPanelContents>().draggablePanel = setDraggablePanel;
            }

            // アバターURL
            if (!isEmpty(setUserData, "avatar_url"))
            {
                // The image is loaded asynchronously into the avatar object, keeping its current
                // position and scale. Empty URLs are skipped.
                string urlAvatar = System.Convert.ToString(setUserData["avatar_url"]);
                if (urlAvatar != null && !urlAvatar.Equals(string.Empty))
                {
                    StartCoroutine(NGUIImageSetter.ImgSetUrl(urlAvatar, objectUserAvatar, objectUserAvatar.transform.localPosition, objectUserAvatar.transform.localPosition, objectUserAvatar.transform.localScale));
                }
            }
        }

        // 訪問ボタン処理
        private void OnVisitButton()
        {
            // 親のメソッド。SNSIDを引数。
            this.controller.OnVisitButton(this.snsId.ToString());
        }

        // データ空チェック
        private bool isEmpty(System.Collections.IDictionary checkData, string key)
        {
            // Returns true when the dictionary is null, the key is absent or the value is null. An
            // empty string still counts as present.
            if (checkData != null && checkData.Contains(key) && checkData[key] != null)
            {
                return false;
            }
            return true;
        }
    }
}
