/*
 * Applies the sky part id stored in TownMainData to the object tagged TownSky using AvatarUtility,
 * then moves that object to layer 0. Awake must run first, since it finds TownMainData by object
 * name and AvatarUtility on this same GameObject.
 */
namespace Town.MateMain
{
    using UnityEngine;

    public class TownSkySetter : MonoBehaviour
    {
        //タウンメイト基礎スクリプト
        private TownMainData TownMainData;

        //アバターユーティリティスクリプト
        private AvatarUtility AvatarUtility;
        
        private void Awake()
        {
            TownMainData = GameObject.Find("TownMainData").GetComponent<TownMainData>();
            AvatarUtility = gameObject.GetComponent<AvatarUtility>();
        }
        
        /// <summary>
        /// 空
        /// </summary>
        public void SetSky()
        {
   
            GameObject sky = GameObject.FindGameObjectWithTag(TownMainConfig.TownObject.TownSky.ToString());

            AvatarUtility.GetHouseNormalUISprite(sky,TownMainData.SkyPartsID.ToString(),1,null,string.Empty);
            // The layer is set after the sprite is applied.
            sky.layer = 0;

        }

    }

}
