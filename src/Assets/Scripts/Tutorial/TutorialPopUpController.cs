/*
 * Drives the tutorial popup: callers create it, set its label or content, give the status to send,
 * and show it. Its OK button is wired to UpdateTutorialStatus on this object. That method sends
 * the update through TutorialDataAccess on the same GameObject and closes the popup without
 * waiting for the reply.
 */
using UnityEngine;

public class TutorialPopUpController : MonoBehaviour {

	private const string FunctionNameUpdateTutorialStatus = "UpdateTutorialStatus";

	private const string ObjectNameNameAnchor = "Anchor";

	private const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";

	private TutorialDataAccess access;

	private GameObject popUpWindow;

	private string updateTutorialStatusId = null;
	
	private int updateTutorialStatus = 0;

	private void Awake()
	{
		access = this.GetComponent<TutorialDataAccess>();
	}

	/// <summary>
	/// Must run before the label, content and Active methods, which throw while popUpWindow is
	/// null. The window is built only once, but its labels and buttons are reset on every call.
	/// </summary>
	public void CreatePopUpWindow()
	{
		if (!popUpWindow)
		{
			this.popUpWindow = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
			this.popUpWindow.layer = 0;
			this.popUpWindow.transform.parent = GameObject.Find(ObjectNameNameAnchor).gameObject.transform;
			this.popUpWindow.transform.localPosition = new Vector3(0f, 0f, -100f);
			this.popUpWindow.transform.localScale = Vector3.one;
		}

		this.popUpWindow.SendMessage("PULabelTextReset");

		this.popUpWindow.SendMessage("CloseButtonDelete");

		this.popUpWindow.SendMessage("PUOkButtonMethodSetter", TutorialPopUpController.FunctionNameUpdateTutorialStatus);

		this.popUpWindow.SendMessage("PUOkButton", this.gameObject);
	}

	public void SetPopUpWindowLabel(string text)
	{
		this.popUpWindow.SendMessage("PULabel", text);
	}

	public void SetPopUpWindowGameObject(GameObject go)
	{
		this.popUpWindow.SendMessage("PUGameObject", go);
	}

	public void ActiveLargePopUpWindow()
	{
		this.popUpWindow.SendMessage("SetSize", "Large");

		this.popUpWindow.SendMessage("Active", true);
	}

	/// <summary>
	/// Must be called before OK is pressed; otherwise the update sends a null id and status 0.
	/// </summary>
	public void SetSendParams(string tutorialStatusId, int tutorialStatus)
	{
		this.updateTutorialStatusId = tutorialStatusId;

		this.updateTutorialStatus = tutorialStatus;
	}

	private void UpdateTutorialStatus()
	{
		this.access.TutorialStatusUpdateApi(this.updateTutorialStatusId, this.updateTutorialStatus);

		this.ClosePopUpWindow();
	}

	private void ClosePopUpWindow()
	{
		this.popUpWindow.SendMessage("Close");
	}
}
