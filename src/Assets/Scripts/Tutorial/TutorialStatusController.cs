/*
 * Applies a finished tutorial step to the client-side UserData flags once the server has accepted
 * it; TutorialDataAccess calls UpdateUserDataStatus from its update callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialStatusController : MonoBehaviour 
{
    /// <summary>
    /// Ids are two-digit, zero-padded strings compared as text, so "2" does not match "02".
    /// </summary>
    private const string TutorialStatus01 = "01";

    private const string TutorialStatus02 = "02";

    private const string TutorialStatus03 = "03";

    private const string TutorialStatus04 = "04";

    private const string TutorialStatus05 = "05";

    private const string TutorialStatus06 = "06";

    private const string TutorialStatus07 = "07";

    private const string TutorialStatus08 = "08";

    private const string TutorialStatus09 = "09";

    private const string TutorialStatus10 = "10";

    private const string TutorialStatus11 = "11";

    private const string TutorialStatus12 = "12";

    private const string TutorialStatus13 = "13";

    private const string TutorialStatus14 = "14";

    private const string TutorialStatus15 = "15";

    private const string TutorialStatus16 = "16";

    private const string TutorialStatus17 = "17";

    private const string TutorialStatus18 = "18";

    private const string TutorialStatus19 = "19";

    private const string TutorialStatus20 = "20";

    private const string TutorialStatus21 = "21";

    private const string TutorialStatus22 = "22";

    private const string TutorialStatus23 = "23";

    private const string TutorialStatus24 = "24";

    private const string TutorialStatus25 = "25";

    private const string TutorialStatus26 = "26";

    private const string TutorialStatus27 = "27";

    private const string TutorialStatus28 = "28";

    private const string TutorialStatus29 = "29";

    private const string TutorialStatus30 = "30";

	private static Dictionary<string, int> ym;

	/// <summary>
	/// Updates the user data status.
	/// Tutorial_Status_Itemsに登録してあるstatus値に対応する
	/// 1ずつ値を取る場合はこのメソッドを使う
	/// 値が1、4などの終了値が変わる場合は、別途実装してください
	/// </summary>
	/// <param name="tutorialStatusId">Tutorial_Status_Itemsに登録してあるTutorial_Status_Id</param>
	/// <param name="tutorialStatus">Tutorial_Status_Itemsに登録してあるStatus</param>
	public void UpdateUserDataStatus(string tutorialStatusId, int tutorialStatus)
	{
		// The switch uses the id alone. Ids with no case, such as 01 or 30, leave UserData
		// unchanged, and each handled id clears one first-time flag. 02 is the only id that sets a
		// second flag.
		switch(tutorialStatusId)
		{
		case TutorialStatus12:
			UserData.IsFirstCloset = false;
			break;
		case TutorialStatus14:
			UserData.IsFirstAlbum = false;
			break;
		case TutorialStatus11:
			UserData.IsFirstMissionAvatarReceive = false;
			break;
		case TutorialStatus13:
			UserData.IsFirstCharaRoom = false;
			break;
		case TutorialStatus09:
			UserData.IsFirstMateAssist = false;
			break;
		case TutorialStatus02:
			UserData.IsFirstMissionInterior = false;
			UserData.IsBtnShopInteriorEnable = true; // BTN_Shop_Interiorを活性化済みに
			break;
		default:
			break;
		}
	}
}
