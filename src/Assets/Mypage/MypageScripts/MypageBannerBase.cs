/*
 * Creates one child object per banner entry, named Banner plus its index, and gives each a
 * MypageBANNER holding that entry's banner_image_url string.
 */
using System.Collections;
using UnityEngine;

namespace Mypage
{
	/// <summary>
	/// バナー置き場（BannerBase）: mypage_api のバナー一覧の画像ごとにバナーを置く
	/// </summary>
	public class MypageBannerBase : MonoBehaviour {

		/// <summary>
		/// バナー一覧の設定（MypageController から）
		/// </summary>
		void BannerListSet(IList bannerList) {
			for (int i = 0; i < bannerList.Count; i++) {
				GameObject banner = new GameObject("Banner" + i);
				banner.transform.parent = transform;
				banner.AddComponent<MypageBANNER>()._url = (string)((IDictionary)bannerList[i])["banner_image_url"];
			}
		}
	}
}
