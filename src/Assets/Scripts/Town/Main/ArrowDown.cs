/*
 * Sets and reads the sprite name of the "Background" child to show an arrow colour. The colour
 * enum's member name is used directly as the sprite name.
 */
using UnityEngine;

namespace Town.Main
{
    public class ArrowDown : MonoBehaviour
    {
        //spriteControl
        UISprite spriteColor = new UISprite();

        // Use this for initialization
        void Start()
        {
            // The "Background" child must exist with a UISprite.
            spriteColor = gameObject.transform.FindChild("Background").GetComponent<UISprite>();
        }

        /// <summary>
        /// カラーを変更する
        /// </summary>
        public void SwitchColor(TownMainConfig.ArrowColor colorType)
        {
            // Enum ToString gives the member name, so the atlas needs a sprite with exactly that
            // name.
            spriteColor.spriteName = colorType.ToString();
        }

        /// <summary>
        /// スプライト名を返す
        /// </summary>
        /// <returns>スプライト名</returns>
        public string GetSpriteName()
        {
            return spriteColor.spriteName;
        }

    }

}
