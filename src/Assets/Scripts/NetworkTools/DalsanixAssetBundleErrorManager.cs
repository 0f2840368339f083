/*
 * Shows an NGUI popup for asset bundle load failures and routes its OK button back to this
 * component. RecieveError filters the report, stores it in _STATUS and calls a handler that builds
 * the message lines. MakePopupWindow creates or reuses one popup and configures it from _STATUS,
 * so _STATUS must be set before it runs. Network errors wire the button to YesReCommunication,
 * which restarts the loader coroutine, while cache, session and update errors wire it to GotoTop,
 * which fades out and loads scene 1.
 */
using UnityEngine;
using System.Collections;

public class DalsanixAssetBundleErrorManager : MonoBehaviour
{

    /// <summary>
    /// Looked up with GameObject.Find as the object handed to the popup's OK button, so it must
    /// match the name of the scene object carrying this component.
    /// </summary>
    private const string THIS_OBJECT_NAME = "_DALSANIX_ASSETBUNDLE_LOADER";

    //エラーステータス一覧
    public enum E_ASSETBUNDLE_STATUS
    {
        LOADBEGIN,
        SUCCESS,
        ERROR_404,        //404メッセージ
        ERROR_TIMEOUT,    //タイムアウトでの通信処理エラー
        ERROR_CACHE_NULL, //キャッシュがnullの状態での通信できなかったエラー
        ERROR_CACHE_TIMEOUT, //キャッシュがnullの状態で通信できないかつ、タイムアウトエラー
        UPDATE            //アップデート
    }
    /// <summary>
    /// Shared by RecieveError, MakePopupWindow and the button handlers; it starts at LOADBEGIN, the
    /// enum's zero value.
    /// </summary>
    internal static E_ASSETBUNDLE_STATUS _STATUS;

    //リソース通信エラー用データ
    private static GameObject PopUpWindowClone = null;

    /// <summary>
    /// アセットバンドルローダーから飛んでくるラッパー
    /// </summary>
    /// <param name="status">Status.</param>
    public static void RecieveError(E_ASSETBUNDLE_STATUS status)
    {

        // 404 and timeout reports pass only while _STATUS is still LOADBEGIN, so once one error is
        // shown later ones are dropped; e.g. with _STATUS at ERROR_TIMEOUT a new ERROR_404 returns
        // here. Cache, session and update reports always pass.
        if (_STATUS != E_ASSETBUNDLE_STATUS.LOADBEGIN && status != E_ASSETBUNDLE_STATUS.ERROR_CACHE_NULL &&
            status != E_ASSETBUNDLE_STATUS.ERROR_CACHE_TIMEOUT && status != E_ASSETBUNDLE_STATUS.UPDATE)
        {
            return;
        }

        _STATUS = status;
        switch (status)
        {

            case E_ASSETBUNDLE_STATUS.ERROR_404:

                On404Error();

                break;

            case E_ASSETBUNDLE_STATUS.ERROR_TIMEOUT:

                OnTimeOutError();

                break;
            case E_ASSETBUNDLE_STATUS.ERROR_CACHE_NULL:

                OnCacheExpiration();

                break;

            case E_ASSETBUNDLE_STATUS.ERROR_CACHE_TIMEOUT:

                OnCacheTimeOutError();

                break;

            case E_ASSETBUNDLE_STATUS.UPDATE:

                OnAssetBundleUpdate();

                break;
            default:
                // Only LOADBEGIN or SUCCESS arriving while _STATUS is LOADBEGIN reach this case;
                // they are recorded and no popup is shown.
                _STATUS = status;
                break;

        }
    }

    //リソースロード失敗
    static void OnTimeOutError()
    {
        ArrayList msg = new ArrayList();
        msg.Add("通信がタイムアウトしました");
        msg.Add(" ");
        msg.Add("通信状況の良い場所で");
        msg.Add("再度通信を行ってください");
        MakePopupWindow(msg);

    }

    static void On404Error()
    {
        ArrayList msg = new ArrayList();
        msg.Add("データ更新エラー");
        msg.Add(" ");
        msg.Add("通信状況の良い場所で");
        msg.Add("再度通信を行ってください");
        MakePopupWindow(msg);

    }

    static void OnCacheExpiration()
    {
        ArrayList msg = new ArrayList();
        msg.Add("データが破損しています");
        msg.Add("タイトルページに戻ります");
        MakePopupWindow(msg);

    }

    static void OnCacheTimeOutError()
    {
        ArrayList msg = new ArrayList();
        msg.Add("セッションが切れました");
        msg.Add("タイトルページに戻ります");
        MakePopupWindow(msg);
    }

    static void OnAssetBundleUpdate()
    {
        ArrayList msg = new ArrayList();
        msg.Add("データの更新があります");
        msg.Add("タイトルページに戻ります");
        MakePopupWindow(msg);
    }

