/*
 * Represents one sheet entry. SetManagerMethod records which GameObject and method to notify,
 * SetParam stores the entry's data and starts its image download, and OnButton passes that same
 * dictionary back to the recorded method via SendMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaSheetItem : MonoBehaviour
{
    private GameObject _managerObject;
    private IDictionary _dictionary;
    private UITexture _uiTexture;
    private string _sendMessageName = string.Empty;

    void Awake() {
        _uiTexture = (UITexture)gameObject.GetComponent<UITexture>();
    }

    void Start() { }
    void Update() { }

    #region -- SetManagerMethod

    /// <summary>
    /// 送信するオブジェクト,メソッド格納
    /// </summary>
    /// <param name="dictionary">ManagerObject: 送信するオブジェクト, MethodName: 送信するメソッド名</param>
    public void SetManagerMethod( IDictionary dictionary ) {
        // Both keys must be present with these types, or the casts fail.
        _managerObject = (GameObject)dictionary["ManagerObject"];
        _sendMessageName = (string)dictionary["MethodName"];
    }
    #endregion

    public void SetParam( IDictionary dictionary ) {
        Debug.Log( "setparam" );
        _dictionary = dictionary;
        StartCoroutine(_LoadImage());
    }

    private IEnumerator _LoadImage() {
        string imageUrl = (string)_dictionary["image_file_name"];
        Debug.Log( imageUrl );
        WWW wwwImage = new WWW (imageUrl);
        // Resumes only when the download has finished.
        yield return wwwImage;
        Vector3 tmpPos = gameObject.transform.localPosition;
        Vector3 tmpScale = gameObject.transform.localScale;
        // Position and scale are written back after ImgSet, so the entry keeps its list placement.
        NGUIImageSetter.ImgSet(wwwImage.texture, this.gameObject, 1.0f, 1.0f, 1.0f);
        gameObject.transform.localPosition = tmpPos;
        gameObject.transform.localScale = tmpScale;
        // Entries whose get_flag is false get a colour of half intensity in each RGB channel,
        // which darkens them.
        if ( ! (bool)_dictionary["get_flag"] )
        {
            // 未入手アイテムはグレースケール掛ける処理
            gameObject.GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }
    }

    public void OnButton()
    {
        Debug.Log( " manage Object : " + ( null != _managerObject ? _managerObject.name : "null" ) );
        Debug.Log( " manage method : " + _sendMessageName );
        // Clicks before SetManagerMethod has run do nothing.
        if ( null != _managerObject )
        {
             _managerObject.SendMessage( _sendMessageName, _dictionary );
        }
    }
}
