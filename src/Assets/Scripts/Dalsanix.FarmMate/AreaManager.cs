/*
 * Drives one tappable farm plot on the event farm screen, from its growth timer to its picture and
 * an optional assist icon. TownFarmAreaController.setParam fills AreaData, passes the atlas in,
 * and then calls UpdateFarmItem and UpdateFarmItemImage. UpdateFarmItem ticks the remaining time
 * and moves the item from Seed to Bud to Growth. UpdateFarmItemImage picks a sprite or a
 * downloaded texture for the current state and may add an assist icon. Tapping that icon reports
 * the assist to the area controller and removes the icon.
 */
using UnityEngine;

namespace Dalsanix.FarmMate
{
	public class AreaManager : MonoBehaviour
	{
		private const string appliPointGetIcon		= "TownAtelier/AppliPointGetIcon";
		private const string eventPointGetIcon		= "TownFarm/EventFarmPointGetIcon";
                private const string fingerIconPath		= "Prefab/FingerIconRight";
		private const string timeShortEffectPath	= "TownFarm/PetAssistAnimation";
		
		private const string farmPointIcon			= "Dalsanix/TownFarmMate/FarmPointIcon";
		private const string timeShortIcon			= "Dalsanix/TownFarmMate/TimeShortIcon";
		
		// 変数
		public Area AreaData;
		
		public int AreaId { get; set; }
		public bool IsAvailable { get; set; }
		public bool IsEventArea{ get; set; }
		
		public BoxCollider collider;
		
		private UISprite farmItemImage;
		    /// <summary>
		    /// Static, so every AreaManager shares these references and only the first Awake that
		    /// finds them null looks them up.
		    /// </summary>
		    private static TownFarmMateController farmMateController;
		    private static TownFarmAreaController areaController;
		
		private GameObject fingerIcon;
		
		private UIAtlas atlasTownFarm;
		
		private static TownFarmDataAccess dataAccess = null;
		
		private GameObject assistIcon;
		
		private void Awake()
		{
			// Placeholder data until setParam copies the server values in; with ItemId 0 and Seed
			// state, UpdateFarmItem does nothing.
			AreaData = new Area(0, 0, 0, Area.ItemState.Seed, 0f, 0, Area.AreaOpenState.Open, 0, string.Empty);
			IsAvailable = false;
			
			collider = gameObject.GetComponent<BoxCollider>();
			
			// Once the first missing reference sets actualPage, any later missing reference reuses
			// that same object instead of searching again.
			GameObject actualPage = null;
			if(dataAccess == null){
				if( actualPage == null ) {
					actualPage = GameObject.Find("TownFarmMateController").gameObject;
				}
				dataAccess = actualPage.GetComponent<TownFarmDataAccess>();
			}
			
			if(farmMateController == null){
				if( actualPage == null ) {
					actualPage = GameObject.Find("TownFarmController").gameObject;
				}
				farmMateController = actualPage.GetComponent<TownFarmMateController>();
			}
			
			if(areaController == null){
				if( actualPage == null ) {
					actualPage = GameObject.Find("TownFarmMateController").gameObject;
				}
				areaController = actualPage.GetComponent<TownFarmAreaController>();
			}
			
			// The first UISprite under this plot is the image that every state writes to.
			farmItemImage = gameObject.GetComponentInChildren<UISprite>();
			// Dragging on a plot pans the main camera, so the plot collider does not block
			// scrolling.
			gameObject.GetComponent<UIDragCamera>().draggableCamera = Camera.main.GetComponent<UIDraggableCamera>();
		}
		
		private void Update()
		{
		}
		
		public void UpdateFarmItem()
		{
			bool isChange = false;
			
			// Plots that are not available, or have already reached Growth, stop ticking.
			if(IsAvailable && AreaData.State != Area.ItemState.Growth){
			    if(AreaData.OpenState == Area.AreaOpenState.Open && AreaData.ItemId != 0){
			        FarmItem item = dataAccess.GetFarmItem(AreaData.ItemId);
					
					// Example with PickTime 30: a seed with RemainTime 2 reaches 0 after about 2
					// s, becomes Bud with about 30 s left, and becomes Growth once that runs out.
					AreaData.RemainTime -= Time.deltaTime;
					if(AreaData.RemainTime <= 0f){
						switch(AreaData.State){
						case Area.ItemState.Seed:
							// Adding PickTime to the overshoot carries lost time forward, so a
							// long frame or a large negative server value can jump straight from
							// Seed to Growth.
							AreaData.RemainTime += item.PickTime;
							if(AreaData.RemainTime <= 0f){
								AreaData.State = Area.ItemState.Growth;
							}else{
								AreaData.State = Area.ItemState.Bud;
							}
							isChange = true;
							break;
						case Area.ItemState.Bud:
							AreaData.State = Area.ItemState.Growth;
							isChange = true;
							break;
						}
					}
				}
			}
			// The image is redrawn only when the state changed, not on every tick.
			if(isChange){
				UpdateFarmItemImage();
			}
		}
		
