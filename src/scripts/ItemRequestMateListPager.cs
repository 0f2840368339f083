/*
 * Sends its stored page number to the item-request mate list controller's OnPagerButton, finding
 * the controller by the name of its cloned panel.
 */
using UnityEngine;
using System.Collections;

public class ItemRequestMateListPager : MonoBehaviour
{
	private const string ObjectNameItemRequestMateListPanel  = "ItemRequestMateListPanel(Clone)";
	
	private int page = 1;
	
	void OnButtonPager()
	{
		ItemRequestMateListController ctrl = GameObject.Find(ObjectNameItemRequestMateListPanel)
			.GetComponent<ItemRequestMateListController>();
		ctrl.SendMessage((string)"OnPagerButton", this.page);
	}
	
	private IEnumerator setPage(int pageNum)
	{
		this.page = pageNum;
		yield return null;
	}
}
