/*
 * Drives a one-shot request from Update. The select button raises a start flag, the next frame
 * instantiates a DataTranceiver prefab sending m_route_id, and later frames poll it until a reply
 * with a true result arrives. That reply stores ticket_count and prev_scene, drops m_route_id and
 * loads scene 19.
 */
using UnityEngine;
using System.Collections;

public class StoryCharaDetailController : MonoBehaviour {
    
    /// <summary>
    /// Both flags start false, so polling runs from the first frame but finds no clone and reads
    /// nothing; the end flag stops polling after a successful reply.
    /// </summary>
    private bool start_tranceiving_flag;
    private bool end_tranceiving_flag;
    private System.Collections.IDictionary receive_data_arr;

    public GameObject DataTranceiverPref;
    private GameObject DataTranceiverPrefClone;
    public string callApi;

	// Use this for initialization
	void Start () {
        
	}

	// Update is called once per frame
	void Update () {
        dataTranceive();        
	}

    /// <summary>
    ///ボタン関連
    /// </summary>
    public void OnClickBackButton()
    {
        Debug.Log("OnClickBackButton OK!!");
        Application.LoadLevel(15);
    }

    public void OnClickCharaSelectButton()
    {
        start_tranceiving_flag = true;
        end_tranceiving_flag = false;
    }

    void dataTranceive()
    {
        if (start_tranceiving_flag)
        {
            // A second request is not started while a clone still exists.
            if (DataTranceiverPrefClone == null)
            {
                DataTranceiverPrefClone = (GameObject)Instantiate(DataTranceiverPref);
                DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);

                var send_data_arr = new System.Collections.Generic.Dictionary<string, object> ();
                send_data_arr.Add("m_route_id", PlayerPrefs.GetInt("m_route_id"));
                DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);

                DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
                start_tranceiving_flag = false;
            }
        }

        if (end_tranceiving_flag == false)
        {
            System.Collections.IDictionary data_arr;
            if (DataTranceiverPrefClone)  data_arr = DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData();
            else                          data_arr = null; 

            if(data_arr != null)
            {
                // A false result leaves the clone and flags as they are, so the next frame asks
                // the same clone again.
                if ((bool)data_arr["result"])
                {
                    //通信Prefabの役割終了
                    DataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
                    Destroy(DataTranceiverPrefClone);
                    string str = string.Empty;

                    foreach (System.Collections.DictionaryEntry item in data_arr)
                    {
                        str += string.Format("[Key = {0}, Value = {1}] ,", item.Key, item.Value);
                    }
                    Debug.Log(str + "========================");

                    PlayerPrefs.SetInt("ticket_count", int.Parse(data_arr["ticket_count"].ToString()));
                    // m_route_id is consumed here, and prev_scene records this scene's index;
                    // FillupStoryTicketController.OnClickControlButton is where prev_scene is
                    // deleted.
                    PlayerPrefs.DeleteKey("m_route_id");
                    PlayerPrefs.SetInt("prev_scene", Application.loadedLevel);

                    Application.LoadLevel(19);
                   
                    // Application.LoadLevel does not switch scenes immediately, so this line still
                    // runs and keeps the remaining frames from polling the destroyed clone.
                    end_tranceiving_flag = true;
                }

                data_arr = null;
            }
        }
    }
}
