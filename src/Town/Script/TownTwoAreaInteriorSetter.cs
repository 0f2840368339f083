/*
 * Creates an interior from a template object under a named floor and slot of a container, and
 * places it at a front or back offset. It then sizes the interior's tap collider by category,
 * loads its sprite through AvatarUtility, and links its drag component to the scene's draggable
 * camera. AvatarUtility is fetched in Awake from the same GameObject, so Awake must run before
 * SetInterior.
 */
using UnityEngine;

namespace Town.Main
{
	public class TownTwoAreaInteriorSetter : MonoBehaviour
	{
		private AvatarUtility AvatarUtility;
		public GameObject BaseInteriorObject;

		private readonly  Vector3 INTERIOR_POSITION = new Vector3(50F, -5F, -15F);
		private readonly Vector3 BACK_INTERIOR_POSITION = new Vector3(50F, 17F, -15F);

		//インテリアのカテゴリ順に並べている
		private  Vector3[] colliderSize = new Vector3[]
		{
			new Vector3(180F, 100F, 50F),
			new Vector3(180F, 100F, 50F),
			new Vector3(180F, 100F, 50F),
			new Vector3(180F, 100F, 50F),
			new Vector3(180F, 175F, 50F),
			new Vector3(180F, 100F, 50F),
			new Vector3(180F, 100F, 50F),
			new Vector3(180F, 100F, 50F),
			new Vector3(180F, 100F, 50F),
			new Vector3(180F, 130F, 50F),
		};

		/// <summary>
		/// Both tables have ten entries indexed by categoryId minus 2, covering categories 2 to 11.
		/// For example, category 6 reads index 4 and gets a 180x175 box centered at zero. Category
		/// 11 reads index 9 and gets 180x130 centered at y -20.
		/// </summary>
		private Vector3[] colliderPosition = new Vector3[]
		{
			new Vector3(0F, -50F, 0F),
			new Vector3(0F, -50F, 0F),
			new Vector3(0F, -50F, 0F),
			new Vector3(0F, -50F, 0F),
			Vector3.zero,
			new Vector3(0F, -50F, 0F),
			new Vector3(0F, -50F, 0F),
			new Vector3(0F, -50F, 0F),
			new Vector3(0F, -50F, 0F),
			new Vector3(0F, -20F, 0F),
		};

		private void Awake()
		{
			AvatarUtility = gameObject.GetComponent<AvatarUtility>();
		}

		public GameObject SetInterior(Transform containerType, string floorType, string floorName, int mTownPartsId, int level, int categoryId)
		{
			Transform floor = null;
			Transform interiorObject = null;
			GameObject interior = null;
			GameObject img = null;

			//インテリアを置くコンテナを指定する
			floor = containerType.FindChild(floorType).gameObject.transform;
			interiorObject = floor.transform.FindChild(floorName).gameObject.transform;

			//インテリアを生成
			interior = Instantiate(BaseInteriorObject, Vector3.zero, Quaternion.identity) as GameObject;
			interior.name = "Interior";
			// Setting transform.parent keeps the world position, so local position and scale are
			// assigned only after all parenting is done.
			interior.transform.parent = interiorObject;
			
			// The found slot is re-attached under floor, and floor under containerType, so the
			// chain runs interior, slot, floor, container.
			interior.transform.parent.transform.parent = floor;

			interior.transform.parent.transform.parent.transform.parent = containerType.transform;

			if (floorType == "SmallFloor") {
				interior.transform.localPosition = INTERIOR_POSITION;
			} else {
				interior.transform.localPosition = BACK_INTERIOR_POSITION;
			}

			//縮尺調整
			interior.transform.localScale = new Vector3(1F, 1F, 1F);
			
			//タップ範囲をテーブルのサイズに合わせる
			if(categoryId != 0) {
				// Category 0 leaves the template's collider as it is; any other value must be 2 to
				// 11. On a "Floor", category 10 gets a square 180x180 box but keeps the shared
				// center at index 8, (0, -50, 0).
				if(floorType == "Floor" && categoryId == 10){
					interior.GetComponent<BoxCollider>().size = new Vector3(180F, 180F, 50F);
					interior.GetComponent<BoxCollider>().center = colliderPosition[categoryId-2];
				} else {
					interior.GetComponent<BoxCollider>().size = colliderSize[categoryId-2];
					interior.GetComponent<BoxCollider>().center = colliderPosition[categoryId-2];
					}
			}

			//インテリアの画像を変更
			img = interior.transform.FindChild("Img").gameObject;
			// When texture grouping is on in PlayerPrefs, the sprite variant follows the same
			// front/back split as the position: SmallFloor uses Front2 and anything else uses
			// Back2.
			if (PlayerPrefs.GetInt("is_texture_grouping") == 1)
			{
				E_TYPE e_type = E_TYPE.Front2;
				if (floorType != "SmallFloor")
				{
					e_type = E_TYPE.Back2;
				}
				AvatarUtility.GetHouseNormalUISprite(e_type,img, mTownPartsId.ToString(), level);
			}
			else
			{
				AvatarUtility.GetHouseNormalUISprite(img, mTownPartsId.ToString(), level);
			}

			//ドラッグでカメラが動かないようにカメラを指定しておく
			UIDragCamera uiDragCamera = interior.GetComponent<UIDragCamera>();
			UIDraggableCamera uiDraggableCamera;
			uiDraggableCamera = FindObjectOfType(typeof(UIDraggableCamera)) as UIDraggableCamera;
			uiDragCamera.draggableCamera = uiDraggableCamera;
			return interior;
		}
	}
}
