/*
 * Lets the player pick a profile comment from a pull-down list built from
 * MessageList.UserMessageList, and saves it through user_message_update_api.
 * DisplayCommentChangePopUp builds the popup once, preselects the current comment and shows it.
 * The pull-down button flips isScrollViewDisplay, which Update turns into a fade of the list, and
 * each list label calls ChangeSelectedLabel. The OK button maps the chosen text back to a number
 * and runs a DataTranceiver request as a coroutine. On success it updates the status components
 * and shows a short-lived completion popup.
 */
using UnityEngine;
using System.Collections;  
using System.Collections.Generic;

namespace Mypage {
	public class CommentChangeController : MonoBehaviour {
		
		#region api名
		
		private const string ApiNameCommentChange = "user_message_update_api";
		
		#endregion
		
		
		#region Resourcesパス用定数
		
		private const string ResourcePathCommentChangePopUpWindow = "Mypage/CommentChangePopUpWindow";
		private const string ResourcePathCommentLabel = "Mypage/ListLabel";
		
		#endregion
		
		
		#region オブジェクト名用定数
		
		private const string ObjectCommentChangeOKButton = "CommentChangeOKButton";
		private const string ObjectCommentPopupList = "CommentPopupList";
		private const string ObjectPullDownScrollView = "PullDownScrollView";
		private const string ObjectPullDownGrid = "Grid";
		private const string ObjectPullDownSelectedLabel = "PullDownSelectedLabel";
		private const string ObjectPullDownButton = "PullDownButton";
		private const string ObjectPullDownBg = "PullDownScrollViewBg";
	
		#endregion
		
		public GameObject DataTranceiverPref;
		
		private GameObject DataTranceiverPrefClone;
		
		/// <summary>
		/// Holds a zero-based list index while the popup is open and a one-based message number
		/// from the OK press onward. For message 3 it is 2 while browsing, and choosing index 4
		/// makes it 5.
		/// </summary>
		private int selectCommentID;
		
		private GameObject commentChangePopUp;
		private GameObject commentPopupList;
		private UIPanel commentScrollView;
		private UIGrid commentScrollViewGrid;
		private bool isScrollViewDisplay = false;
		private UILabel commentSelectedLabel;
		private UISprite commentScrollViewBg;
		private GameObject PopUpWindowClone 	= null;

		void Update () 
		{
			// Does nothing until the popup has been built, since the panel is only found then.
			if(commentScrollView != null){
				if(isScrollViewDisplay){
					DisplayScrollView();
				} else {
					CloseScrollView();
				}
			}
		}

		public void ChangeSelectedLabel(string setText)
		{
			commentSelectedLabel.text = setText;
			isScrollViewDisplay = false;	
		}	

		public void OnPullDownButton(){
			if(isScrollViewDisplay){
				isScrollViewDisplay = false;
			} else {
				isScrollViewDisplay = true;
			}
		}

		public void DisplayScrollView(){
			if(commentScrollView.alpha < 1){
				// Alpha moves by five per second, so a full fade takes about 0.2 s. At 60 fps that
				// is about 0.083 per frame, reached in about 12 frames, and the next frame pins it
				// to 1.
				commentScrollView.alpha += Time.deltaTime * 5f;
				commentScrollViewBg.alpha += Time.deltaTime * 5f;
			} else {
				commentScrollView.alpha = 1f;
				commentScrollViewBg.alpha = 1f;
			}
		}

		public void CloseScrollView(){
			if(commentScrollView.alpha > 0){
				commentScrollView.alpha -= Time.deltaTime * 5f;
				commentScrollViewBg.alpha -= Time.deltaTime * 5f;
			} else {
				commentScrollView.alpha = 0f;
				commentScrollViewBg.alpha = 0f;
			}
		}

		public void DisplayCommentChangePopUp(int selectMessageID){
			// Converts the caller's one-based number to the list index used to pick the
			// preselected text.
			selectCommentID = selectMessageID - 1;
			Debug.Log(selectCommentID);
			CreateCommentChangePopUpWindow();
			instantiatePopUpWindow();

			commentSelectedLabel 	= GameObject.Find(ObjectPullDownSelectedLabel).GetComponent<UILabel>();

			commentSelectedLabel.text = MessageList.UserMessageList[selectCommentID];
			commentChangePopUp.SendMessage("Active", true);
		}

