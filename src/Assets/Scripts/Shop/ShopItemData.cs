/*
 * Keeps one selected shop item's data alive across scene loads. Awake marks the object
 * DontDestroyOnLoad, and OnLevelWasLoaded destroys it when any scene other than SHOP loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopItemData : MonoBehaviour
{

	// リストデータを保存する変数
	IDictionary selectedItem;

	// Use this for initialization
	void Awake()
	{

		//シーン推移しても破壊しないようにしてます
		DontDestroyOnLoad(this.gameObject);
	}

	void Start() {}

	void Update() {}

	void OnLevelWasLoaded(int sceneLevel) {

		switch (sceneLevel) {
		case (int) UseResourceConfig.SCENE.SHOP:

			break;

		default:
			//ショップ以外では、このオブジェクトを削除する
			Destroy(this.gameObject);
			break;
		
		}
	}

	/// <summary>
	/// ショップで選択した「ショップアイテム」のデータを格納したハッシュテーブル
	/// </summary>
	public void SetDataShopItem(IDictionary itemDataArr)
	{
		// Stores the reference as given. GetSelectShopItemData returns null until this has been
		// called.
		selectedItem = itemDataArr;
	}

	/// <summary>
	/// ショップで選択した「ショップアイテム」のデータを返す
	/// </summary>
	public IDictionary GetSelectShopItemData()
	{
		return selectedItem;
	}
}
