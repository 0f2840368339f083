/*
 * Handles the reply of the gacha list request. It saves the ticket count to PlayerPrefs and passes
 * the whole list to the keep data. It then fills up to two on-screen panels with one entry each.
 * Controller and KeepDataObj must be assigned before the request finishes, because the reply hands
 * both on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lanleto.Constant;

public class GachaTopDataAccess : BaseDataAccess {
	#region 定数
	private const string ApiReceieveDataKeyCollectionGachaList = "collection_gacha_list";	// ガチャリストキー名
	private const string ApiReceieveDataKeySeriesType = "series_type";						// ガチャの切り替えタイプキー名
	private const int MaxGachaCount = 2;													// 表示するガチャの最大数
	private const string ObjectNameGachaInfoFormat = "GachaInfo{0:D2}";					// ガチャ情報オブジェクト名フォーマット
	#endregion
	
	#region プロパティ
	public GachaTopController Controller { get; set; }			// ガチャトップコントローラー
	public GachaKeepData KeepDataObj { get; set; }				// ガチャキープデータ格納オブジェ
	#endregion
	#region 関数
	/// <summary>
	/// API受信データを処理する
	/// </summary>
	/// <param name="receiveData">API受信データ</param>
	protected override void ApiFinish(System.Collections.IDictionary receiveData)
	{
		// With no reply nothing is updated; otherwise ticket_count is read through a double and
		// truncated, so a value of 3.0 stores 3.
		if (receiveData != null) {
			// 所持チケット数を更新する
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			
			if (receiveData[ApiReceieveDataKeyCollectionGachaList] != null) {
				// ガチャリスト情報を取得する
				System.Collections.IList gachaList = receiveData[ApiReceieveDataKeyCollectionGachaList] as System.Collections.IList;
				// The keep data gets every entry, including those beyond the two panels.
				KeepDataObj.SetDataGachaList(gachaList);
				
				for (int ii = 0; ii < gachaList.Count; ii++) {
					// Only indexes 0 and 1 reach a panel; a third entry ends the loop.
					if (MaxGachaCount <= ii) {
						break;
					}
					
					System.Collections.IDictionary gachaInfo = gachaList[ii] as System.Collections.IDictionary;
					Gacha gacha = new Gacha(gachaInfo);
					
					// ガチャ画像を取得する
					string objectName = string.Format(ObjectNameGachaInfoFormat, ii);
					// The D2 format pads the index, so index 0 looks up GachaInfo00 and index 1
					// looks up GachaInfo01; a panel that is not found is skipped.
					GameObject gachaObj = GameObject.Find(objectName);
					if (gachaObj != null) {
						
						// ガチャ画像を取得する
						GachaTopInfoController infoController = gachaObj.GetComponent<GachaTopInfoController>();
						infoController.GachaData = gacha;
						infoController.TopController = Controller;
						infoController.SetGachaImage();
					}
				}
			}
		}
	}
	#endregion
}
