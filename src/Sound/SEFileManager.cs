/*
 * Reads a CSV of sound effect cues and builds a lookup from "scenarioID_textID_lineID" to resource
 * name for one chosen file number. Load must run before getSEDataDictionary, which returns null
 * until then. Each Load replaces the dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
 

public class SEFileManager
{
	const string SYS_CHAR_SET = "UTF-8";


	private CSVReader _reader;
	private Dictionary<string, string> _dic;



	public SEFileManager()
	{
		_reader = new CSVReader();
	}

	/// <param name="filePath"></param>
	/// <param name="fileName"></param>
	public void Load(string filePath, int fileName)
	{
		_dic = new Dictionary<string, string>();

		_reader.Load(filePath, SYS_CHAR_SET);
		ArrayList arr = _reader.getCSVData();
		
		foreach(string[] data in arr)
		{
			SEPositionData position = new SEPositionData(data);
			
			//指定したファイルのみ辞書に格納する
			if(fileName == position.fileName)
			{
				string key = string.Format("{0}_{1}_{2}", position.scenarioID, position.textID, position.lineID);
				
				// On a duplicate key the first row stays and the later one is only logged.
				if( !_dic.ContainsKey(key) )
				{
					_dic.Add(key, position.resourceName);
				}
				else
				{
					Debug.Log("err : fall on key = " + key);
				}
			}
		}
	}


	/// <summary>
	/// 辞書データを返す
	/// </summary>
	/// <returns></returns>
	public Dictionary<string, string> getSEDataDictionary()
	{
		return _dic;
	}


	
	/// <summary>
	/// SE再生位置情報の構造体
	/// </summary>
	class SEPositionData
	{
		public const int FIELD_COUNT = 5;
		

		public int fileName;
		public int scenarioID;
		public int textID;
		public int lineID;
		public string resourceName;
		
		public SEPositionData(string[] array)
		{
			// A wrong field count is only logged. With fewer than five fields the indexing below
			// throws, and extra fields are ignored.
			if(array.Length != FIELD_COUNT)
			{
				Debug.Log("error : diff field count = " + array.Length);
			}
			
			fileName = Convert.ToInt32(array[0]);
			scenarioID = Convert.ToInt32(array[1]);
			textID = Convert.ToInt32(array[2]);
			lineID = Convert.ToInt32(array[3]);
			resourceName = array[4];
		}
	}
}
