/*
 * Fills the MateList/Grid child with one TestMate prefab per dictionary in the passed list. Each
 * row is named Mate_n from a running counter and sent its dictionary through SetParam. The grid is
 * repositioned once after all rows are added.
 */
using UnityEngine;
using System.Collections;

public class TestMateList : MonoBehaviour {

	// リソースパス：TestMate
	private const string ResourcesPathTestMate = "RequestMission/TestMate";

	// オブジェクト名：MateList/Grid
	private const string ObjectNameGrid = "MateList/Grid";

	private GameObject grid;

	private int mateCount;

	// Use this for initialization
	void Awake ()
	{
		GameObject mateList = transform.FindChild("MateList").gameObject;
		grid = mateList.transform.FindChild("Grid").gameObject;
		
	}
	
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}
	

	public void SetMateList(IList mateList)
	{
		// Restarting at zero means a second call names its rows from Mate_0 again.
		mateCount = 0;

		AotSafe.ForEach<IDictionary>(mateList, mate =>
		{
			AddList(mate);
		});
		
		grid.GetComponent<UIGrid>().Reposition();


	}

	private void AddList(IDictionary mate)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(ResourcesPathTestMate),Vector3.zero,Quaternion.identity);
		obj.name = "Mate_" + mateCount.ToString();
		obj.transform.parent = grid.transform;
		obj.transform.localPosition = new Vector3(0,0,grid.transform.localPosition.z - 1);
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.SendMessage("SetParam", mate);
		mateCount++;
	}


}
