/*
 * Shows the picture of the item a pet fetched, chosen by pet type, and destroys its own game
 * object two seconds later through a coroutine started by the same call.
 */
using System.Collections;
using UnityEngine;

namespace Town.Farm
{
	/// <summary>
	/// ペットが拾ってきたアイテムのアイコン
	/// </summary>
	public class GetPetItemIconController : MonoBehaviour
	{
		private const float DISPLAY_TIME = 2.0f;

		/// <summary>
		/// ペットの種類(1:犬 2:猫 3:うさぎ)に合わせたアイテム画像を表示する
		/// </summary>
		public void SetPetItemIcon(int petType)
		{
			// Uses the first UISprite found on this object or its children.
			UISprite icon = gameObject.GetComponentInChildren<UISprite>();
			// Any type other than 2 or 3, including 1 and unknown values, falls to IconBorn.
			switch (petType) {
			case 2:
				icon.spriteName = "IconFish";
				break;
			case 3:
				icon.spriteName = "IconCarrot";
				break;
			default:
				icon.spriteName = "IconBorn";
				break;
			}
			// The destroy timer starts only when an icon is set; an icon never set stays on
			// screen.
			StartCoroutine(DestroyIcon());
		}

		private IEnumerator DestroyIcon()
		{
			yield return new WaitForSeconds(DISPLAY_TIME);
			Destroy(gameObject);
		}
	}
}
