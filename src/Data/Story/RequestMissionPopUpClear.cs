using UnityEngine;
using System.Collections;

namespace Story.Mission
{
	/// <summary>
	/// リクエストミッションポップアップClear.
	/// </summary>
	/// <remarks>
	/// ミッション完了API（town_mission_clear_api）の結果から、クリアで獲得したアイテムを表示する
	/// </remarks>
	public class RequestMissionPopUpClear : MonoBehaviour
	{
		/// <summary>
		/// APIデータキー：獲得アイテムリスト
		/// </summary>
		private const string ApiRecieveDataKeyGetItemList = "get_item_list";
		/// <summary>
		/// オブジェクト名：獲得アイテムラベル名
		/// </summary>
		private const string ObjectNameGetItemLabel = "GetItemLabel";
		/// <summary>
		/// テキスト：獲得アイテム（1行）
		/// </summary>
		private const string TextGetItem = "[5c4a54]{0}[f7398e]×{1}\n";

		/// <summary>
		/// 獲得アイテムラベル
		/// </summary>
		private UILabel getItemLabel;

		/// <summary>
		/// 初期化処理。
		/// </summary>
		void Awake ()
		{
			getItemLabel = transform.FindChild (ObjectNameGetItemLabel).gameObject.GetComponent<UILabel> ();
		}

		/// <summary>
		/// Sets the parameter.
		/// </summary>
		/// <param name="dictionary">ミッション完了APIの結果</param>
		public void SetParam (IDictionary dictionary)
		{
			string text = string.Empty;
			AotSafe.ForEach<IDictionary> ((IList)dictionary [ApiRecieveDataKeyGetItemList], (item) => {
				text += string.Format (TextGetItem, item ["name"], item ["count"]);
			});
			getItemLabel.text = text.TrimEnd ('\n');
		}
	}
}
