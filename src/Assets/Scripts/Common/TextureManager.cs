/*
 * Keeps item sprites packed into per-type atlas PNG files under the persistent data path, with an
 * item_atlas.csv index recording each item's atlas file, grid cell and whether that cell is free.
 * A single instance loads the index at startup. CreateSprite then either cuts a sprite from a
 * cached atlas or, for items not packed yet, loads or downloads the item's own image, shows it
 * whole and queues it for packing. DeleteSprite queues removals. Queued changes apply only when
 * GoToNextScene runs: deletions blank cells and mark them free, and additions fill a free cell,
 * extend a short row, add a row or start a new file, after which the index and the edited atlases
 * are written back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine;

public class TextureManager : MonoBehaviour {

	/// <summary>
	/// Singleton slot, set by the first instance to run CheckInit and cleared by
	/// ClearTextureManager.
	/// </summary>
	internal static TextureManager _textureManager = null;
	/// <summary>
	/// Set to ONPROGRESS when GoToNextScene starts and to NONE by ClearTextureManager.
	/// </summary>
	internal static E_ATLASMANAGER_STAT _STATUS = E_ATLASMANAGER_STAT.NONE;
	/// <summary>
	/// Raised by WriteCsv on any exception. GoToNextScene checks it after saving and, if set,
	/// deletes every file in the atlas directory.
	/// </summary>
	private bool _ERROR = false;

	private const string _CSV_FILENAME = "item_atlas.csv";
	private const string _ATLAS_DIR = "item_atlas";
	string _saveDir;
	string _avatarSaveDir;

	/// <summary>
	/// Maps an atlas file name (without .png) to its editable texture. It is filled lazily by
	/// CheckTextureList and CreateSprite and emptied by SaveTextures after writing.
	/// </summary>
	private Dictionary<string,Texture2D> _textureList = null;
	TextureFormat _textureFormatEdit = TextureFormat.ARGB32;
	TextureFormat _textureFormatDisplay = TextureFormat.DXT1;

	Dictionary<string, UIAtlas> _atlas_list = null;
	CSVReader _csvReader;
	/// <summary>
	/// Maps an item type to a Hashtable of item id to S_CSV_DATA. This is the in-memory form of the
	/// CSV index, and freed cells stay in it with is_empty set.
	/// </summary>
	Hashtable _info_list = null;
	/// <summary>
	/// Maps an item type to a List of item ids awaiting removal in GoToNextScene; ids are appended
	/// without a duplicate check.
	/// </summary>
	Hashtable _delete_list = null;
	/// <summary>
	/// Maps an item type to a Hashtable of item id to S_CSV_DATA awaiting packing; AddToData
	/// ignores an id already queued.
	/// </summary>
	Hashtable _add_list = null;

	void OnGUI()
	{
	}

	/*********************************************************/
	//                    Initialize Methods
	/*********************************************************/

	private void CheckInit()
	{
		// Awake and OnEnable both call this. The first call makes this instance the singleton and
		// loads the index, a repeat call on the same instance does nothing, and any other instance
		// destroys its own GameObject.
		if (null == _textureManager)
		{
			_textureManager = this;
			Init();
		}
		else if (_textureManager != this)
		{
			UnityEngine.Object.Destroy (gameObject);
			return;
		}
	}

	void OnEnable() {

		CheckInit();
	}

	void Awake()
	{
		CheckInit();
	}

	private void Init()
	{
		// Atlases and the CSV live in an item_atlas folder under the persistent data path, while
		// per-item source images are read from its Avatar folder.
		string dataPath = SwitchPersistentDataPath.GetPersistentDataPath();
		_avatarSaveDir = string.Format ("{0}/{1}", dataPath, "Avatar");
		_saveDir = System.IO.Path.Combine(dataPath, _ATLAS_DIR);
		
		if (!System.IO.Directory.Exists(_saveDir))
		{
			System.IO.Directory.CreateDirectory(_saveDir);
		}
		_info_list = new Hashtable ();
		_add_list = new Hashtable ();
		_delete_list = new Hashtable ();
		_textureList = new Dictionary<string, Texture2D>();
		_atlas_list = new Dictionary<string, UIAtlas> ();
		_csvReader = new CSVReader ();
		_csvReader.Load (Path.Combine(_saveDir, _CSV_FILENAME), "UTF-8");

		// size counts rows read so that the first row, the header line written by WriteCsv, is
		// skipped.
		int size = 0;
		foreach (string[] data in _csvReader.getCSVData()) {
			if(size !=0){
				if(data!=null){
					S_CSV_DATA csv_data = new S_CSV_DATA(data);
					
					if(!_info_list.ContainsKey(csv_data.type))
						_info_list[csv_data.type] = new Hashtable();
					
					// When the CSV lists the same id twice for a type, the first row wins.
					if(!((Hashtable)_info_list[csv_data.type]).ContainsKey(csv_data.id))
						((Hashtable)_info_list[csv_data.type]).Add(csv_data.id,csv_data);
				}
			}
			
			size++;
		}

	}

	public IEnumerator GoToNextScene()
	{

		// 処理中状態
		_STATUS = E_ATLASMANAGER_STAT.ONPROGRESS;

		// Loaded UIAtlas assets are unloaded and the list is cleared before any atlas texture is
		// edited.
		if(_atlas_list.Count>0)
			foreach(KeyValuePair<string, UIAtlas> pair in _atlas_list)
				Resources.UnloadAsset(pair.Value);

		_atlas_list.Clear();
		bool is_changed = false;

		//---------削除処理-------------
		if (_delete_list.Count > 0) {

			is_changed = true;

			// Each deleted id must exist in the index for its type. Its cell is blanked, and its
			// record is removed and re-added with is_empty set, which stores the updated value so
			// AddImg can reuse the cell.
			foreach (DictionaryEntry entry in _delete_list)
			{
				foreach(string del_key in (List<string>)entry.Value)
				{
					//Image削除
					S_CSV_DATA     data = (S_CSV_DATA)((Hashtable)_info_list[entry.Key])[del_key];
					DeleteImg( data );

					//Data情報削除(移し替え)
					((Hashtable)_info_list[entry.Key]).Remove( data.id );
					data.is_empty = true;
					((Hashtable)_info_list[entry.Key]).Add( data.id, data );
				}
			}
		}

		//---------追加処理-------------
		if(_add_list.Count>0)
		{
			is_changed = true;

			//追加対象Image取得
			foreach (DictionaryEntry entry in _add_list)
			{
				foreach (DictionaryEntry type_entry in (Hashtable)entry.Value )
				{
					// Additions run one at a time and are awaited, because each may replace an
					// atlas texture in _textureList that the next one reads.
					yield return StartCoroutine(AddImg((S_CSV_DATA)type_entry.Value));
				}
			}
		}


		// The CSV is written first. SaveTextures then writes and destroys every cached atlas,
		// including ones that were only loaded for display.
		if (is_changed) {
			WriteCsv();
			yield return StartCoroutine(SaveTextures());
		}

		// On error every file in the atlas directory, the CSV included, is deleted.
		if (_ERROR) {
			Debug.Log ("[TextureManager] Error: Any Error Occurred ! Clear All Atlas Images.");
			ClearAllFiles();
		}

	}

	/// <summary>
	/// Releases the singleton slot before destroying the GameObject, so a later instance's
	/// CheckInit initializes again instead of destroying itself.
	/// </summary>
	public void ClearTextureManager() {
		_STATUS = E_ATLASMANAGER_STAT.NONE;
		_textureManager = null;
		DestroyImmediate (this.gameObject, true);
	}

	/// <summary>
	/// Destroys every cached atlas texture and sets _textureList to null, so nothing that reads the
	/// cache may run on this instance afterwards.
	/// </summary>
	private void ClearResources() {
		if (_textureList.Count > 0) {
			foreach(KeyValuePair<string,Texture2D> pair in _textureList) {
				UnityEngine.Object.DestroyImmediate(pair.Value,true);
				Resources.UnloadAsset(pair.Value);
			}
		}
		_textureList = null;
	}

	public void ClearAllFiles()
	{
		// Deletes every file directly in the atlas directory. Read-only files get normal
		// attributes first, because FileInfo.Delete throws on them.
		string[] dirs = System.IO.Directory.GetFiles (_saveDir);
		foreach (string file_path in dirs)
		{
			System.IO.FileInfo file = new System.IO.FileInfo(file_path);
			if (file.Exists)
			{
				if ((file.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
				{
					file.Attributes = System.IO.FileAttributes.Normal;
				}
				file.Delete();
			}
		}
	}

	/*********************************************************/

	IEnumerator SaveTextures()
	{
		// Each cached atlas is applied, PNG-encoded to name.png in the atlas directory, then
		// destroyed, with a frame yielded between steps; the cache is empty afterwards.
		List<string> keyList = new List<string> (_textureList.Keys);
		string file_path = null;
		bool file_write_lock =  false;
		foreach (string key in keyList) {
			file_path = Path.Combine(_saveDir, key + ".png");
			_textureList [key].Apply ();
			yield return null;

			file_write_lock = true;
			// FileLockWait clears the flag on every path, so the wait loop below passes once and
			// yields one frame after the write.
			File.WriteAllBytes (file_path, _textureList [key].EncodeToPNG ());
			//ファイル生成完了を待機
			while (file_write_lock) {
				FileLockWait (file_path, ref file_write_lock);
				yield return null;
			}

			DestroyImmediate (_textureList [key], true);
		}
		keyList.Clear ();
		_textureList.Clear ();

		yield return null;
	}

	/// <summary>
	/// Opens the file with exclusive access and closes it at once. The finally block sets result to
	/// false whether the open succeeded or threw an IOException, and any other exception still
	/// propagates after that.
	/// </summary>
	void FileLockWait (string filePath, ref bool result)
	{
		System.IO.FileStream stream = null;
		try {
			stream = System.IO.File.Open (filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
			return;
		} catch (System.IO.IOException) {
			/* IOException をキャッチした。*/
			return;
		} finally {
			/* 終了処理 */
			result = false;
			if (stream != null) {
				stream.Close ();
				stream = null;
			}
		}
	}

	// 指定コードの画像を削除
	private void DeleteImg(S_CSV_DATA data)
	{
		// A new Color array holds default values with every channel zero, so the cell becomes
		// fully transparent. The cell origin is the grid position times the type's cell size; for
		// example, Back1 at x 2, y 1 starts at pixel (200, 280).
		Color[] src_color = new Color[data.width*data.height];
		CheckTextureList(data.filename);
		_textureList [data.filename].SetPixels (data.x*GetWidth(data.type), data.y*GetHeight(data.type), data.width, data.height, src_color, 0);
		src_color = null;
	}

	// 画像削除待ちの要素をリストに格納
	public void DeleteSprite(E_TYPE groupType, string itemId)
	{
		// Only queues the id; the pixels and the index change in GoToNextScene.
		if(!_delete_list.ContainsKey(groupType))
			_delete_list[groupType] = new List<string>();
		((List<string>)_delete_list [groupType]).Add (itemId);
	}

	public void CreateSprite(E_TYPE groupType, GameObject spriteObj, string itemId, int itemLevel)
	{
		// Levels above 1 get a suffix that matches the index keys, so item A at level 3 becomes
		// A_03. Only a packed, non-empty entry is cut from an atlas; a missing type, a missing id
		// or a freed cell goes to SuccesiveCreate.
		if(itemLevel > 1) {
			itemId = itemId + "_0" + itemLevel.ToString();
		}
		
		if(_info_list.ContainsKey(groupType))
		{
			if(((Hashtable)_info_list[groupType]).ContainsKey(itemId))
			{
				S_CSV_DATA data = (S_CSV_DATA)((Hashtable)_info_list[groupType])[itemId];
				if(data.is_empty)
					SuccesiveCreate(groupType, itemId, itemLevel, spriteObj);
				else
					CreateSprite(data, spriteObj);
			}
			else
				SuccesiveCreate(groupType, itemId, itemLevel, spriteObj);
			
		}else{
			SuccesiveCreate(groupType, itemId, itemLevel, spriteObj);
		}
 
	}

	private void SuccesiveCreate(E_TYPE groupType, string itemId, int itemLevel, GameObject spriteObj)
	{

		// Strips the level suffix added by the caller to get the bare item id.
		if(Regex.IsMatch(itemId, @"_\d\d")) {
			itemId = Regex.Replace(itemId, @"_\d\d", string.Empty);
		}

		// load from local
		string filePath = string.Format("{0}/{1}/{2}/{3}_{4:D2}{5}", _avatarSaveDir, "house_item", itemId, "normal", itemLevel.ToString(), ".png");
		string requestUrl = string.Empty;
		if(itemLevel > 1) {
			// Remote names put the level after _normal as two digits, so level 3 gives
			// _normal_03.png. Level 1 has no suffix, and levels below 1 load nothing.
			requestUrl = string.Format("{0}{1}_{2:D2}{3}", "http://items.example/public_api/house_item_image/", itemId + "_normal", itemLevel, ".png");
		} else if( itemLevel == 1) {
			requestUrl = string.Format("{0}{1}", "http://items.example/public_api/house_item_image/", itemId + "_normal.png");
		} else {
			return;
		}

		// spriteObj is also passed as the callback target, with the fixed key callback.
		StartCoroutine(GetUISprite(filePath, requestUrl, spriteObj, groupType, itemId, itemLevel, spriteObj, "callback"));

	}

	// Create Sprite
	private void CreateSprite(S_CSV_DATA sprite_info, GameObject spriteObj)
	{
		// Loads the atlas PNG into the cache on first use. The rectangle is the cell position
		// times the record's own size; for example, a Front2 cell (1, 2) with 240×200 cells starts
		// at (240, 400), with a centered pivot.
		if(spriteObj.GetComponent<SpriteRenderer>()==null)
			spriteObj.AddComponent<SpriteRenderer>();
		if(!_textureList.ContainsKey(sprite_info.filename))
		{
			Texture2D atlas_texture = new Texture2D(0, 0, TextureFormat.ARGB32, false );
			atlas_texture.LoadImage( File.ReadAllBytes( Path.Combine(_saveDir, sprite_info.filename + ".png")) );
			_textureList.Add(sprite_info.filename, atlas_texture);
		}
		var sprite = Sprite.Create(_textureList[sprite_info.filename], new Rect(sprite_info.width*sprite_info.x, sprite_info.height*sprite_info.y, sprite_info.width, sprite_info.height), new Vector2(0.5f, 0.5f));
		spriteObj.GetComponent<SpriteRenderer>().sprite = sprite;
	}

	private IEnumerator AddImg(S_CSV_DATA data)
	{
		// 定数定義
		int max_row = GetMaxRow(data.type); 
		int max_col = GetMaxCol(data.type);
		int width = GetWidth(data.type);
		int height = GetHeight(data.type);
		
		// tableがnull（なかったら）
		// 新規にinfoを作成し、更にダウンロードしたデータを作成したinfoに追加
		if (!_info_list.ContainsKey (data.type)) {
			_info_list [data.type] = new Hashtable ();
		}

		// Only a new id, or one whose cell is free, is placed; an id that already holds a cell is
		// left as it is.
		bool check = false;
		if(((Hashtable)_info_list[data.type]).ContainsKey(data.id))
		{
			S_CSV_DATA temp_data = (S_CSV_DATA)((Hashtable)_info_list[data.type])[data.id];
			if(temp_data.is_empty)
				check = true;
		}else{
			check = true;
		}
		
		if(check){

			// 空要素があるか確認
			bool empty_exist = false;
			S_CSV_DATA empty_data = data;
			// The first free cell found in the type's table is reused, and Hashtable order decides
			// which one that is.
			foreach (DictionaryEntry entry in (Hashtable)_info_list[data.type]){
				S_CSV_DATA entry_data = (S_CSV_DATA)entry.Value;
				if(entry_data.is_empty){
					empty_data = (S_CSV_DATA)entry.Value;
					empty_exist = true;
					break;
				}
			}

			// アトラスに空要素があったら
			if(empty_exist){
				
				// アトラス画像が存在しなかったらテクスチャ取得
				CheckTextureList(empty_data.filename);
				
				// 既存データの更新
				data.x = empty_data.x;
				// The record takes over the free cell's position, size and file, and the freed
				// record is replaced under the new id.
				data.y = empty_data.y;
				data.width = empty_data.width;
				data.height = empty_data.height;
				data.filename = empty_data.filename;
				data.is_empty = false;
				
				//addリストの取得
				Texture2D add_texture = GetOneTexture(data.id, data.level);
				
				// 指定された座標に指定の画像を挿入
				_textureList[data.filename].SetPixels (empty_data.x*empty_data.width, empty_data.y*empty_data.height, data.width, empty_data.height, add_texture.GetPixels (), 0);

				yield return null;

				((Hashtable)_info_list[data.type]).Remove(empty_data.id);
				((Hashtable)_info_list[data.type]).Add(data.id, data);
				
				// The item image is destroyed once it has been copied into the atlas.
				DestroyImmediate (add_texture, true);
				add_texture = null;
				Resources.UnloadAsset (add_texture);


			}else{
				
				//0.0 tempリスト作成
				bool empty_row_exist = false;
				// Entries of this type are grouped per atlas file, then per row (y), to find a row
				// that holds fewer than max_col items.
				Hashtable temp_file_list = new Hashtable();
				//アトラスファイル名で整理
				//0.1 考え方 アトラスファイル単位で列毎に整理　0列目は空きが多くなるはず
				foreach (DictionaryEntry entry in (Hashtable)_info_list[data.type]){
					if(temp_file_list[((S_CSV_DATA)entry.Value).filename]==null)
						temp_file_list[((S_CSV_DATA)entry.Value).filename] = new Hashtable();
					((Hashtable)temp_file_list[((S_CSV_DATA)entry.Value).filename]).Add(((S_CSV_DATA)entry.Value).id, (S_CSV_DATA)entry.Value);
				}

				string pre_filename = string.Empty;
				int col_count = 0; 
				int row_count = 0;

				//1.0 list走査
				foreach (DictionaryEntry entry in temp_file_list)
				{
					
					Dictionary<int,ArrayList> temp = new Dictionary<int, ArrayList>();
					//列ごとに整理
					foreach(DictionaryEntry entry2 in (Hashtable)entry.Value){
						if(!temp.ContainsKey(((S_CSV_DATA)entry2.Value).y))
							temp[((S_CSV_DATA)entry2.Value).y] = new ArrayList();
						temp[((S_CSV_DATA)entry2.Value).y].Add(entry2.Value);
					}

					//1.0空行が存在  列で走査　COUNT = 0はありえない
					foreach (KeyValuePair<int, ArrayList> entry2 in temp) 
					{
						// The row's item count becomes the next column, so its items are taken to
						// sit in columns 0 to count-1. The break leaves only the row loop, so a
						// later file with a short row overrides the choice.
						if (entry2.Value.Count < max_col) {
							empty_row_exist = true;
							//1.1　既存の情報を元に更新情報を作成
							pre_filename = ((S_CSV_DATA)entry2.Value[0]).filename;
							col_count = entry2.Value.Count;
							row_count = entry2.Key;
							break;
						}
					}

				}

				//空要素で描画
				if (empty_row_exist) {
					
					// データ追加
					data.x = col_count;
					data.y = row_count;
					data.width = width;
					data.height = height;
					data.filename = pre_filename;
					data.is_empty = false;
					
					//addリストの取得
					CheckTextureList (data.filename);
					// Example for Front1 (140×200 cells, 7 columns) with row 0 holding 3 items in
					// a file of 3: the old 420×200 atlas is copied into a new 560×200 one, with
					// the item at x 420. Once the file has more than 7 entries, both widths become
					// the full 980.
					int pre_texture_width = ((col_count - 1) * width) + width;
					if (((Hashtable)temp_file_list [pre_filename]).Count > max_col) {
						pre_texture_width = max_col * width;
					}
					
					int pre_texture_height = (row_count) * height + height;
					
					int texture_width = (data.x * width) + width;
					if (((Hashtable)temp_file_list [pre_filename]).Count > max_col) {
						texture_width = width * max_col;
					}
					
					int texture_height = ((data.y) * height) + height;
					
					Texture2D new_atlas_texture = new Texture2D (texture_width, texture_height, _textureFormatEdit,false);
					// The old atlas pixels are copied into the lower-left corner of the larger
					// texture.
					new_atlas_texture.SetPixels (0, 0, pre_texture_width, pre_texture_height, _textureList [data.filename].GetPixels ());
					yield return null;
					
					Texture2D add_texture = GetOneTexture (data.id, data.level);
					
					// 指定された座標に指定の画像を挿入
					new_atlas_texture.SetPixels (data.x * width, data.y * height, data.width, data.height, add_texture.GetPixels (), 0);
					yield return null;
					
					// The old atlas texture is destroyed and replaced in the cache under the same
					// file name.
					DestroyImmediate (_textureList [data.filename], true);
					_textureList [data.filename] = null;
					Resources.UnloadAsset (_textureList [data.filename]);
					
					_textureList.Remove (data.filename);
					_textureList.Add (data.filename, new_atlas_texture);
					
					
					((Hashtable)_info_list [data.type]).Add (data.id, data);
					
					DestroyImmediate (add_texture, true);
					add_texture = null;
					Resources.UnloadAsset (add_texture);
				}else {

					//全行トータルでの空きを走査
					empty_row_exist = false;

					//なかったら　ファイルに空きがあるか
					foreach (DictionaryEntry entry in temp_file_list)
					{
						
						// A file with fewer than max_col × max_row entries still has room for a
						// new row.
						if(((Hashtable)entry.Value).Count < max_col * max_row ) 
						{
							empty_row_exist = true;
							break;
						}
					}
					
					//fileに空きがなかったら,1行の新規ファイルを作成
					if(!empty_row_exist)
					{

						// No file has room, or the type has no file yet. A new file named type_N
						// is started, where N is the current file count (Back1_0 for the first),
						// and the item's own texture becomes a one-cell atlas.
						pre_filename = data.type.ToString() + "_" + temp_file_list.Count;
						
						// データ追加
						data.x = 0;
						data.y = 0;
						data.width = width;
						data.height = height;
						data.filename = pre_filename;
						data.is_empty = false;


						//addリストの取得
						Texture2D new_atlas_texture = GetOneTexture(data.id, data.level);
						// 指定された座標に指定の画像を挿入
						_textureList.Add (data.filename, new_atlas_texture);
						((Hashtable)_info_list[data.type]).Add(data.id, data);
						
					}else{
						//2.1  行あり, 新規行就職を作る
						pre_filename = data.type.ToString() + "_" + (temp_file_list.Count -1);
						// The last file, type_(count-1), is taken as the one with room, and its
						// new row index is count / max_col. For example, a Front1 file with 14
						// entries gives row 2: a 980×600 atlas with the old 980×400 copied below
						// the new row.
						int new_row = ((Hashtable)temp_file_list[pre_filename]).Count / max_col;  
						
						// データ追加
						data.x = 0;
						data.y = new_row;
						data.width = width;
						data.height = height;
						data.filename = pre_filename;
						data.is_empty = false;

						// テクスチャ作成
						Texture2D new_atlas_texture = new Texture2D(width * max_col, height * new_row + height, _textureFormatEdit,false);

						CheckTextureList(data.filename);
						new_atlas_texture.SetPixels(0, 0,  width * max_col, new_row * height, _textureList[data.filename].GetPixels());

						yield return null;
						Texture2D add_texture = GetOneTexture(data.id, data.level);
						// 指定された座標に指定の画像を挿入
						new_atlas_texture.SetPixels (data.x*width, data.y*height, data.width, data.height, add_texture.GetPixels (), 0);

						yield return null;
						DestroyImmediate (_textureList [data.filename], true);
						_textureList [data.filename] = null;
						Resources.UnloadAsset (_textureList [data.filename]);

						_textureList.Remove(data.filename);
						_textureList.Add (data.filename, new_atlas_texture);
						
						((Hashtable)_info_list[data.type]).Add(data.id, data);
						DestroyImmediate (add_texture, true);
						add_texture = null;
						Resources.UnloadAsset (add_texture);

					}
				}
			}
		}


		yield return null;
	}

	/// <summary>
	/// Reads the item's source PNG from the Avatar folder, after removing the level suffix, into a
	/// new texture; File.ReadAllBytes throws if the file is absent.
	/// </summary>
	private Texture2D GetOneTexture(string dataId, int itemLevel)
	{

		// filenameからItemIDを取得
		if (Regex.IsMatch (dataId, @"_\d\d")) {
			dataId = Regex.Replace (dataId, @"_\d\d", string.Empty);
		}

		// テクスチャ取得
		Texture2D tex = new Texture2D (0, 0, TextureFormat.ARGB32, false);

		string localFile = string.Format("{0}/{1}/{2}/{3}_{4:D2}{5}", _avatarSaveDir, "house_item", dataId, "normal", itemLevel.ToString (), ".png");
		tex.LoadImage (File.ReadAllBytes(localFile));

		return tex;
	}
	
	/// <summary>
	/// Loads keyName.png from the atlas directory only when it is not cached already, so pending
	/// edits in a cached atlas are kept.
	/// </summary>
	private void CheckTextureList(string keyName)
	{

		if(!_textureList.ContainsKey(keyName))
		{
			Texture2D tex = new Texture2D (0, 0, _textureFormatEdit,false);
			tex.LoadImage( File.ReadAllBytes( Path.Combine(_saveDir, keyName + ".png")) );
			_textureList [keyName] = tex;
		}
	}

	/// <summary>
	/// Builds the record through the same string-array constructor used for CSV rows, in the order
	/// type, filename, id, level, x, y, width, height, empty. A repeated id for the same type is
	/// ignored.
	/// </summary>
	private void AddToData(E_TYPE type, string filename, string id, int level, int width, int height, int col, int row)
	{
		if(_add_list[type] == null)
			_add_list[type] = new Hashtable();
		
		if (((Hashtable)_add_list[type]).ContainsKey(id))
			return;
		((Hashtable)_add_list[type]).Add(id, new S_CSV_DATA((new string[]{type.ToString(),filename, id, level.ToString(), col.ToString(), row.ToString(), width.ToString(), height.ToString(), "FALSE"})));
	}
	/***************** CSV処理 ********************/
	
	// CSVに書き出し
	private void WriteCsv()
	{

		// The file is overwritten rather than appended, with a header line that Init skips when
		// reading. Any exception sets _ERROR instead of propagating.
		string writePath = Path.Combine(_saveDir, _CSV_FILENAME);
		// write item_atlas.csv
		try
		{			
			bool appendFlag = false;
			using (StreamWriter writer = new StreamWriter(writePath, appendFlag))
			{
				writer.WriteLine("type, filename, item_id, level, x, y, width, height, empty");
				
				foreach (DictionaryEntry entry in _info_list)
				{
					// item単位ループ
					foreach (DictionaryEntry entry2 in (Hashtable)entry.Value)
					{
						writer.WriteLine(
							"{0},{1},{2},{3},{4},{5},{6},{7},{8}"
							, ((S_CSV_DATA)entry2.Value).type
							, ((S_CSV_DATA)entry2.Value).filename
							, ((S_CSV_DATA)entry2.Value).id
							, ((S_CSV_DATA)entry2.Value).level
							, ((S_CSV_DATA)entry2.Value).x
							, ((S_CSV_DATA)entry2.Value).y
							, ((S_CSV_DATA)entry2.Value).width
							, ((S_CSV_DATA)entry2.Value).height
							, ((S_CSV_DATA)entry2.Value).is_empty
							);
					}
				}
			}
		}
		catch (Exception e)
		{
			_ERROR = true;
			Debug.Log("CSVError:" + e);
		}
	}

	// アトラスの１ブロックの大きさ取得
	private int GetWidth(E_TYPE groupType)
	{
		// Cell width in pixels per type; an unknown type gives 0.
		switch (groupType)
		{
		case E_TYPE.Front1:
			return 140;
		case E_TYPE.Front2:
			return 240;
		case E_TYPE.Back1:
			return 100;
		case E_TYPE.Back2:
			return 200;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Cell height in pixels per type; an unknown type gives 0.
	/// </summary>
	private int GetHeight(E_TYPE groupType)
	{
		switch (groupType)
		{
		case E_TYPE.Front1:
			return 200;
		case E_TYPE.Front2:
			return 200;
		case E_TYPE.Back1:
			return 280;
		case E_TYPE.Back2:
			return 280;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Columns per atlas row for each type.
	/// </summary>
	private int GetMaxCol(E_TYPE groupType)
	{
		switch (groupType)
		{
		case E_TYPE.Front1:
			return 7;
		case E_TYPE.Front2:
			return 4;
		case E_TYPE.Back1:
			return 9;
		case E_TYPE.Back2:
			return 5;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Rows per atlas file for each type. Together with GetMaxCol this caps a file, for example at
	/// 7 × 5 = 35 Front1 items.
	/// </summary>
	private int GetMaxRow(E_TYPE groupType)
	{
		switch (groupType)
		{
		case E_TYPE.Front1:
			return 5;
		case E_TYPE.Front2:
			return 5;
		case E_TYPE.Back1:
			return 3;
		case E_TYPE.Back2:
			return 3;
		default:
			return 0;
		}
	}
	/*********************************************************/


	private IEnumerator GetUISprite(string filePath, string requestUrl, GameObject spriteObj, E_TYPE groupType, string itemId, int itemLevel, GameObject callBackObject, string callBackKey)
	{

		// The local file is tried first. Only on a miss is a DataDownloader prefab instantiated
		// and polled once per frame until it is done. In both paths a loaded image is shown whole
		// as a cell-sized sprite and queued through AddToData with the level suffix restored.
		Texture2D texture = new Texture2D (0, 0, _textureFormatEdit,false);

		if (GetLocalTexture (filePath, texture)) {
			if (spriteObj.GetComponent<SpriteRenderer> () == null) {
				spriteObj.AddComponent<SpriteRenderer> ();
			}
			Sprite sprite = Sprite.Create (texture, new Rect (0, 0, GetWidth (groupType), GetHeight(groupType)), new Vector2 (0.5f, 0.5f));
			spriteObj.GetComponent<SpriteRenderer> ().sprite = sprite;
			if (itemLevel > 1) {
				itemId = string.Format ("{0}_{1:D2}", itemId, itemLevel);
			}
			AddToData (groupType, string.Empty, itemId, itemLevel, GetWidth (groupType), GetHeight(groupType), 0, 0);
		} else {

			GameObject objectTextureDounloader = (GameObject)Instantiate(Resources.Load("Common/DataDownloader"), Vector3.zero, Quaternion.identity);
			DataDownloader textureDounloader = objectTextureDounloader.GetComponent<DataDownloader>();
			textureDounloader.StartDownload(filePath, requestUrl);
			while (!textureDounloader.isDone()) {
				yield return null;
			}
			
			if (textureDounloader.isError()) {
				SendCallBackFailed (callBackObject, callBackKey);
			} else {
				if (GetLocalTexture (filePath, texture)) {
					
					if(spriteObj.GetComponent<SpriteRenderer>()==null){
						spriteObj.AddComponent<SpriteRenderer>();
					}
					Sprite sprite = Sprite.Create (texture, new Rect (0, 0, GetWidth (groupType), GetHeight (groupType)), new Vector2 (0.5f, 0.5f));
					spriteObj.GetComponent<SpriteRenderer>().sprite = sprite;
					
					//Textureリストへの登録
					if (itemLevel > 1) {
						itemId = string.Format ("{0}_{1:D2}", itemId, itemLevel);
					}
					AddToData (groupType,string.Empty, itemId, itemLevel, GetWidth (groupType), GetHeight (groupType), 0, 0);

				}
				SendCallBackSuccess (callBackObject, callBackKey);
			}
			
			// The downloader object is destroyed whether or not the download failed.
			Destroy (objectTextureDounloader);	

		}
	}


	/// <summary>
	/// Returns false only when ReadLocalData gives null; otherwise the bytes are decoded into the
	/// texture passed in.
	/// </summary>
	private bool GetLocalTexture(string filePath, Texture2D returnTexture) {

		byte[] data = DataDownloader.ReadLocalData (filePath);
		if (data != null) {
			returnTexture.LoadImage (data);
			return true;
		}

		return false;
	}

	private void SendCallBackSuccess(GameObject callBackObject, string callBackKey) {
		// success
	}
	
	private void SendCallBackFailed(GameObject callBackObject, string callBackKey) {
		// failed
	}

}
