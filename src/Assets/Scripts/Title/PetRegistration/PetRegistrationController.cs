/*
 * Drives the pet registration flow as a chain of NGUI popups. StartPetRegistration asks the data
 * access component for the pet list; its callback opens the selection popup, a tile tap enables
 * the select button, and the confirm, selection-done, name input and registration-done popups
 * follow through button callbacks wired by method name with UIButtonMessage. Each popup window is
 * created once, cached in a field and reused, while the panel inside it is instantiated anew each
 * time. The entered name is checked for length, special characters and NG words loaded in Start
 * before the create API is called, whose callback shows the final popup.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PetRegistration
{
	/// <summary>
	/// Expects a PetRegistrationDataAccess on the same GameObject, fetched in Awake, and a scene
	/// object named Anchor that every popup window is parented to.
	/// </summary>
	public class PetRegistrationController : MonoBehaviour {
	
		private const string SYS_CHAR_SET = "UTF-8";

		private PetRegistrationDataAccess dataAccess;	// Pet差し替えAPIアクセサー
		/// <summary>
		/// Set from the tapped tile by ChangeSelectPet and sent as pet_avatar_id by the create API;
		/// the list number only drives the selection frame.
		/// </summary>
		private int selectPetId = 1;					// Pet Id
		private int selectListId = 0;					// Pet Selectボックスのリスト番号
		
		private GameObject popUpPetSelect = null;		// Pet Select用ポップアップ
		private GameObject popUpPetSelectConfirm = null;		// Pet 確認用ポップアップ
		private GameObject popUpPetSelectFix = null;		// Pet セット完了用ポップアップ
		private GameObject popUpPetName = null;				// Pet名入力用ポップアップ
		private GameObject popUpPetNameFix = null;			// Pet名設定完了用ポップアップ
		private GameObject popUpError = null;				// エラー用ポップアップ
		
		private GameObject petSelectButton = null;		// Select Button
		private GameObject petSelectPanel = null;		// PetSelect用Panel
		private UIInput petNameInput = null;		// Pet名
		private UILabel petNameLabel = null;		// Pet名Label
		
		/// <summary>
		/// Sprite name of the tapped tile, shown again on the confirmation panel.
		/// </summary>
		private string selectPetIcon = string.Empty;	// Pet Spriteデータ
		
		private CSVReader reader;						// CVSReader
		/// <summary>
		/// Rows read from the NG word file; only the first column of each row is checked against
		/// the pet name.
		/// </summary>
		private ArrayList ngWordList;					// NGワードLIST
		
		private GameObject PopUpWindow = null;//アラートポップアップ
		
		/// <summary>
		/// Set by the data access when the campaign flag is on; OnCampaignButton does nothing while
		/// it is empty.
		/// </summary>
		private string campaignURL = string.Empty;							///バナー画像URL

		/// <summary>
		/// バナー画像URLセッター
		/// </summary>
		public string CampaignURL {
			set {
				campaignURL = value;
			}
		}

		/// <summary>
		/// Awake
		/// </summary>
		private void Awake(){
			dataAccess = gameObject.GetComponent<PetRegistrationDataAccess>();
			selectPetId = 1;
		}

		/// <summary>
		/// Start
		/// </summary>
		// Use this for initialization
		private IEnumerator Start () {
			// Start runs as a coroutine, so ngWordList is filled only after the NG word file has
			// finished loading from StreamingAssets.
			string ngWordFilePath = Path.Combine(Application.streamingAssetsPath, "ng_word.txt");
			reader = new CSVReader();
			yield return StartCoroutine(reader.NGWordLoad( ngWordFilePath,SYS_CHAR_SET));
			// NGワードリスト取得
			ngWordList = reader.getCSVData();
		}
	
		/// <summary>
		/// Update is called once per frame
		/// </summary>
		void Update () {
	
		}
		
		/// <summary>
		/// Pet Registration 開始
		/// </summary>
		public void StartPetRegistration(){
			// Petリスト情報取得 API
			dataAccess.CallApi = PetConfig.ApiNamePetInfo;
			// The response reaches PetRegistrationDataAccess.ApiFinish, which calls
			// DisplayPetSelectPopUp with the pet list.
			dataAccess.ApiBegin(false);
		}
		
		/// <summary>
		/// Pet Select用ポップアップの表示
		/// </summary>
		/// <param name="petList">Pet リスト</param>
		public void DisplayPetSelectPopUp(IList petList, bool isCampaginTerm){
			// The window is kept between calls, but every call instantiates a new selection panel
			// and replaces petSelectPanel and petSelectButton.
			if(popUpPetSelect == null){
				popUpPetSelect = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"),Vector3.zero,Quaternion.identity);
				popUpPetSelect.layer = 0;	// UIレイヤーに変更
				popUpPetSelect.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				popUpPetSelect.transform.localPosition = new Vector3(0,-40,-100);
				popUpPetSelect.transform.localScale = new Vector3(1,1,1);
				popUpPetSelect.SendMessage("SetSize","Large");
				popUpPetSelect.SendMessage("CloseButtonDelete");
			}
			
			petSelectPanel = (GameObject)Instantiate(Resources.Load(PetConfig.ResourcesPathPetSelectPanel),Vector3.zero,Quaternion.identity);
			petSelectButton = petSelectPanel.transform.FindChild(PetConfig.ObjectNamePetSelectButton).gameObject;
			petSelectButton.transform.GetComponent<UIButtonMessage>().target = gameObject;
			petSelectButton.transform.GetComponent<UIButtonMessage>().functionName = "OnPetSelectButton";
			// The select button stays disabled and greyed at half brightness until ChangeSelectPet
			// records a tile choice.
			petSelectButton.transform.GetComponent<BoxCollider>().enabled = false;
			petSelectButton.transform.GetComponentInChildren<UISprite>().color = new Color(0.5f,0.5f,0.5f,1.0f);
			// Fills the tiles, which report a tap back through ChangeSelectPet on this controller.
			petSelectPanel.transform.GetComponent<PetSelectListController>().SetParam(this, petList);
			Transform banner=petSelectPanel.transform.FindChild("CampaignButton");
			// The banner is optional in the prefab; during a campaign it is shown and wired to
			// OnCampaignButton, otherwise hidden.
			if(banner!=null)
			{
				if(isCampaginTerm)
				{
					banner.gameObject.SetActive(true);
					banner.GetComponent<UIButtonMessage>().target = gameObject;
					banner.GetComponent<UIButtonMessage>().functionName = "OnCampaignButton";
				}
				else
				{
					banner.gameObject.SetActive(false);
				}
			}
			
			popUpPetSelect.SendMessage("PUGameObject",petSelectPanel);
			popUpPetSelect.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Pet Selectの表示変更
		/// </summary>
		/// <param name="petId">pet Id</param>
		/// <param name="listId">Pet リスト番号</param>
		public void ChangeSelectPet(int petId, int listId, string petIcon){
			// Needs DisplayPetSelectPopUp to have run first, because it uses the petSelectPanel
			// and petSelectButton created there.
			selectPetId = petId;
			selectListId = listId;
			selectPetIcon = petIcon;
			
			petSelectButton.transform.GetComponent<BoxCollider>().enabled = true;
			petSelectButton.transform.GetComponentInChildren<UISprite>().color = new Color(1.0f,1.0f,1.0f,1.0f);
			
			// The list id is the pet's position in the API list, so the tile carrying the same id
			// gets its frame turned on.
			petSelectPanel.transform.GetComponent<PetSelectListController>().SetSelectFrame(selectListId);
		}
		
		/// <summary>
		/// Pet Selectボタン
		/// </summary>
		public void OnPetSelectButton(){
			// Pet Select確認用ポップアップの表示
			displayPetSelectConfirmPopUp();
		}
		
		/// <summary>
		/// Pet Select確認用ポップアップの表示
		/// </summary>
		private void displayPetSelectConfirmPopUp(){
			if(popUpPetSelectConfirm == null){
				popUpPetSelectConfirm = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"),Vector3.zero,Quaternion.identity);
				popUpPetSelectConfirm.layer = 0;	// UIレイヤーに変更
				popUpPetSelectConfirm.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				popUpPetSelectConfirm.transform.localPosition = new Vector3(0,-40,-150);
				popUpPetSelectConfirm.transform.localScale = new Vector3(1,1,1);
				popUpPetSelectConfirm.SendMessage("SetSize","Large");
				popUpPetSelectConfirm.SendMessage("CloseButtonDelete");
			}
			
			GameObject petSelectConfirmPanel = (GameObject)Instantiate(Resources.Load(PetConfig.ResourcesPathPetSelectConfirmPanel),Vector3.zero,Quaternion.identity);
			
			UISprite selectPetImage = petSelectConfirmPanel.transform.FindChild(PetConfig.ObjectNameSelectPetImage).gameObject.GetComponent<UISprite>();
			// Shows the icon recorded by ChangeSelectPet.
			selectPetImage.spriteName = selectPetIcon;
			
			UIButtonMessage yesButton = petSelectConfirmPanel.transform.FindChild(PetConfig.ObjectNameYesButton).gameObject.GetComponent<UIButtonMessage>();
			yesButton.target = gameObject;
			yesButton.functionName = "OnPetSelectConfirmYesButton";
			
			UIButtonMessage noButton = petSelectConfirmPanel.transform.FindChild(PetConfig.ObjectNameNoButton).gameObject.GetComponent<UIButtonMessage>();
			noButton.target = gameObject;
			noButton.functionName = "OnPetSelectConfirmNoButton";
			
			popUpPetSelectConfirm.SendMessage("PUGameObject",petSelectConfirmPanel);
			popUpPetSelectConfirm.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Pet Select確認ポップアップのYESボタン
		/// </summary>
		private void OnPetSelectConfirmYesButton(){
			// Yes closes both the selection and confirm windows before the done popup; No closes
			// only the confirmation, leaving the selection open for another choice.
			popUpPetSelect.SendMessage("Close");
			popUpPetSelectConfirm.SendMessage("Close");
			// Pet Selectセット完了ポップアップの表示
			displayPetSelectFixPopUp();
		}
		
		/// <summary>
		/// Pet Select確認ポップアップのNOボタン
		/// </summary>
		private void OnPetSelectConfirmNoButton(){
			popUpPetSelectConfirm.SendMessage("Close");
		}
		
		/// <summary>
		/// Pet Selectセット完了ポップアップの表示
		/// </summary>
		private void displayPetSelectFixPopUp(){
			if(popUpPetSelectFix == null){
				popUpPetSelectFix = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"),Vector3.zero,Quaternion.identity);
				popUpPetSelectFix.layer = 0;	// UIレイヤーに変更
				popUpPetSelectFix.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				popUpPetSelectFix.transform.localPosition = new Vector3(0,-40,-100);
				popUpPetSelectFix.transform.localScale = new Vector3(1,1,1);
				popUpPetSelectFix.SendMessage("SetSize","Small");
				popUpPetSelectFix.SendMessage("CloseButtonDelete");
			}
			
			GameObject petSelectFixPanel = (GameObject)Instantiate(Resources.Load(PetConfig.ResourcesPathPetSelectFixPanel),Vector3.zero,Quaternion.identity);
			
			UIButtonMessage okButton = petSelectFixPanel.transform.FindChild(PetConfig.ObjectNameOkButton).gameObject.GetComponent<UIButtonMessage>();
			okButton.target = gameObject;
			okButton.functionName = "OnPetSelectFixOkButton";
			
			popUpPetSelectFix.SendMessage("PUGameObject",petSelectFixPanel);
			popUpPetSelectFix.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Pet Select ペット名入力ポップアップの表示
		/// </summary>
		private void OnPetSelectFixOkButton(){
			popUpPetSelectFix.SendMessage("Close");
			// Pet名入力ポップアップの表示
			displayPetNameInputPopUp();
		}
		
		/// <summary>
		/// Pet名入力ポップアップの表示
		/// </summary>
		private void displayPetNameInputPopUp(){
			if(popUpPetName == null){
				popUpPetName = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"),Vector3.zero,Quaternion.identity);
				popUpPetName.layer = 0;	// UIレイヤーに変更
				popUpPetName.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				popUpPetName.transform.localPosition = new Vector3(0,-40,-100);
				popUpPetName.transform.localScale = new Vector3(1,1,1);
				popUpPetName.SendMessage("SetSize","Small");
				popUpPetName.SendMessage("CloseButtonDelete");
			}
			
			GameObject petNameInputPanel = (GameObject)Instantiate(Resources.Load(PetConfig.ResourcesPathPetNameInputPanel),Vector3.zero,Quaternion.identity);
			// The label under the input box is kept because the checks and the create call read
			// the name from the label, not from the input's text.
			petNameInput = petNameInputPanel.transform.FindChild(PetConfig.ObjectNamePetNameInputBox).GetComponent<UIInput>();
			petNameLabel = petNameInput.gameObject.transform.FindChild(PetConfig.ObjectNamePetNameLabel).GetComponent<UILabel>();
			// Clears any name left from an earlier opening of the popup.
			petNameInput.text = string.Empty;
			
			UIButtonMessage autoInputButton = petNameInputPanel.transform.FindChild(PetConfig.ObjectNameAutoPetNameInputButton).gameObject.GetComponent<UIButtonMessage>();
			autoInputButton.target = gameObject;
			autoInputButton.functionName = "OnAutoPetNameInputButton";
			
			UIButtonMessage okButton = petNameInputPanel.transform.FindChild(PetConfig.ObjectNameOkButton).gameObject.GetComponent<UIButtonMessage>();
			okButton.target = gameObject;
			okButton.functionName = "OnPetNameInputOkButton";
			
			popUpPetName.SendMessage("PUGameObject",petNameInputPanel);
			popUpPetName.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Pet名 ボタン自動入力
		/// </summary>
		private void OnAutoPetNameInputButton(){
			// SamplePetNameListから名前を自動入力
			int listNum = UnityEngine.Random.Range(0,PetConfig.SamplePetNameList.Length);
			// Random.Range with int arguments excludes the upper bound, so the index runs from 0
			// to Length - 1, here 0 to 19.
			petNameInput.text = PetConfig.SamplePetNameList[listNum];
		}
		
		/// <summary>
		/// Pet名ボタン OK
		/// </summary>
		private void OnPetNameInputOkButton(){
			// ペット名入力チェック
			ArrayList errorMsgList = new ArrayList(2);
			// Used only inside the NG word loop so that at most one NG word message is added
			// however many words match.
			int errorCount = 0;		// エラー数
			// Character class of disallowed characters: backslash, space, regex metacharacters
			// including plus and minus, comma, colon, semicolon, underscore, ampersand, hash and
			// both quote kinds.
			string ngCharCheckRegx = @"[\\ \^\.\$\*\?\|\(\)\[\]\{\}\+\-,:;_\&\#\'\""]";
            // The checks form an else-if chain, so at most one message results, in this order:
            // empty, longer than five UTF-16 characters, special characters, NG words; for example
            // "abcdef" has six characters and stops at the length check.
            if (petNameLabel.text == string.Empty ) {
                errorMsgList.Add("ペット名が入力されておりません");
            }
			else if ( petNameLabel.text.Length <= 0 || petNameLabel.text.Length > 5 )
			{	// ペット名長さチェック
                errorMsgList.Add("ペット名は1 - 5文字以内で入力してください");
			}
            else if (Regex.IsMatch(petNameLabel.text, ngCharCheckRegx) )
			{	// 特殊文字チェック
                errorMsgList.Add("ペット名に特殊な文字が含まれています");
			}
			else{		// NGワードチェック
				print("start NG word check");
				print(ngWordList.Count);
				errorCount = 0;
				// Substring match on the first column of each row, so a name containing an NG word
				// anywhere fails; IndexOf(string) compares with the current culture.
				AotSafe.ForEach<string[]>(ngWordList, new Action<string[]>(( string[] ngWord ) => {
					if(errorCount == 0 && petNameLabel.text.IndexOf(ngWord[0]) > -1){
						errorMsgList.Add("ペット名にNGワードが含まれております");
						Debug.Log("petNameLabel.text =" + petNameLabel.text + "| ngWord[0] = " + ngWord[0]);
						errorCount ++;
					}
				}));
			}
			
			// On errors a reusable window with a close button lists them; otherwise the name and
			// selected pet id go to the create API and nothing more is shown until its callback.
			if(errorMsgList.Count > 0){
				// エラーポップアップの表示
				if(popUpError == null){
					popUpError = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"),Vector3.zero,Quaternion.identity);
					popUpError.layer = 0;	// UIレイヤーに変更
					popUpError.transform.parent = GameObject.Find("Anchor").gameObject.transform;
					popUpError.transform.localPosition = new Vector3(0,-40,-150);
					popUpError.transform.localScale = new Vector3(1,1,1);
					popUpError.SendMessage("SetSize","Small");
				}
				
				popUpError.SendMessage("CloseButtonCreate");
				
				// Labels are reset before the header, two blank lines and the messages are added,
				// so a reused window shows only the current errors.
				popUpError.SendMessage("PULabelTextReset");
				popUpError.SendMessage("PULabel","入力した内容に\n以下の問題があります");
				popUpError.SendMessage("PULabel",string.Empty);
				popUpError.SendMessage("PULabel",string.Empty);
				
				foreach(string errorMsg in errorMsgList){
					popUpError.SendMessage("PULabel",errorMsg);
				}
				
				popUpError.SendMessage("Active",true);
			} else {
				// Pet差し替え・命名API 問題がなければAPIで確定処理
				dataAccess.CallApi = PetConfig.ApiNamePetCreate;
				Dictionary<string,object> data = new Dictionary<string, object>();
				// Sends the pet id taken from the API list entry as pet_avatar_id.
				data.Add("pet_avatar_id",selectPetId);
				data.Add("pet_name",petNameLabel.text);
				dataAccess.SendData = data;
				dataAccess.ApiBegin(false);
			}
		}
		
		/// <summary>
		/// Pet名セット完了ポップアップの表示
		/// </summary>
		public void DisplayPetRegistrationFixPopUp(){
			// Called by the data access after the create API responds; the name read from the
			// label is stored in PlayerPrefs under pet_name.
			popUpPetName.SendMessage("Close");
			PlayerPrefs.SetString("pet_name", petNameLabel.text);
			if(popUpPetNameFix == null){
				popUpPetNameFix = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"),Vector3.zero,Quaternion.identity);
				popUpPetNameFix.layer = 0;	// UIレイヤーに変更
				popUpPetNameFix.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				popUpPetNameFix.transform.localPosition = new Vector3(0,-40,-150);
				popUpPetNameFix.transform.localScale = new Vector3(1,1,1);
				popUpPetNameFix.SendMessage("SetSize","Small");
				popUpPetNameFix.SendMessage("CloseButtonDelete");
			}
			
			GameObject petNameFixPanel = (GameObject)Instantiate(Resources.Load(PetConfig.ResourcesPathPetRegistrationFixPanel),Vector3.zero,Quaternion.identity);
			
			UIButtonMessage okButton = petNameFixPanel.transform.FindChild(PetConfig.ObjectNameOkButton).gameObject.GetComponent<UIButtonMessage>();
			okButton.target = gameObject;
			okButton.functionName = "OnPetRegistrationFixOkButton";
			
			popUpPetNameFix.SendMessage("PUGameObject",petNameFixPanel);
			popUpPetNameFix.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Pet名セット完了ポップアップのOKボタン
		/// </summary>
		private void OnPetRegistrationFixOkButton(){
			// リロード＆メインMENU移動
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
		}
		
		/// <summary>
		/// Returns the given window, first creating it when null from a different prefab at z -200;
		/// either way labels are reset and it is closed, so the caller must fill it and send Active
		/// to show it.
		/// </summary>
		public GameObject GetPopUpWindow(GameObject instance)
		{
			if(instance == null)
			{
				instance = Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI")) as GameObject;
				instance.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				instance.transform.localPosition = new Vector3(0,0,-200);
				instance.transform.localScale = Vector3.one;
			}
			instance.SendMessage("PULabelTextReset");
			instance.SendMessage("Close");
			return instance;
		}
		private void OnCampaignButton(){
			// Without a URL nothing is shown, so a banner tap before the URL has been set is
			// ignored.
			if((campaignURL==null)||(campaignURL==string.Empty))
			{
				return;
			}
			PopUpWindow = GetPopUpWindow(PopUpWindow);
			PopUpWindow.SendMessage("SetSize","large");
			PopUpWindow.SendMessage("CloseButtonCreate");
			
			GameObject campaignPanel=Instantiate(Resources.Load("Prefab/CampaignPanel")) as GameObject;
			// The first UIButtonMessage found in the panel serves as its close button and is
			// pointed at the window's Close.
			UIButtonMessage closeButton = campaignPanel.GetComponentInChildren<UIButtonMessage>();
			Transform spr=campaignPanel.transform.FindChild("SpriteCamPaign");
			if(closeButton!=null)
			{
				closeButton.target=PopUpWindow;//Closeボタンのターゲットをセット
				closeButton.functionName="Close";
			}
			if(spr!=null)
			{
				// The image is set by a coroutine from the URL, so it may appear after the window
				// has opened.
				StartCoroutine(NGUIImageSetter.ImgSetUrl(campaignURL,spr.gameObject,spr.transform.localPosition));
			}
			PopUpWindow.SendMessage("PUGameObject",campaignPanel);
			PopUpWindow.SendMessage("Active",true);
		}
		
	}
}
