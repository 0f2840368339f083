/*
 * Holds shared constants for the collection screens: album tab numbers and a static map from
 * character number to display name. Reading the map by indexer with a number it lacks, such as 7,
 * throws KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Collection.Common{

	public class CollectionConfig {
		/// <summary>
		/// 定数群
		/// </summary>
		public enum IllustAlbumTabNam{
			Default		= 1,
			Dalsanix		= 2,
			Card		= 6,
		}
        /// <summary>
        /// キャラクター名リスト
        /// </summary>
        public static IDictionary<int, string> charaNameList
           = new Dictionary<int, string>{  { 0, "共通" },
                                           { 1, "創一" },
                                           { 2, "文太" },
                                           { 3, "千尋" },
                                           { 4, "裕介" },
                                           { 5, "大輔" },
			                               { 6, "和人" },
			                               { 11, "砂原" },
			                               { 14, "真央" },
			                              };
	}
}
