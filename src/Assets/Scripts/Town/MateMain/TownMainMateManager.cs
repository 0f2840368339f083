/*
 * A dictionary of mate assist data persists across scene loads. On arriving in the MateList or
 * HuntRanking scene, it hands that data to MateAssistDataAccess and survives; any other scene
 * destroys it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TownMainMateManager : MonoBehaviour
{
	
	public IDictionary MateAssist;

	private void Awake(){

		// The null check keeps a dictionary that was already assigned and only creates an empty
		// one otherwise.
		if(MateAssist == null) MateAssist = new Dictionary<string, object> ();

	}

	IEnumerator Start ()
	{

		DontDestroyOnLoad (gameObject);
			
		yield return null;
	}

	private void OnLevelWasLoaded (int level)
	{
		// Scenes are matched by their Config.SceneList enum name, so the scene names must equal
		// those enum names.
		if (Application.loadedLevelName == Enum.GetName (typeof(Config.SceneList), Config.SceneList.MateList) || Application.loadedLevelName == Enum.GetName (typeof(Config.SceneList), Config.SceneList.HuntRanking)) {
			if(MateAssist != null){

				MateAssistDataAccess MateAssistDataAccess = gameObject.GetComponent<MateAssistDataAccess>(); 

				// The early return keeps the object alive only after a send; a null MateAssist
				// falls through to Destroy.
				MateAssistDataAccess.SendMateAssistAPI(MateAssist);

				return;
			}
		}
		Destroy (gameObject);

	}

}
