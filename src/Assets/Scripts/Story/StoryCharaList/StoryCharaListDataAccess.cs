/*
 * Receives the character-list API response and copies the player's counters into PlayerPrefs. It
 * keeps the route list for later reads through GetRouteList, and pushes the selection flag, active
 * route id and image paths onto the controller before starting the controller's RouteListApiResult
 * coroutine. The controller must be assigned through the setter before a response arrives, since
 * ApiFinish dereferences it.
 */
namespace Dalsanix.Story
{
	using System;
	using System.Collections;
	using Xml = Dalsanix.Common.Xml;
	using Common.Http;
	using Network;
	using Startup.Storage;
	using Dalsanix.Story.Common;
	using Dalsanix.Story.Route;

	// キャラ一覧画面のデータアクセスレイヤ
	public class StoryCharaListDataAccess : BaseDataAccess
	{
		/// <summary>
		/// キャラ一覧画面のコントローラを格納します
		/// </summary>
		private StoryCharaListController controller;

		/// <summary>
		/// Holds the received route list by reference. It stays null until the first non-null
		/// response, so GetRouteList returns null before then.
		/// </summary>
		private IList selectRouteList;

		/// <summary>
		/// コントローラを設定します
		/// </summary>
		public StoryCharaListController StoryCharaListController
		{
			set { controller = value; }
		}

		/// <summary>
		/// API終了処理時に呼ばれます
		/// </summary>
		/// <param name="receiveData">
		/// 取得したデータ
		/// </param>
		protected override void ApiFinish(IDictionary receiveData)
		{
			// A null response returns early, leaving PlayerPrefs, the route list and the
			// controller untouched, and no coroutine starts.
			if (receiveData == null) return;

			UnityEngine.PlayerPrefs.SetInt("ticket_count", Convert.ToInt32(receiveData["ticket_count"]));
			UnityEngine.PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32(receiveData["charge_ticket_count"]));
			UnityEngine.PlayerPrefs.SetInt("appli_point", Convert.ToInt32(receiveData["appli_point"]));
			UnityEngine.PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveData["exchange_coin"]));

			parseRouteInfo((IList)receiveData[StoryRouteConfig.ApiRecieveDataKeyRouteList]);
			controller.IsFirstRouteSelect = Convert.ToBoolean(receiveData[StoryRouteConfig.ApiRecieveDataKeyIsFirstRouteSelect]);
			controller.ActiveMRouteId = Convert.ToInt32(receiveData[StoryRouteConfig.ApiRecieveDataKeyMRouteId]);
			controller.BackgroundImage = Convert.ToString(receiveData[StoryRouteConfig.ApiRecieveDataKeyBackgroundCharaImage]);

			controller.DetailBtnImage = Convert.ToString(receiveData[StoryRouteConfig.ApiRecieveDataKeyDetailBtnImage]);
			controller.DetailBtnBonusImage = Convert.ToString(receiveData[StoryRouteConfig.ApiRecieveDataKeyDetailBtnBonusImage]);
			controller.DetailBtnStoryImage = Convert.ToString(receiveData[StoryRouteConfig.ApiRecieveDataKeyDetailBtnStoryImage]);

			// Started last so the coroutine reads the controller fields assigned just above.
			this.StartCoroutine(controller.RouteListApiResult());
		}

		private void parseRouteInfo(IList routeList)
		{
			try {
				// ルート情報データをパース
				selectRouteList = routeList;
			}
			catch (Exception e) {
				UnityEngine.Debug.Log(e.Message);
			}
		}

		public IList GetRouteList()
		{
			return selectRouteList;
		}
	}
}
