/*
 * Connects in-app purchases to an Android Java plugin class. Each CallPlugin method creates a Java
 * object of that class, calls one plugin method on it and disposes it. The request methods first
 * store a single callback. The public CallBack methods receive the result strings and pass them
 * through Response to that callback with a success flag. finishPurchase only notifies the plugin
 * and registers no callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class PurchaseObject : MonoBehaviour {

	private const string CLASS_NAME = "com.voltage.purchase.unity.PurchasePlugin";

    //---メンバ変数---//
	// レスポンス待ちかどうか
	private bool isWaitResponse;
    
	// レスポンスを受け取った時に呼び出すcallback
	private System.Action<string, bool> callbackResponse;

	// 初期化
	void Start () {
		this.gameObject.name = "PurchaseObject";

		// Start names the object "PurchaseObject" and then initialises the plugin.
		CallPluginInitPurchase();
	}

	// アプリ起動時に呼び出す初期化メソッド
	public static void CallPluginInitPurchase() {

		// The method is static, so it can run without this component; it sets no callback and no
		// wait state.
		Debug.Log("CallPluginGetProductsCallPluginGetProductsCallPluginGetProductsCallPluginGetProducts");
		
		// Javaオブジェクト取得
		var paramClass = new AndroidJavaObject(CLASS_NAME);
		
		// プラグイン側のメソッド呼び出し
		paramClass.Call("initPurchase");
		
		// Javaオブジェクト破棄
		paramClass.Dispose();
	}	

	// 商品情報取得を行う為プラグインを呼び出す
	public void CallPluginGetProducts(IList productIds, System.Action<string, bool> callback) {
		
		//ProductIdをJson化する
		string json_in = Json.Serialize(productIds);
		
		// The ids are serialised to one JSON array string, such as ["a","b"], because the plugin
		// method takes a single string.
		isWaitResponse = true;
		// Only one callback is held at a time. A second request made before a reply replaces the
		// first, and the reply then goes to the newer callback.
		callbackResponse = callback;
		
		Debug.Log("CallPluginGetProductsCallPluginGetProductsCallPluginGetProductsCallPluginGetProducts");
		
		// Javaオブジェクト取得
		var paramClass = new AndroidJavaObject(CLASS_NAME);
		
		// プラグイン側のメソッド呼び出し
		paramClass.Call("getProducts", json_in);
		
		// Javaオブジェクト破棄
		paramClass.Dispose();
	}
	
	// 購入済み商品の確認を行う為プラグインを呼び出す
	public void CallPluginCheckPurchased(IList productIds, System.Action<string, bool> callback) {
		
		//ProductIdをJson化する
		string json_in = Json.Serialize(productIds);
		
		isWaitResponse = true;
		callbackResponse = callback;
		
		Debug.Log("CallPluginGetProductsCallPluginGetProductsCallPluginGetProductsCallPluginGetProducts");
		
		// Javaオブジェクト取得
		var paramClass = new AndroidJavaObject(CLASS_NAME);
		
		// プラグイン側のメソッド呼び出し
		paramClass.Call("checkPurchased", json_in);
		
		// Javaオブジェクト破棄
		paramClass.Dispose();
	}
	
	// 購入手続きを行う為プラグインを呼び出す
	public void CallPluginstartPurchase(string productId, string transactionId, System.Action<string, bool> callback) {
		
		// Unlike the id lists, the product and transaction ids are passed as two plain strings.
		isWaitResponse = true;
		callbackResponse = callback;
		
		// Javaオブジェクト取得
		var paramClass = new AndroidJavaObject(CLASS_NAME);
		
		// プラグイン側のメソッド呼び出し
		paramClass.Call("startPurchase", productId, transactionId);
		
		// Javaオブジェクト破棄
		paramClass.Dispose();
	}

	// 正常に購入が行われた後、商品を消費する為プラグインを呼び出す
	public void CallPluginfinishPurchase(string productId, bool consumable) {
		
		// Javaオブジェクト取得
		var paramClass = new AndroidJavaObject(CLASS_NAME);
		
		// プラグイン側のメソッド呼び出し
		paramClass.Call("finishPurchase", productId, consumable);
		
		// Javaオブジェクト破棄
		paramClass.Dispose();		
	}

	// Restore（復元）処理のコールバックを登録する
	public void CallPluginStartRestore(System.Action<string, bool> callback) {
		
		// Only registers the callback. Nothing is sent to the plugin here, so the callback waits
		// for a later CallBack message.
		isWaitResponse = true;
		callbackResponse = callback;
		
	}
	
	//プラグインからのレスポンスを処理する
	private void Response(string responseData, bool success)
	{
		// The callback is not cleared after use, so any later CallBack message calls it again.
		// isWaitResponse turns false after every reply.
		if(callbackResponse != null)
		{
			callbackResponse.Invoke(responseData, success);
		}
		isWaitResponse = false;
	}


	// 商品情報取得成功
	public void CallBackGetProducts(string resultJson) {
		
		Response(resultJson, true);
		
	}

	// 購入済み商品情報検索
	public void CallBackCheckPurchased(string resultJson) {
		
		
		Response(resultJson, true);
		
	}
	
	
	// 購入成功
	public void CallBackPurchased(string resultJson) {
		
		
		Response(resultJson, true);
		
	}
	
	
	// 購入失敗
	public void CallBackFailed(string resultJson) {
		
		
		// This is the only path that reports false; every other CallBack method passes true.
		Response(resultJson, false);
		
	}
	
	// 復元成功
	public void CallBackRestoreCompleted(string resultJson) {
		
		Response(resultJson, true);
		
	}
	
}
