/*
 * Places a gray grade-up icon above an interior at a height set by the interior's category. When
 * grade-up conditions are not met and the town is in Normal update mode, it fills a popup saying
 * how many points are still missing. Awake creates its own TownMainData and finds the scene
 * controller. Start positions the icon and caches the TownMainInterior on the parent. Building the
 * popup relies on that interior to create, size and show the window, with labels found by name in
 * between.
 */
using UnityEngine;

namespace Town.Main {
public class GradeUpGrayIcon : MonoBehaviour {

	#region 変数宣言

	private GameObject PopUpWindowClone;

	private TownMainData townMainData;
    private TownMainController townMainController;
    private TownMainInterior townMainInterior;

	#endregion

	void Awake ()
	{
		townMainData = new TownMainData();
        // Needs a GameObject named TownMainController in the scene, or GetComponent is called on a
        // null result.
        townMainController=GameObject.Find("TownMainController").GetComponent<TownMainController>();
	}

	// Use this for initialization
	void Start ()
	{
		// The grandparent transform is the interior being checked. For example, category 10 puts
		// the icon at y 40 and category 5 at y 180. Any unlisted id leaves the current position as
		// it is.
		switch(townMainData.GetInteriorCategoryId(transform.parent.transform.parent.transform))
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

        // The handlers below use this reference, so they depend on Start having already run.
        townMainInterior = transform.parent.gameObject.GetComponent<TownMainInterior>();
	}

	//グレードアップ条件未達成
	void OnGradeUpUnAchieve()
	{
        // In any other update mode the call does nothing.
        if (townMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Normal)
        {
            // The window is created and sized before the name lookups below, so the labels they
            // search for exist by then.
            townMainInterior.instantiateGradeUpPopUpWindow();

            townMainInterior.SetSizeGradeUpGrayPopUpWindow();

            GameObject gradeUpGrayPopUp;
            gradeUpGrayPopUp = GameObject.Find("CoinInfo1");
            GameObject gradeUpGrayPopUp2;
            gradeUpGrayPopUp2 = GameObject.Find("CoinInfo2");
            GameObject gradeUpGrayPopUp3;
            gradeUpGrayPopUp3 = GameObject.Find("CoinIcon3");
            GameObject gradeUpGrayPopUp4;
            gradeUpGrayPopUp4 = GameObject.Find("TitleLable");
            GameObject gradeUpGrayPopUp5;
            gradeUpGrayPopUp5 = GameObject.Find("WarningLabel");
            GameObject gradeUpGrayPopUp6;
            gradeUpGrayPopUp6 = GameObject.Find("FarmLabel1");
            GameObject gradeUpGrayPopUp7;
            gradeUpGrayPopUp7 = GameObject.Find("FarmLabel2");

            // The shortfall is the interior's required points minus the stored appli_point. For
            // example, 500 required and 320 held shows 180. A negative value is shown as is.
            int appPoint = townMainData.GetInteriorLevelupPointCondition(this.transform.parent.transform.parent) - PlayerPrefs.GetInt("appli_point");

            gradeUpGrayPopUp4.GetComponent<UILabel>().text = string.Format("[5c4a54]" + townMainData.GetInteriorName(this.transform.parent.transform.parent) + "のグレードアップ[5c4a54]");
            gradeUpGrayPopUp5.GetComponent<UILabel>().text = string.Format("[f7398e]が不足しています[f7398e]");
            gradeUpGrayPopUp.GetComponent<UILabel>().text = string.Format("[5c4a54]あと[5c4a54]");
            gradeUpGrayPopUp2.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}でグレードアップできます[5c4a54]",appPoint);

            // With the farm button disabled, the two farm labels keep their current text and only
            // CoinIcon3 is hidden.
            if (UserData.IsBtnFarmEnable)
            {
                gradeUpGrayPopUp6.GetComponent<UILabel>().text = string.Format("[5c4a54]畑で[5c4a54]");
                gradeUpGrayPopUp7.GetComponent<UILabel>().text = string.Format("[5c4a54]を獲得しに行きますか？[5c4a54]");
            }
            else
            {
                gradeUpGrayPopUp3.SetActive(false);
            }

            // The popup is made visible only after all of its labels have been filled.
            townMainInterior.GradeUpPopActive();
            
        }

	}
	
	//OkButtonが押されたとき発火
	void OnOkGradeUp()
	{
        // Handling of the OK press is left to the parent interior.
        townMainInterior.OnOkButtonGrayGradeUp();
	}
	
}

}
