/*
 * Turns the route list API response into per-character route data and hands control to the
 * character list controller. ApiFinish caches the ticket, point and coin counts in PlayerPrefs,
 * builds a flat RouteInfo list from "route_list" and a character-to-stage map from
 * "stage_chara_list", then sets two controller properties and calls RouteListApiResult, so the
 * controller property must be assigned before a response arrives. The parsed data is then read
 * through GetRouteList and GetStageCharaDictionary. Both parsers catch and only log exceptions,
 * which keeps whatever entries were built before the failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Story;
using Story.Common;
using Story.Route;
using Story.Result;
using Story.Mission;
using GlobalDefine;

namespace Story
{
	/// <summary>
	/// Story character list data access class.
	/// </summary>
	public class StoryCharaListDataAccess : BaseDataAccess
	{
		// StoryCharaListControllerオブジェクトを保持する変数
		private StoryCharaListController controller;

		// キャラのルートをそれぞれ持つ
		private Dictionary<int, StoryCommonConfig.RouteInfo> dicRouteList = new Dictionary<int, StoryCommonConfig.RouteInfo>();

		// キャラのステージルートをそれぞれ持つ
		private Dictionary<string, Dictionary<string, StoryCommonConfig.RouteInfo>> charaStageDictionary;

		/// <summary>
		/// Filled by parseRouteInfo with Add and never cleared in this class, so each response
		/// appends to the entries left by earlier ones.
		/// </summary>
		private List<StoryCommonConfig.RouteInfo> characterRouteList = new List<StoryCommonConfig.RouteInfo>();

		/// <summary>
		/// StoryCharaListControllerオブジェクトを保持する変数にセットする。
		/// </summary>
		public StoryCharaListController StoryCharaListController {
			set {
				this.controller = value;
			}
		}

		/// <summary>
		/// API通信後に実行する処理
		/// </summary>
		/// <param name="receiveData">受信データ</param>
		protected override void ApiFinish(IDictionary receiveData)
		{
			// A null response stops here, leaving the caches, parsed data and controller untouched
			// and RouteListApiResult uncalled.
			if (receiveData == null) {
				return;
			}
			// チケット保持数を取得しキャッシュに格納する。
			PlayerPrefs.SetInt("ticket_count", Convert.ToInt32(receiveData["ticket_count"]));
			// 課金チケット保持数を取得しキャッシュに格納する。
			PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32(receiveData["charge_ticket_count"]));
			// 応募ポイント保持数を取得しキャッシュに格納する。
			PlayerPrefs.SetInt("appli_point", Convert.ToInt32(receiveData["appli_point"]));
			// 交換コイン保持数を取得しキャッシュに格納する。
			PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveData["exchange_coin"]));
			// ユーザー進捗ステップの取得
			PlayerPrefs.SetInt ("reg_step", Convert.ToInt32 (receiveData ["reg_step"]));

			// The cast yields null when "route_list" holds no value; parseRouteInfo then fails on
			// Count, and the failure is only logged.
			parseRouteInfo((IList)receiveData["route_list"]);

			// ステージで分けられたデータの取得
			parseSequelRouteInfo(StoryCommonConfig.isEmpty(receiveData, "stage_chara_list") ? (IDictionary)new Dictionary<string, object>() : (IDictionary)receiveData["stage_chara_list"]);

			// Both parsers finish before these assignments and the RouteListApiResult call, so the
			// controller is told only after the data is built; a null value converts to false or 0
			// through Convert.
			this.controller.IsFirstRouteSelect = Convert.ToBoolean(receiveData["is_first_route_select"]);

			this.controller.ActiveMRouteId = Convert.ToInt32(receiveData["m_route_id"]);

			// StoryCharaListControllerのRouteListApiResultメソッドを実行
			this.controller.RouteListApiResult();
		}

		/// <summary>
		/// キャラごとのルートデータリストを作成
		/// </summary>
		/// <param name="routeList">Route list.</param>
		private void parseRouteInfo(IList routeList)
		{
			try
			{
				// If one entry fails to convert, the loop ends there: earlier entries stay in the
				// list and later ones are dropped.
				for (int i = 0; i < routeList.Count; i++)
				{
					IDictionary tmpData = (IDictionary)routeList[i];
					StoryCommonConfig.RouteInfo setRouteInfo = new StoryCommonConfig.RouteInfo();
					setRouteInfo.routeID = Convert.ToInt32(tmpData["m_route_id"]);
					setRouteInfo.charaID = Convert.ToInt32(tmpData["m_chara_id"]);
					// Each of the four branch-type flags converts a null value to false.
					setRouteInfo.isClearNomalEnd = Convert.ToBoolean(tmpData["story_branch_type_1_is_clear"]);
					setRouteInfo.isClearHappyEnd = Convert.ToBoolean(tmpData["story_branch_type_2_is_clear"]);
					setRouteInfo.isClearSecretNormalEnd = Convert.ToBoolean(tmpData["story_branch_type_3_is_clear"]);
					setRouteInfo.isClearSecretHappyEnd  = Convert.ToBoolean(tmpData["story_branch_type_4_is_clear"]);

					//	MainRouteごとの
					setRouteInfo.main_route_digest_file_name = StoryCommonConfig.isEmpty(tmpData, "main_route_digest_file_name") ? string.Empty : Convert.ToString(tmpData["main_route_digest_file_name"]);
					setRouteInfo.main_route_digest_file_path = StoryCommonConfig.isEmpty(tmpData, "main_route_digest_file_path") ? string.Empty : Convert.ToString(tmpData["main_route_digest_file_path"]);
					characterRouteList.Add(setRouteInfo);
				}
			}
			catch(Exception ex)
			{
				Debug.Log(ex.Message);
			}
		}

		/// <summary>
		/// ルートセレクトで遷移する時のデータリストを作成
		/// </summary>
		/// <param name="routeDictinary">Route dictinary.</param>
		private void parseSequelRouteInfo(IDictionary routeDictinary)
		{
			try
			{
				// Unlike characterRouteList, this map is replaced on every call, so it holds only
				// the latest response; an empty input leaves it empty rather than null.
				charaStageDictionary = new Dictionary<string, Dictionary<string, StoryCommonConfig.RouteInfo>>();

				// These holders are shared by both lambdas and reassigned for each key, so
				// characterRouteData is recreated for every character before its stages are added.
				IDictionary tmpCharaRoute = null, tmpStageRoute = null;
				Dictionary<string, StoryCommonConfig.RouteInfo> characterRouteData = null;
				StoryCommonConfig.RouteInfo setRouteInfo = null;

				routeDictinary.Keys.ForEach<string>((string charaKey) =>
				{
					//MainRoute
					tmpCharaRoute = (routeDictinary[charaKey] != null) ? (IDictionary)routeDictinary[charaKey] : null;
					// Characters and stages whose value is null are skipped rather than stored.
					if (tmpCharaRoute != null)
					{
						characterRouteData = new Dictionary<string, StoryCommonConfig.RouteInfo>();

						tmpCharaRoute.Keys.ForEach<string>((string stageKey) =>
						{
							tmpStageRoute = (tmpCharaRoute[stageKey] != null) ? (IDictionary)tmpCharaRoute[stageKey] : null;
							if (tmpStageRoute != null)
							{
								setRouteInfo = new StoryCommonConfig.RouteInfo();
								// Keys must be numeric strings: character key "3" with stage key
								// "1" and m_route_id 12 gives charaStageDictionary["3"]["1"] with
								// charaID 3, stageId 1 and routeID 12. A non-numeric key throws
								// FormatException, which the catch below logs.
								setRouteInfo.stageId = int.Parse(stageKey);
								setRouteInfo.routeID = Convert.ToInt32(tmpStageRoute["m_route_id"]);
								setRouteInfo.charaID = int.Parse(charaKey);
								setRouteInfo.isClearNomalEnd = Convert.ToBoolean(tmpStageRoute["story_branch_type_1_is_clear"]);
								setRouteInfo.isClearHappyEnd = Convert.ToBoolean(tmpStageRoute["story_branch_type_2_is_clear"]);
								setRouteInfo.isClearSecretNormalEnd = Convert.ToBoolean(tmpStageRoute["story_branch_type_3_is_clear"]);
								setRouteInfo.isClearSecretHappyEnd  = Convert.ToBoolean(tmpStageRoute["story_branch_type_4_is_clear"]);
								setRouteInfo.main_route_digest_file_name = StoryCommonConfig.isEmpty(tmpStageRoute, "main_route_digest_file_name") ? string.Empty : Convert.ToString(tmpStageRoute["main_route_digest_file_name"]);
								setRouteInfo.main_route_digest_file_path = StoryCommonConfig.isEmpty(tmpStageRoute, "main_route_digest_file_path") ? string.Empty : Convert.ToString(tmpStageRoute["main_route_digest_file_path"]);

								characterRouteData.Add(stageKey, setRouteInfo);
							}
						});
						// A character is added only after all of its stages parse, so one failing
						// stage drops that character and every character not yet visited.
						charaStageDictionary.Add(charaKey, characterRouteData);
					}
				});
			}
			catch(Exception e)
			{
				Debug.Log("parseSquelRouteInfo : " + e.Message);
			}
		}

		/// <summary>
		/// キャラごとのルートデータリストを返す
		/// </summary>
		/// <returns>The route list.</returns>
		public List<StoryCommonConfig.RouteInfo> GetRouteList()
		{
			// Returns the field itself, so callers share the same list object.
			return characterRouteList;
		}

		/// <summary>
		/// キャラごとのステージルートデータを返す
		/// </summary>
		/// <returns>The stage chara dictionary.</returns>
		public Dictionary<string, Dictionary<string, StoryCommonConfig.RouteInfo>> GetStageCharaDictionary()
		{
			// Null until ApiFinish has reached parseSequelRouteInfo at least once.
			return charaStageDictionary;
		}
	}
}
