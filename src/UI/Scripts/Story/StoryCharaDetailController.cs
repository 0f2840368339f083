/*
 * Runs a request by polling from Update. A character select click sets a flag; the next frame
 * creates a DataTranceiver from the prefab and sends the stored m_route_id to the API named in
 * callApi; later frames check for a reply. A successful reply destroys the transceiver, logs every
 * key and value, saves the ticket count, clears the route id, stores the current scene as
 * prev_scene and loads scene 19.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Dalsanix.Story {
    public class StoryCharaDetailController : MonoBehaviour {
        public GameObject DataTranceiverPref;
        public string callApi;

        private GameObject DataTranceiverPrefClone;

        private bool start_tranceiving_flag;
        private bool end_tranceiving_flag;

        //レスポンスの返り値格納用
        private IDictionary receive_data_arr;

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {
            dataTranceive();
        }

        public void OnClickBackButton() {
            Debug.Log("OnClickBackButton OK!!");
            Application.LoadLevel(15);
        }

        public void OnClickCharaSelectButton() {
            start_tranceiving_flag = true;
            end_tranceiving_flag = false;
        }


        private void dataTranceive() {

            if (start_tranceiving_flag) {
                // While a transceiver still exists the start flag stays set, and the request is
                // sent on the first frame after it is gone.
                if (!DataTranceiverPrefClone) {
                    DataTranceiverPrefClone = Instantiate(DataTranceiverPref) as GameObject;
                    DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
                    IDictionary dictionary = new Dictionary<string, object>{
                        {"m_route_id", PlayerPrefs.GetInt("m_route_id")}
                    };
                    DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(dictionary);
                    DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
                    start_tranceiving_flag = false;
                }
            }

            // Polling repeats every frame until a reply with result true arrives. A false result
            // is dropped and the same transceiver keeps being polled.
            if (!end_tranceiving_flag) {
                if (DataTranceiverPrefClone) {
                    IDictionary receiveData = DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData();
                    if (receiveData != null) {
                        if ((bool)receiveData["result"]) {
                            DataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
                            Destroy(DataTranceiverPrefClone);
                            string strTmp = string.Empty;
                            foreach (DictionaryEntry item in receiveData) {
                                strTmp += string.Format("[Key = {0}, Value = {1}] ,", item.Key, item.Value);
                            }
                            Debug.Log(strTmp + "========================");
                            // ticket_count is parsed from its text form, so the reply must hold an
                            // integer such as "4".
                            PlayerPrefs.SetInt("ticket_count", int.Parse(receiveData["ticket_count"].ToString()));
                            PlayerPrefs.DeleteKey("m_route_id");

                            PlayerPrefs.SetInt("prev_scene", Application.loadedLevel);
                            Application.LoadLevel(19);
                            end_tranceiving_flag = true;
                        }
                        receiveData = null;
                    }
                }
            }
        }
    }
}
