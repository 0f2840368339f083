/*
 * Downloads the story file for the current play mode into a "MainStory" folder under the
 * persistent data path, then loads the story play scene. Its state is shared through the
 * PlayerPrefs key dalsanix_story_play_status: 0 while downloading, 1 when the file is ready and 4
 * after a folder or storage error. Awake creates the hidden progress bar and Start fixes the
 * folder path. The first Update calls download, which picks the file and starts the WWW request,
 * and later Updates poll that request, write its bytes and change scene.
 */
using System;
using System.IO;
using UnityEngine;

namespace Dalsanix.Story
{
	public class StoryDownload : MonoBehaviour
	{
		private enum _bar_priority
		{
			Bar,
			Base,
		};

		private string _file_path;
		private bool _is_loaded;

		private string errorMessage;
		private WWW _www;
		private DirectoryInfo tmpDir;
		private string _file;
		private GameObject progressBar;
		private GameObject errorPopup;
		private bool isDownloadError;
		
		void Awake ()
		{
			// The bar is parented to the scene object named "Anchor" and stays hidden until Update
			// sees status 0.
			if ( !progressBar )
			{
				progressBar = (GameObject)Instantiate(
					Resources.Load("Prefab/ProgressBar"),
					Vector3.zero,
					Quaternion.identity
					);
				
				//生成したオブジェクトを非表示にする
				progressBar.SetActive(false);
				progressBar.transform.parent = GameObject.Find("Anchor").transform;
				progressBar.transform.localPosition = new Vector3 (0, 0, -10);
				progressBar.transform.localScale = new Vector3 (1, 1 ,1);
			}
		}
		
		/**
		 *	@brief		ストーリーダウンロード開始
		 */
		public void Start ()
		{
			// Status 1 or 2 goes straight to playback without a new download.
			int statusFlg = PlayerPrefs.GetInt("dalsanix_story_play_status");
			
			if ( ( statusFlg == 1 ) ||
				 ( statusFlg == 2 ) )
			{
				Application.LoadLevel((int)SCENE_ID.STORY_PLAY);
			}
			
			string tmp = SwitchPersistentDataPath.GetPersistentDataPath ();
			// For example, a persistent path of /data/app gives /data/app/MainStory/, and the
			// trailing slash lets download append the file name directly.
			_file_path = string.Format("{0}/{1}/", tmp, "MainStory");
			tmpDir = new DirectoryInfo(_file_path);
			
			_is_loaded = false;
		}
		
		public void Update ()
		{
			// _is_loaded lets download run only on the first frame. Status is set to 0 first so
			// the polling below starts in the same frame.
			if ( !_is_loaded )
			{
				_is_loaded = true;
				PlayerPrefs.SetInt("dalsanix_story_play_status", 0);
				download();
			}
			
			
			if ( PlayerPrefs.GetInt("dalsanix_story_play_status") == 0 )
			{
				progressBar.SetActive(true);
	  			if (_www != null) 
				{
					// Copies the request's 0 to 1 progress onto the bar each frame.
					progressBar.GetComponent<ProgressBarController>().setProgress(_www.progress);
	
		        	if (_www.isDone) 
					{
		            	if (_www.error == null) 
						{
							try{
			            		// If the write fails with an IOException, the error is recorded
			            		// and the storage popup is opened only once. Any partial file is
			            		// then deleted.
			            		File.WriteAllBytes(_file, _www.bytes);
							}
							catch (IOException e)
							{
								Debug.Log("DL_err: >>>>>>>>>>>>>>>>>>>>>" + e.Message);
								isDownloadError = true;
								if(!errorPopup)
								{
									_DownloadErrorPopup();
								}
								if(File.Exists(_file))
								{
									File.Delete(_file);
									Debug.Log("File Deleted");
								}
							}
							if(!isDownloadError)
							{
								Debug.Log("File Download OK");
								// The scene changes only when the bar's own value reaches 1; until
								// then this branch runs again on later frames.
								if(progressBar.GetComponent<ProgressBarController>().getProgressBar()>= 1)
								{
									PlayerPrefs.SetInt("dalsanix_story_play_status", 1);
									Application.LoadLevel((int)SCENE_ID.STORY_PLAY);
								}
							}
		            	} 
						else 
						{
				            // A network error returns to the top scene without changing the
				            // status.
				            errorMessage = _www.error;
							Debug.Log(errorMessage);
							Application.LoadLevel((int)SCENE_ID.TOP);
		            	}
		        	}
				}
			}
		}
		
