/*
 * Controls the town menu bar. Start creates one shared popup under "Anchor". The main button
 * slides the bar between two fixed positions and rotates its tab, tracking the state in a flag.
 * The other buttons load scenes, open the shop prefab, or configure and show the popup.
 */
using UnityEngine;

/// <summary>
/// みんなの家メニューバーのコントローラー
/// </summary>
public class MenuBarTownController : MonoBehaviour
{

   // みんなの家のメニューバーのゲームオブジェクト変数
   private GameObject MenuBarTown;

   // バーのボタン部分の変数
   private GameObject BarButton;

   // メニューバーを開いている時に立つフラグ
   private bool MenuBar_flag;

   // ポップウィンドウ
   private GameObject PopUpWindow;

   // Use this for initialization
   void Start()
   {

   // Instanciate popup
		PopUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
		// The popup is parented under "Anchor" before its local position and scale are set, so
		// those values are relative to the anchor.
		PopUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		PopUpWindow.transform.localPosition = new Vector3(0.0F, 0.0F, -90.0F);
		PopUpWindow.transform.localScale = new Vector3(1.0F, 1.0F, 1.0F);
		PopUpWindow.layer = 0; // 0 as the default layer	
}

   // Update is called once per frame
   void Update()
   {

   }

   /// <summary>
   /// メインボタン
   /// </summary>
   void OnMainButton()
   {
      // 各ゲームオブジェクトを取得
      MenuBarTown = GameObject.Find("MenuBarTown");
      // Both objects are looked up again on every press instead of being cached.
      BarButton = GameObject.Find("BarButton");

      // メニューバーを開いているか判定
      if (!MenuBar_flag)
      {
         // メニューバーの位置を動かす
         MenuBarTown.transform.localPosition = new Vector3(350, 14, 0);
         // バーのボタン部分を回転させる
         BarButton.transform.localRotation = Quaternion.Euler(0, 0, 90);
         // フラグを立たせる
         MenuBar_flag = true;
      }
      else
      {
         // メニューバーの位置を動かす
         MenuBarTown.transform.localPosition = new Vector3(350, 429, 0);
         // バーのボタン部分を回転させる
         BarButton.transform.localRotation = Quaternion.identity;
         // フラグを戻す
         MenuBar_flag = false;
      }
   }

   /// <summary>
   /// 【セレクトメニュー】マップ画面ボタン
   /// </summary>
   void OnMapBtn()
   {
      // マップ画面に遷移
      NGUIFadeInAndOut.FadeOutApplicationLoadLevel(33);
   }

   /// <summary>
   /// 【セレクトメニュー】マイページボタン
   /// </summary>
   void OnMypageBtn()
   {
      // Town画面に遷移
      NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
   }

   /// <summary>
   /// 【お買いもの】内装ショップボタン
   /// </summary>
   void OnShopInteriorBtn()
   {
      //引き継ぎマネージャーの取得
      // Instanciate shop cagegory manager
      GameObject ShopCategoryData = (GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData"),
         Vector3.zero, Quaternion.identity);

      // 名前つける
      ShopCategoryData.name = "ShopCategoryData";
      // The category manager is created and given its two values before the shop top prefab is
      // instantiated.
      ShopCategoryData.GetComponent<ShopCategoryData>().SetDataShopCategory(2, 1);

      // ショップトップのプレハブを作成
      GameObject GoPrefShopTop = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
      // The shop top is parented under "Anchor" at z = -200, unlike the popup at -90. Each press
      // creates a new copy.
      GoPrefShopTop.name = "ShopTop";
      GoPrefShopTop.layer = 0;
      GoPrefShopTop.transform.parent = GameObject.Find("Anchor").transform;
      GoPrefShopTop.transform.localPosition = new Vector3(0, 0, -200);
      GoPrefShopTop.transform.localScale = new Vector3(1, 1, 1);

   }

   /// <summary>
   /// アイテムボタン
   /// </summary>
   void OnItemBtn()
   {
      // ポップアップ総和を起こすして息子ままオンにする
      PopUpWindow.SendMessage("SetSize", "Small");
      // The size is sent before activation. This relies on Start having already created
      // PopUpWindow.
      PopUpWindow.SendMessage("Active", true);
   }

   /// <summary>
   /// 【セレクトメニュー】ショップボタン
   /// </summary>
   void OnShopBtn()
   {
      // ショップトップのプレハブを作成
      GameObject GoPrefShopTop = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
      GoPrefShopTop.name = "ShopTop";
      GoPrefShopTop.layer = 0;
      GoPrefShopTop.transform.parent = GameObject.Find("Anchor").transform;
      GoPrefShopTop.transform.localPosition = new Vector3(0, 0, -200);
      GoPrefShopTop.transform.localScale = new Vector3(1, 1, 1);
   }

   /// <summary>
   /// 【セレクトメニュー】仲間リストボタン
   /// </summary>
   void OnMateBtn()
   {
      // Mate画面に遷移
      NGUIFadeInAndOut.FadeOutApplicationLoadLevel(5);
   }
}
