/*
 * Snaps a horizontally scrolled avatar banner list to whole cells and eases it into place.
 * BannerMoveControl reads the panel's x, picks a target cell from bannerDisplayNum and
 * _listPanelCount, and raises flagBannerConvergence. Update then calls BannerConvergence every
 * frame until the panel settles, moving the panel and its clip range together. BannerListSet must
 * have stored the cell count, and CountReset returns the index to the first cell.
 */
using UnityEngine;

public class ClosetCarouselController : MonoBehaviour 
{
	// NGUIの定数
	private const string POPUPWINDOW = "Prefab/PopUpWindowNGUI";	// NGUIのプレハブ名
	private const string NAME_ANCHOR = "Anchor";					// NGUIの画面サイズ

	// コンストラインの定数
	private const int OBJECT_WIDTH = 400;				// オブジェクトの幅
	private const int GRID_WIDTH = 480;					// セルの幅
	/// <summary>
	/// Half of GRID_WIDTH, so -240 × (2n+1) is the midpoint between cell n at -480n and cell n+1.
	/// </summary>
	private const int CONVERGENCE_WALL_WIDTH = -240;	// アイテムの端(カラー)までの幅

	
	private int _listPanelCount; // インスタンスの総数
	
	// カルーセルの格納用
	private GameObject BannerGrid;
	private GameObject BannerPosGrid;
	private GameObject BannerPanel;
	
	// カルーセルの位置格納変数
	private float bannerConvergenceX;
	private float margin;
	
	// バナー収束フラグ
	private bool flagBannerConvergence;
	
	// バナー表示数
	private int  bannerDisplayNum;
	
	// ポップアップウィンドウのクローン格納用
	private GameObject PopUpWindowClone;
	