		/**
		 *	@brief		ダウンロード
		 */
		private void download ()
		{
			// If the folder cannot be created, status becomes 4 and the player returns to the top
			// scene.
			try
			{
				if ( tmpDir.Exists == false )
				{
					tmpDir.Create();
				}
			}
			catch (System.Exception e)
			{
				Debug.Log(e.Message);
				PlayerPrefs.SetInt("dalsanix_story_play_status", 4);
				Application.LoadLevel((int)SCENE_ID.TOP);
				return;
			}

			// ファイル決定
			switch ( AppData.StoryPlayMode )
			{
				// コレクションストーリー
				case Config.StoryPlayMode.Collection:
					// Each play mode saves to its own file name in the same folder; an unlisted
					// mode returns to the top scene.
					_file = _file_path + "tmp_c.dat";
					break;
				
				// ガチャストーリー
				case Config.StoryPlayMode.Gacha:
					_file = _file_path + "tmp_g.dat";
					break;
					
				// 話の始めから
				case Config.StoryPlayMode.Original:
					_file = _file_path + "tmp.dat";
					break;
				
				// フェス１ストーリー
				case Config.StoryPlayMode.DalsanixStory:
					_file = _file_path + "tmp_f.dat";
					break;

				// フェス１ストーリー（アウトライン）
				case Config.StoryPlayMode.DalsanixOutlineStory:
					_file = _file_path + "tmp_o.dat";
					break;

				// フェス１ストーリー（シークレット）
				case Config.StoryPlayMode.DalsanixSecretStory:
					_file = _file_path + "tmp_s.dat";
					break;
				case Config.StoryPlayMode.ShopStory:
					_file = _file_path + "tmp_shop_story.dat";
					break;

				default :
					Debug.Log("err : not mode setting!! >>>>>>>>>>>>>>>>>>");
					Application.LoadLevel((int)SCENE_ID.TOP);
					return;
			}

			// ストーリーファイルがダウンロードされているかチェック
			if ( File.Exists(_file) == false )
			{
				// The URL is AppData.StoryFilePath, which the start API stored before this scene.
				// The request runs asynchronously and Update polls it.
				string file = AppData.StoryFilePath;
				Debug.Log (">>>>>>>> DLFile = "+ file);
				Debug.Log ("<<<<<<<< SaveFile = "+ _file);

				// ファイルがなければ、urlから取得（非同期）
				try
				{
					_www = new WWW(file);
				}
				catch (System.Exception e2)
				{
					Debug.Log("//////////////////////"+ e2.Message);
					Application.LoadLevel((int)SCENE_ID.TOP);
				}
			}
			else
			{
				// For these modes an existing file is deleted and download calls itself again.
				// That second call finds no file and starts a fresh request.
				switch ( AppData.StoryPlayMode )
				{
					// コレクションストーリー
					// ガチャストーリー
					// フェス１ストーリー（アウトライン）
					// フェス１ストーリー（シークレット）
					case Config.StoryPlayMode.Collection:
					case Config.StoryPlayMode.Gacha:
					case Config.StoryPlayMode.DalsanixOutlineStory:
					case Config.StoryPlayMode.DalsanixSecretStory:
					case Config.StoryPlayMode.ShopStory:
						//ここで重いデータを削除する。
						try{
							File.Delete(_file);
							Debug.Log("delete file : "+_file);
						}
						catch (System.Exception e)
						{
							Debug.Log(e.Message);
							Application.LoadLevel((int)SCENE_ID.TOP);
							return;
						}
						download();
						break;
					
					// 話の始めから
					// フェス１ストーリー
					case Config.StoryPlayMode.Original:
					// For these modes an existing file is reused: status becomes 1 and playback
					// starts with no request.
					case Config.StoryPlayMode.DalsanixStory:
						// もうダウンロードしてるからIDをDBに登録して、ストーリー画面に遷移する
						PlayerPrefs.SetInt("dalsanix_story_play_status", 1);
						Application.LoadLevel((int)SCENE_ID.STORY_PLAY);
						return;
						
					default :
						Debug.Log("err : not mode setting!! >>>>>>>>>>>>>>>>>>");
						Application.LoadLevel((int)SCENE_ID.TOP);
						return;
				}
			}
	    }
		
		/// <summary>
		/// Creates the popup once, then sets it up for the storage error with its OK button calling
		/// OnClickOkButton on this object.
		/// </summary>
		private void _DownloadErrorPopup ()
		{
			if ( !errorPopup )
			{
				errorPopup = (GameObject)Instantiate(
					Resources.Load("Prefab/PopUpWindowDNGUI"),
					Vector3.zero,
					Quaternion.identity
					);
				
				errorPopup.layer = 0;
				errorPopup.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				errorPopup.transform.localPosition = new Vector3(0, 0, -300);
				errorPopup.transform.localScale = Vector3.one;
			}
			errorPopup.SendMessage("Close");
			errorPopup.SendMessage("PULabel", "アプリ容量エラー\n\n端末の容量が一杯です。不要アプリをアンインストールしてください");
			errorPopup.SendMessage("PUOkButtonMethodSetter", "OnClickOkButton");
			errorPopup.SendMessage("PUOkButton", this.gameObject);
			errorPopup.SendMessage("CloseButtonDelete");
			errorPopup.SendMessage("SetSize", "Small");
			errorPopup.SendMessage("Active", true);
		}
		
		/// <summary>
		/// Records status 4 so the next visit does not skip the download, then returns to the top
		/// scene.
		/// </summary>
		private void OnClickOkButton ()
		{
			PlayerPrefs.SetInt("dalsanix_story_play_status", 4);
			Application.LoadLevel((int)SCENE_ID.TOP);
		}
	}
}
