/*
 * Builds one interior object for the second area in the same way as TownOneAreaInteriorSetter, but
 * with its positions shifted to x 50. It finds a floor inside a container, puts a new interior
 * prefab under it, places it by floor type, draws its "Img" child through AvatarUtility and links
 * its drag script to the scene's draggable camera. Awake must run before SetInterior, since it
 * fetches AvatarUtility.
 */
namespace Town.MateMain
{
    using UnityEngine;
    
    public class TownTwoAreaInteriorSetter : MonoBehaviour
    {
        //アバターユーティリティスクリプト
        private AvatarUtility AvatarUtility;
        
        /// <summary>
        /// インテリア(やぶれ防止後)
        /// </summary>
        private readonly Vector3 INTERIOR_POSITION = new Vector3(50, -5, -15);
        
        /// <summary>
        /// インテリア(裏)
        /// </summary>
        private readonly Vector3 BACK_INTERIOR_POSITION = new Vector3(50, 17, -15);

        

        private void Awake()
        {
            //アバターユーティリティスクリプト
            AvatarUtility = gameObject.GetComponent<AvatarUtility>();
        }
        
        /// <summary>
        /// インテリアのセット
        /// </summary>
        /// <param name='containerType'>Trans</param>
        public GameObject SetInterior(Transform containerType,string floorType,string floorName,int mTownPartsId,int level)
        {
          
            Transform roll = null;
            Transform floor = null;
            GameObject interior = null;
            GameObject img = null;
            UIDragCamera uiDragCamera = null;

            // A missing floorType or floorName child makes FindChild return null, and the
            // .gameObject access then throws.
            roll = containerType.FindChild(floorType).gameObject.transform;
            floor = roll.transform.FindChild(floorName).gameObject.transform;

            interior = (GameObject)Instantiate(Resources.Load("TownMainMate/Interior"), Vector3.zero, Quaternion.identity);
            interior.name = "Interior";
            interior.transform.parent = floor;

            // Sets the floor's parent to roll and roll's parent to containerType.
            interior.transform.parent.transform.parent = roll;
            interior.transform.parent.transform.parent.transform.parent = containerType.transform;



            // Only the exact string "SmallFloor" selects y -5; any other value falls to the back
            // position at (50, 17, -15).
            if (floorType == "SmallFloor")
            {
                interior.transform.localPosition = INTERIOR_POSITION;
            }
            else
            {
                interior.transform.localPosition = BACK_INTERIOR_POSITION;
            }

            // Reparenting keeps the world scale, so the local scale is forced back to 1.
            interior.transform.localScale = new Vector3(1,1,1);
          
            img = interior.transform.FindChild("Img").gameObject;
            AvatarUtility.GetHouseNormalUISprite(img, mTownPartsId.ToString(), level, null, string.Empty);


            uiDragCamera = interior.GetComponent<UIDragCamera>();
            // Takes the first UIDraggableCamera in the scene.
            uiDragCamera.draggableCamera = FindObjectOfType<UIDraggableCamera>();

            return interior;
        }
        
    }

}
