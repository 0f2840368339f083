/*
 * Parses one already-split CSV row of nine fields into typed values. Text fields are trimmed,
 * Convert.ToInt32 accepts surrounding spaces, and a row with fewer fields throws
 * IndexOutOfRangeException.
 */
using System;

/// <summary>
/// アトラス情報CSV(item_atlas.csv)の1行
/// type, filename, item_id, level, x, y, width, height, empty
/// </summary>
public struct S_CSV_DATA
{
	public E_TYPE type;
	public string filename;
	public string id;
	public int level;
	public int x;
	public int y;
	public int width;
	public int height;
	public bool is_empty;

	public S_CSV_DATA(string[] data)
	{
		type = (E_TYPE)Enum.Parse(typeof(E_TYPE), data[0].Trim());
		filename = data[1].Trim();
		id = data[2].Trim();
		level = Convert.ToInt32(data[3]);
		x = Convert.ToInt32(data[4]);
		y = Convert.ToInt32(data[5]);
		width = Convert.ToInt32(data[6]);
		height = Convert.ToInt32(data[7]);
		is_empty = Convert.ToBoolean(data[8].Trim());
	}
}
