using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//---------------------------------------------
//家具ストックBOXのアイテム選択情報保存するクラス
//---------------------------------------------
public class StockBoxInteriorData : MonoBehaviour
{
		/// <summary>
		/// 選択したアイテムの情報
		/// </summary>
		private IDictionary selectedItem;

		private void Awake ()
		{
				// The object survives scene loads, so a selection made in one scene can be read in
				// the next.
				DontDestroyOnLoad (this.gameObject);
		}

		// Use this for initialization
		void Start ()
		{

		}

		// Update is called once per frame
		void Update ()
		{
	
		}

		private void OnLevelWasLoaded (int sceneLevel)
		{
				// The object is kept only when the loaded scene's build index is 37. Loading any
				// other scene destroys it together with the selection.
				switch (sceneLevel) {
				case 37:
						break;
				default:
						Destroy (this.gameObject);
						break;
				}
		}

		/// <summary>
		/// 選択したアイテム情報をインスタンスへ保存
		/// </summary>
		/// <param name="itemDataArr">保存情報</param>
		public void SetDataStockBoxItem (IDictionary itemDataArr)
		{
				selectedItem = itemDataArr;
		}

		/// <summary>
		/// 選択したアイテム情報をインスタンスから取得
		/// </summary>
		/// <returns>保存済みのアイテム情報</returns>
		public IDictionary GetSelectStockBoxItemData ()
		{
				return selectedItem;
		}
}
