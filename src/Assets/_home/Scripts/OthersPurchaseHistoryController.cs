/*
 * Lists the user's purchase history one page at a time. Start runs a coroutine that disables the
 * pager, sends payment_history_api with the current page through a DataTranceiver instance, and
 * waits frame by frame until it reports done. A successful response updates page and page_max.
 * setList then resets the scroll list, replaces the grid, refreshes the pager and fills the grid
 * with striped rows whose icons load asynchronously. An empty list hides TabButton, and a page_max
 * of 0 shows the no-item message.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ご購入履歴
/// </summary>
public class OthersPurchaseHistoryController : MonoBehaviour
{
    private const string PAYMENT_UNIT = "円";
    private const string PAYMENT_SETTLE_DATE = "決済日時";

    // API命名
    public string callApi = "payment_history_api";

    // API共通化
    public GameObject DataTranceiverPref;
    /// <summary>
    /// Non-null while a request's transceiver exists. It is destroyed only after a successful
    /// result, so after a false or missing result the next GetAPIData_Begin_core call sends nothing
    /// and reads this same instance again.
    /// </summary>
    private GameObject DataTranceiverPrefClone;
    private System.Collections.IDictionary receive_data_arr;
    private GameObject ScrollList;
    private GameObject gridGameobject;
    private UILabel UILabelNoItemMessage;
	
	/// <summary>
	/// Page sent with the next request. It is 0 until setPage or a response sets it, and it is then
	/// overwritten by the page value the server returns.
	/// </summary>
	private int page ;	// 現在ページ数

	private int page_max;	// 購入履歴最大数

void Awake()
{
        ScrollList = GameObject.Find("ScrollList");
				UILabelNoItemMessage = GameObject.Find("NoItemMessage").gameObject.GetComponent("UILabel") as UILabel;
				// Hidden until RebuildPagerInfo finds page_max is 0.
				UILabelNoItemMessage.enabled = false;
}

	//------------------
	// Use this for initialization
	//------------------
	IEnumerator Start()
	{
        // Api通信開始
				yield return StartCoroutine(GetAPIData_Begin());
	}

	//---------------
	// 戻るボタン
	//---------------
	void BtnBack () {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(26);
	}

    //---------------
    // ページャーの処理
    //---------------
	IEnumerator setPage( int p ){
		// Only stores the page; it is sent when GetAPIData_Begin_core next builds a request.
		page = p ;
		yield return null;
	}
    //---------------
    // url送りのシステム
    //---------------
    public IEnumerator GetAPIData_Begin() {
        // The pager is disabled first and receives new page data in RebuildPagerInfo, which runs
        // only on a successful result.
        setPagerUnEnable();
        yield return StartCoroutine(GetAPIData_Begin_core());
    }
    public IEnumerator GetAPIData_Begin_core() {
		if(!DataTranceiverPrefClone){
			DataTranceiverPrefClone = Instantiate(DataTranceiverPref) as GameObject;
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
			System.Collections.IDictionary send_data_arr = new Dictionary<string, object>();
			send_data_arr["page"] = page;
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
				
			// Polls isDone once per frame; the coroutine stays here, with no time limit, until the
			// transceiver reports done.
			while( ! DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()){				
				yield return null;
			}
		}

		// A destroyed or missing transceiver yields null here, which skips all processing.
		receive_data_arr = DataTranceiverPrefClone ? DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;
		if(receive_data_arr != null) {
				// Only a true result consumes the transceiver; it is destroyed and cleared so the
				// next call builds a fresh request.
				if((bool)receive_data_arr["result"]) {

					//　該当無くすため
                    Destroy(DataTranceiverPrefClone);
                    DataTranceiverPrefClone = null ;

					page     = (int)Convert.ToDouble( receive_data_arr["page"] ) ;
					page_max = (int)Convert.ToDouble( receive_data_arr["page_max"] ) ; 
					System.Collections.IList payment_history_list = (System.Collections.IList)receive_data_arr["payment_history_list"];

					// 再作成
					setList( payment_history_list );

				}
				receive_data_arr = null;
            }
		yield return null ;
    }

    //----------------------
    // リストの再作成
    //----------------------
    /// <summary>
    /// リフレッシュスクローリングリスト
    /// </summary>
    private void RevuildScrollList()
    {
        // Asks the ScrollList object, through its setDefaultLocalPosition message, to return to
        // its default position before new rows are added.
        this.ScrollList.SendMessage("setDefaultLocalPosition");
    }
    /// <summary>
    /// グリッドオブジェクトの再作成
    /// </summary>
    private void RebuildGridObject()
    {
        // グリッドオブジェクトの廃棄
        if (null != gridGameobject)
        {
            // Destroying the old grid also destroys all its rows, so rows never accumulate across
            // pages.
            Destroy(gridGameobject);
            gridGameobject = null;
        }
        // グリッドオブジェクトの構築
        gridGameobject = (GameObject)Instantiate(Resources.Load("OthersPurchaseHistory/Grid"), Vector3.zero, Quaternion.identity);		// 単数形に変更

        gridGameobject.transform.parent = ScrollList.transform;		// シーンでは、これをオブジェクトに
        // The grid is placed after parenting, 80 units up and one unit in front of the
        // ScrollList's own local z.
        gridGameobject.transform.localPosition = new Vector3(0f, 80f, ScrollList.transform.localPosition.z - 1f);
        gridGameobject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    // ページャー制御
     private void setPagerUnEnable () {
         GameObject.Find("Pager").SendMessage("setUnEnable");
     }
    /// <summary>
    /// ページャーの再配置
    /// </summary>
     private void RebuildPagerInfo () {

		// Shown only when page_max is 0; any positive count hides it.
		UILabelNoItemMessage.enabled = (page_max == 0) ? true : false ;

         // The pager receives the total and current page before the setPagerInfo message.
         GameObject.Find("Pager").SendMessage("setMaxPage", page_max); 
         GameObject.Find("Pager").SendMessage("setCurrentPage", page);
         GameObject.Find("Pager").SendMessage("setPagerInfo");
     }

    /// <summary>
    /// リスト作成
    /// </summary>
	private void setList(System.Collections.IList payment_history_list)
    {
        // The scroll reset, grid rebuild and pager update run even for an empty list, so a page
        // with no rows still clears the previous ones.
        RevuildScrollList();
        RebuildGridObject();
        RebuildPagerInfo();
		// ちゃんとした数値が来てたら
		if( payment_history_list != null && payment_history_list.Count > 0) {

				int nPageNum = payment_history_list.Count ; // 総合数取るまでやったので意味ない部分

                for (int i = 0; i < payment_history_list.Count; i++)
                {
					System.Collections.IDictionary items_arr = (System.Collections.IDictionary)payment_history_list[i];

                    GameObject item;
					// 縞模様
					int nStripeColor = (i % 2 == 0 ) ? 1 : 2 ;
					item = (GameObject)Instantiate(Resources.Load("OthersPurchaseHistory/item" + nStripeColor), Vector3.zero, Quaternion.identity);		
						
						
                    // Rows are named with a zero-padded three-digit index, for example 7 →
                    // List_007 and 12 → List_012; from 1000 up the name grows to four digits.
                    item.name = string.Format("List_{0:D3}", i);
                    item.transform.parent = gridGameobject.transform;
                    item.transform.localPosition = new Vector3(0f, 0f, gridGameobject.transform.localPosition.z - 1f);
                    item.transform.localScale = new Vector3(1f, 1f, 1f);


						// Each row prefab needs item_name, settle_date, buy_price and icon
						// children. The date is prefixed with 決済日時 and a space, and the price gets
						// 円 appended, so 480 reads 480円.
						UILabel obj = item.transform.FindChild("item_name").gameObject.GetComponent("UILabel") as UILabel;
						obj.text = Convert.ToString(items_arr["buy_item_name"]);

						UILabel obj1 = item.transform.FindChild("settle_date").gameObject.GetComponent("UILabel") as UILabel;
						obj1.text = PAYMENT_SETTLE_DATE + " " + Convert.ToString(items_arr["settle_date"]);

						UILabel obj2 = item.transform.FindChild("buy_price").gameObject.GetComponent("UILabel") as UILabel;
						obj2.text = Convert.ToString(items_arr["buy_price"]) + PAYMENT_UNIT;

						GameObject nccmobImg = ((GameObject)item.transform.FindChild("icon").gameObject);
						// Keeps the icon's x and y and moves it one unit further along -z. The
						// same position goes to NGUIImageSetter.ImgSetUrl as both position
						// arguments, with the icon's current scale.
						Vector3 nccmobImgPosition = new Vector3(nccmobImg.transform.localPosition.x, nccmobImg.transform.localPosition.y, nccmobImg.transform.localPosition.z - 1f);

						string ImageURL = Convert.ToString(items_arr["item_img_path"]);

						// Each image loads in a coroutine on this component, so rows appear before
						// their icons, and the loads stop if this object is destroyed.
						if(ImageURL != null ) 
							StartCoroutine(NGUIImageSetter.ImgSetUrl(ImageURL, nccmobImg, nccmobImgPosition, nccmobImgPosition, nccmobImg.transform.localScale));

				}
		} else {
				
				// With no rows, the TabButton object is deactivated.
				GameObject.Find("TabButton").SetActive(false);
		}
    }
}
