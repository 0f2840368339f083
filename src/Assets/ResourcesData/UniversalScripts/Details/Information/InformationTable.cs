using UnityEngine;

namespace Information {
	/// <summary>
	/// お知らせの一覧・詳細を並べるテーブル
	/// </summary>
	public class InformationTable : UITable {

		/// <summary>項目の余白</summary>
		public Vector2 padding = Vector2.zero;
	}
}