		/// <summary>
		/// Bud and Unopen sprites use atlasTownFarm, so SetAtlasTownFarm must be called first, as
		/// setParam does.
		/// </summary>
		public void UpdateFarmItemImage()
		{
			bool textureFlag = false;
			
			if(AreaData.OpenState == Area.AreaOpenState.Open){
				
				switch(AreaData.State){
				case Area.ItemState.Seed:
					farmItemImage.enabled = false;
					break;
				case Area.ItemState.Bud:
					farmItemImage.enabled = true;
					farmItemImage.atlas = atlasTownFarm;
					farmItemImage.spriteName = "imgFarm00";
					break;
				case Area.ItemState.Growth:
					farmItemImage.enabled = true;					
					// Clearing the sprite name makes room for the texture that ImgSetUrl loads for
					// a grown item.
					farmItemImage.spriteName = string.Empty;					
					textureFlag = true;					
					break;
				}

				if(textureFlag){

					// The image is loaded by ItemFileName, so an item with an empty file name
					// gives a URL with no name.
					string path = "http://images.farmgame.example/" + AreaData.ItemFileName + ".png";
					Vector3 localPosition = farmItemImage.gameObject.transform.localPosition;
					Vector3 scale = new Vector3(160f, 160f, 1f);
					
                    StartCoroutine(NGUIImageSetter.ImgSetUrl(path, farmItemImage.gameObject, localPosition, localPosition, scale));
                    // Grown plots offer the farm point icon, while Seed and Bud plots offer the
                    // time-short icon.
                    CreateFarmPointIcon();

					
				} else {
					CreateTimeShortIcon();
				}
				
			} else {
				// Both branches show the same extension button; availability only changes whether
				// the collider accepts taps.
				if(IsAvailable){
					farmItemImage.enabled = true;
					farmItemImage.atlas = atlasTownFarm;
					farmItemImage.spriteName = "BtnFarmExtend";
				} else {
					farmItemImage.enabled = true;
					farmItemImage.atlas = atlasTownFarm;
					farmItemImage.spriteName = "BtnFarmExtend";
				}
			}
						
			// The texture path is skipped because it already gets an explicit 160x160 scale, which
			// pixel-perfect sizing would overwrite.
			if(!textureFlag){
				if(farmItemImage.transform.GetComponent<UIWidget>() != null){			
					farmItemImage.transform.GetComponent<UIWidget>().MakePixelPerfect();	
				} else {
					farmItemImage.transform.localScale = Vector3.one;
				}
			}	
		}
		
		/// <summary>
		/// Must be called before UpdateFarmItemImage shows a Bud or Unopen plot.
		/// </summary>
		public void SetAtlasTownFarm(UIAtlas atlas){
			atlasTownFarm = atlas;
		}

		private void CreateFarmPointIcon()
		{
			// A plot holds at most one assist icon, and icons appear only while the shared assist
			// count is above zero.
			if(assistIcon == null && areaController.RemainingAssistCount > 0){
				assistIcon = (GameObject)Instantiate(Resources.Load(farmPointIcon), Vector3.zero, Quaternion.identity);
				assistIcon.layer = gameObject.layer;
				assistIcon.transform.parent = transform;
				assistIcon.transform.localPosition = new Vector3(0, 55, -100);
				assistIcon.transform.localScale = new Vector3(1, 1, 1);
				// Tapping the icon calls OnAssistIcon on this plot through NGUI's UIButtonMessage.
				assistIcon.GetComponent<UIButtonMessage>().target = gameObject;
				assistIcon.GetComponent<UIButtonMessage>().functionName = "OnAssistIcon";
			}
		}
		
		private void CreateTimeShortIcon()
		{
			if(assistIcon == null && areaController.RemainingAssistCount > 0){
				assistIcon = (GameObject)Instantiate(Resources.Load(timeShortIcon), Vector3.zero, Quaternion.identity);
				assistIcon.layer = gameObject.layer;
				assistIcon.transform.parent = transform;
				assistIcon.transform.localPosition = new Vector3(0, 55, -100);
				assistIcon.transform.localScale = new Vector3(1, 1, 1);
				assistIcon.GetComponent<UIButtonMessage>().target = gameObject;
				assistIcon.GetComponent<UIButtonMessage>().functionName = "OnAssistIcon";
			}
		}
		
		/// <summary>
		/// ChangeAssistCount uses AreaData.TownFarmId, so it relies on setParam having filled that
		/// value.
		/// </summary>
		public void OnAssistIcon()
		{
			farmMateController.SoundPlayer.Play("se.u10.mp3", SoundPlayer.UseType.ExclusiveSE);
			
			areaController.ChangeAssistCount(AreaData.TownFarmId);
	
			DeleteAssistIcon();
		}
		
		public void DeleteAssistIcon()
		{
			// After Destroy takes effect, Unity's null comparison treats assistIcon as null, so a
			// later redraw can create a new icon while assists remain.
			if(assistIcon != null){
				Destroy(assistIcon);			
			}
		}		
	}
}
