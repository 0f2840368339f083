/*
 * Builds a pet mission popup. SetParam stores the pet item id and name, writes "mission_name" into
 * the title label, and turns each dictionary in "mission_list" into a RequestMissionPopUpPetItem
 * prefab under the item grid. Each row receives its entry together with the stored pet item id and
 * name. The grid is repositioned once after all rows are added. Awake must have found the title
 * label and grid before SetParam is called.
 */
using UnityEngine;
using System.Collections;

public class RequestMissionPopUpPet : MonoBehaviour {

	private const string ResourcesPathMissionPopUpPetItem = "RequestMission/RequestMissionPopUpPetItem";

	// APIデータキー：ミッション名
	private const string ApiRecieveDataKeyName = "mission_name";
	// APIデータキー：アイテムリスト（mission_list ごとに生成）
	private const string ApiRecieveDataKeyMissionList = "mission_list";
	// APIデータキー：ペットアイテムID
	private const string ApiRecieveDataKeyPetItemId = "pet_item_id";
	// APIデータキー：ペットアイテム名
	private const string ApiRecieveDataKeyPetItemName = "pet_item_name";

	// オブジェクト名：タイトルラベル
	private const string ObjectNameTitleLabel = "TitleLabel";
	// オブジェクト名：アイテムグリッド
	private const string ObjectNamePetItemGrid = "PetItemGrid";


	private UILabel titleLabel;
	private GameObject petItemGrid;


	/// <summary>
	/// Running counter that gives each row its child name (PetItem_0, PetItem_1, …); it restarts at
	/// zero on every SetItemList call.
	/// </summary>
	private int itemCount;

	private IDictionary missionParam;

	private int myPetItemId;
	private string myPetItemName = string.Empty;

	// Use this for initialization
	void Awake ()
	{
		titleLabel = transform.FindChild(ObjectNameTitleLabel).gameObject.GetComponent<UILabel>();
		petItemGrid = transform.FindChild(ObjectNamePetItemGrid).gameObject;
	}

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Sets the parameter.
	/// </summary>
	/// <param name="dictionary">Dictionary.</param>
	public void SetParam(IDictionary dictionary, int petItemId, string petItemName)
	{
		missionParam = dictionary;
		myPetItemId = petItemId;
		myPetItemName = petItemName;

		titleLabel.text = (string)missionParam[ApiRecieveDataKeyName];
		SetItemList((IList)missionParam[ApiRecieveDataKeyMissionList]);
	}

	/// <summary>
	/// Sets the item list.
	/// </summary>
	/// <param name="itemList">Item list.</param>
	private void SetItemList(IList itemList)
	{
		// Resetting here means a second call names its rows from PetItem_0 again; rows added
		// earlier are not removed by this method.
		itemCount = 0;

		AotSafe.ForEach<IDictionary>(itemList, item =>
		{
			AddList(item);
		});

		// Laying out after the loop positions every new row in a single pass instead of once per
		// row.
		petItemGrid.GetComponent<UIGrid>().Reposition();

	}


	/// <summary>
	/// Adds the list.
	/// </summary>
	/// <param name="item">Item.</param>
	private void AddList(IDictionary item)
	{
			GameObject obj = (GameObject)Instantiate(Resources.Load(ResourcesPathMissionPopUpPetItem),Vector3.zero,Quaternion.identity);
			obj.name = "PetItem_" + itemCount.ToString();
			obj.transform.parent = petItemGrid.transform;
			// The row's local z is set to the grid's own local z minus one.
			obj.transform.localPosition = new Vector3(0,0,petItemGrid.transform.localPosition.z - 1);
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.GetComponent<RequestMissionPopUpPetItem>().SetParam(item, myPetItemId, myPetItemName);

		itemCount++;

	}


}
