/*
 * Sets the sprite of the object tagged TownSky, at level 1 through AvatarUtility, using either
 * TownMainData's SkyWallMHouseItemID or an explicit id. The sky object is found by tag on first
 * use and then cached; TownMainData and AvatarUtility are fetched in Awake.
 */
using UnityEngine;

namespace Town.Main
{
	public class TownSkySetter : MonoBehaviour {
		
		private TownMainData TownMainData;
		private AvatarUtility AvatarUtility;
	    public float _scrollSpeedX = 0.05f;
	    private UISprite _sprite;
		private GameObject TownSkyObject;
		
		// Use this for initialization
		void Awake () {
			this.TownMainData = GameObject.Find("TownMainData").GetComponent<TownMainData>();
			this.AvatarUtility = this.gameObject.GetComponent<AvatarUtility>();
		}

		/// <summary>
		/// スカイ（看板か空）をセット
		/// </summary>
		public void SetSky() {
			if (null == TownSkyObject) {
				TownSkyObject = GameObject.FindGameObjectWithTag("TownSky").gameObject;
			}
			this.AvatarUtility.GetHouseNormalUISprite(TownSkyObject , this.TownMainData.SkyWallMHouseItemID.ToString(), 1, null, string.Empty);	
			TownSkyObject.layer = 0;
			_sprite = TownSkyObject.GetComponent<UISprite>();
		}
		
		/// <summary>
		/// スカイ（看板か空）をセット
		/// </summary>
		/// <param name="id">導入画面の時に指定する</param>
		public void SetSky(int id) {
			if (null == TownSkyObject) {
				TownSkyObject = GameObject.FindGameObjectWithTag("TownSky").gameObject;
			}
			// Only this overload catches failures, logging the message instead of throwing; the
			// parameterless SetSky lets exceptions propagate.
			try
            {	
				this.AvatarUtility.GetHouseNormalUISprite(TownSkyObject , id.ToString(), 1, null, string.Empty);	
				TownSkyObject.layer = 0;
				if (null == _sprite) {
					_sprite = TownSkyObject.GetComponent<UISprite>(); 
				}
			}
			catch(System.Exception e)
			{
	            Debug.Log("towm sky set err : " + e.Message);
			}
		}
	}
}
