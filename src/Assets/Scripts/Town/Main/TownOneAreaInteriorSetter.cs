/*
 * Builds one interior item inside a town floor slot. It clones BaseInteriorObject under the named
 * floor, positions it by floor type, sizes its box collider by category, and loads its sprite
 * through AvatarUtility. AvatarUtility is fetched in Awake, so SetInterior must run after Awake.
 * The returned clone is also linked to the scene's draggable camera.
 */
using UnityEngine;

/// <summary>
/// １エリアにインテリアを設定するクラスです。
/// </summary>
namespace Town.Main
{
	public class TownOneAreaInteriorSetter : MonoBehaviour
	{
		private AvatarUtility AvatarUtility;
		public GameObject BaseInteriorObject = null;
		private readonly Vector3 INTERIOR_POSITION = new Vector3(0, -5, -15);
		private readonly Vector3 BACK_INTERIOR_POSITION = new Vector3(0, 17, -15);
		
	    /// <summary>
	    /// Indexed by categoryId - 2, so category 2 uses the first entry and category 11 the tenth;
	    /// colliderPosition uses the same index.
	    /// </summary>
	    private Vector3[] colliderSize = new Vector3[] {
			new Vector3(80, 100, 50), // レイヤー1
			new Vector3(80, 100, 50), // レイヤー2
			new Vector3(80, 210, 50), // レイヤー3
			new Vector3(80, 260, 50), // レイヤー4
			new Vector3(80, 210, 50), // レイヤー5
			new Vector3(80, 100, 50), // レイヤー6
			new Vector3(80, 100, 50), // レイヤー7
			new Vector3(80, 210, 50), // レイヤー8
			new Vector3(80, 100, 50), // レイヤー9
			new Vector3(80, 130, 50), // レイヤー10
		};
		
	    private Vector3[] colliderPosition = new Vector3[] {
			new Vector3(0,  -50, 0), // レイヤー1
			new Vector3(0,  -50, 0), // レイヤー2
			Vector3.zero, // レイヤー3
			new Vector3(0,    15, 0), // レイヤー4
			Vector3.zero, // レイヤー5
			new Vector3(0,  -50, 0), // レイヤー6
			new Vector3(0,  -50, 0), // レイヤー7
			Vector3.zero, // レイヤー8
			new Vector3(0,  -50, 0), // レイヤー9
			new Vector3(0,  -20, 0), // レイヤー10
		};

		void Awake() {
            this.AvatarUtility = this.gameObject.GetComponent<AvatarUtility>();
		}

		/// <summary>
		/// インテリアを設定する。
		/// </summary>
		/// <returns>The interior.</returns>
		/// <param name="containerType">インテリアの入れ物ｓｍｆｌｏｏｒorｂｉｇｆロゥ</param>
		/// <param name="floorType">親floorオブジェクト</param>
		/// <param name="floorName">親flor.00オブジェクト</param>
		/// <param name="mTownPartsId">インテリアID</param>
		/// <param name="categoryId">カテゴリID</param>
		public GameObject SetInterior(Transform containerType, string floorType, string floorName, int mTownPartsId, int level, int categoryId) {
			Transform commonTransform = null;
			Transform interiorTransform = null;
			GameObject baseInteriorClone = null;
			GameObject imgObject = null;
			UIDragCamera uIDragCamera = null;
			// FindChild returns null for a missing name, so floorType and floorName must exist
			// under containerType or the chained calls throw.
			commonTransform = (containerType.FindChild(floorType)).gameObject.transform;
			interiorTransform =(commonTransform.transform.FindChild(floorName)).gameObject.transform;
			baseInteriorClone = (GameObject) Instantiate(BaseInteriorObject, Vector3.zero, Quaternion.identity);
			baseInteriorClone.name = "Interior";
			baseInteriorClone.transform.parent = interiorTransform;
			baseInteriorClone.transform.parent.transform.parent = commonTransform;
			baseInteriorClone.transform.parent.transform.parent.transform.parent = containerType.transform;
			// Only "SmallFloor" uses the front position (y -5); any other floor type uses the back
			// position (y 17).
			if (floorType == "SmallFloor") {
				baseInteriorClone.transform.localPosition = INTERIOR_POSITION;
			} else {
				baseInteriorClone.transform.localPosition = BACK_INTERIOR_POSITION;
			}
			baseInteriorClone.transform.localScale = new Vector3(1, 1, 1);
			// Category 0 keeps the prefab's own collider size and centre; any other categoryId
			// must be between 2 and 11 to index the arrays.
			if (categoryId != 0) {
				baseInteriorClone.GetComponent<BoxCollider>().size = colliderSize[categoryId - 2];
				baseInteriorClone.GetComponent<BoxCollider>().center = colliderPosition[categoryId - 2];
			}
			imgObject = (GameObject) baseInteriorClone.transform.FindChild("Img").gameObject;

			// assetbundle化対応
			if (PlayerPrefs.GetInt("is_texture_grouping") == 1) {			
				// atlasprefab読み込みとリストへのプール処理
				E_TYPE prefabKey;
				if (floorType == "SmallFloor") {
					prefabKey = E_TYPE.Front1;
				} else {
					prefabKey = E_TYPE.Back1;
				}
				this.AvatarUtility.GetHouseNormalUISprite(prefabKey, imgObject, mTownPartsId.ToString(), level, null, string.Empty); // スモール／ビッグ			
			} else {
				this.AvatarUtility.GetHouseNormalUISprite(imgObject, mTownPartsId.ToString(), level, null, string.Empty); // スモール／ビッグ			
			}

			// Gives the clone's UIDragCamera the first UIDraggableCamera found in the scene, so
			// dragging on the interior moves that camera.
			uIDragCamera = baseInteriorClone.GetComponent<UIDragCamera>();
			uIDragCamera.draggableCamera = GameObject.FindObjectOfType<UIDraggableCamera>();
			return baseInteriorClone;
		}
	}
}
