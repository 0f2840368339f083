/*
 * Pager button handler that sends its stored page number to the MateListManager on the object
 * named MateListController, which reloads that page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Dalsanix.Mate {
public class MateListPager : MonoBehaviour {

    private const string ObjectNameMateListController   = "MateListController";
    private const string FunctionNameOnPagerButton      = "OnPagerButton";      // ページ遷移ボタンを押下した際の処理の関数名
    
    private int page = 1;
 
	
    /// <summary>
    /// ページャのボタンを押下した際の処理
    /// </summary>
    private void OnButtonPager()
    {
        MateListManager mateListController = GameObject.Find(ObjectNameMateListController).GetComponent<MateListManager>();
        mateListController.SendMessage(FunctionNameOnPagerButton, page);
    }

    /// <summary>
    /// ページ数を設定する
    /// </summary>
    private IEnumerator setPage(int pageNum)
    {
        // As an iterator, this body runs only when it is advanced, for example by StartCoroutine;
        // until then page stays 1.
        page = pageNum;
        yield return null;
    }
}
}
