/*
 * Downloads a queued set of images from the server and applies each one to its scene object,
 * showing a loading animation until they are all done. Callers queue entries with
 * AddSpriteObjectsInfoList, run CreateStart as a coroutine, then poll isDone and isError;
 * ResetSpriteObjectsInfoList clears the queue and flags for another run. Each download coroutine
 * increments a shared counter on success, and the core routine waits until that counter equals the
 * list length or the animation times out. On timeout a retry popup is shown, and its buttons call
 * Reload or GoToTop on this object by message name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebBaseSceneCreater : MonoBehaviour
{
    /// <summary>
    /// The popup sits 30 units further along negative Z than the loading animation.
    /// </summary>
    private const int WAIT_LOAD_ANIMATION_Z = -400;
    private const int POPUPWINDOW_Z = -430;

    private List<WebBaseSceneObjectInfo> _webBaseSceneObjectInfoList = new List<WebBaseSceneObjectInfo>();
    private bool _isDone = false, _isError = false;
    /// <summary>
    /// Counts images that were downloaded and applied successfully; CreateStart_core compares it
    /// against the list length.
    /// </summary>
    private int _count = 0;
    private GameObject _popUpWindow;
    private WaitLoading waitLoadingAnim;

    public IEnumerator CreateStart ()
    {
        // A null or empty queue is marked done at once, without starting the loading animation.
        if ((_webBaseSceneObjectInfoList == null) || (_webBaseSceneObjectInfoList.Count == 0)) {
            _isDone = true;
            yield break;
        }
        yield return StartCoroutine (CreateStart_core(_webBaseSceneObjectInfoList)); 
    }
    
    public IEnumerator CreateStart_core (IList spriteObjectsInfoList)
    {
        // An animation left from an earlier run is ended before a new one starts, so repeated runs
        // do not stack animations.
        if (waitLoadingAnim != null) {
            waitLoadingAnim.EndLoadAnimation();
        }
        waitLoadingAnim = new WaitLoading();
        waitLoadingAnim.StartLoadAnimation(new Vector3(0, 0, WAIT_LOAD_ANIMATION_Z));
        Debug.Log("[WebBaseSceneCreater][info]Total DL count : " + spriteObjectsInfoList.Count);
        // Every download is started in the same frame, so they run concurrently and may finish in
        // any order.
        AotSafe.ForEach<WebBaseSceneObjectInfo>(spriteObjectsInfoList, (WebBaseSceneObjectInfo spriteObject) => {
            StartCoroutine (_SetImage_core(spriteObject.img, spriteObject.spriteObject, spriteObject.btnProperty, spriteObject.machScale));
        });
        // The loop exits when every download has succeeded, e.g. 3 queued and _count at 3. A
        // failed download never increments _count, so a single failure keeps the loop waiting
        // until the timeout.
        while (_count != spriteObjectsInfoList.Count) {
            if (waitLoadingAnim.is_Timeout()) {
                break;
            }
            yield return null;
        }

        // The timeout is checked again because the loop can also end by matching the count. On
        // this path _isDone stays false and the animation is not ended here.
        if (waitLoadingAnim.is_Timeout()) {
            TranceiveError();
            Debug.Log("[WebBaseSceneCreater][ERROR]Download & Create this.Scene is failed !! ");
            yield break;
        }

        _isDone = true;
        waitLoadingAnim.EndLoadAnimation();
        Debug.Log("[WebBaseSceneCreater][info]Download & Create this.Scene is complete !! ");
        spriteObjectsInfoList = null;
    }

    /// <summary>
    /// The path is appended to ApiConfig.ServerUrl. With isMachScale the object is scaled to the
    /// texture's pixel size, e.g. 128x64 gives (128, 64, 0). With isSetColliderSize the parent's
    /// BoxCollider gets the same size.
    /// </summary>
    private IEnumerator _SetImage_core (string path, GameObject go, bool isSetColliderSize, bool isMachScale)
    {
        WWW www = new WWW (ApiConfig.ServerUrl + path);
        yield return www;
        if (www.error == null) {
            Debug.Log(go.name);
            Debug.Log(go.name + " x:" + go.transform.localPosition.x);
            Debug.Log(go.name + " y:" + go.transform.localPosition.y);
            Debug.Log(go.name + " z:" + go.transform.localPosition.z);
            // The texture is applied at the object's current local position, so the object keeps
            // its place.
            NGUIImageSetter.ImgSet (www.texture, go, go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
            if (isMachScale) {
                go.transform.localScale = new Vector3(www.texture.width, www.texture.height, 0);
            }
            if (isSetColliderSize) {
                Debug.Log(go.name);
                go.transform.parent.gameObject.GetComponent<BoxCollider>().size = new Vector3(www.texture.width, www.texture.height, 0);
            }
            // The counter is incremented only after the image has been fully applied.
            _count++;
            yield return null;
        } else {
            _isError = true;
            Debug.Log ("[WebBaseSceneCreater][ERROR]IMG_PATH->" + path + " : " + www.error);
            yield break;
        }
    }
	
    /// <summary>
    /// The popup is created on the first failure and reused afterwards. Each PULabel message adds
    /// one text line in display order, and an empty string makes a blank spacer line.
    /// </summary>
    private void TranceiveError(){
        if(_popUpWindow == null){
            _popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
        }
        _popUpWindow.layer = 0;
        _popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
        _popUpWindow.transform.localPosition = new Vector3 (0, 0, POPUPWINDOW_Z);
        _popUpWindow.transform.localScale = new Vector3 (1, 0, 1);
        _popUpWindow.SendMessage ("PULabel", "※通信エラー※");
        _popUpWindow.SendMessage ("PULabel", string.Empty);
        _popUpWindow.SendMessage ("PULabel", string.Empty);
        _popUpWindow.SendMessage ("PULabel", "通信状況の良い場所で");
        _popUpWindow.SendMessage ("PULabel", "再度アクセスしてください");
        _popUpWindow.SendMessage ("PULabel", string.Empty);
        _popUpWindow.SendMessage ("PULabel", "再度通信を行いますか？");
        // Yes and No are bound by method name to Reload and GoToTop, and PUYNButton gives this
        // object as the message receiver.
        _popUpWindow.SendMessage ("PUYesButtonMethodSetter", "Reload");
        _popUpWindow.SendMessage ("PUNoButtonMethodSetter", "GoToTop");
        _popUpWindow.SendMessage ("PUYNButton", this.gameObject);
        _popUpWindow.SendMessage ("CloseButtonDelete");
        _popUpWindow.SendMessage ("SetSize", "Large");
        _popUpWindow.SendMessage ("Active", true);
    }

    /// <summary>
    /// Reloads the current level, with a fade-out when an object named BaseWindowController exists.
    /// </summary>
    private void Reload () {
        if (GameObject.Find ("BaseWindowController")) {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel (Application.loadedLevel);
        } else {
            Application.LoadLevel (Application.loadedLevel);
        }
    }
    /// <summary>
    /// Loads level index 1, choosing the fade-out path in the same way as Reload.
    /// </summary>
    private void GoToTop () {
        if (GameObject.Find ("BaseWindowController")) {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel (1);
        } else {
            Application.LoadLevel (1);
        }
    }

    public bool isDone ()
    {
        return _isDone;
    }

    public bool isError ()
    {
        return _isError;
    }

    public void AddSpriteObjectsInfoList (string imgPath, GameObject spriteObject, bool btnProperty, bool machScale)
    {
        Debug.Log (imgPath);
        Debug.Log (spriteObject.name);
        if (_webBaseSceneObjectInfoList == null) {
            _webBaseSceneObjectInfoList = new List<WebBaseSceneObjectInfo>();
        }
        WebBaseSceneObjectInfo spriteData = new WebBaseSceneObjectInfo ();
        spriteData.img = imgPath;
        spriteData.spriteObject = spriteObject;
        spriteData.btnProperty = btnProperty;
        spriteData.machScale = machScale;
        _webBaseSceneObjectInfoList.Add (spriteData);
    }

    public void ResetSpriteObjectsInfoList ()
    {
        // The list is set to null instead of cleared; AddSpriteObjectsInfoList recreates it
        // lazily, and CreateStart treats null as empty.
        _webBaseSceneObjectInfoList = null;
        _count = 0;
        _isError = false;
        _isDone = false;
    }
}
