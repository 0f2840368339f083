/*
 * Keeps the texture manager tidy across scene loads when AssetBundle texture grouping is used.
 * After scene 1, 4, 33 or 35 loads with grouping on, it lets TextureManager move to the next scene
 * and then clears it. With grouping off, it clears all files and destroys this object. The object
 * survives scene loads only if TownTextureManagerDontDestory was called while grouping was on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 2015-01-28
/// AssetBundle化におけるTextureGroupingのためのクラス
/// </summary>
namespace Town
{
	public class TownTextureManager : MonoBehaviour {
	
		// Use this for initialization
		void Start () {
			
		}
		
		/// <summary>
		/// Raises the level was loaded event.
		/// </summary>
		void OnLevelWasLoaded () {
			if (Application.loadedLevel == 1 || 
			    Application.loadedLevel == 4 ||
			    Application.loadedLevel == 33 ||
			    Application.loadedLevel == 35)
			{
				if (PlayerPrefs.GetInt("is_texture_grouping") == 1) {
					if (TextureManager._textureManager != null) {
						StartCoroutine(TextureManagerGoToNextScene());
					}
				} else {
					TextureManager._textureManager.ClearAllFiles();
					Destroy(gameObject);
				}
			}
		}
		
		public void TownTextureManagerDontDestory() {
			if (PlayerPrefs.GetInt("is_texture_grouping") == 1) {
				DontDestroyOnLoad(gameObject);
			}
		}

		private IEnumerator TextureManagerGoToNextScene () {
			if (TextureManager._STATUS == E_ATLASMANAGER_STAT.ONPROGRESS) {		
				// プロセスの生成中には削除を行わない
				// assetbundleから生成予約されているが、実際に生成が終わっていない場合、ここで止める
				yield break;
			}
			// Clearing waits until GoToNextScene has finished.
			yield return StartCoroutine(TextureManager._textureManager.GoToNextScene());
			TextureManager._textureManager.ClearTextureManager();
		}		
	}
}
