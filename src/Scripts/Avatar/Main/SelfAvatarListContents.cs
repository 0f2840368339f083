/*
 * Represents one thumbnail cell in the closet's avatar list. SetParam stores the cell's item data,
 * starts the thumbnail load and shows the owned count. Update highlights the cell while
 * AvatarController holds its item in the pending selection. OnPress forwards press and release to
 * SelfAvatarListController. When loading finishes, the cell's object name is converted to an
 * integer and reported as its index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelfAvatarListContents : MonoBehaviour 
{
	private const string ON_THUMBNAIL_BUTTON = "OnThumbnailButton";
	private const string RELEASE_THUMBNAIL_BUTTON = "ReleaseThumbnailButtun";
	
	private AvatarController avatarController;

	// 格納用変数
	[SerializeField]
    private GameObject objectSelfAvatarList;            // アバター一覧のオブジェクト格納用
	private GameObject objectSelfAvatarSave;			// アバター情報取得オブジェクト格納変数
	
	private GameObject cloneTotalCount;					// 所持数オブジェクト格納変数
	private GameObject cloneSelectBackground;			// 選択中オブジェクト格納変数
    private GameObject cloneTotalCountBg;               // 所持数の背景オブジェクト格納変数

    AvatarClosetTopDataAccess.Closet param;             //送信パラメータ格納用

	//クローゼットパラメータ送信データのインデックス
	public enum E_IN_OUT
	{
		CLOSETITEMKEY,
		ITEMID,
		TOTALCOUNT,
		ISPUTON,
		NAME,
		URL,
		CHARM,
		PARTSID,
		CATEGORYID,
		AVAILABLECOUNT
	}
	
	//==============================================================================
	// プライベート関数
	//==============================================================================
	
	/// <summary>
	/// Aweakeメソッド
	/// </summary>
	private void Awake()
	{
		// Find runs only for references that are still null; objectSelfAvatarList can already be
		// assigned in the inspector.
		if (null == objectSelfAvatarSave)
		{
			objectSelfAvatarSave = GameObject.Find("SelfAvatarSave").gameObject;	// アバター情報取得オブジェクトを捜査する
		}
		if (null == objectSelfAvatarList)
		{
            objectSelfAvatarList = GameObject.Find("SelfAvatarList").gameObject;	// アバター一覧オブジェクトを捜査する
		}

		cloneTotalCount = transform.FindChild("TotalCount").gameObject;	// クローンで追加される所持数オブジェクトを捜査する
		cloneSelectBackground = transform.FindChild("SelectBackground").gameObject;	// クローンで追加される選択中オブジェクトを捜査する
        cloneTotalCountBg = transform.Find("TotalCountBg").gameObject; // クローンで追加される所持数の背景オブジェクトを捜査する

        // Gives Update a param to read before SetParam runs. The highlight is left alone until an
        // item key other than zero arrives.
        param = new AvatarClosetTopDataAccess.Closet();

		avatarController = GameObject.Find("Avatar(Closet)").GetComponent<AvatarController>();
	}

	private void Update()
	{
		// Runs every frame and compares against values, so the cell is highlighted whichever part
		// holds its item. The highlight follows every add, change and removal made by
		// AvatarController.SetParam.
		if(param.ItemKey != 0)
		{
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic = avatarController.IsAppliPutDictionary;
			if(dic.ContainsValue(param.ItemKey.ToString()))
			{
				cloneSelectBackground.SetActive(true);
			}
			else
			{
				cloneSelectBackground.SetActive(false);
			}
		}
	}

	/// <summary>
	/// クローゼット一覧送信データ取得・格納関数 
	/// </summary>
	/// <param name="receiveData">受け取ったデータ格納変数</param>
    public void SetParam(AvatarClosetTopDataAccess.Closet receiveData)
    {
		// 受け取ったデータ格納
        param = receiveData;

        // アバターの画像オブジェクトの取得
        UITexture itex = transform.FindChild("SelfAvatarImage").GetComponent<UITexture>();

        // The thumbnail loader gets this object and the name of CallBackSuccess as its callback
        // target.
        objectSelfAvatarSave.GetComponent<AvatarUtility>().GetClosetThumbUITexture(itex, System.Convert.ToString(param.ItemKey), gameObject, "CallBackSuccess");

		// The count badge and its background are shown only when TotalCount is not 1. SetParam
		// never hides them again.
		if(param.TotalCount != 1)
		{
            cloneTotalCount.GetComponent<UILabel>().text = string.Format("{0}",param.TotalCount.ToString());
            cloneTotalCountBg.SetActive(true);
            cloneTotalCount.SetActive(true);
		}
	}

    //==============================================================================
    // パブリック関数
    //==============================================================================
	public void CallBackSuccess()
	{
        //ロードフラグフラグを立てる
		objectSelfAvatarList.GetComponent<SelfAvatarListController>().SetFinishLoadingFlag(System.Convert.ToInt32(this.name));
	}

	/// <summary>
	/// On press, a new Closet with the same field values is built and passed to the list
	/// controller. On release, the controller is told the thumbnail was let go.
	/// </summary>
	public void OnPress(bool isDown)
	{
		if(isDown)
		{
			AvatarClosetTopDataAccess.Closet param = new AvatarClosetTopDataAccess.Closet();
			param.IsPutOn = this.param.IsPutOn;
			param.ItemKey = this.param.ItemKey;
			param.ClosetItemKey = this.param.ClosetItemKey;
			param.Url = this.param.Url;
			param.PartsId = this.param.PartsId;
			param.AvailableCount = this.param.AvailableCount;
			param.Charm = this.param.Charm;
			param.Name = this.param.Name;
			param.CategoryId = this.param.CategoryId;
			param.TotalCount = this.param.TotalCount;
			objectSelfAvatarList.GetComponent<SelfAvatarListController>().OnThumbnailButton(param);
		}
		if(!isDown)
		{
			objectSelfAvatarList.GetComponent<SelfAvatarListController>().ReleaseThumbnailButton();
		}
	}
}
