/*
 * Reads separator-delimited text into one shared list that holds a string array for each line,
 * skipping blank lines and lines that begin with "#". Load parses a file path directly. NGWordLoad
 * is a coroutine that first copies the source to ng_word.txt in persistent storage when that copy
 * is missing, then parses the copy. Both methods append to the same list, so repeated loads add up
 * rows, and getCSVData returns that list. Call updateSeparator before loading to split on another
 * character.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class CSVReader {
	
	private const string STR_SKIP = "#";
	private ArrayList _arrayList;
	private char _separator = ',';
	
	public CSVReader() {
		_arrayList = new ArrayList();
	}
	
	//	***************************
	//	csvを読み込んで配列で扱う
	//	***************************
	public void Load( string filePath, string charSet ) {
		if( !File.Exists( filePath ) ) {
			UnityEngine.Debug.Log( "Err : file not found -> " + filePath );
			return;
		}
		
		StreamReader sr = new StreamReader( filePath, Encoding.GetEncoding( charSet ) );
		while( !sr.EndOfStream ){
			string line = sr.ReadLine();
			if(line.Length == 0 || line.Substring(0,1) == STR_SKIP){continue;}

			// Split does not handle quotes, so a field that contains the separator becomes two
			// fields.
			string[] fields = line.Split( _separator );
			_arrayList.Add( fields );
		}
	}

	//	***************************
	//	外部保存　以下NGワード用読み込み
	//	***************************
	public IEnumerator NGWordLoad(string filePath, string charSet) {
		//	外部保存用フォルダ取得
		string pathBase = SwitchPersistentDataPath.GetPersistentDataPath();
		string saveFilePath = pathBase + "/ng_word.txt";

		//	ファイルが無かった場合、バンドルパスからもってきて保存する
		if (File.Exists(saveFilePath) == false) {
			// The source is fetched through WWW, which accepts URL-style paths that File methods
			// cannot open.
			UnityEngine.WWW www = new UnityEngine.WWW(filePath);
			yield return www;
			// The fetched bytes become the persistent copy, so later runs read that copy and do
			// not fetch the source again.
			File.WriteAllBytes(saveFilePath, www.bytes);

			UnityEngine.Debug.Log("Err : streaming asset file not found -> " + filePath);
		}
		
		filePath = saveFilePath;

		if( !File.Exists( filePath ) ) {
			UnityEngine.Debug.Log( "Err : file not found -> " + filePath );
			yield return null;
		}
		
		StreamReader sr = new StreamReader( filePath, Encoding.GetEncoding( charSet ) );
		while( !sr.EndOfStream ){
			string line = sr.ReadLine();
			if(line.Length == 0 || line.Substring(0,1) == STR_SKIP){continue;}
			
			string[] fields = line.Split( _separator );
			_arrayList.Add( fields );
		}

		yield return null;
	}


	public ArrayList getCSVData() {
		if( _arrayList.Count==0 ) {
			UnityEngine.Debug.Log( " --------------- CSV not read!! --------------- " );
		}
		return _arrayList;
	}
	public void updateSeparator( char aChar ) {
		_separator = aChar;
	}
}