		private void CreateCommentChangePopUpWindow(){
			if(!commentChangePopUp){
				commentChangePopUp = (GameObject)Instantiate(Resources.Load(ResourcePathCommentChangePopUpWindow), Vector3.zero, Quaternion.identity);
				commentChangePopUp.layer = 0;
				commentChangePopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				commentChangePopUp.transform.localPosition = new Vector3(0, 0, -200f);
				commentChangePopUp.transform.localScale = new Vector3(0, 0, 0);

				commentPopupList 			= commentChangePopUp.transform.FindChild(ObjectCommentPopupList).gameObject;
				Debug.Log(commentPopupList.transform.Find(ObjectPullDownScrollView));
				commentScrollView 			= commentPopupList.transform.Find(ObjectPullDownScrollView).GetComponent<UIPanel>();
				commentScrollViewGrid 	= commentScrollView.transform.Find(ObjectPullDownGrid).GetComponent<UIGrid>();
				commentScrollViewBg 		= commentPopupList.transform.Find(ObjectPullDownBg).GetComponent<UISprite>();
				
				// Creates one label per message, each given a back reference so that a click
				// reports its text to ChangeSelectedLabel. Reposition then lays them out once all
				// are added.
				for(int i = 0; i < MessageList.UserMessageList.Length; i++){
					GameObject listLabel = GameObject.Instantiate(Resources.Load(ResourcePathCommentLabel), Vector3.zero, Quaternion.identity) as GameObject;	
					listLabel.transform.parent = commentScrollViewGrid.transform;
					listLabel.transform.localScale = Vector3.one;
					listLabel.transform.localPosition = new Vector3(0, 0, -20f);

					CommentScrollLabelController script = listLabel.GetComponent<CommentScrollLabelController>();
					script.SetLabelText(MessageList.UserMessageList[i]);
					script.commentController = this;
				}
				commentScrollViewGrid.Reposition();
				
				GameObject comChangeButton 	= commentChangePopUp.transform.FindChild(ObjectCommentChangeOKButton).transform.gameObject;
				GameObject 	pullDownButton 	= commentPopupList.transform.Find(ObjectPullDownButton).gameObject;
				
				// Points both buttons' messages at this component, so their handlers must be
				// methods here.
				comChangeButton.GetComponent<UIButtonMessage>().target = gameObject;
				pullDownButton.GetComponent<UIButtonMessage>().target = gameObject;
			}
		}
				
		private void OnCommentChangeOKButton()
		{
			// The first entry whose text equals the label wins, so duplicate texts resolve to the
			// lower index. The stored number is that index plus one.
			for(int i = 0; i < MessageList.UserMessageList.Length; i++){
				if(MessageList.UserMessageList[i] == commentSelectedLabel.text){
					selectCommentID = i + 1;
					break;
				}
			}

			Debug.Log("OnCommentChangeOKButton : " + selectCommentID);
			

			MessageUpdateAPI_Begin();
		}

		private void MessageUpdateAPI_Begin()
		{
			StartCoroutine(MessageUpdateAPI_core());
		}
			
		private IEnumerator MessageUpdateAPI_core()
		{
			// A clone left from an earlier call is not sent again; its received data is read below
			// instead.
			if(!DataTranceiverPrefClone)
			{
				DataTranceiverPrefClone = (GameObject) Instantiate(DataTranceiverPref);
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(ApiNameCommentChange);
				IDictionary send_data_arr = new Dictionary<string, object>();
				send_data_arr["message_number"] = selectCommentID;
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
				
				while(!DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
				{
					yield return null;
				}
			}
	
			IDictionary receive_data_arr = DataTranceiverPrefClone ? DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;
	
			// With no received data, the clone is kept and the comment popup stays open. Otherwise
			// the clone is destroyed and result must be a boolean. ResetComment gets the
			// zero-based index and both status fields get the one-based number. The popup closes
			// either way, but the completion popup appears only on success.
			if(receive_data_arr != null){
				Destroy(DataTranceiverPrefClone);
				DataTranceiverPrefClone = null;
				bool isSuccess = (bool)receive_data_arr["result"];
				if(isSuccess){
					gameObject.GetComponent<MyStatusController>().ResetComment(selectCommentID-1);
					gameObject.GetComponent<MyStatusDataAccess>().Status.MessageNum = selectCommentID;
					gameObject.GetComponent<MyStatusController>().SelectMessageNumber = selectCommentID;
				}
				receive_data_arr = null;
				commentChangePopUp.SendMessage("Active", false);
				if(isSuccess){
					DisplayCompletePopup();
				}
			}
			
			yield return null;
		}		

		private void instantiatePopUpWindow()
		{
			if(!PopUpWindowClone)
			{
				PopUpWindowClone = (GameObject) Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
				PopUpWindowClone.layer = 0;
				PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				PopUpWindowClone.transform.localPosition = new Vector3(0, 0, -400f);
				PopUpWindowClone.transform.localScale = new Vector3(1, 1, 1);
			}
		}

		/// <summary>
		/// Reuses the window made during DisplayCommentChangePopUp, or makes one if it was
		/// destroyed. It is closed and destroyed after 2 s, and the field is cleared so the next
		/// call recreates it.
		/// </summary>
		private void DisplayCompletePopup(){
			if(!PopUpWindowClone){
				instantiatePopUpWindow();
			}
			PopUpWindowClone.SendMessage("PULabel", "コメント変更が完了しました♫");
			PopUpWindowClone.SendMessage("SetSize", "XSmall");
			PopUpWindowClone.SendMessage("Active", true);
			
			StartCoroutine(SetDestroyPopupTime(2f));
			
			PopUpWindowClone.SendMessage("SetWallActive",false);
		}

		private IEnumerator SetDestroyPopupTime(float timeLeft){
			yield return new WaitForSeconds(timeLeft);
			
			PopUpWindowClone.SendMessage("Close");
			Destroy(PopUpWindowClone);
			PopUpWindowClone = null;		
		}
	}
}
