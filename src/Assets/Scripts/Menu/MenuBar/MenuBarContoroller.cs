using UnityEngine;


/// <summary>
/// メニューバーのコントローラー
/// </summary>
public class MenuBarContoroller : MonoBehaviour
{
   // メニューバーのゲームオブジェクト変数
   private GameObject MenuBar;

   // バーのボタン部分の変数
   private GameObject BarButton;

   // メニューバーを開いている時に立つフラグ
   private bool MenuBar_flag;

   // Use this for initialization
   void Start()
   {
      // フラグをセット
      MenuBar_flag = false;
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
      MenuBar = GameObject.Find("MenuBarTown");
      // Both objects are looked up on every press. GameObject.Find only returns active objects, so
      // an inactive bar makes the lines below throw. The flag starts false, so the first press
      // moves the bar to y 14 and rotates the button 90°. The next press moves it back to y 429
      // with no rotation.
      BarButton = GameObject.Find("BarButton");

      // メニューバーを開いているか判定
      if (!MenuBar_flag)
      {
         // メニューバーの位置を動かす
         MenuBar.transform.localPosition = new Vector3(350, 14, 0);
         // バーのボタン部分を回転させる
         BarButton.transform.localRotation = Quaternion.Euler(0, 0, 90);
         // フラグを立たせる
         MenuBar_flag = true;
      }
      else
      {
         // メニューバーの位置を動かす
         MenuBar.transform.localPosition = new Vector3(350, 429, 0);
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
   /// 【セレクトメニュー】図鑑リストボタン
   /// </summary>
   void OnIllustBtn()
   {
      // Illust画面に遷移
      NGUIFadeInAndOut.FadeOutApplicationLoadLevel(7);
   }
   /// <summary>
   /// 【セレクトメニュー】仲間リストボタン
   /// </summary>
   void OnMateBtn()
   {
      // Mate画面に遷移
      NGUIFadeInAndOut.FadeOutApplicationLoadLevel(5);
   }
   /// <summary>
   /// 【セレクトメニュー】ショップボタン
   /// </summary>
   void OnShopBtn()
   {
      GameObject GoPrefShopTop = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
      // The name is set explicitly because Instantiate appends "(Clone)", which would defeat
      // lookups by name.
      GoPrefShopTop.name = "ShopTop";
      GoPrefShopTop.layer = 0;
      GoPrefShopTop.transform.parent = GameObject.Find("Anchor").transform;
      // Local position and scale are set after parenting. Assigning transform.parent keeps the
      // world position, so the local values are only meaningful afterwards.
      GoPrefShopTop.transform.localPosition = new Vector3(0, 0, -200);
      GoPrefShopTop.transform.localScale = new Vector3(1, 1, 1);
   }

   /// <summary>
   /// Each press creates a fresh ShopTop. Nothing here checks for an existing one.
   /// </summary>
   void OnMenuBtn()
   {
      NGUIFadeInAndOut.FadeOutApplicationLoadLevel(26);
   }


}
