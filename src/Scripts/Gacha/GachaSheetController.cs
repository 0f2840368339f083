/*
 * Fetches the collection sheet for the gacha series chosen earlier. Awake reads the series type
 * and id from the GachaKeepData on KeepDataObject. Start waits one second through Invoke before
 * _Start sets callApi and starts the _CollectionSheetAPI_core coroutine. That coroutine posts both
 * values through a DataTranceiver clone. On a true result, _CollectionSheetAPI_finish stores the
 * balances in PlayerPrefs and passes collection_sheet_list to the ItemList child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaSheetController : MonoBehaviour
{
    #region -- const

    /// <summary>
    /// ガチャシート取得API
    /// </summary>
    private const string GACHA_SHEET_API = "collection_gacha_sheet_api";

    #endregion

    /// <summary>
    /// Prefab instantiated for the request; it must carry a DataTranceiver component.
    /// </summary>
    public GameObject dataTranceiverPref;

    /// <summary>
    /// APIコール用実体
    /// </summary>
    private GameObject _dataTranceiverPrefClone;
    
    /// <summary>
    /// シリーズ種別
    /// </summary>
    private GachaKeepData.E_SERIES _eSeries = GachaKeepData.E_SERIES.NORMAL;
    
    /// <summary>
    /// Stays 0, like _eSeries stays NORMAL, when KeepDataObject is not found.
    /// </summary>
    private int _seriesId;
    
#region -- param

    /// <summary>
    /// リストオブジェクト
    /// </summary>
    private GameObject _itemListObject;

    /// <summary>
    /// APIコール用Url情報
    /// </summary>
    string callApi;
    
#endregion

    void Awake() {
        // パラメータセット
        _itemListObject = transform.FindChild("ItemList").gameObject;

        // 前の画面でシリーズ情報を取得しています。
        GameObject obj = GameObject.Find("KeepDataObject");
        if(null != obj) {
            _eSeries = obj.GetComponent<GachaKeepData>().GetSelectSeries();
            _seriesId = obj.GetComponent<GachaKeepData>().GetSelectSeriesId();
        }
    }

    void Start()
    {
        // _Start is called by name one second after Start.
        Invoke("_Start", 1.0f);
    }

    void _Start() {
        // リスト取得
        callApi = GACHA_SHEET_API;
        _CollectionSheetAPI_Begin();
    }

    /// <summary> 更新 </summary>
    void Update() { }

    #region -- コレクションシート取得

    #region -- _CollectionSheetAPI_Begin

    /// <summary>
    /// コレクションシートAPI実行
    /// </summary>
    private void _CollectionSheetAPI_Begin()
    {
        StartCoroutine( _CollectionSheetAPI_core() );
    }

    #endregion

    #region -- _CollectionSheetAPI_core

    /// <summary>
    /// コレクションシートAPI実行
    /// </summary>
    private IEnumerator _CollectionSheetAPI_core()
    {
        //ガチャ通信必用変数格納用
        IDictionary receive_data_arr = null;
        // A transceiver is created only when none exists; otherwise receive_data_arr stays null
        // and nothing is updated.
        if ( !_dataTranceiverPrefClone )
        {
            // オブジェクト生成
            _dataTranceiverPrefClone = ( GameObject ) Instantiate( dataTranceiverPref );
            DataTranceiver dataTranceiver = _dataTranceiverPrefClone.GetComponent<DataTranceiver>();
            // APIを叩く, シリーズタイプを渡す
            dataTranceiver.setApi( callApi );
            IDictionary send_data_arr = new Dictionary<string, object>();
            send_data_arr["series_type"] = (int)_eSeries;
            send_data_arr["series_id"] = _seriesId;
            dataTranceiver.setSendData( send_data_arr );
            dataTranceiver.startTranceive( false );
            // 終了するまで待機
            while ( !dataTranceiver.isDone() )
            {
                // Waits one frame at a time until the transceiver is done.
                yield return null;
            }
            //データを取得
            receive_data_arr = ( dataTranceiver.getReceiveData() );
        }
        //データを取得できた
        if ( receive_data_arr != null )
        {
            // 通信できた
            if ( ( bool ) receive_data_arr[ "result" ] )
            {
                //貰ったデータでパラメータの値を変更
                _CollectionSheetAPI_finish( receive_data_arr );

                //解放を行う,使わない場合は必ずdestroyすること
                Destroy( _dataTranceiverPrefClone );
                // Nulling the field lets a later run create a fresh transceiver.
                _dataTranceiverPrefClone = null;
            }
            receive_data_arr = null;
        }
        yield return null;
    }

    #endregion

    #region -- _CollectionSheetAPI_finish

    /// <summary>
    /// コレクションシートAPIからの情報取得処理
    /// </summary>
    private void _CollectionSheetAPI_finish( IDictionary receive_data_arr )
    {
        if ( receive_data_arr != null )
        {
            PlayerPrefs.SetInt( "ticket_count",   (int)Convert.ToDouble( receive_data_arr[ "ticket_count" ] ) );
            // These balances are the same PlayerPrefs keys the result screen writes.
            PlayerPrefs.SetInt( "appli_point",    Convert.ToInt32( receive_data_arr[ "appli_point" ] ) );
            PlayerPrefs.SetInt( "exchange_coin",  Convert.ToInt32( receive_data_arr[ "exchange_coin" ] ) );
            // The list is passed to the ItemList child's setItemList by name.
            _itemListObject.SendMessage( "setItemList", (IList)receive_data_arr[ "collection_sheet_list" ] );
        }
    }

    #endregion

    #endregion

    #region -- OnBackButton

    /// <summary>
    /// BackButtonボタン選択処理
    /// </summary>
    public void OnBackButton()
    {
        // PlayerPrefs.GetInt returns 0 when prev_loaded_scene was never stored.
        int _prevSceneNum = PlayerPrefs.GetInt( "prev_loaded_scene" );
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel( _prevSceneNum );
    }

    #endregion
}
