/*
 * Handles a stage-select API reply by storing the two farm point totals in PlayerPrefs when
 * present, then passing the reply to the assigned controller.
 */
using System;
using System.Collections;

public class StageSelectDataAccess : BaseDataAccess
{
	public StageSelectController controller;
	
	protected override void ApiFinish(IDictionary receiveData)
	{
		if (!Helper.IsEmpty (receiveData, "total_farm_point")) {
			UnityEngine.PlayerPrefs.SetInt("dalsanix_farm_effect_point", System.Convert.ToInt32(receiveData["total_farm_point"]));
		}
		if (!Helper.IsEmpty (receiveData, "total_special_farm_point")) {
			UnityEngine.PlayerPrefs.SetInt("dalsanix_sp_farm_effect_point", System.Convert.ToInt32(receiveData["total_special_farm_point"]));
		}
		// Skipped when no controller is set or the reply is null.
		if (null != controller && receiveData != null) {
			controller.CallBackAPI (receiveData);
		}
	}
}
