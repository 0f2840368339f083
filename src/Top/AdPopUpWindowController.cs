/*
 * Keeps the ad data and the preregistration bypass flag passed in by its two setters, and
 * ActiveAdPopUpWindow shows the popup if either one was set; the setters must run first, because
 * the popup check reads only what they stored.
 */
using UnityEngine;
using System.Collections;

namespace Top
{
	/// <summary>
	/// トップ画面の広告ポップアップ（top_apiの広告データを持ち、表示する）
	/// </summary>
	public class AdPopUpWindowController : MonoBehaviour
	{
		/// <summary>広告ポップアップのウィンドウ</summary>
		public GameObject adPopUpWindow;

		private IDictionary leadData;
		private bool isPreregBypass;
		private int mPreregId;

		/// <summary>
		/// 広告データ(joshige_pop_up_data)の設定
		/// </summary>
		public void SetLeadData(IDictionary data)
		{
			leadData = data;
		}

		/// <summary>
		/// 母集団参加登録バイパスの設定
		/// </summary>
		public void AdvancedRegistBypassSet(bool isBypass, int preregId)
		{
			isPreregBypass = isBypass;
			mPreregId = preregId;
		}

		/// <summary>
		/// 広告ポップアップを表示する（広告データか登録バイパスがあるとき）
		/// </summary>
		public void ActiveAdPopUpWindow()
		{
			// If neither was set, or the data was set back to null, the window is left as it is.
			if (leadData == null && !isPreregBypass) {
				return;
			}
			Debug.Log("[AdPopUpWindow] prereg bypass:" + isPreregBypass + " m_prereg_id:" + mPreregId);
			adPopUpWindow.SetActive(true);
		}
	}
}
