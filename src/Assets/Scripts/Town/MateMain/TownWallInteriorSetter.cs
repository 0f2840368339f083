/*
 * Puts wallpaper sprites on every active object tagged TownWall, choosing the item id from
 * TownMainData by the wall's name. Each fixed garden or main wall gets a set item and level. Any
 * other wall is treated as an extra room whose number is read from its name. It is drawn only if
 * that number is below extendNum, and hidden otherwise.
 */
namespace Town.MateMain
{
    using UnityEngine;

    public class TownWallInteriorSetter : MonoBehaviour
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




      /*
       * 壁紙をセットしていく
       */
      public void SetWallAll(int extendNum)
      {
 
        // FindGameObjectsWithTag returns only active objects, so a room wall hidden by an earlier
        // call is not found again, and a later, larger extendNum cannot show it.
        GameObject[] walls = GameObject.FindGameObjectsWithTag(TownMainConfig.TownObject.TownWall.ToString());


        for (int i = 0; i < walls.Length; i++)
        {
          //---------壁セット------------//
          if (walls[i].name == TownMainConfig.TownWall.Garden_0.ToString())
          {
            AvatarUtility.GetHouseNormalUISprite(walls[i], TownMainData.GardenWallMHouseItemID.ToString(), 1, null, string.Empty);

          }
          else if (walls[i].name == TownMainConfig.TownWall.Main_1.ToString())
          {
            AvatarUtility.GetHouseNormalUISprite(walls[i], TownMainData.TownWallMHouseItemID.ToString(), 1, null, string.Empty);

          }
          else if (walls[i].name == TownMainConfig.TownWall.Main_3.ToString())
          {
            // Main_3 uses the same town wall item as Main_1, but at level 3.
            AvatarUtility.GetHouseNormalUISprite(walls[i], TownMainData.TownWallMHouseItemID.ToString(), 3, null, string.Empty);

          }
          //増える部屋の壁
          else
          {
            string objName = walls[i].name;
            string intName = string.Empty;
            // Cuts off "room".Length + 1 = 5 characters, so the name "room_2" leaves "2". The name
            // must have this prefix plus one separator character.
            intName = objName.Remove(0, "room".Length + 1);

            // Convert.ToInt32 throws a FormatException if the rest of the name is not a whole
            // number.
            int roomID = System.Convert.ToInt32(intName);
              
            // Rooms 0 to extendNum - 1 are drawn; with extendNum 2, room_0 and room_1 are drawn
            // and room_2 is hidden; with extendNum 0, every room wall is hidden.
            if (roomID <= extendNum - 1)
            {
              AvatarUtility.GetHouseNormalUISprite(walls[i], TownMainData.GetRoomWallMHouseItemID(roomID).ToString(), 1, null, string.Empty);

            }
            else
            {
              walls[i].SetActive(false);
            }

          }
        }
      }

    }

}
