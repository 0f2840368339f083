using UnityEngine;

public static class FiveRocksUtility
{
	// trueで処理有効 , falseで無効
	// Release時falseにして検証を行う
	public static bool FiveRocksUseFlag = true;

	//! FiveRocks作成
	public static void CreateObj()
	{
		#if(!FiveRocksUnity)
		return;
		#endif
		if( FiveRocksUseFlag == false)
			return;

		GameObject obj = GameObject.Find("FiveRocks");
		
		if (null != obj)
			return;
		
		GameObject newObj = Object.Instantiate (Resources.Load ("Common/FiveRocks")) as GameObject;
		
		newObj.name = "FiveRocks";
		
		Object.DontDestroyOnLoad (newObj);
	}
	
	
	//! ロード直後の初期化時
	public static bool SetUserData()
	{
		#if(!FiveRocksUnity)
		return false;
		#endif
		
		if(FiveRocksUseFlag == false)
			return false;
		
		// userIdの設定 ここでしか到達できない値をセットしてください
		FiveRocksUnity.FiveRocks.SetUserId( PlayerPrefs.GetString("sns_id") ); 
		
		
		return true;
	}
	
	//! 課金情報の送信
	public static bool SetTrackPurchase(string productId,double productPrice, string campaignId = null)
	{
		#if(!FiveRocksUnity)
		return false;
		#endif
		
		if(FiveRocksUseFlag == false)
			return false;
		
		Debug.Log(string.Format("[:: FIVEROCKS PURCHASE LOG ::] \n productId : {0}, \n productPrice : {1}, \n campaignId : {2}, \n", 
			productId, 
			productPrice, 
			campaignId 
			));
		
		// 課金したことをFiveRocksに送信
		FiveRocksUnity.FiveRocks.TrackPurchase(productId, "JPY", productPrice, campaignId);

		return true;
	}
	
	public static bool SetTrackEventGacha(string seriesName,string useType,string itemName,bool completeFlag)
	{
		#if(!FiveRocksUnity)
		return false;
		#endif
		
		if(FiveRocksUseFlag == false)
			return false;

		Debug.Log(string.Format("[:: FIVEROCKS TRACKEVENT LOG ::] \n category : {0}, \n seriesName : {1}, \n useType : {2}, \n  itemName : {3}, \n completeFlag : {4}\n", 
			"ガチャプレイ",
			seriesName, 
			useType, 
			itemName,
			completeFlag
			));
			
		if(completeFlag)
		{
			FiveRocksUnity.FiveRocks.TrackEvent("ガチャプレイ", seriesName, useType, itemName, "プレイ回数", 1, "コンプ回数", 1);
		}
		else
		{
			FiveRocksUnity.FiveRocks.TrackEvent("ガチャプレイ", seriesName, useType, itemName, "プレイ回数", 1);
		}
		return true;
	}
	
	public static bool SetTrackEventDalsanixBonus(string seriesName,string bonusName,string itemName)
	{
		#if(!FiveRocksUnity)
		return false;
		#endif
		
		if(FiveRocksUseFlag == false)
			return false;
		
		Debug.Log(string.Format("[:: FIVEROCKS TRACKEVENT LOG ::] \n category : {0}, \n seriesName : {1}, \n bonusName : {2}, \n  itemName : {3}, \n", 
			"イベント(dalsanix)",
			seriesName, 
			bonusName, 
			itemName
			));
		
		FiveRocksUnity.FiveRocks.TrackEvent("イベント(dalsanix)", seriesName, bonusName, itemName, 0);
		
		return true;
	}
	
	public static bool SetTrackEventDalsanixRouteSelect(string seriesName,string routeName = "", bool entryFlag = false)
	{
		#if(!FiveRocksUnity)
		return false;
		#endif
		
		if(FiveRocksUseFlag == false)
			return false;
		
		Debug.Log(string.Format("[:: FIVEROCKS TRACKEVENT LOG ::] \n category : {0}, \n seriesName : {1}, \n routeName : {2}, \n", 
			"イベント(dalsanix)",
			seriesName, 
			routeName
			));
		
		if(entryFlag)
		{
			// この時はキャラ選択を送らない
			FiveRocksUnity.FiveRocks.TrackEvent("イベント(dalsanix)", seriesName, "エントリー", routeName, 0);
		}
		else
		{
			FiveRocksUnity.FiveRocks.TrackEvent("イベント(dalsanix)", seriesName, "キャラ選択", routeName, 0);
		}
		
		return true;
	}
	

	public static bool SetTrackHuntEarlyBonus(string seriesName,string bonusName,string itemName)
	{
		#if(!FiveRocksUnity)
		return false;
		#endif
		
		if(FiveRocksUseFlag == false)
			return false;
		
		Debug.Log(string.Format("[:: FIVEROCKS TRACKEVENT LOG ::] \n category : {0}, \n seriesName : {1}, \n bonusName : {2}, \n  itemName : {3}, \n", 
			"ハント",
			seriesName, 
			bonusName, 
			itemName
			));
		
		FiveRocksUnity.FiveRocks.TrackEvent("ハント", seriesName, bonusName, itemName, 0);
		
		return true;
	}
	
	public static bool SetTrackShop(string seriesName,string exchangecoin_itemName)
	{
		#if(!FiveRocksUnity)
		return false;
		#endif
		
		if(FiveRocksUseFlag == false)
			return false;
		
		Debug.Log(string.Format("[:: FIVEROCKS TRACKEVENT LOG ::] \n category : {0}, \n seriesName : {1}, \n exchangecoin_itemName : {2}, \n", 
			"ショップ",
			seriesName, 
			exchangecoin_itemName 
			));
		
		FiveRocksUnity.FiveRocks.TrackEvent("ショップ", seriesName, exchangecoin_itemName, null, 0);
		
		return true;
	}
							
}
