/*
 * Downloads a banner image from _url and draws it with immediate-mode GUI. Its position and size
 * are given in a reference layout and scaled to the current screen. The Start coroutine waits for
 * the WWW download, stores the texture and logs the ImgErrorChecker result; OnGUI recomputes the
 * layout on every GUI event and draws only during Repaint.
 */
using System.Collections;
using UnityEngine;

namespace Mypage
{
	/// <summary>
	/// バナー
	/// </summary>
	public class MypageBANNER : MonoBehaviour {

		Texture2D texture;
		public string _url;						//URL
		public float _base_x;					//定義座標系でのX座標[%]
		public float _base_y;					//定義座標系でのY座標[%]
		public float _img_w;					//定義座標系での画像幅[dot]
		public float _img_h;					//定義座標系での画像高さ[dot]

		private int _base_x_2;
		private int _base_y_2;
		
		// 適用する座標・縦横サイズ
		private float _x;//X座標
		private float _y;//Y座標
		private float _img_width;		//画像幅
		private float _img_height;		//画像縦
		
		private float backImageHeight;					//背景の高さピクセル
		private float _image_base_aspect;				//定義座標系での画像のアスペクト比
		private float default_aspect = 1.778125f;		//デフォルトのアスペクト比
		
		IEnumerator Start() {
			WWW www = new WWW(_url);
			yield return www;
			texture = www.texture;
			
			// The texture is stored before this check, so OnGUI draws whatever WWW returned,
			// whatever the check reports.
			if(ImgErrorChecker.ErrorCheck(texture)) {
				print("Img_error");
			} else {
				print("Img_clear");
			}
		}
		
		void OnGUI () {
			
			//Textureビューアに使用
			backImageHeight = Screen.height - (Screen.height - Screen.width * default_aspect) / 2;		//背景の高さピクセル算出
			_image_base_aspect = _img_h / _img_w;														//定義座標系での画像のアスペクト比算出
			
			// 座標変換
	        _x = (Screen.width * (_base_x) / (100));													//X座標算出
	        _y = (backImageHeight * (_base_y) / (100));													//Y座標算出
			
			//画像サイズ設定
			_img_width = _img_w * Screen.width / 1138;													//(1138はアセットの画像幅)倍率をかける
			_img_height = _img_width * _image_base_aspect;												//アスペクト比をかける
			
			//画像表示
			if(Event.current.type.ToString() == "Repaint")	//iOS7で使用。Repaintの処理の前に座標系が滞っているので(ScaleControll.csを表示時に呼び出ししても反映されなかった）
			{
				GUI.DrawTexture(new Rect(_x, _y, _img_width, _img_height), texture);		
			}

		}
	}
}
