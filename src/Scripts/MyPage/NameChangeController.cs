/*
 * Shows a popup for editing the player's last and first name, checks both entries, and sends them
 * to the server. DisplayNameChangePopUp must run first, as a coroutine: it loads the NG word list,
 * then builds the name popup and a shared message popup that later steps reach through fields. The
 * OK button sends its message to this object, and the handler runs the checks. If any check fails,
 * the problems go to the message popup; otherwise NameInputAPI_core sends both names through a
 * DataTranceiver clone and polls it every frame. On a true result the names and returned counts go
 * to PlayerPrefs, the screen is refreshed and a short completion popup appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Mypage
{
	public class NameChangeController : MonoBehaviour
	{		
		/// <summary>
		/// Encoding name handed to the reader together with the NG word file path.
		/// </summary>
		private const string SYS_CHAR_SET = "UTF-8";

		// 名前変更API
		private const string ApiNameUserNameUpdete 	= "user_name_update_api";

		// 苗字と名前変更ポップアップ
		private const string ResorcePathChangePopUpWindow
			= "Mypage/NameChangePopUpWindow";

		// 苗字と名前変更ポップアップのメンバーの名前
		private const string ObjectNameChangeOKButton 	= "NameChangeOKButton";
		/// <summary>
		/// Child names looked up under the name popup; they must match the prefab at
		/// ResorcePathChangePopUpWindow, or FindChild returns null and the .gameObject access after
		/// it throws.
		/// </summary>
		private const string ObjectLastNameInputBox 	= "LastNameInputBox";
		private const string ObjectFirstNameInputBox 	= "FirstNameInputBox";
		private const string ObjectLastNameLabel 		= "LastNameLabel";
		private const string ObjectFirstNameLabel 		= "FirstNameLabel";
		private const string ObjectBaseWindow 			= "BaseWindowController";
		private const string ObjectAutoInput            = "AutoInput";

		// データの送受信クラス
		public GameObject DataTranceiverPref;
		/// <summary>
		/// Made from DataTranceiverPref for each request; non-null only from the start of a send
		/// until its finished response has been read.
		/// </summary>
		private GameObject DataTranceiverPrefClone;
		
		// reader
		private CSVReader _reader;
		/// <summary>
		/// Filled from ng_word.txt by DisplayNameChangePopUp and read by the OK check.
		/// </summary>
		private ArrayList ng_word_list;
		
		// ポップアップ
		private GameObject PopUpWindowClone;
		
		// 苗字と名前変更ポップアップ
		private GameObject nameChangePopUp;

		// 苗字ラベル
		private UILabel lastNameLabel;
		// 名前ラベル
		private UILabel firstNameLabel;

        /// <summary>
        /// Built on the first AutoNameInput call and reused on later calls.
        /// </summary>
        private List<string> sampleLastNameList;
        private List<string> sampleFirstNameList;

		// 苗字と名前の変更ポップアップを表示
		public IEnumerator DisplayNameChangePopUp()
		{
			// The list is reloaded from StreamingAssets on every call, while the popups below are
			// built only once.
			string ng_word_filepath = System.IO.Path.Combine(Application.streamingAssetsPath, "ng_word.txt");
			_reader = new CSVReader();
			// Waits for the asynchronous load, so ng_word_list is filled before the popup is
			// shown.
			yield return StartCoroutine(_reader.NGWordLoad(ng_word_filepath, SYS_CHAR_SET));
			ng_word_list = _reader.getCSVData();
			
			// The message popup is made here because the OK handler sends to it without creating
			// it.
			instantiatePopUpWindow();
			CreateNameChangePopUpWindow();
			nameChangePopUp.SendMessage("Active", true);
		}
		
		// 苗字と名前の変更ポップアップを初期化
		private void CreateNameChangePopUpWindow()
		{		
			// Built once; later calls reuse the popup and do not reset its text from PlayerPrefs.
			if(!nameChangePopUp)
			{
				nameChangePopUp = (GameObject)GameObject.Instantiate(
					Resources.Load(ResorcePathChangePopUpWindow),
					Vector3.zero,
					Quaternion.identity);
				
				nameChangePopUp.layer = 0;
				nameChangePopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				nameChangePopUp.transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);
				// Zero scale keeps the popup invisible until its scale is changed.
				nameChangePopUp.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

				GameObject lastNameInputBoxObj = nameChangePopUp.transform.
					FindChild(ObjectLastNameInputBox).gameObject;
				UIInput lastNameInput = lastNameInputBoxObj.GetComponent<UIInput>();
				lastNameLabel = lastNameInputBoxObj.transform.FindChild(ObjectLastNameLabel).
					gameObject.GetComponent<UILabel>();

				GameObject firstNameInputBoxObj = nameChangePopUp.transform.
					FindChild(ObjectFirstNameInputBox).gameObject;
				UIInput firstNameInput = firstNameInputBoxObj.GetComponent<UIInput>();
				firstNameLabel = firstNameInputBoxObj.transform.FindChild(ObjectFirstNameLabel).
					gameObject.GetComponent<UILabel>();

				// AutoInputButton
				nameChangePopUp.transform.Find(ObjectAutoInput).
					GetComponent<UIButtonMessage> ().target = gameObject;

				// 下のラベルのテキストを初期化
				lastNameInput.text = PlayerPrefs.GetString("last_name");
				lastNameInput.defaultText = PlayerPrefs.GetString("last_name");
				// The labels, not the UIInput text, are what the OK check reads and the API call
				// sends.
				lastNameLabel.text = PlayerPrefs.GetString("last_name");
				
				firstNameInput.text = PlayerPrefs.GetString("first_name");
				firstNameInput.defaultText = PlayerPrefs.GetString("first_name");
				firstNameLabel.text = PlayerPrefs.GetString("first_name");
	
				// 名前変更OKボタン
				GameObject okButton = nameChangePopUp.transform.
					FindChild(ObjectNameChangeOKButton).gameObject;
				okButton.GetComponent<UIButtonMessage>().target = gameObject;
			}
		}		

		// 名前変更OKボタンが押されたら
		void OnNameChangeOKButton()
		{
			// Each name adds at most one message, from the first check it fails (empty, length,
			// special characters, NG word), so msg ends with 0 to 2 entries; an empty last name
			// plus a first name containing an NG word gives two.
			ArrayList msg = new ArrayList(2);
			// 苗字を調べる		
			if (TextFormatCheck.GetInstance().checkNullOrEmpty(lastNameLabel.text))
			{
				msg.Add("苗字が入力されておりません");
			}
			else if (!TextFormatCheck.GetInstance().checkLengthRange(lastNameLabel.text, 0,5))
			{
				msg.Add("苗字は1 - 5文字以内で入力してください");
			}
			else if (!TextFormatCheck.GetInstance().checkSpecialChar(lastNameLabel.text))
			{
				msg.Add("苗字に特殊な文字が含まれています");
			}
			else if(TextFormatCheck.GetInstance().checkNGWordsListContaining(lastNameLabel.text, ng_word_list))
			{
                msg.Add("苗字にNGワードが含まれております");
			}
			
			// 名前を調べる
			if (TextFormatCheck.GetInstance().checkNullOrEmpty(firstNameLabel.text))
			{
				msg.Add("名前が入力されておりません");
			}
			else if (!TextFormatCheck.GetInstance().checkLengthRange(firstNameLabel.text, 0, 5))
			{
				msg.Add("名前は1 - 5文字以内で入力してください");
			}
			else if (!TextFormatCheck.GetInstance().checkSpecialChar(firstNameLabel.text))
			{
				msg.Add("名前に特殊な文字が含まれています");
			}
			else if(TextFormatCheck.GetInstance().checkNGWordsListContaining(firstNameLabel.text, ng_word_list))
			{
				msg.Add("名前にNGワードが含まれております");
			}
			
			// ポップアップ生成
			if (msg.Count > 0)
			{
				// Error layout: a close button, cleared labels, a heading and two blank lines,
				// then one line per problem.
				PopUpWindowClone.SendMessage("CloseButtonCreate");
				PopUpWindowClone.SendMessage ("PULabelTextReset");
				PopUpWindowClone.SendMessage("PULabel", "入力した内容に\n以下の問題があります");
				PopUpWindowClone.SendMessage("PULabel", string.Empty);
				PopUpWindowClone.SendMessage("PULabel", string.Empty);
				
				foreach(string e in msg)
				{
					PopUpWindowClone.SendMessage("PULabel", e);
				}
				PopUpWindowClone.SendMessage("Active", true);
			}
			else
			{
				NameInputAPI_Begin();
			}
		}

		// 名前変更開始
		private void NameInputAPI_Begin()
		{
			StartCoroutine(NameInputAPI_core());		
		}
		
		// 名前変更API
		private IEnumerator NameInputAPI_core()
		{						
			// A request is sent only when no transceiver clone exists; otherwise nothing is sent
			// and the existing clone's data is read below.
			if(!DataTranceiverPrefClone)
			{
				// コネクションクラスの生成
				DataTranceiverPrefClone = (GameObject)GameObject.Instantiate(DataTranceiverPref);
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(ApiNameUserNameUpdete);

				// APIに送るデータをセット
				IDictionary send_data_arr = new Dictionary<string, object>();
				send_data_arr["first_name"]	= firstNameLabel.text;
				send_data_arr["last_name"] 	= lastNameLabel.text;
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
				
				// 送受信を開始
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
				
				// 終了したらbreak
				while(!DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()){
					// Polls once per frame until the transceiver reports done.
					yield return null;
				}
			}

			IDictionary receive_data_arr =
				(DataTranceiverPrefClone) ?
					DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() :
						null;

			// 通信クラスを破棄
			if(DataTranceiverPrefClone && DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
			{
				// The clone is destroyed only once it is done, and the field is cleared so the
				// next press sends a fresh request.
				Destroy(DataTranceiverPrefClone);
				DataTranceiverPrefClone = null;
			}

			// Null チェックは必要
			if(receive_data_arr != null)
			{
				// "result" must hold a boxed bool; null or another type makes this cast throw.
				bool isSuccess = (bool)receive_data_arr["result"];
				if (isSuccess)
				{
					// チケットカウント保存
					PlayerPrefs.SetString("first_name", firstNameLabel.text);
					PlayerPrefs.SetString("last_name", lastNameLabel.text);
					PlayerPrefs.SetInt("ticket_count",
					                   (int)System.Convert.ToDouble(receive_data_arr["ticket_count"]));
					PlayerPrefs.SetInt("reg_step",
					                   (int)System.Convert.ToDouble(receive_data_arr["reg_step"]));
					
					// ユーザー名の更新
					gameObject.GetComponent<MyStatusController>().ResetMyName();

					// フッターの所持チケット数更新
					GameObject.Find(ObjectBaseWindow).GetComponent<BaseWindowController>().
						StatusUpdate();
				}
				
				receive_data_arr = null;
				// The name popup is hidden on any response, true or false; only a true result
				// brings up the completion popup.
				nameChangePopUp.SendMessage ("Active", false);
				if (isSuccess)
				{
					DisplayCompletePopup();
				}
			}
			yield return null;	
		}
		
		// ポップアップ創成
		private void instantiatePopUpWindow()
		{
			// Made only when missing, so error and completion messages share one instance until
			// SetDestroyPopupTime destroys it.
			if(!PopUpWindowClone)
			{
				PopUpWindowClone = (GameObject)GameObject.Instantiate(
					Resources.Load("Prefab/PopUpWindowNGUI"),
					Vector3.zero,
					Quaternion.identity);
				
				PopUpWindowClone.layer = 0;
				PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				// Sits at z -400, further along negative z than the name popup at -200.
				PopUpWindowClone.transform.localPosition = new Vector3(0.0f, 0.0f, -400.0f);
				PopUpWindowClone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
		
		//　ポップアップのON OFF
		private void DisplayCompletePopup()
		{
			// ポップアップ生成
			if(!PopUpWindowClone)
			{
				// Recreated here if an earlier timer already destroyed it.
				instantiatePopUpWindow();
			}
			
			PopUpWindowClone.SendMessage("PULabel", "名前変更が完了しました♫");
			PopUpWindowClone.SendMessage("SetSize", "XSmall");
			PopUpWindowClone.SendMessage("Active", true);
			
			// After 2 seconds this popup is closed and destroyed.
			StartCoroutine(SetDestroyPopupTime(2.0f));
			
			PopUpWindowClone.SendMessage ("SetWallActive", false);
		}
		
		// ポップアップを破棄
		private IEnumerator SetDestroyPopupTime(float timeLeft)
		{
			yield return new WaitForSeconds(timeLeft);
			PopUpWindowClone.SendMessage("Close");
			Destroy(PopUpWindowClone);
			// Clearing the field lets instantiatePopUpWindow build a new popup the next time one
			// is needed.
			PopUpWindowClone = null;
		}

        private void AutoNameInput()
        {
            Debug.Log("AutoNameInput");
            // Both lists are rebuilt if either is null, which keeps them filled together.
            if (sampleLastNameList == null || sampleFirstNameList == null)
            {
                sampleLastNameList = new List<string>();
                sampleFirstNameList = new List<string>();

                // Twenty surnames follow, and then twenty given names.
                sampleLastNameList.Add("田中");
                sampleLastNameList.Add("鈴木");
                sampleLastNameList.Add("高橋");
                sampleLastNameList.Add("中島");
                sampleLastNameList.Add("山崎");
                sampleLastNameList.Add("坂本");
                sampleLastNameList.Add("千葉");
                sampleLastNameList.Add("島田");
                sampleLastNameList.Add("工藤");
                sampleLastNameList.Add("長谷川");
                sampleLastNameList.Add("佐々木");
                sampleLastNameList.Add("宮崎");
                sampleLastNameList.Add("杉山");
                sampleLastNameList.Add("遠藤");
                sampleLastNameList.Add("清水");
                sampleLastNameList.Add("高円寺");
                sampleLastNameList.Add("寺宮");
                sampleLastNameList.Add("高寺");
                sampleLastNameList.Add("新崎");
                sampleLastNameList.Add("遠田");


                sampleFirstNameList.Add("結菜");
                sampleFirstNameList.Add("葵");
                sampleFirstNameList.Add("結衣");
                sampleFirstNameList.Add("陽菜");
                sampleFirstNameList.Add("結愛");
                sampleFirstNameList.Add("凜");
                sampleFirstNameList.Add("ひなた");
                sampleFirstNameList.Add("さくら");
                sampleFirstNameList.Add("莉子");
                sampleFirstNameList.Add("美羽");
                sampleFirstNameList.Add("美桜");
                sampleFirstNameList.Add("七海");
                sampleFirstNameList.Add("里奈");
                sampleFirstNameList.Add("菜々子");
                sampleFirstNameList.Add("明日香");
                sampleFirstNameList.Add("麻衣");
                sampleFirstNameList.Add("萌");
                sampleFirstNameList.Add("みどり");
                sampleFirstNameList.Add("ゆう");
                sampleFirstNameList.Add("遥");

            }

            // ランダムで姓と名を出す。
            int lastNameIndex = UnityEngine.Random.Range (0, sampleLastNameList.Count);
            // The int overload of Random.Range excludes the max, so with 20 entries each index
            // falls between 0 and 19.
            int firstNameIndex = UnityEngine.Random.Range (0, sampleFirstNameList.Count);

            // Only the labels change, and those are what the OK check and the send read; the
            // UIInput text stays as it was.
            lastNameLabel.text = sampleLastNameList[lastNameIndex];
            firstNameLabel.text = sampleFirstNameList[firstNameIndex];
        }

    }
}
