/*
 * Shows a popup for changing the pet's name, checks it and sends it to the server.
 * DisplayNameChangePopUp loads the NG word list synchronously, stores the passed name, and builds
 * the pet name popup and a shared message popup. The OK handler checks the label text. If a check
 * fails, it lists the problem in the message popup; otherwise PetNameInputAPI_core sends pet_name
 * through a DataTranceiver clone and polls it every frame. On a true result the new name goes to
 * MyStatusController and PlayerPrefs, and a short completion popup appears; the auto-input handler
 * fills the label from a sample list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mypage
{
	public class PetNameChangeController : MonoBehaviour{		
		private const string SYS_CHAR_SET = "UTF-8";
		// ペットの名前変更
		private const string ApiNamePetNameUpdete = "pet_name_update_api";
		
		// ペットの名前変更ポップアップ
		private const string ResorcePathChangePopUpWindow
						= "Mypage/PetNameChangePopUpWindow";
		
		// ペットの名前変更ポップアップのメンバーの名前
		private const string ObjectPetNameChangeOKButton = "PetNameChangeOKButton";
		private const string ObjectPetNameInputBox = "PetNameInputBox";
		private const string ObjectPetNameLabel = "PetNameLabel";

		// 自動入力ボタン
		private const string ObjedtPetNameAutoInputButton = "AutoInputButton";
		
		// データの送受信クラス
		public GameObject DataTranceiverPref;
		private GameObject DataTranceiverPrefClone;

		// reader
		private CSVReader _reader;
		private ArrayList ng_word_list;
		
		// ポップアップ
		private GameObject PopUpWindowClone;


		/// <summary>
		/// Name passed to DisplayNameChangePopUp; it fills the inputs only when the popup is first
		/// created.
		/// </summary>
		private string petName;
		
		// ペットの名前変更ポップアップ
		private GameObject petNameChangePopUp;

		// ペットの名前ラベル
		private UILabel petNameLabel;



		// ペットの名前変更ポップアップを表示
		public void DisplayNameChangePopUp(string name)
		{		
			string ng_word_filepath = System.IO.Path.Combine(Application.streamingAssetsPath, "ng_word.txt");
			_reader = new CSVReader();
			// The load finishes before the popup is built, so ng_word_list is ready for the OK
			// check.
			_reader.Load(ng_word_filepath, SYS_CHAR_SET);
			ng_word_list = _reader.getCSVData();

			petName = name;

			instantiatePopUpWindow();
			CreateNameChangePopUpWindow();
			petNameChangePopUp.SendMessage("Active", true);
		}
		
		// ペットの名前変更ポップアップを初期化
		private void CreateNameChangePopUpWindow()
		{		
			// Built once; a later call with a different name leaves the existing popup's text
			// unchanged, since petName is applied only inside this block.
			if(!petNameChangePopUp)
			{
				petNameChangePopUp = (GameObject)GameObject.Instantiate(
					Resources.Load(ResorcePathChangePopUpWindow),
					Vector3.zero,
					Quaternion.identity);
				
				petNameChangePopUp.layer = 0;
				petNameChangePopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				petNameChangePopUp.transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);
				// Zero scale keeps the popup invisible until its scale is changed.
				petNameChangePopUp.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

				// 下のラベルのテキストを初期化
				GameObject petNameInputBoxObj = petNameChangePopUp.transform.FindChild(ObjectPetNameInputBox).gameObject;
				UIInput petNameInput = petNameInputBoxObj.GetComponent<UIInput>();
				petNameLabel = petNameInputBoxObj.transform.FindChild(ObjectPetNameLabel).gameObject.GetComponent<UILabel>();

				petNameInput.text = petName;
				petNameInput.defaultText = petName;
				petNameLabel.text = petName;

				// 名前変更OKボタン
				GameObject okButton = petNameChangePopUp.transform.FindChild(ObjectPetNameChangeOKButton).gameObject;
				GameObject autoButton = petNameChangePopUp.transform.Find(ObjedtPetNameAutoInputButton).gameObject;
				okButton.GetComponent<UIButtonMessage>().target = gameObject;
				autoButton.GetComponent<UIButtonMessage>().target = gameObject;
			}
		}		

		// 名前変更OKボタンが押されたら
		void OnPetNameChangeOKButton()
		{
			// At most one message is added, from the first failing check in the order empty,
			// length, special characters, NG word.
			ArrayList msg = new ArrayList(2);
			
			// 名前を調べる
			if (TextFormatCheck.GetInstance().checkNullOrEmpty(petNameLabel.text))
			{
				msg.Add("名前が入力されておりません");
			}
			else if (!TextFormatCheck.GetInstance().checkLengthRange(petNameLabel.text,0,5))
			{
				msg.Add("名前は1 - 5文字以内で入力してください");
			}
			else if (!TextFormatCheck.GetInstance().checkSpecialChar(petNameLabel.text))
			{
				msg.Add("名前に特殊な文字が含まれています");
			}
			else if(TextFormatCheck.GetInstance().checkNGWordsListContaining(petNameLabel.text, ng_word_list))
			{
				msg.Add("名前にNGワードが含まれております");
			}
			
			// ポップアップ生成
			if (msg.Count > 0)
			{
				// PopUpWindowClone must already exist here; DisplayNameChangePopUp creates it.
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
				PetNameInputAPI_Begin();
			}
		}

		// ペットの名前変更開始
		private void PetNameInputAPI_Begin()
		{
			StartCoroutine(PetNameInputAPI_core());		
		}
		
		// ペットの名前変更API
		private IEnumerator PetNameInputAPI_core()
		{						
			// A request is sent only when no transceiver clone exists; otherwise the existing
			// clone's data is read below.
			if(!DataTranceiverPrefClone)
			{
				// コネクションクラスの生成
				DataTranceiverPrefClone = (GameObject)GameObject.Instantiate(DataTranceiverPref);
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(ApiNamePetNameUpdete);

				// APIに送るデータをセット
				IDictionary send_data_arr = new Dictionary<string, object>();
				send_data_arr["pet_name"]	= petNameLabel.text;
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
				
				// 送受信を開始
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
				
				// 終了したらbreak
				while(!DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()){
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
				// next press sends a new request.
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
					// ペットの名前の更新
					gameObject.GetComponent<MyStatusController>().ResetPetName(petNameLabel.text);
					PlayerPrefs.SetString("pet_name", petNameLabel.text);
				}

				// データ初期化
				receive_data_arr = null;

				// ポップアップ非表示
				petNameChangePopUp.SendMessage ("Active", false);
				// The popup is hidden for any response; only a true result shows the completion
				// message.
				if (isSuccess)
				{
					DisplayCompletePopup();
				}
			}
			yield return null;	
		}
		
		void OnAutoPetNameInputButton()
		{
			// The int Random.Range excludes the max, so the index stays between 0 and Length - 1;
			// an empty array would make the read below throw.
			int randomIndex = UnityEngine.Random.Range (0, PetRegistration.PetConfig.SamplePetNameList.Length);
			// Only the label changes, and the OK check and the send both read it.
			petNameLabel.text = PetRegistration.PetConfig.SamplePetNameList [randomIndex];
		}

		// ポップアップ創成
		private void instantiatePopUpWindow()
		{
			if(!PopUpWindowClone)
			{
				PopUpWindowClone = (GameObject)GameObject.Instantiate(
					Resources.Load("Prefab/PopUpWindowNGUI"),
					Vector3.zero,
					Quaternion.identity);
				
				PopUpWindowClone.layer = 0;
				PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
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
				instantiatePopUpWindow();
			}
			
			PopUpWindowClone.SendMessage("PULabel", "ペットの名前変更が完了しました♫");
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
			// Clearing the field lets instantiatePopUpWindow build a new popup later.
			PopUpWindowClone = null;
		}
	}
}
