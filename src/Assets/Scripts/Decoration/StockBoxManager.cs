/*
 * Passes the stored stock id to the StockBoxController found in the scene, then waits for its
 * setUStockId and GetAPIData coroutines in that order; setUStockId here must run first, or the
 * default id 0 is sent.
 */
using UnityEngine;
using System.Collections;

public class StockBoxManager : MonoBehaviour
{
		//受け取り済みの中身
		private int u_stock_id;

		//到着済みの中身
		public IEnumerator BtnReceiveStockItem ()
		{
				yield return StartCoroutine (GameObject.Find ("StockBoxController").GetComponent<StockBoxController> ().setUStockId (u_stock_id));
		
				yield return StartCoroutine (GameObject.Find ("StockBoxController").GetComponent<StockBoxController> ().GetAPIData ());
		
				yield return null;
		}

		public void setUStockId (int id)
		{
				u_stock_id = id;
		}
}
