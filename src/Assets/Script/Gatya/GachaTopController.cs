/*
 * Drives the gacha top screen. On start it finds or creates the persistent keep-data object and
 * passes it to the sibling data-access component, then starts the list request. Awake must run
 * first so that the data-access component already points back to this controller. A selected gacha
 * has its series ID stored in the keep data, and the screen then fades to the detail scene.
 */
using UnityEngine;
using Lanleto.Constant;

public class GachaTopController : MonoBehaviour {
	#region 定数
	private const string GachaTopApiName = "collection_gacha_list_api";		//API名
	#endregion
	
	#region メンバ変数
	private GachaTopDataAccess dataAccess;
	
	private GameObject keepDataObject;								// キープデータ格納オブジェクト
	private GachaKeepData keepData;									// キープデータ
	#endregion
	#region プロパティ
	#endregion
	#region 関数
	
	private void Awake() {
		// データアクセスコンポーネントを取得
		dataAccess	= this.gameObject.GetComponent<GachaTopDataAccess>();
		dataAccess.Controller = this;
	}
	
	private void Start() {
		// キープデータオブジェクトの生存チェック
		keepDataObject = GameObject.Find("KeepDataObject");

		if((null == keepDataObject)) {
			keepDataObject = Instantiate(Resources.Load("gacha/KeepDataObject"), Vector3.zero, Quaternion.identity) as GameObject;
			// Instantiate names the copy with a clone suffix, so it is renamed here to let
			// GameObject.Find locate this same object on later visits.
			keepDataObject.name = "KeepDataObject";
		}
		// キープデータコンポーネント取得
		keepData = keepDataObject.GetComponent<GachaKeepData>();
		
		dataAccess.KeepDataObj = keepData;
		keepData.IsReturnSceneGachaTopFlag = true;
		dataAccess.CallApi = GachaTopApiName;
		dataAccess.ApiBegin(false);
	}
	
	public void SetSelectGachaData(Gacha selectedGacha) {
		Debug.Log(selectedGacha.SeriesType + ", [ID]" + selectedGacha.CollectionSeriesId);
		keepData.SetSelectSeriesId(selectedGacha.CollectionSeriesId);

		// シーン遷移: ガチャ説明へ
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)EnumSceneNumber.GT_SHOUSAI);
	}
	
	/// <summary>
	/// The house scene is not among the scenes that the keep data survives, so that object destroys
	/// itself once this load finishes.
	/// </summary>
	public void OnButtonReturn() {
		// シーン遷移: ハウスへ
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)EnumSceneNumber.HOUSE);
	}
	#endregion
}
