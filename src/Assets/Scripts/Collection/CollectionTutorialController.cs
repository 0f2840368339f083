/*
 * On the first album visit, shows the large tutorial popup with the album explanation. It passes
 * tutorialStatusId and tutorialStatus to the popup controller found on the TutorialUtility object.
 */
using UnityEngine;

/**
 *図鑑チュートリアルを表示
 */
public class CollectionTutorialController : MonoBehaviour
{
	/** チュートリアルを表示するためのパラメータ */
	public string tutorialStatusId = "14";
	public int tutorialStatus = 1;

	private const string TextPopUpWindow = "ここではあなたが恋を進めたカレとの\n思い出が保存されるよ！\n\n保存されたストーリーやイラストは\nいつでもアルバムで読み返せるからね♪";

	void Start()
	{
		if(UserData.IsFirstAlbum)
		{
			TutorialPopUpController tutorialPopUpController
				= GameObject.Find("TutorialUtility").GetComponent<TutorialPopUpController>();
			tutorialPopUpController.CreatePopUpWindow();
			tutorialPopUpController.SetPopUpWindowLabel(TextPopUpWindow);
			tutorialPopUpController.SetSendParams(this.tutorialStatusId, this.tutorialStatus);
			tutorialPopUpController.ActiveLargePopUpWindow();
		}
	}
}
