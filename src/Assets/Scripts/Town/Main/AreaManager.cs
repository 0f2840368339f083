/*
 * Controls one background overlay sprite for an interior area, choosing between two sprite names
 * and showing or hiding the object according to the town edit mode. areaId and the grandparent's
 * name decide whether the overlay applies at all: Up areas only under "Floor", Under areas only
 * under "SmallFloor". In change mode, InteriorSetFlg and the parent's part area id from
 * TownMainData pick the sprite. Move, trial and item modes share one rule based on
 * InteriorAreaSetFlg. Normal mode always hides the overlay.
 */
using UnityEngine;

namespace Town.Main
{
    public class AreaManager : MonoBehaviour
    {
        // 基礎背景系呼び出し用変数
        UISprite sprite = new UISprite();

        // キャラ呼び出し用
        TownMainData data = new TownMainData();
        
        private bool interiorSetFlg = false;
        /// <summary>
        /// Write-only. It is read only by ChangeModeBackGround.
        /// </summary>
        public bool InteriorSetFlg
        {
            set { this.interiorSetFlg = value; }
        }

        private bool interiorAreaSetFlg = false;
        public bool InteriorAreaSetFlg
        {
            get { return this.interiorAreaSetFlg; }
            set { this.interiorAreaSetFlg = value; }
        }

        //イベントから情報を受け取る変数
        private int areaId = 0;
        /// <summary>
        /// Must be set before any mode method runs. The default of 0 is compared against the
        /// Config.InteriorType values.
        /// </summary>
        public int AreaId
        {
            set { this.areaId = value; }
        }

        void Awake()
        {
            // Replaces the field's initial value with the UISprite on this GameObject, which every
            // mode method then uses.
            sprite = gameObject.transform.GetComponent<UISprite>();
        }

        /// <summary>
        /// Use this for initialization
        /// </summary>
        void Start()
        {

        }

        /// <summary>
        /// 背景のタイプを確認する
        /// </summary>
        /// <returns>結果</returns>
        private bool checkInteriorType()
        {
            bool result = false;

            // Any areaId other than the four listed returns false, so the overlay is hidden in
            // every mode.
            switch (areaId)
            {
                case (int)Config.InteriorType.UpRight:
                case (int)Config.InteriorType.UpLeft:
                    // Needs a grandparent; the name must match exactly, case included.
                    if (gameObject.transform.parent.transform.parent.name == "Floor") { result = true; }
                    break;
                case (int)Config.InteriorType.UnderRight:
                case (int)Config.InteriorType.UnderLeft:
                    if (gameObject.transform.parent.transform.parent.name == "SmallFloor") { result = true; }
                    break;
            }
            
            return result;
        }

        /// <summary>
        /// 通常の背景を表示する
        /// </summary>
        public void NormalModeBackGround()
        {
            //スプライト名を初めから入れる
            sprite.name = "BgLivingInteriormove";

            // The overlay is hidden in normal mode whatever the flags are.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// ムーブモード時の背景を表示する
        /// </summary>
        public void MovaModeBackGround()
        {
            if (this.checkInteriorType())
            {
                // Example: an Up area under "Floor" with InteriorAreaSetFlg true shows
                // "BgLivingInteriorno"; with the flag false it shows "BgLivingInteriormove".
                if (this.interiorAreaSetFlg)
                {
                    sprite.spriteName = "BgLivingInteriorno";
                }
                else
                {
                    sprite.spriteName = "BgLivingInteriormove";
                }

                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// チェンジモード時の背景を表示する
        /// </summary>
        public void ChangeModeBackGround()
        {
            if (this.checkInteriorType())
            {
                switch (areaId)
                {
                    case (int)Config.InteriorType.UpRight:
                    case (int)Config.InteriorType.UnderRight:
                        // Right areas: with InteriorSetFlg true, "move" is shown only when the
                        // parent's part area id is UpRight or UnderRight, otherwise "no". With the
                        // flag false, "no" is always shown.
                        if (this.interiorSetFlg)
                        {
                            // GetPartAreaId may be called twice with the same parent, once for
                            // each comparison.
                            if (data.GetPartAreaId(transform.parent) == (int)Config.InteriorType.UpRight)
                            {
                                sprite.spriteName = "BgLivingInteriormove";

                            }
                            else if (data.GetPartAreaId(transform.parent) == (int)Config.InteriorType.UnderRight)
                            {
                                sprite.spriteName = "BgLivingInteriormove";

                            }
                            else
                            {
                                sprite.spriteName = "BgLivingInteriorno";

                            }
                        }
                        else
                        {
                            sprite.spriteName = "BgLivingInteriorno";
                        }

                        break;
                    case (int)Config.InteriorType.UpLeft:
                    case (int)Config.InteriorType.UnderLeft:
                        // Left areas follow the same rule with UpLeft and UnderLeft, but when
                        // InteriorSetFlg is false they also check InteriorAreaSetFlg. For example,
                        // UnderLeft with the flags false and true shows "move", while UpRight with
                        // the same flags shows "no".
                        if (this.interiorSetFlg)
                        {
                            if (data.GetPartAreaId(transform.parent) == (int)Config.InteriorType.UpLeft)
                            {
                                sprite.spriteName = "BgLivingInteriormove";

                            }
                            else if (data.GetPartAreaId(transform.parent) == (int)Config.InteriorType.UnderLeft)
                            {
                                sprite.spriteName = "BgLivingInteriormove";

                            }
                            else
                            {
                                sprite.spriteName = "BgLivingInteriorno";

                            }
                        }
                        else if (this.interiorAreaSetFlg)
                        {
                            sprite.spriteName = "BgLivingInteriormove";

                        }
                        else
                        {
                            sprite.spriteName = "BgLivingInteriorno";
                        }

                        break;
                }

                // Shown whenever the area type matches the floor, whichever sprite was chosen.
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// トライアルモード時の背景を表示する
        /// </summary>
        public void TrialModeBackGround()
        {
            // Trial mode uses exactly the move-mode rule.
            this.MovaModeBackGround();
        }

        /// <summary>
        /// アイテムモード時の背景を表示する
        /// </summary>
        public void ItemModeBackGround()
        {
            // Item mode uses exactly the move-mode rule.
            this.MovaModeBackGround();
        }
    }

}