	// Use this for initialization
	void Awake()
	{
		// オブジェクトの格納
		BannerPanel = GameObject.Find("SelfAvatarListPanel").gameObject;
	}
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		// バナー収束フラグがtrue
		if (flagBannerConvergence)
		{
			// バナーの収束処理
			BannerConvergence();
		}
	}
	
	// バナー自動調整関数
	private void BannerMoveControl()
	{
		// BannerPanelの位置取得
		float panelPosX = BannerPanel.transform.localPosition.x;
		
		// 表示バナーの判定
		if (0 == bannerDisplayNum)
		{
			// 最初の要素がとまる場合の処理
			// 1アイテム状態
			if (1 == _listPanelCount)
			{
				// 	初期位置と同じ可動域の計算
				if (CONVERGENCE_WALL_WIDTH < panelPosX)
				{
					bannerConvergenceX = 0;
				}
				// 初期位置の一つ下の収束範囲の計算
				else if (CONVERGENCE_WALL_WIDTH * 3 < panelPosX 
					&& panelPosX <= CONVERGENCE_WALL_WIDTH
				){
					bannerConvergenceX = 0;
				}
			}
			// 1アイテム以上の状態
			else
			{
				// 初期位置の収束範囲の計算
				if (CONVERGENCE_WALL_WIDTH < panelPosX)
				{
					bannerConvergenceX = 0;
				}
				// 初期位置の一つ下の収束範囲の計算
				else if (CONVERGENCE_WALL_WIDTH * 3 < panelPosX 
					&& panelPosX <= CONVERGENCE_WALL_WIDTH
				){
					bannerConvergenceX = -GRID_WIDTH;
				}
			}
		}
		// 最後の要素がとまる場合の処理
		else if ( bannerDisplayNum == (_listPanelCount - 1) )
		{
			// 一つ上の要素に戻って止まる場合の処理
			float bannerDisplayNumNum = bannerDisplayNum * 2 + 1;
			// The last cell has no forward band. Any x at or left of its own half-cell boundary
			// snaps onto it.
			if((CONVERGENCE_WALL_WIDTH * (bannerDisplayNumNum - 2)) < panelPosX 
				&& panelPosX <=  (CONVERGENCE_WALL_WIDTH * (bannerDisplayNumNum - 4))
			){
				bannerConvergenceX = -GRID_WIDTH * (bannerDisplayNum - 1);
			}
			// 要素位置合わせの場合の処理
			else if(panelPosX <= (CONVERGENCE_WALL_WIDTH * (bannerDisplayNumNum - 2)))
			{
				bannerConvergenceX = -GRID_WIDTH * bannerDisplayNum;	
			}
		}
		// 要素がとまる場合の処理
		else
		{
			// 一つ上の要素に戻って止まる場合の処理
			float bannerDisplayNumNum = bannerDisplayNum * 2 + 1;
			// For a middle cell n (k = 2n+1) the panel x is sorted into three bands. With n = 2,
			// so k = 5: -720 < x ≤ -240 goes back to cell 1 (-480), -1200 < x ≤ -720 stays on cell
			// 2 (-960), and -1680 < x ≤ -1200 moves to cell 3 (-1440). An x outside every band
			// keeps the previous target.
			if((CONVERGENCE_WALL_WIDTH * (bannerDisplayNumNum - 2)) < panelPosX 
				&& panelPosX <=  (CONVERGENCE_WALL_WIDTH * (bannerDisplayNumNum - 4))
			){
				bannerConvergenceX = -GRID_WIDTH * (bannerDisplayNum - 1);
			}
			// 要素位置合わせの場合の処理
			else if(panelPosX > (CONVERGENCE_WALL_WIDTH * bannerDisplayNumNum)
				&& panelPosX <= (CONVERGENCE_WALL_WIDTH * (bannerDisplayNumNum - 2))
			){
				bannerConvergenceX = -GRID_WIDTH * bannerDisplayNum;
			}
			// 一つ次の要素に進まる場合の処理
			else if(panelPosX <= (CONVERGENCE_WALL_WIDTH * (bannerDisplayNumNum + 2))
				&& panelPosX > (CONVERGENCE_WALL_WIDTH * bannerDisplayNumNum)
			){
				bannerConvergenceX = -GRID_WIDTH * (bannerDisplayNum + 1);
			}
		}
		
		// バナーの収束用の変数作成
		margin = bannerConvergenceX - panelPosX;
		// margin is the signed distance still to travel. bannerDisplayNum is then taken from the
		// target, for example -1440 / -480 = 3.
		flagBannerConvergence = true;
		
		// バナー表示数のセット
		bannerDisplayNum = (int)(bannerConvergenceX / -GRID_WIDTH);
		Debug.Log(bannerDisplayNum);
	}
	
	// バナー収束関数
	public void BannerConvergence()
	{
		// パネルの位置、zの位置の値を格納
		float xx = BannerPanel.transform.localPosition.x;
		float zz = BannerPanel.transform.localPosition.z;
		
		// バナーの収束
		margin = margin * 0.8f;
		// Each frame keeps 80% of the remaining distance. Starting 180 units right of a target at
		// -480, the panel goes to -336, then about -365, then -388, and so on.
		BannerPanel.transform.localPosition = new Vector3(bannerConvergenceX - margin, 13f, zz);
		
		// 表示範囲の指定
		BannerPanel.GetComponent<UIPanel>().clipRange = new Vector4(-(bannerConvergenceX - margin), 0, 430, 120);
		
		// 止める処理
		if(bannerConvergenceX - 5 < xx && xx < bannerConvergenceX + 5)
		{
			// The stop test uses the x read before this frame's move. Once it is within 5 units,
			// the panel and clip range are set exactly on the target and easing ends.
			BannerPanel.transform.localPosition = new Vector3(bannerConvergenceX, 13f, zz);
			BannerPanel.GetComponent<UIPanel>().clipRange = new Vector4(-bannerConvergenceX, 0, 430, 120);
			flagBannerConvergence = false;
		}
	}
	
	// Listで生成されたPanelの総数を取得
	private void BannerListSet(int listPanelNameCount)
	{
		_listPanelCount = listPanelNameCount;
	}
	
	// カウンタのリセット処理
	public void CountReset()
	{
		// カウンタのリセット
		bannerDisplayNum = 0;
	}
}
