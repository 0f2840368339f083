/*
 * Static helpers: null-tolerant checks for dictionary keys and list slots, and a coroutine that
 * scales an NGUI sprite to its atlas size.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Helper {

    private Helper() { }

	/// <summary>
	/// Returns true when the dictionary is null, lacks the key or holds null for it.
	/// </summary>
	public static bool IsEmpty(IDictionary checkData ,string key){
		if((checkData != null) && (checkData.Contains(key)) && (checkData[key] != null)){
			return false;
		}
        return true;
	}

	public static bool IsEmpty<T>(IDictionary checkData, T key){
		if((checkData != null) && (checkData.Contains(key)) && (checkData[key] != null)){
			return false;
		}
        return true;
    }

    /// <summary>
    /// Also returns true when index is at or past Count, for example index 3 in a 3-item list.
    /// </summary>
    public static bool IsEmpty(IList checkList, int index)
    {
        if ((checkList != null) && (checkList.Count > index) && (checkList[index] != null))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// With immediate false it waits one frame first; a null atlas sprite makes the size read
    /// throw, and the error is caught and logged with the target's name.
    /// </summary>
    public static IEnumerator ResizeSprite(UISprite target, bool immediate = true)
    {
        if (!immediate)
            yield return null;

        UIAtlas atlas = target.GetComponent<UIAtlas>();
        UIAtlas.Sprite sprite = target.GetAtlasSprite();

        try
        {
            if (null != atlas) atlas.pixelSize = 1.0f;
            target.transform.localScale = new Vector3(sprite.inner.width, sprite.inner.height, 1.0f);
        }
        catch (Exception error)
        {
            Debug.Log("Helper.ResizeSprite : " + error.Message + "\n[Stack Trace] : " + error.StackTrace);
            Debug.Log("target name : " + target.name);
        }
    }
}
