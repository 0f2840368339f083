/*
 * Holds one dictionary across a scene load: Awake keeps the object alive and clears the stored
 * value, SetDataGetItemList stores a dictionary, and GetDataItemList returns it, or null if none
 * has been set since Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Dalsanix.Story {
	public class DalsanixGetChoiceItemData : MonoBehaviour {
		
		private IDictionary _dataGetItemList;
		
		/**********************************************************************
		 *	初期化					Awake
		 **********************************************************************/
		void Awake() {
			DontDestroyOnLoad (gameObject);
			
			//_dataGetItemList の初期化をします
			_dataGetItemList = null;
		}
		
		/**********************************************************************
		 *	シーンが切り替わった時に呼ばれる		OnLevelWasLoaded
		 **********************************************************************/
		void OnLevelWasLoaded (int sceneLevel) {
			// Only scene index 50 keeps this object; loading any other scene destroys it, and the
			// stored dictionary goes with it.
			switch (sceneLevel) {
				case 50 :
					break;
				default :
					Destroy (gameObject);
					break;
			}
		}
		
		/******************************************************
		 *	_dataGetItemList に値をセットする
		 ******************************************************/
		public void SetDataGetItemList(IDictionary getItemList) {
			_dataGetItemList = getItemList;
		}

		public IDictionary GetDataItemList() {
			return _dataGetItemList;
		}
	}
}
