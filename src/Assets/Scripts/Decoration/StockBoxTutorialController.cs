/*
 * Shows a tutorial popup once on start when UserData.IsFirstMissionAvatarReceive is true. The
 * popup gets a fixed label and the inspector's status id and value, so it can send the tutorial
 * status.
 */
using UnityEngine;

/// <summary>
/// 家具ストックボックスチュートリアルで発火させたい結果をセットするクラス
/// </summary>
public class StockBoxTutorialController : MonoBehaviour
{
    // チュートリアルステータスID
    public string tutorialStatusId;
    public int tutorialStatus;
    // チュートリアルステータスが0のときのチュートリアルラベル
    private string FirstVisitTutorialLabel = "プレゼントでもらったアイテムは\n受け取りBOXに届くよ♪\n受け取りBOXから受け取らないと\nアイテムは使用出来ないから注意してね！";

    private void Start()
    {
        if (UserData.IsFirstMissionAvatarReceive == true)
        {
            TutorialPopUpController tutorialPopupController = GameObject.Find("TutorialUtility").GetComponent<TutorialPopUpController>();
            // ポップアップウィンドウを生成
            tutorialPopupController.CreatePopUpWindow();
            // ポップアップウィンドウで表示するラベルをセットする
            tutorialPopupController.SetPopUpWindowLabel(FirstVisitTutorialLabel);
            // チュートリアルステータスを送るためのパラメータをセット
            tutorialPopupController.SetSendParams(tutorialStatusId, tutorialStatus);
            // ポップアップウィンドウを表示する
            tutorialPopupController.ActiveLargePopUpWindow();
            // デフォルトのラベル位置を微妙に調整する
            GameObject popWindowObj = GameObject.Find("Anchor/PopUpWindowDNGUI(Clone)");
            // The label is found by its clone name under the popup, so this must run after the
            // popup calls above have built it; the offset lifts it 40 units and brings it 20 units
            // forward in local space.
            popWindowObj.transform.FindChild("PULabel(Clone)").localPosition = new Vector3(0, 40, -20);
        }
    }
}
