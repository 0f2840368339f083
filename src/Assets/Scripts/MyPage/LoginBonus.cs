/*
 * Runs the login bonus sequence: from a status dictionary it shows a popup with the day's reward
 * item, then builds a beginner or normal stamp card, loads the card background and one image per
 * reward slot, fades the card in and stamps the earned days. The popup gets NextStampWindow as its
 * OK method name, and that method starts the card coroutine, which ends by starting PushStamp.
 * Fields carry state between steps: stampStatus holds the dictionary, loginStampStatus picks the
 * layout, the position tables built in Start place both item images and stamps, and itemLoadCount
 * lets the card wait for its image coroutines. endFlag, read through isDone, turns true on the
 * early exit or in Close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Mypage
{
	/// <summary>
	/// ログインボーナスクラス
	/// </summary>
	public class LoginBonus : MonoBehaviour {
		/// <summary>
		/// Template for the loading indicator, cloned under Anchor while stamp card images load;
		/// the template's world position is reused as the clone's local position.
		/// </summary>
		public GameObject LoadingAnimationGameObj;
		
		/// <summary>
		/// スタンプ総数:初級(予備アイテム×1)
		/// </summary>
		private const int STAMP_BEGINNER_NUM = 7;
		
		/// <summary>
		/// スタンプ総数:通常(予備アイテム×1)
		/// </summary>
		private const int STAMP_NORMAL_NUM = 15;
	
		/// <summary>
		/// スタンプ行制限数:初級(予備アイテム×1)
		/// </summary>
		private const int STAMP_BEGINNER_LINE_NUM = 3;
		
		/// <summary>
		/// スタンプ行制限数:通常(予備アイテム×1)
		/// </summary>
		private const int STAMP_NORMAL_LINE_NUM = 5;
		
		
		/// <summary>
		/// アイテム取得ウィンドウパス
		/// </summary>
		private const string ITEM_GET_GAMEOBJECT_PATH = "LoginStamp/GetItemPanel";
		
		/// <summary>
		/// スタンプウィンドウパス:初級
		/// </summary>
		private const string BEGINNER_STAMP_WINDOW_PATH = "LoginStamp/BeginnerStampWindow";
		
		/// <summary>
		/// スタンプウィンドウパス:通常
		/// </summary>
		private const string NORMAL_STAMP_WINDOW_PATH = "LoginStamp/NormalStampWindow";

		/// <summary>
		/// ポップアップウィンドウPATH
		/// </summary>
		private const string POPUP_NGUI_PREFAB = "Prefab/PopUpWindowNGUI";
		
		/// <summary>
		/// オブジェクト名［アイテム表示用ラベル］
		/// </summary>
		private const string OBJ_ITEM_NAME_LABEL = "ItemNameLabel";

		/// <summary>
		/// オブジェクト名［アイテム表示用イメージ］
		/// </summary>
		private const string OBJ_ITEM_IMAGE = "ItemImage";
		
		/// <summary>
		/// ラベルの制限文字数
		/// </summary>
		private const int LimitCharNum = 15;
		
		/// <summary>
		/// 省略後フォントサイズ
		/// </summary>
		private const int ModifyCharSize = 22;
		
		/// <summary>
		/// Webのボックス当たりの最大文字数
		/// </summary>
		private const int MaxCharaNum = 20;

		/// <summary>
		/// ログインスタンプの状態
		/// </summary>
		private enum LoginStampStatus : int {
			/// <summary>
			/// 初級者
			/// </summary>
			BEGINNER = 1,
			
			/// <summary>
			/// 中級者
			/// </summary>
			NORMAL = 2,
		};
	
		/// <summary>
		/// ログインスタンプの現在のステータス
		/// </summary>
		private int loginStampStatus = (int)LoginStampStatus.BEGINNER;
		
		/// <summary>
		/// ログインアニメーション用のオブジェクト
		/// </summary>
		private GameObject ItemGetPopUp;

		/// <summary>
		/// アイテム獲得データを持つゲームオブジェクト
		/// </summary>
		private GameObject ItemGetPanel;

		/// <summary>
		/// スタンプアイテムの画像をロードを完了させるためのカウント
		/// </summary>
		private int itemLoadCount = 0;

		/// <summary>
		/// ローディングアニメーションのオブジェクト
		/// </summary>
		private GameObject LoadingAnimationGameObjClone;

		/// <summary>
		/// スタンプのアニメーションを行うウィンドウ
		/// </summary>
		private GameObject StampWindow;

		/// <summary>
		/// 通常時のスタンプの位置
		/// </summary>
		private Vector3[] stampNormalPos;

		/// <summary>
		/// 初級時のスタンプの位置
		/// </summary>
		private Vector3[] stampBeginnerPos;

		/// <summary>
		/// スタンプステータスの情報
		/// </summary>
		private IDictionary stampStatus;

		/// <summary>
		/// アイテム取得欄のスケール
		/// </summary>
		private readonly Vector3 ItemImageScale = new Vector3(160f,160f,1f);
			
		/// <summary>
		/// ログインスタンプのシステム以下：
		/// 毎日ログインすると報酬アイテムとスタンプを取得する
		/// アイテムとスタンプが一定量貯まるとアイテムと称号を手に入れることができるシステム
		/// </summary>
		
		/// <summary>
		/// オブジェクト生成時の処理
		/// </summary>
		private void Start() {
			#region　init_BeginnerStampPosition
			
			// Beginner card: index 0 is the reserve-item slot at (13,73); indices 1-3 form the
			// first row at y -42.5 and x = -85.5 + (i-1)*99, so i=3 gives 112.5. The else-if order
			// sends only i=4..6 to the second row, where x = -85.5 + (i-4)*99 at y -146.
			stampBeginnerPos = new Vector3[STAMP_BEGINNER_NUM];
			for(int i = 0; i < STAMP_BEGINNER_NUM; ++i){
				//予備アイテムを挿す位置
				if(i == 0) stampBeginnerPos[i] = new Vector3( 13f, 73f, -5f);
				//一行目のスタンプの位置
				else if(i < STAMP_BEGINNER_LINE_NUM+1) stampBeginnerPos[i] = new Vector3( -85.5f + (i-1) * 99, -42.5f , -5f);
				//二行目のスタンプの位置
				else if(i >= STAMP_BEGINNER_LINE_NUM && i < STAMP_BEGINNER_NUM) stampBeginnerPos[i] = new Vector3( -85.5f + (i-STAMP_BEGINNER_LINE_NUM-1) * 99, -146f , -5f);
			}
			
			#endregion
			#region　init_NormalStampPosition
				
			// Normal card: three rows of five, 80 apart, starting at x -160; i=0..4 sit at y 51,
			// i=5..9 at y -40 and i=10..14 at y -131, so i=7 gives (0,-40).
			stampNormalPos = new Vector3[STAMP_NORMAL_NUM]; 
			for(int i = 0; i < STAMP_NORMAL_NUM; ++i){
				//一行目のスタンプの位置
				if(i < STAMP_NORMAL_LINE_NUM) stampNormalPos[i] = new Vector3( -160f + i * 80f, 51f, -5f);
				//二行目のスタンプの位置
				else if(i >= STAMP_NORMAL_LINE_NUM && i < STAMP_NORMAL_LINE_NUM*2) stampNormalPos[i] = new Vector3( -160f + (i-STAMP_NORMAL_LINE_NUM) * 80f, -40 , -5f);
				//三行目のスタンプの位置
				else if(i >= STAMP_NORMAL_LINE_NUM*2 && i < STAMP_NORMAL_NUM) stampNormalPos[i] = new Vector3( -160f + (i-STAMP_NORMAL_LINE_NUM*2) * 80f, -131f , -5f);
			}
			
			#endregion
				}
		
		
        
		/// <summary>
		/// ログインボーナスの実行
		/// </summary>
		/// <param name="dic">Dic.</param>
		private void SetLoinBonusStatus(IDictionary dic){
			// Every later step reads this dictionary, so it must be stored before the item popup
			// is built.
			stampStatus = dic;
			LoginBonus_ItemGet();
		}

		/// <summary>
		/// 各アイテムの情報設定
		/// </summary>
		private void LoginBonus_ItemGet(){
		
		#region init_ItemGetPopup

			// Parsing through ToString accepts a number or a numeric string; 1 picks the beginner
			// layout, 2 the normal one, and any other nonzero value falls to the normal layout in
			// the switches below.
			loginStampStatus = int.Parse(stampStatus["stamp_id"].ToString());
						// With stamp_id 0 or is_stamp false, nothing is shown: the object is
						// destroyed, isDone reports true and no popup is made.
						if(loginStampStatus == 0 || (bool)stampStatus["is_stamp"] == false){
								Destroy(gameObject);
								endFlag = true;
								return;
						}

			// bonus_data must be a dictionary holding image_file_name and display_name, both read
			// below.
			IDictionary bonus_data_list = (IDictionary)stampStatus["bonus_data"];

			// Popup and item panel are both parented under the object named Anchor; the popup sits
			// at z -150 and the panel at z -1, and the panel is later handed to the popup as its
			// content.
			ItemGetPopUp = (GameObject)Instantiate(Resources.Load(POPUP_NGUI_PREFAB), Vector3.zero, Quaternion.identity);
					ItemGetPopUp.layer = 0;
					ItemGetPopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
					ItemGetPopUp.transform.localPosition = new Vector3(0f, 0f, -150f);
					ItemGetPopUp.transform.localScale = new Vector3(1f, 1f, 1f);
					ItemGetPopUp.name = "ItemGetPopUp";

		#endregion
		#region add_ItemObject
			
			ItemGetPanel = (GameObject)Instantiate(Resources.Load(ITEM_GET_GAMEOBJECT_PATH), Vector3.zero, Quaternion.identity);
					ItemGetPanel.layer = 0;
					ItemGetPanel.transform.parent = GameObject.Find("Anchor").gameObject.transform;
					ItemGetPanel.transform.localPosition = new Vector3(0f, 0f, -1f);
					ItemGetPanel.transform.localScale = new Vector3(1f, 1f, 1f);

		#endregion
		#region init_ItemObject
			
			// The reward image loads in a coroutine that is not awaited, so the popup can open
			// before the image arrives; it is placed at (0,70,-1) with a 160x160 scale.
			GameObject _GameObject1 = ItemGetPanel.transform.Find(OBJ_ITEM_IMAGE).gameObject;
						
						Debug.Log(bonus_data_list["image_file_name"].ToString());
						StartCoroutine(NGUIImageSetter.ImgSetUrl(
									 bonus_data_list["image_file_name"].ToString(),
									 _GameObject1,
									 new Vector3(0,70,-1),
									 new Vector3(0,70,-1), 
									 ItemImageScale
									 ));
						
			//アイテム名制限文字数越えチェック
			string _target_name=CommonUtility.GetInstance().CheckEllipsisText(bonus_data_list["display_name"].ToString(),MaxCharaNum);
			

			UILabel _label_3 = ItemGetPanel.transform.Find(OBJ_ITEM_NAME_LABEL).GetComponent<UILabel>();
					// The label's prefab text is used as the format string, so it needs a {0}
					// placeholder for the item name.
					_label_3.text = string.Format(_label_3.text,_target_name);

					// A name longer than 15 characters after shortening gets the label scale set
					// to 22x22.
					if (_target_name.Length > LimitCharNum) _label_3.transform.localScale = new Vector3(ModifyCharSize, ModifyCharSize, 1f);

		#endregion

			// The popup is configured by SendMessage: NextStampWindow as its OK method with this
			// GameObject as receiver, the item panel as content, no close button, medium size,
			// then activation last.
			ItemGetPopUp.SendMessage("PUOkButtonMethodSetter", "NextStampWindow");
			ItemGetPopUp.SendMessage("PUOkButton", gameObject);
			ItemGetPopUp.SendMessage("PUGameObject", ItemGetPanel);
			ItemGetPopUp.SendMessage("CloseButtonDelete");
			ItemGetPopUp.SendMessage("SetSize", "Medium");
			ItemGetPopUp.SendMessage("Active", true );
		}

		/// <summary>
		/// アイテム取得ポップアップを閉じてスタンプウィンドウへ進む
		/// </summary>
		private void NextStampWindow(){
			// The popup is only closed here; it is destroyed in LoginBonus_StampWindow once the
			// card images have loaded.
			ItemGetPopUp.SendMessage("Close");
			StartCoroutine(LoginBonus_StampWindow());
		}
		
		/// <summary>
		/// スタンプウィンドウの表示
		/// </summary>
		/// <returns>An enumerator for iterator access.</returns>
		private IEnumerator LoginBonus_StampWindow(){
			#region インスタンス
				// Prefab choice follows loginStampStatus; any value other than beginner uses the
				// normal card.
				switch(loginStampStatus){
					case (int)LoginStampStatus.BEGINNER :
						StampWindow = (GameObject)Instantiate(Resources.Load(BEGINNER_STAMP_WINDOW_PATH), Vector3.zero, Quaternion.identity);
						break;
					case (int)LoginStampStatus.NORMAL :
						StampWindow = (GameObject)Instantiate(Resources.Load(NORMAL_STAMP_WINDOW_PATH), Vector3.zero, Quaternion.identity);
						break;
					default:
						StampWindow = (GameObject)Instantiate(Resources.Load(NORMAL_STAMP_WINDOW_PATH), Vector3.zero, Quaternion.identity);
						break;
				}

				StampWindow.layer = 0;
				// The card is placed at z -140 under Anchor.
				StampWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				StampWindow.transform.localPosition = new Vector3(0f, 0f, -140f);
				StampWindow.transform.localScale = new Vector3(1f, 1f, 1f);
					
			#endregion
			
			
			#region init_StampImage
			
			// When stamp_file_name is present, the loading indicator is shown and the card
			// background is loaded into the Bg child before any item images start.
			if(stampStatus["stamp_file_name"] != null) {
					LoadingAnimationGameObjClone = (GameObject)Instantiate(LoadingAnimationGameObj, LoadingAnimationGameObj.transform.position, LoadingAnimationGameObj.transform.rotation);
					LoadingAnimationGameObjClone.layer = 0;
					LoadingAnimationGameObjClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
					LoadingAnimationGameObjClone.transform.localPosition = LoadingAnimationGameObj.transform.position;
					LoadingAnimationGameObjClone.transform.localScale = new Vector3(1f, 1f, 1f);
					yield return StartCoroutine(NGUIImageSetter.ImgSetUrlNonAnim(
								( stampStatus["stamp_file_name"]).ToString(),
								StampWindow.transform.FindChild("Bg").gameObject,
								new Vector3(0f,0f,-1f) 
				    			));
								}
			
			#endregion
			
			#region init_ItemImage
			
				// item_list_image must be an IList; each entry gets an Item prefab named item0,
				// item1 and so on, and its index selects the slot in the position table, so the
				// list may not be longer than 7 entries on a beginner card or 15 on a normal one.
				IList ItemList = (IList)stampStatus["item_list_image"];
			
				for(int i = 0; i < ItemList.Count; i++){
					GameObject itemObject = (GameObject)Instantiate(Resources.Load("LoginStamp/Item"), Vector3.zero, Quaternion.identity);
					itemObject.layer = 0;
					itemObject.transform.parent = StampWindow.transform;
					itemObject.transform.localPosition = new Vector3(0f, 0f, -5f);
					itemObject.transform.localScale = new Vector3(1f, 1f, 1f);
					itemObject.name = "item" + i;
				
					// The item coroutines run in parallel; each raises itemLoadCount only after
					// its own image finishes.
					StartCoroutine(ItemImageSet(itemObject, i, ItemList[i].ToString()));
				}
				
			
			// A UnityEngine.Object compares equal to false when null or destroyed, so this creates
			// the indicator only if the background branch did not.
			if(LoadingAnimationGameObjClone == false){
					LoadingAnimationGameObjClone = (GameObject)Instantiate(LoadingAnimationGameObj, LoadingAnimationGameObj.transform.position, LoadingAnimationGameObj.transform.rotation);
					LoadingAnimationGameObjClone.layer = 0;
					LoadingAnimationGameObjClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
					LoadingAnimationGameObjClone.transform.localPosition = LoadingAnimationGameObj.transform.position;
					LoadingAnimationGameObjClone.transform.localScale = new Vector3(1f, 1f, 1f);
					}
				
			while(itemLoadCount != ItemList.Count) yield return null;
				
			// Reached once every item image has reported in; an empty list passes the wait at
			// once.
			Destroy(LoadingAnimationGameObjClone);
			Destroy(ItemGetPopUp);
			
			#endregion
			#region initMove
			
			MoveObjectHandler StampWindowMoveHandler = StampWindow.GetComponent<MoveObjectHandler>();
			
			// Start and end positions are the same, so the 300 move only fades the card from
			// transparent to opaque.
			StampWindowMoveHandler.SetMovePosition(StampWindow.transform.localPosition, StampWindow.transform.localPosition, 300);
			StampWindowMoveHandler.SetAlpha(0f, 1f);
			StampWindowMoveHandler.MoveStart();
			
			// ウインドウ移動完了まで待機
			yield return new WaitForSeconds(0.5f);

			#endregion
			
			// 獲得スタンプを押印
			StartCoroutine(PushStamp());
		}

		/// <summary>
		/// アイテムイメージのセット
		/// </summary>
		/// <returns>An enumerator for iterator access.</returns>
		/// <param name="ob">Ob.</param>
		/// <param name="count">Count.</param>
		/// <param name="url">URL.</param>
		private IEnumerator ItemImageSet(GameObject ob, int count, string url){
			// The item is placed at the slot for its index; the default case uses the normal table
			// like the normal layout.
			switch(loginStampStatus){
				case (int)LoginStampStatus.BEGINNER :
					yield return StartCoroutine(NGUIImageSetter.ImgSetUrlNonAnim(
								url, 
								ob, 
								stampBeginnerPos[count],
								new Vector3(60f,60f,1f)
				    ));
			    	itemLoadCount++;
				    break;
				
				case (int)LoginStampStatus.NORMAL :
					yield return StartCoroutine(NGUIImageSetter.ImgSetUrlNonAnim(
								url, 
								ob, 
								stampNormalPos[count],
								new Vector3(60f,60f,1f)
					    ));
					itemLoadCount++;
					break;

				default:
					yield return StartCoroutine(NGUIImageSetter.ImgSetUrlNonAnim(
								url, 
								ob, 
								stampNormalPos[count],
								new Vector3(60f,60f,1f)
					    ));
				itemLoadCount++;
				break;
			}
		}

		/// <summary>
		/// スタンプを押印アニメーション
		/// </summary>
		/// <returns>An enumerator for iterator access.</returns>
		private IEnumerator PushStamp(){
			// stamp_count counts stamped days including today and must lie between 1 and the table
			// length, since stamp_count-1 indexes it. With 3, stamps 0 and 1 appear first, then
			// the new stamp at slot 2.
			int stamp_count = int.Parse(stampStatus["stamp_count"].ToString());
			Vector3 stampPos ;
			
			#region スタンプを押印する
			
			if(stamp_count != 1){
				for(int i=0; i<stamp_count-1; ++i){
					GameObject stampObject = (GameObject)Instantiate(Resources.Load("LoginStamp/StampPanel"), Vector3.zero, Quaternion.identity);
					stampObject.layer = 0;
					stampObject.transform.parent = StampWindow.transform;
					stampObject.transform.localPosition = new Vector3(0f, 0f, -10f);
					stampObject.transform.localScale = new Vector3(1f, 1f, 1f);
					stampObject.name = "stamp" + i;
					MoveObjectHandler stampMoveHandler = stampObject.GetComponent<MoveObjectHandler>();
					switch(loginStampStatus){
						case (int)LoginStampStatus.BEGINNER :
							stampPos = new Vector3(stampBeginnerPos[i].x, stampBeginnerPos[i].y, stampObject.transform.localPosition.z);
							stampMoveHandler.SetMovePosition(stampPos, stampPos, 500);
							break;
						
						case (int)LoginStampStatus.NORMAL :
							stampPos = new Vector3(stampNormalPos[i].x, stampNormalPos[i].y, stampObject.transform.localPosition.z);
							stampMoveHandler.SetMovePosition(stampPos, stampPos, 500);
							break;
						
						default:
							stampPos = new Vector3(stampNormalPos[i].x, stampNormalPos[i].y, stampObject.transform.localPosition.z);
							stampMoveHandler.SetMovePosition(stampPos, stampPos, 500);
							break;
						}

					// Each earlier stamp fades in over 500 with a start delay of 200*i, so they
					// appear one after another.
					stampMoveHandler.SetAlpha(0f, 1f, 500 , 200*i);
					stampMoveHandler.MoveStart();
						
				}
			
				//スタンプの移動時間＋移動終了後の間
				yield return new WaitForSeconds((300*(stamp_count+1)+300) / 1000);
			}

			#endregion
			#region 獲得したスタンプを押印する
			
			GameObject stampObject2 = (GameObject)Instantiate(Resources.Load("LoginStamp/StampPanel"), Vector3.zero, Quaternion.identity);
			stampObject2.layer = 0;
			stampObject2.transform.parent = StampWindow.transform;
			stampObject2.transform.localPosition = new Vector3(0f, 0f, -10f);
			stampObject2.transform.localScale = new Vector3(1f, 1f, 1f);
			stampObject2.name = "stamp" + (stamp_count-1);
			MoveObjectHandler stampMoveHandler2 = stampObject2.GetComponent<MoveObjectHandler>();
			switch(loginStampStatus){
				case (int)LoginStampStatus.BEGINNER :
					stampPos = new Vector3(stampBeginnerPos[stamp_count-1].x, stampBeginnerPos[stamp_count-1].y, stampObject2.transform.localPosition.z);
					stampMoveHandler2.SetMovePosition(stampPos, stampPos, 500);
					break;
				
				case (int)LoginStampStatus.NORMAL :
					stampPos = new Vector3(stampNormalPos[stamp_count-1].x, stampNormalPos[stamp_count-1].y, stampObject2.transform.localPosition.z);
					stampMoveHandler2.SetMovePosition(stampPos, stampPos, 500);
					break;
				
				default:
					stampPos = new Vector3(stampNormalPos[stamp_count-1].x, stampNormalPos[stamp_count-1].y, stampObject2.transform.localPosition.z);
					stampMoveHandler2.SetMovePosition(stampPos, stampPos, 500);
					break;
			}
			
			// The new stamp shrinks from 3.5 to 1 while fading in over 500 with no delay, giving a
			// pressed look.
			stampMoveHandler2.SetScale(3.5f, 3.5f, 1f, 1f);
			stampMoveHandler2.SetAlpha(0f, 1f, 500, 0);
			stampMoveHandler2.MoveStart();

		// The BaseWindowController status is refreshed as soon as today's stamp starts animating.
		GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();

			yield return new WaitForSeconds(2.0f);
			
			// Only after the 2-second wait does the LoginStampWall button get this GameObject as
			// its message target.
			StampWindow.transform.FindChild("LoginStampWall").gameObject.GetComponent<UIButtonMessage>().target = gameObject;
			#endregion
			
		}

		/// <summary>
		/// 親ウィンドウの閉じる処理の実行
		/// </summary>
		private void Close(){
			// Marks the sequence finished for isDone, removes the stamp card and calls
			// SetMateAssistHistory on the MypageController of the object named Controller.
			endFlag = true;
			Destroy(StampWindow);
			GameObject.Find("Controller").GetComponent<MypageController>().SetMateAssistHistory();
		}
		private bool destroyFlag = false;
        private bool endFlag = false;

        /// <summary>
        /// Returns endFlag; it turns true either on the early exit in LoginBonus_ItemGet or in
        /// Close.
        /// </summary>
        public bool isDone()
        {
            return endFlag;
        }
	}
}
