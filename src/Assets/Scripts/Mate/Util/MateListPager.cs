/*
 * Remembers a page number, set through the setPage coroutine, and on a pager button press sends it
 * to MateListManager's OnPagerButton on the scene object named "MateListController".
 */
using UnityEngine;
using System.Collections;

public class MateListPager : MonoBehaviour
{
    private const string ObjectNameMateListController = "MateListController";
    private const string FunctionNameOnPagerButton = "OnPagerButton";

    private int page = 1;

    void OnButtonPager()
    {
        MateListManager mateListcManager = GameObject.Find(ObjectNameMateListController).GetComponent<MateListManager>();
        mateListcManager.SendMessage(FunctionNameOnPagerButton, page);
    }

    IEnumerator setPage(int pageNum)
    {
        page = pageNum;
        yield return null;
    }
}
