/*
 * Holds shop selections across scene loads: the object survives loads, carries the chosen
 * category, return scene and shop type, and hands over a story series id and data that are cleared
 * when read. On each load it stays only when the loaded level is 4 and destroys itself otherwise.
 * If the loaded level matches the scene set by SetOpenShopScene, it adds the ShopTop prefab once
 * and clears that request.
 */
using UnityEngine;
using System.Collections;

public class ShopCategoryData : MonoBehaviour {

	// 選択したカテゴリデータ (コインショップ、ジュエルショップ等に渡されるデータ)
	private int selectedCategory;
	// 帰り先のシーンデータ
	private int returnSceneNumber;
	
	//ショップの種類
	private int shopType;
	
	private IDictionary shopStorySeriesData;
	/// <summary>
	/// -1 means no id is pending; the setter ignores negative values.
	/// </summary>
	private int shopStorySeriesId = -1;

    /// <summary>
    /// Scene in which ShopTop should be opened on load; -1 means none is pending.
    /// </summary>
    private int sceneId = -1;

	public int ShopType {
		get {
			return this.shopType;
		}
		set {
			this.shopType = value;
		}
	}
	
	public int ShopStorySeriesId {
		get {
			// Read once: the getter resets the id to -1, so a second read returns -1.
			int id = this.shopStorySeriesId;
			this.shopStorySeriesId = -1;
			return id;
		}
		set {
			if (value > -1) {
				this.shopStorySeriesId = (int)value;
			}
		}
	}
	
	public IDictionary ShopStorySeriesData {
		get {
			// Also read once, and because the setter ignores null, a pending value can't be
			// cleared by assigning null.
			IDictionary result = this.shopStorySeriesData;
			this.shopStorySeriesData = null;
			return result;
		}
		set {
			if (value != null) {
				this.shopStorySeriesData = value;
			}
		}
	}

	// Use this for initialization
	void Awake () {
		GameObject.DontDestroyOnLoad (this.gameObject);
		// The fixed name lets other scenes look this object up with GameObject.Find.
		this.gameObject.name = "ShopCategoryData";
	}
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
	
    private void OnLevelWasLoaded (int sceneLevel) {

        #region リザルト
        if (sceneLevel == 4) {
		}
		#endregion
		#region ストーリー
		else {
			// Destroy takes effect at the end of the frame, so the shop-opening step below still
			// runs during this load.
			Destroy (this.gameObject);
		}
		#endregion

        if(sceneId >= 0 && Application.loadedLevel == sceneId)
        {
            // Cleared before instantiating, so one request opens the shop only once.
            sceneId = -1;

            GameObject shopTop = (GameObject)GameObject.Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
            shopTop.name = "ShopTop";
            shopTop.layer = 0;
            // The loaded scene needs an object named Anchor for this to work.
            shopTop.transform.parent = GameObject.Find("Anchor").transform;
            shopTop.transform.localPosition = new Vector3(0, 0, -200f);
            shopTop.transform.localScale = new Vector3(1f, 1f, 1f);
            //ショップでミッションチュートリアル流す為に細工を入れる
            if (Application.loadedLevel == 37 && PlayerPrefs.GetInt("mission_type") == 2 && PlayerPrefs.GetInt("tutorial_mission_step") != 10 && PlayerPrefs.GetInt("tutorial_mission_step") == 2) {
                // Moves the tutorial step from 2 to 3, and only in level 37 with mission type 2.
                PlayerPrefs.SetInt("tutorial_mission_step",3);
            }
        }


	}

    public void SetOpenShopScene(int setSceneId)
    {
        sceneId = setSceneId;
    }
	
	// shopCategory番目のショップが選ばれた際
	public void SetDataShopCategory (int shopCategory, int returnScene) {
		this.selectedCategory = shopCategory;
		this.returnSceneNumber = returnScene;
	}
	
	public int GetSelectShopCategoryData () {
		return this.selectedCategory;
	}
	
	public int GetReturnSceneData () {
		
		return this.returnSceneNumber;
	}
}
