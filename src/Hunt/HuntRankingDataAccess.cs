/*
 * Connects HuntRankingController to the shared API base class and routes each response back by API
 * name. The controller sets CallApi and SendData, then calls API_Start. ApiFinish first copies any
 * changed currency, level and ticket values into PlayerPrefs, then hands the data to the matching
 * controller callback.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Hunt
{
	public class HuntRankingDataAccess : BaseDataAccess
	{
		/// <summary>
		/// Looked up on the same GameObject in Awake; ApiFinish uses it for every callback.
		/// </summary>
		private HuntRankingController controller;
		
		void Awake ()
		{
			
			controller = gameObject.GetComponent<HuntRankingController>();
		}
		
		public void API_Start ()
		{
			ApiBegin (false);
		}
		
		/// <summary>
		/// A key mapped to null or missing counts as empty, and the stored PlayerPrefs value is
		/// left unchanged.
		/// </summary>
		protected override void ApiFinish (IDictionary receiveData)
		{
			// 変化があった値を更新する。
			if (!isEmpty (receiveData, "exchange_coin"))
				PlayerPrefs.SetInt ("exchange_coin", Convert.ToInt32 (receiveData ["exchange_coin"]));
			if (!isEmpty (receiveData, "appli_point"))
				PlayerPrefs.SetInt ("appli_point", Convert.ToInt32 (receiveData ["appli_point"]));
			if (!isEmpty (receiveData, "town_level_id"))
				PlayerPrefs.SetInt ("town_level_id", Convert.ToInt32 (receiveData ["town_level_id"]));
			if (!isEmpty (receiveData, "ticket_count"))
				PlayerPrefs.SetInt ("ticket_count", Convert.ToInt32 (receiveData ["ticket_count"]));
			if (!isEmpty (receiveData, "charge_ticket_count"))
				PlayerPrefs.SetInt ("charge_ticket_count", Convert.ToInt32 (receiveData ["charge_ticket_count"]));

			// Both list APIs share one callback, which reads the controller's tabState. An API
			// name that matches none of these branches is ignored.
			if(callApi.Equals("hunt_ranking_mate_list_api") ||
				callApi.Equals("hunt_ranking_all_list_api"))
			{
				controller.CallBackRankingList(receiveData);
			}
			else if(callApi.Equals("hunt_my_ranking_api"))
			{
				controller.CallBackMyData(receiveData);
			}
			else if (callApi.Equals("hunt_ranking_other_list_api"))
			{
				controller.CallBackOtherRank(receiveData);
			}
		}
		
		/// <summary>
		/// nullチェック
		/// </summary>
		/// <param name="data">チェックするデータ</param>
		/// <param name="key">キー値</param>
		/// <returns>判定結果。</returns>
		private bool isEmpty (IDictionary data, string key)
		{
			if (data.Contains ((object)key) && data [(object)key] != null)
				return false;
			
			return true;
		}		
	}
}
