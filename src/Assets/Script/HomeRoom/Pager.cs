/*
 * Drives a previous/next pager for a managing Target object. setMaxPage and setCurrentPage store
 * the page values. setPagerInfo then shows "current/max" and enables only the buttons that lead to
 * an existing page. A click runs getNextPage or getPrePage, which sends the new page number to the
 * Target's setPage and then calls the Target method named by FunctioName.
 */
using UnityEngine;

public class Pager : MonoBehaviour {
	
    private const string FUNCTION_SET_PAGE = "setPage";

    public GameObject Target; // 管理クラスのゲームオブジェクト

    public string FunctioName; // 「次」「戻る」クリック時に呼び出す関数名

    public GameObject BtnPagerNext; // 「次」ボタンのゲームオブジェクト

    public GameObject BtnPagerPre; // 「戻る」ボタンのゲームオブジェクト

    public GameObject CurrentPage; // 現在のページ番号のゲームオブジェクト

    private UIButton BtnPagerNextUIButton;
    private UIButton BtnPagerPreUIButton;

	int page_max; // 最大ページ数

    int current_page; // 現在のページ数

    int next_page; // 「次へ」のページ数

    int pre_page; // 「戻る」のページ数

    // スクリプトインスタンス生成
    void Awake(){
        
        // ボタンクリック用
        BtnPagerNextUIButton = BtnPagerNext.gameObject.GetComponent("UIButton") as UIButton;
        // Both buttons stay disabled from Awake until setPagerInfo runs, so nothing can be clicked
        // before the page values exist.
        BtnPagerPreUIButton = BtnPagerPre.gameObject.GetComponent("UIButton") as UIButton;

        // 初期はボタンを無効にする
        setUnEnable();
        
    }

	// ボタンを無効にする
	void setUnEnable(){

        // 「次」ボタンのクリック無効
        if (BtnPagerNextUIButton) {
            BtnPagerNextUIButton.isEnabled = false;
        }
        
		// 「戻る」ボタンのクリック無効
        if (BtnPagerPreUIButton) {
            BtnPagerPreUIButton.isEnabled = false;
        }

	}

	// 最大ページ数を設定する
	void setMaxPage(int page){
		page_max = page;
	}

	// 現在のページ数を設定し、前後のページ数を求める
	void setCurrentPage(int page){
		current_page = page;
		// The neighbouring pages are computed without bounds; page 1 gives pre_page 0. Only the
		// button states set in setPagerInfo keep such pages from being requested.
		next_page = current_page + 1;
		pre_page = current_page - 1;
	}
	
    // ページャー情報を画面に描画する
	void setPagerInfo(){

        // 現在ページの表示
        UILabel currentPageLabel = (UILabel)CurrentPage.GetComponent("UILabel");
        currentPageLabel.text = null;

		// ページが存在する場合の描画
        if (page_max > 0)
        {
            // With page_max 0 the label stays empty. For example, current 2 of max 5 shows "2/5"
            // and enables both buttons, while current 5 of 5 disables the next button.
            currentPageLabel.text = System.Convert.ToString(current_page) + "/" + System.Convert.ToString(page_max);
        }
		
		// ページが前ページ存在する場合はボタンを有効にする
        if (current_page > 1) {
            BtnPagerPreUIButton.isEnabled = true;
		}else{
            BtnPagerPreUIButton.isEnabled = false;
		}
	
		// ページが次ページ存在する場合はボタンを有効にする
        if (current_page < page_max) {
            BtnPagerNextUIButton.isEnabled = true;
		}else{
            BtnPagerNextUIButton.isEnabled = false;
		}
		
	}
	
	
	// 次のページを求める
	void getNextPage(){
		// Nothing is sent without a Target or method name. setPage goes first so the target
		// already holds the new number when its load method runs; reversing the two calls would
		// load the old page.
		if (Target && !(string.IsNullOrEmpty(FunctioName))) {
			// 先にページを反映させる
			Target.SendMessage(FUNCTION_SET_PAGE, next_page);
			Target.SendMessage(FunctioName);
		}
	}
	
	// 前ページを求める
	void getPrePage(){
		
		if (Target && !(string.IsNullOrEmpty(FunctioName))) {
			// 先にページを反映させる
			Target.SendMessage(FUNCTION_SET_PAGE, pre_page);
			Target.SendMessage(FunctioName);
		}
	}
	
}
