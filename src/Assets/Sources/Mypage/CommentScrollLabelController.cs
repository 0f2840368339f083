/*
 * One entry of the comment pull-down. SetLabelText keeps the text and fills it into the child
 * Label's {0} format string, and a selection hands the text back to CommentChangeController.
 */
using UnityEngine;

namespace Mypage {
	public class CommentScrollLabelController : MonoBehaviour {

		#region オブジェクト名用定数

		private const string ObjectNameLabel = "Label";

		#endregion

		public string 						Text 				{ get; set; }	
		public CommentChangeController 		commentController	{ get; set; }

		public void SetLabelText(string setText) {
			Text = setText;
			UILabel labelLocal = gameObject.transform.Find(ObjectNameLabel).GetComponent<UILabel>() as UILabel;
			labelLocal.text = string.Format(labelLocal.text, Text);
		}

		private void OnSelectedLabel(){
			commentController.ChangeSelectedLabel(Text);
		}
	}
}
