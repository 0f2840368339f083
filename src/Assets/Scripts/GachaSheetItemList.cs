/*
 * Lays out three rarity sections (normal, rare and premium), each a header above a
 * GachaSheetItemGrid, stacked downward from basePosition_y. It then sizes a scroll background to
 * cover them. Awake caches the child objects by name. setItemList first fills every grid with the
 * same item list, then reads each grid's height through GetCellHeight to place the next header, so
 * the grids must be filled before the positions are computed.
 */
using UnityEngine;
using System.Collections;
public class GachaSheetItemList : MonoBehaviour {
	public float basePosition_y;
	private GameObject normalGrid;
	private GameObject rareGrid;
	private GameObject premiumGrid;
	private GameObject normalHeader;
	private GameObject rareHeader;
	private GameObject premiumHeader;
	private GameObject scrollGround;
	// Use this for initialization
	private void Awake(){
		//gridプレハブの取得
		normalGrid = transform.FindChild("NormalGrid").gameObject;
		rareGrid = transform.FindChild("RarelGrid").gameObject;
		premiumGrid = transform.FindChild("PremiumGrid").gameObject;

		//ヘッダーの取得
		normalHeader = transform.FindChild("NormalHeader").gameObject;
		rareHeader = transform.FindChild("RareHeader").gameObject;
		premiumHeader = transform.FindChild("PremiumHeader").gameObject;

		//スクロールグランドの取得
		scrollGround = transform.FindChild("ScrollGround").gameObject;
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setItemList(System.Collections.IList itemList){

		// NormalGridの生成
		System.Collections.IDictionary data_arr = new System.Collections.Generic.Dictionary<string, object>();
		data_arr["list"] = itemList;//リストの中身を渡す
		data_arr["rare"] = GachaSheetItemGrid.E_RARE.NORMAL;
		// SendMessage runs setParam immediately, so data_arr can be reused with "rare" overwritten
		// before the next grid. Each grid filters the full list itself.
		normalGrid.SendMessage("setParam", data_arr);

		// RareGridの生成
		data_arr["rare"] = GachaSheetItemGrid.E_RARE.RARE;
		rareGrid.SendMessage("setParam", data_arr);

		// PremiumGridの生成
		data_arr["rare"] = GachaSheetItemGrid.E_RARE.PREMIUM;
		premiumGrid.SendMessage("setParam", data_arr);

		// ヘッダー、グリッドの座標をベースポジション取得(外部から呼び出されるデフォルト座標)
		float positionY = basePosition_y;

		// NormalHeaderの座標修正
		normalHeader.transform.localPosition = new Vector3(normalHeader.transform.localPosition.x,
		                                                   positionY,
		                                                   normalHeader.transform.localPosition.z);
		// NormalGridの座標修正
		positionY -= normalHeader.transform.localScale.y/2 + normalGrid.transform.localScale.y;
		normalGrid.transform.localPosition = new Vector3(normalGrid.transform.localPosition.x,
		                                                 positionY,
		                                                 normalGrid.transform.localPosition.z);

		// RareHeaderの座標修正
		positionY -= normalGrid.GetComponent<GachaSheetItemGrid>().GetCellHeight() + (normalHeader.transform.localScale.y/2 - normalGrid.transform.localScale.y);
		rareHeader.transform.localPosition = new Vector3(rareHeader.transform.localPosition.x,
		                                                 positionY,
		                                                 rareHeader.transform.localPosition.z);

		// RareGridの座標修正
		positionY -= rareHeader.transform.localScale.y/2 + rareGrid.transform.localScale.y;
		rareGrid.transform.localPosition = new Vector3(rareGrid.transform.localPosition.x,
		                                                 positionY,
		                                                 rareGrid.transform.localPosition.z);

		// PremiumHeaderの座標修正
		positionY -= rareGrid.GetComponent<GachaSheetItemGrid>().GetCellHeight() + (normalHeader.transform.localScale.y/2 - normalGrid.transform.localScale.y);
		premiumHeader.transform.localPosition = new Vector3(premiumHeader.transform.localPosition.x,
		                                                 positionY,
		                                                 premiumHeader.transform.localPosition.z);

		// PremiumGridの座標修正
		positionY -= premiumHeader.transform.localScale.y/2 + premiumGrid.transform.localScale.y;
		premiumGrid.transform.localPosition = new Vector3(premiumGrid.transform.localPosition.x,
		                                                 positionY,
		                                                 premiumGrid.transform.localPosition.z);

		// スクロールグランドの座標修正
		positionY -= premiumGrid.GetComponent<GachaSheetItemGrid>().GetCellHeight() + (premiumHeader.transform.localScale.y/2 + premiumGrid.transform.localScale.y);

		// The background's centre comes from the first header and the last grid's position, not
		// from positionY.
		float positionY_SG = normalHeader.transform.localPosition.y + premiumGrid.transform.localPosition.y/2 - premiumGrid.transform.localScale.y/2;
		scrollGround.transform.localPosition = new Vector3(scrollGround.transform.localPosition.x,
		                                                   positionY_SG,
		                                                   scrollGround.transform.localPosition.z);

		// スクロールグランドのサイズ修正
		float localScaleY_SG;

		// When positionY is negative the length is the distance walked from basePosition_y. For
		// example, base 0 and a final -500 give 500, and the margin below brings it to 520.
		if (positionY >= 0) localScaleY_SG = positionY;
		else localScaleY_SG = -positionY - basePosition_y;

		localScaleY_SG += 20;//スクロールグランドの長さ修正

		scrollGround.transform.localScale = new Vector3(scrollGround.transform.localScale.x,
		                                                localScaleY_SG,
		                                                scrollGround.transform.localScale.z);
	}
}