    /// <summary>
    /// 生成してアセットバンドルローダーのインスタンスを探してメソッドに登録していく
    /// </summary>
    /// <param name="msg"></param>
    static void MakePopupWindow(ArrayList msg)
    {
        // Unity's object truth test treats a destroyed popup as missing too, so a fresh one is
        // built after YesReCommunication or GotoTop destroys it.
        if (!PopUpWindowClone)
        {
            PopUpWindowClone = Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
            PopUpWindowClone.layer = 0;
            // Needs a scene object named "Anchor"; the popup is parented under it and placed at z
            // -300 in its local space.
            PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
            PopUpWindowClone.transform.localPosition = new Vector3(0, 0, -300);
            PopUpWindowClone.transform.localScale = new Vector3(1f, 1f, 1f);
            PopUpWindowClone.name = "AssetBundleErrorPopUp";
        }

        //通信エラー系の処理
        if (_STATUS == E_ASSETBUNDLE_STATUS.ERROR_TIMEOUT)
        {

            setMsg(ref msg);
            // The OK button gets a method name and the loader object as its target; labels are
            // sent first so they exist before the window is activated.
            PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "YesReCommunication");
            PopUpWindowClone.SendMessage("PUOkButton", GameObject.Find(THIS_OBJECT_NAME));
            PopUpWindowClone.SendMessage("CloseButtonDelete");
            PopUpWindowClone.SendMessage("SetSize", "Small");
            PopUpWindowClone.SendMessage("Active", true);

        }
        else if (_STATUS == E_ASSETBUNDLE_STATUS.ERROR_404)
        {

            setMsg(ref msg);
            PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "YesReCommunication");
            PopUpWindowClone.SendMessage("PUOkButton", GameObject.Find(THIS_OBJECT_NAME));
            PopUpWindowClone.SendMessage("CloseButtonDelete");
            PopUpWindowClone.SendMessage("SetSize", "Medium");
            PopUpWindowClone.SendMessage("Active", true);

        }
        else if (_STATUS == E_ASSETBUNDLE_STATUS.ERROR_CACHE_NULL)
        {

            setMsg(ref msg);
            PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "GotoTop");
            PopUpWindowClone.SendMessage("PUOkButton", GameObject.Find(THIS_OBJECT_NAME));
            PopUpWindowClone.SendMessage("CloseButtonDelete");
            PopUpWindowClone.SendMessage("SetSize", "Small");
            PopUpWindowClone.SendMessage("Active", true);

        }
        else if (_STATUS == E_ASSETBUNDLE_STATUS.ERROR_CACHE_TIMEOUT)
        {

            setMsg(ref msg);
            PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "GotoTop");
            PopUpWindowClone.SendMessage("PUOkButton", GameObject.Find(THIS_OBJECT_NAME));
            PopUpWindowClone.SendMessage("CloseButtonDelete");
            PopUpWindowClone.SendMessage("SetSize", "Small");
            PopUpWindowClone.SendMessage("Active", true);

        }
        else if (_STATUS == E_ASSETBUNDLE_STATUS.UPDATE)
        {

            setMsg(ref msg);
            PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "GotoTop");
            PopUpWindowClone.SendMessage("PUOkButton", GameObject.Find(THIS_OBJECT_NAME));
            PopUpWindowClone.SendMessage("CloseButtonDelete");
            PopUpWindowClone.SendMessage("SetSize", "Small");
            PopUpWindowClone.SendMessage("Active", true);

        }
    }

    /// <summary>
    /// Sends one PULabel message per line in list order, so the " " entries show as blank lines.
    /// </summary>
    private static void setMsg(ref ArrayList msg)
    {
        for (int i = 0; i < msg.Count; ++i)
        {

            PopUpWindowClone.SendMessage("PULabel", msg[i]);
        }
    }

    //再通信
    void YesReCommunication()
    {

        // Requires a DalsanixAssetBundleLoader on this same GameObject. _STATUS keeps the error
        // value here, so RecieveError drops further 404 or timeout reports until _STATUS is set
        // back to LOADBEGIN.
        StartCoroutine(GetComponent<DalsanixAssetBundleLoader>().loadAsset());

        PopUpWindowClone.SendMessage("Close");
        Destroy(PopUpWindowClone);
        PopUpWindowClone = null;

    }

    //再通信しない
    void NoReCommunication()
    {

        PopUpWindowClone.SendMessage("Close");
        // Re-sends the stored status: for ERROR_TIMEOUT or ERROR_404 the guard in RecieveError
        // returns at once, while cache, session and update statuses reconfigure the existing
        // popup.
        RecieveError(_STATUS);
        Debug.Log(_STATUS);

    }

    //トップページに戻る
    IEnumerator GotoTop()
    {

        PopUpWindowClone.SendMessage("Close");
        NGUIFadeInAndOut.FadeOut();
        // Waits one frame at a time until the fade reports done before tearing down the popup and
        // switching scenes.
        while (!NGUIFadeInAndOut.isDone())
        {
            yield return null;
        }
        Destroy(PopUpWindowClone);
        PopUpWindowClone = null;
        // The static reference is cleared before the load so a later error builds a new popup;
        // this object is then destroyed as well.
        Application.LoadLevel(1);
        Destroy(gameObject);

    }
}
