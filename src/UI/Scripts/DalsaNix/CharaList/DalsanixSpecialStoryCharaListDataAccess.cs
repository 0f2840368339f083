/*
 * Handles replies from two hidden-character story APIs. Any farm point totals in the reply are
 * saved to PlayerPrefs, and the reply is then passed to the list controller on the same GameObject
 * according to which API was called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalsanix;

/// <summary>
/// Fes1stストーリー機能 —ストーリーキャラ一覧データーアクセス
/// </summary>
public class DalsanixSpecialStoryCharaListDataAccess : BaseDataAccess
{
	#region 変数
	public DalsanixSpecialStoryCharaListController controller;
	#endregion

	#region 静的変数
	private static Dictionary<string, int> wk;
	#endregion

	#region Unity標準関数
	/// <summary>
	/// 初期化時処理
	/// </summary>
	private void Awake()
	{
		controller = this.gameObject.GetComponent<DalsanixSpecialStoryCharaListController>();
	}
	#endregion

	#region 関数
	/// <summary>
	/// データ取得終了時に呼ばれる関数
	/// </summary>
	/// <param name="receiveData">受け取ったデータ</param>
	protected override void ApiFinish(IDictionary receiveData)
	{
		// Both the controller and the reply must be present; if either is missing nothing happens,
		// not even the point saving.
		if((null != controller) && (null != receiveData))
		{
			// クリアポイントを保存
			if(!Helper.IsEmpty(receiveData, "total_farm_point"))
			{
				PlayerPrefs.SetInt("dalsanix_farm_effect_point", Convert.ToInt32(receiveData["total_farm_point"]));
			}

			if(!Helper.IsEmpty(receiveData, "total_special_farm_point"))
			{
				PlayerPrefs.SetInt("dalsanix_sp_farm_effect_point", Convert.ToInt32(receiveData["total_special_farm_point"]));
			}

			// Api終了時の処理を行う
			switch(this.callApi)
			{
				case "dalsanix_special_route_list_api":	// [隠しキャラストーリー一覧を取得]
				controller.CallBackSpecialRouteListAPI(receiveData);
				break;
				case "dalsanix_special_route_select_api":	// [隠しキャラストーリー発生]
				controller.CallBackSpecialRouteSelectAPI(receiveData);
				break;
			}
		}
	}
	#endregion
}
