/*
 * Places the grade-up icon above an interior at a height chosen from the interior's category,
 * using the same table as the gray icon. When grade-up conditions are met in Normal update mode,
 * it opens the grade-up popup. It may also move a request-mission tutorial forward by one step.
 */
using UnityEngine;

namespace Town.Main {
public class GradeUpIcon : MonoBehaviour {
	
	#region 変数宣言
	
	private TownMainData TownMainData;
	private TownMainInterior TownMainInterior;
    private TownMainController townMainController;
	
	private AvatarUtility AvatarUtility;
	#endregion

	
	void Awake ()
	{
		TownMainData = new TownMainData();
		this.AvatarUtility = GameObject.Find ("TownMainController").GetComponent<AvatarUtility> ();
        // Both components come from the same object named TownMainController.
        townMainController=GameObject.Find("TownMainController").GetComponent<TownMainController>();
	}

	// Use this for initialization
	void Start ()
	{
		// This is cached before positioning, and OnGradeUpAchieve relies on it.
		TownMainInterior = transform.parent.gameObject.GetComponent<TownMainInterior>();
		
		// An unlisted category id leaves the icon's position as it is.
		switch(TownMainData.GetInteriorCategoryId(transform.parent.transform.parent.transform))
		{
			// 猫雑貨
			case 10:
				transform.localPosition = new Vector3(0,40f,-40f);
				break;
					
			// 紅茶専門店
			case 2:
			// 異世界雑貨店
			case 3:
			// 花屋
			case 7:
			// 帽子屋さん
			case 8:
				transform.localPosition = new Vector3(0,70f,-40f);
				break;
				
			// サーカス
			case 11:
				transform.localPosition = new Vector3(0,100f,-40f);
				break;
					
			// メイドカフェ
			case 4:
			// コスプレ屋
			case 6:
			// ゆるキャラ屋
			case 9:
				transform.localPosition = new Vector3(0,150f,-40f);
				break;
					
			// 占い屋
			case 5:
				transform.localPosition = new Vector3(0,180f,-40f);
				break;
					
			default:
				break;
		}
		
	}

	//グレードアップ条件クリア時発火
	void OnGradeUpAchieve()
	{
        if (townMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Normal)
        
        {
		    TownMainInterior.instantiateGradeUpPopUpWindow();
		    TownMainInterior.SetGradeUpPopUpWindow();

            //チュートリアル進行度
            if (PlayerPrefs.GetInt("is_tutorial_mission") == 1 && PlayerPrefs.GetInt("reqeust_mission_type") == 1 && PlayerPrefs.GetInt("tutorial_request_mission_step") == 1)
            {
                PlayerPrefs.SetInt("tutorial_request_mission_step", 2);
            }
        }
	}
	

}

}
