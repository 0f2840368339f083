/*
 * Forwards shop tab, pager and confirmation button presses to the ShopAvatarItemController or
 * ShopSpecialController on the object named ShopAvatar, starting the returned coroutine on this
 * component. Before some interior buttons it moves the tutorial mission step stored in
 * PlayerPrefs, but only while scene index 37 is loaded. setPage stores the page number that the
 * pager and cancel buttons rebuild.
 */
using UnityEngine;
using System.Collections;

public class ShopSubButtonController : MonoBehaviour
{
	/// <summary>
	/// Page passed to the list rebuilds; starts at 1 and changes only through setPage.
	/// </summary>
	int page = 1;

    public void BtnShopTypeAvatarDress()
    {
        // Each handler looks up ShopAvatar on every press; Find returns null when no active object
        // has that name, and the call then throws. The coroutine runs on this component, so it
        // stops if this object is disabled or destroyed.
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetShopTypeAvatarMissionDress());
    }

    public void BtnShopTypeAvatarCosmetics()
    {

        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetShopTypeAvatarMissionCosmetics());
    }

    public void BtnShopTypeAvatarMissionNormal()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetShopTypeAvatarMissionNormal());
    }

    public void BtnShopTypeAvatarMissionSweet()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetShopTypeAvatarMissionSweet());
    }

    public void BtnShopTypeAvatarInteriorMission()
    {
        if (Application.loadedLevel == 37)
        {
            // When mission_type is 2 and the step is below 7, the step becomes 4; for example step
            // 3 moves to 4, while steps 7 and up are kept.
            if ((PlayerPrefs.GetInt("mission_type") == 2) && 
            (PlayerPrefs.GetInt("tutorial_mission_step") != 10) &&
            (PlayerPrefs.GetInt("tutorial_mission_step") < 7)
            )
            {
                PlayerPrefs.SetInt("tutorial_mission_step", 4);
            }
            }
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetShopTypeInteriorMission());
    }

    public void BtnShopTypeAvatarInteriorNormal()
    {
        if (Application.loadedLevel == 37)
        {
            // Same gate as the interior mission button, but the step is set to 3, so any step from
            // 0 to 6, including 4, 5 and 6, becomes 3.
            if ((PlayerPrefs.GetInt("mission_type") == 2) && 
            (PlayerPrefs.GetInt("tutorial_mission_step") != 10) &&
            (PlayerPrefs.GetInt("tutorial_mission_step") < 7)
            )
            {
                PlayerPrefs.SetInt("tutorial_mission_step", 3);
            }
        }
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetShopTypeInteriorNormal());
    }

    public void BtnShopTypeAvatarInteriorPremium()
    {
        if (Application.loadedLevel == 37)
        {
            // Same gate and value as the normal interior button.
            if ((PlayerPrefs.GetInt("mission_type") == 2) && 
            (PlayerPrefs.GetInt("tutorial_mission_step") != 10) &&
            (PlayerPrefs.GetInt("tutorial_mission_step") < 7)
            )
            {
                PlayerPrefs.SetInt("tutorial_mission_step", 3);
            }
        }
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetShopTypeInteriorPremium());
    }

    public void BtnShopTypeAvatarPager()
    {
        // Rebuilds the avatar list at the stored page, so setPage must have run for any page other
        // than 1.
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().RebuildShopTypeAvatarList(page));
    }

    public void BtnShopTypeSpecialPager()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopSpecialController>().RebuildShopTypeSpecialList(page));
    }

    /// <summary>
    /// Cancelling the confirmation rebuilds the current avatar page with the same call the pager
    /// makes.
    /// </summary>
    public void BtnShopTypeAvatarConfirmCancel()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().RebuildShopTypeAvatarList(page));
    }

    public void BtnPutonBuyConfirm()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetPutonBuyConfirm());
    }

    public void BtnUpdateImagePutonWindow()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().UpdateUserAvatarImage());
    }

    public void BtnDeletePutonWindow()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().OnCloceWindow());
    }

    public void BtnAvatarConfirmBuy()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetBuyConfirm());
    }

    public void BtnAvatarConfirmPuton()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetPutonAvatarConfirm());
    }

    public void BtnInteriorConfirmPuton()
    {
        if (Application.loadedLevel == 37)
        {
            // Advances the tutorial only from step 5 to 6 under the same scene and mission_type
            // checks.
            if ((PlayerPrefs.GetInt("mission_type") == 2) && 
            (PlayerPrefs.GetInt("tutorial_mission_step") != 10) &&
            (PlayerPrefs.GetInt("tutorial_mission_step") == 5)
            )
            {
                PlayerPrefs.SetInt("tutorial_mission_step", 6);
            }
        }
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetPutonInteriorConfirm());
    }
    
    public void BtnAvatarConfirmCancel()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().DeleteConfirmBtn());
    }
	
	/// <summary>
	/// The assignment runs before the first yield, so StartCoroutine sets the page at once; the
	/// yield only ends the coroutine a frame later.
	/// </summary>
	public IEnumerator setPage( int pageNum ) {
		page = pageNum;
		
		yield return null;
	}

    public void BtnShopTypeSpecialSetItem()
    {
        // The special, card and fes item tabs go to ShopSpecialController on the same ShopAvatar
        // object, while the fes mission tabs below use ShopAvatarItemController.
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopSpecialController>().SetShopTypeSpecialSetItem());
    }

    public void BtnShopTypeCardItem()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopSpecialController>().SetShopTypeCardItem());
    }
    public void BtnShopTypeFesItem()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopSpecialController>().SetShopTypeFesItem());
    }

    public void BtnShopTypeFesAvatarMission()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetShopTypeFesAvatarMission());
    }

    public void BtnShopTypeFesInteriorMission()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().SetShopTypeFesInteriorMission());
    }

    /// <summary>
    /// Buy, cancel and bonus buttons for set items use ShopSpecialController's own confirmation
    /// flow, separate from the avatar handlers above.
    /// </summary>
    public void BtnSetItemConfirmBuy()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopSpecialController>().SetBuyConfirm());
    }
    
    public void BtnSetItemConfirmCancel()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopSpecialController>().DeleteConfirmBtn());
    }

    public void BtnBonusConfirmWebView()
    {
        StartCoroutine(GameObject.Find("ShopAvatar").GetComponent<ShopSpecialController>().BonusConfirmWebView());
    }
};
