// Stand-in for the EZGUI-like scroll list (UIScrollList, UIScrollObjectBase): Initialize(list) makes one row under the
// list from its row prefab for each item and hands the item to the row's UIScrollObjectBase; nothing is drawn or scrolled.
using System.Collections;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public GameObject scrollObject;

	public IEnumerator Initialize(IList list)
	{
		if (list == null)
			yield break;
		for (int i = 0; i < list.Count; i++)
		{
			GameObject row = (GameObject)Instantiate(scrollObject);
			row.name = scrollObject.name + i;
			row.transform.parent = transform;
			UIScrollObjectBase item = row.GetComponent<UIScrollObjectBase>();
			if (item != null)
				item.Initialize(list[i] as IDictionary);
			yield return null;
		}
	}
}

public abstract class UIScrollObjectBase : MonoBehaviour
{
	public abstract void Initialize(IDictionary setData);
}
