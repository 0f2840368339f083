/*
 * Keeps a lazily created, name-found singleton that carries one chosen search tab between users.
 * GetOpenTab returns the tab, resets it to Interior and destroys the manager, so the next Instance
 * access builds a new one.
 */
using UnityEngine;
using Item.User;

public class ItemListManager : MonoBehaviour {
	
	private static ItemListManager instance;

	private ItemConfig.ESearchType openTab;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static ItemListManager Instance {
		get {
			if (instance == null){

				GameObject obj =  GameObject.Find("ItemListManager");

				if(obj == null){
					obj = new GameObject();
					obj.AddComponent<ItemListManager>();
				}
				instance = obj.GetComponent<ItemListManager>();
			}

			return instance;
		}
	}

	void Awake () {

		// Lets Instance find this object by name with GameObject.Find.
		name = "ItemListManager";
	}
	
	public ItemConfig.ESearchType GetOpenTab ()
	{
		ItemConfig.ESearchType ret = openTab;
		openTab = ItemConfig.ESearchType.Interior;
		
		Destroy(this.gameObject);
		
		return ret;
	}
	
	public void SetOpenTab(ItemConfig.ESearchType tabType) {
		openTab = tabType;
	}
}
