/*
 * Handles the information list's footer. InitFooter points the pager at the controller and the
 * callback it should use. The Manual, Ranking and Help buttons ask the controller to open a web
 * view. SetPage clamps the page numbers and shows the pager only when there is more than one page.
 */
using UnityEngine;

namespace Information
{
	public class InformationFooter : MonoBehaviour
	{
		[SerializeField]
		private Pager pager;
		private InformationController controller;
		[SerializeField]
		private UILabel pageLabel;
		[SerializeField]
		private GameObject pagerParent;

		private void Awake()
		{
			gameObject.name = InformationConfig.NameFooter;
		}

		public void InitFooter(InformationController setController, string recallPagerFunctionName)
		{
			if(setController == null) { return; }
			controller = setController;

			pager.Target = controller.gameObject;
			pager.FunctioName = recallPagerFunctionName;
		}

		public void OnManual()
		{
			// マニュアル表示
			controller.SendMessage("OpenWebView", InformationConfig.UrlMnual);
		}

		public void OnRanking()
		{
			// ランキング表示
			controller.SendMessage("OpenWebView", string.Empty);
		}

		public void OnHelp()
		{
			// ヘルプ表示
			controller.SendMessage("OpenWebView", InformationConfig.UrlHelp + PlayerPrefs.GetString("nsid"));
		}

		public void SetPage(int setCurrentPage, int setMaxPage)
		{
			// Clamps both values to at least 1 and caps the current page at the maximum. For
			// example, (0, 0) becomes 1/1 and hides the pager, while (5, 3) shows "3/3".
			if(setMaxPage <= 0) { setMaxPage = 1; }
			if(setCurrentPage <= 0) { setCurrentPage = 1; }
			else if(setCurrentPage > setMaxPage) { setCurrentPage = setMaxPage; }

			if(setMaxPage <= 1) {
				pagerParent.SetActive (false);
			} else {
				pagerParent.SetActive (true);
				pageLabel.text = "[5c4a54]" + setCurrentPage.ToString() + "/" + setMaxPage.ToString();
				pager.SendMessage("setMaxPage", setMaxPage);
				pager.SendMessage("setCurrentPage", setCurrentPage);
				pager.SendMessage("setPagerInfo");
			}
		}
	}
}
