/*
 * Greys out a map marker whose number is past its route's story progress. Awake reads the number
 * from the object's own name and the route from its parent's name. Start runs the matching
 * coroutine, which waits frame by frame while that route's static progress is -1, then appends the
 * gray suffix to the sprite name.
 */
using System.Collections;
using UnityEngine;

namespace Dalsanix.Mypage
{
    public class DalsanixMypageMapObjectManager : MonoBehaviour
    {
        private int objNumber;
        private string parentObjName;
        const string HONEY_ROUTE = "HoneyRoute";
        const string SWEET_ROUTE = "SweetRoute";
        const string BASE_ROUTE = "BaseRoute";
        const string SPRITE_NAME_GRAY = "G";

        /// <summary>
        /// -1 means unknown. These values are shared by every marker, so one assignment releases
        /// all waiting coroutines of that route.
        /// </summary>
        public static int HoneyRouteStoryCondition = -1;
        public static int SweetRouteStoryCondition = -1;
        public static int BaseRouteStoryCondition = -1;

        void Awake()
        {
            // Throws FormatException unless the name is an integer, such as "3".
            this.objNumber = System.Convert.ToInt32(this.transform.name);
            this.parentObjName = System.Convert.ToString(this.transform.parent.name);
        }

        void Start()
        {
            // A parent that matches no route starts no coroutine, so the sprite stays as it is.
            if (this.parentObjName == HONEY_ROUTE)
            {
                StartCoroutine(ChangeSpriteHappy());
            }
            if (this.parentObjName == SWEET_ROUTE)
            {
                StartCoroutine(ChangeSpriteSweet());
            }
            if (this.parentObjName == BASE_ROUTE)
            {
                StartCoroutine(ChangeSpriteBase());
            }
        }
        IEnumerator ChangeSpriteHappy()
        {
            while (HoneyRouteStoryCondition == -1)
            {
                yield return null;
            }

            // With progress 2, markers 3 and up turn gray while markers 0 to 2 keep their colour.
            if (this.objNumber > HoneyRouteStoryCondition)
            {
                this.gameObject.GetComponent<UISprite>().spriteName += SPRITE_NAME_GRAY;
            }
        }
        IEnumerator ChangeSpriteSweet()
        {
            while (SweetRouteStoryCondition == -1)
            {
                yield return null;
            }

            if (this.objNumber > SweetRouteStoryCondition)
            {
                this.gameObject.GetComponent<UISprite>().spriteName += SPRITE_NAME_GRAY;
            }
        }
        IEnumerator ChangeSpriteBase()
        {
            while (BaseRouteStoryCondition == -1)
            {
                yield return null;
            }

            if (this.objNumber > BaseRouteStoryCondition)
            {
                this.gameObject.GetComponent<UISprite>().spriteName += SPRITE_NAME_GRAY;
            }
        }
    }
}
