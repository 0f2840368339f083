/*
 * Sends a mate-assist request through the BaseDataAccess flow. When the reply arrives, it stores
 * the assist item type and count in PlayerPrefs, notifies the mate list or hunt ranking screen
 * depending on the loaded scene, and destroys its own object.
 */
using System.Collections;
using UnityEngine;

public class MateAssistDataAccess : BaseDataAccess
{
    protected override void ApiFinish(IDictionary receiveData)
    {
    }

    public void SendMateAssistAPI(IDictionary Dic)
    {
        // Callback, API name and payload are all set before ApiBegin. The reply is handled by
        // ReceiveMateAssist, not by the empty ApiFinish.
        CallbackFunction = ReceiveMateAssist;
        CallApi = "mate_town_parts_count_up_api";

        SendData = Dic;
        ApiBegin(false);
    }

    private void ReceiveMateAssist(IDictionary receiveData)
    {
		GameObject DataOwner;
        int item_category = System.Convert.ToInt32(receiveData["item_category"]);
        int effect_point = System.Convert.ToInt32(receiveData["effect_point"]);
		int mate_assist_item_type;
		// Category 1 maps to type 1; any other category, including 0, maps to type 2.
		if (item_category == 1) {
			mate_assist_item_type = 1;
		} else {
			mate_assist_item_type = 2;
		}
		PlayerPrefs.SetInt("mate_assist_item_type", mate_assist_item_type);
		PlayerPrefs.SetInt("mate_assist_item_count", effect_point);
		// マテっちの仲間リストページからお手伝いを呼ぶ
		if(Application.loadedLevel == 5){
			// Only scene indices 5 and 59 are notified. In any other scene the values are just
			// stored in PlayerPrefs.
			DataOwner = GameObject.Find("MateListController");
			MateListManager tmpManager = DataOwner.GetComponent<MateListManager>();
			// メイン画面側で仲間ページの更新
			tmpManager.CheckMateAssist(effect_point);
		}
		// 天の声ランキングからお手伝いを呼ぶ
		if(Application.loadedLevel == 59){
			DataOwner = GameObject.Find("HuntRankingController");
			Hunt.HuntRankingController tmpController = DataOwner.GetComponent<Hunt.HuntRankingController>();
			tmpController.CheckMateAssist(effect_point);
		}
		
		// 本体は自分自身で削除
        GameObject.Destroy(gameObject);
    }
}
