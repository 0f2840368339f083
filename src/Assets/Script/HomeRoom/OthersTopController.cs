/*
 * Handles the "others" menu. Start greys out and disables the collection and route-select buttons
 * while the UserData flags say those features are not yet open. The remaining methods are button
 * handlers: most fade out to a fixed scene index, and InformationButton shows a web page in a
 * pop-up that is created on the first click and reused afterwards.
 */
using UnityEngine;

public class OthersTopController : MonoBehaviour {

	private const string ObjectNameCollectionButton = "10_CollectionButton";

	private const string ObjectNameRouteSelectButton = "40_RouteSelectButton";

    private const string SpriteNameBtnMenuMediumG = "BtnMenuMediumG";

    private GameObject PopUpWindow;

    private GameObject MateBatch;
    private MoveObjectHandler MateBatchUIPanel;
    private UILabel MateBatchUILabel;

	void Start () {
		// チュートリアルでコレクションとルート選択が開放されていない場合は表示しても操作が出来ない様に無効化する。
		if (!UserData.IsBtnAlbumEnable) {
			// Disabling both the UIButton and its collider means the button neither reacts nor
			// receives clicks; the grey sprite and outline colour only change how it looks.
			// GameObject.Find needs an active object with exactly this name, or the next lines
			// throw.
			GameObject collectionButton = GameObject.Find (ObjectNameCollectionButton);
			UIButton collectionButtonUIButton = collectionButton.GetComponent<UIButton>();
			collectionButtonUIButton.enabled = false;
			collectionButtonUIButton.GetComponent<Collider>().enabled = false;
            collectionButton.GetComponentInChildren<UISprite>().spriteName = SpriteNameBtnMenuMediumG;
			collectionButton.GetComponentInChildren<UILabel>().effectColor = new Color(0.73f, 0.73f, 0.73f, 1.0f);
		}
		if (!UserData.IsFirstRouteSelect) {
			GameObject routeSelectButton = GameObject.Find (ObjectNameRouteSelectButton);
			UIButton routeSelectButtonUIButton = routeSelectButton.GetComponent<UIButton>();
			routeSelectButtonUIButton.enabled = false;
			routeSelectButtonUIButton.GetComponent<Collider>().enabled = false;
            routeSelectButton.GetComponentInChildren<UISprite>().spriteName = SpriteNameBtnMenuMediumG;
			routeSelectButton.GetComponentInChildren<UILabel>().effectColor = new Color(0.73f, 0.73f, 0.73f, 1.0f);
		}

	}

    void InformationButton() {
        // Unity's destroyed-object check makes this true before the first click and also after the
        // window object has been destroyed, so a new window is built in either case.
        if (!PopUpWindow) {
            PopUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
            PopUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
            PopUpWindow.transform.localPosition = new Vector3(0f, 0f, -90f);
            PopUpWindow.transform.localScale = new Vector3(1f, 1f, 1);
            PopUpWindow.layer=0;
        }
        PopUpWindow.SendMessage("PUWebview", "http://room.game-portal.example/webview/portal_top.php");
        PopUpWindow.SendMessage("Active", true);
    }

	void RouteSelectButton () {
        // Each handler passes one fixed scene index to the fade helper.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(15);
	}

    void OptionButton () {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(27);
	}
	
	void PurchaseHistoryButton () {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(30);
	}
	
	void SupportButton () {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(28);
    }
	
	void AgreementButton () {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(29);
    }

    void CollectionButton () {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(6);
	}
	
    void OnButtonReturn () {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
    }

}
