/*
 * Spawns an LWF effect prefab under the "Anchor" object on scene load. The FES_1ST_STORY_MISSION
 * scene takes its resource path from the "dalsanix_effect_type" PlayerPref, and every other scene
 * uses "effect_type".
 */
using System.Collections;
using LWFAnimation;
using UnityEngine;

public class FlashPlayController : MonoBehaviour {
  private string pathLWFObj;

  private void Awake() {
    //フェスの演出シーンはフェスの演出タイプから選ぶ
    if (Application.loadedLevel == (int)Scenes.FES_1ST_STORY_MISSION) {
      this.pathLWFObj = LWFAnimationConfig.GetDalsanixLWFResourcePath(PlayerPrefs.GetInt("dalsanix_effect_type"));
    } else {
      this.pathLWFObj = LWFAnimationConfig.GetLWFResourcePath(PlayerPrefs.GetInt("effect_type"));
    }

    // A null path means the config has no entry for that stored type, so nothing is spawned and
    // only a log line is written.
    if (this.pathLWFObj != null) {
      GameObject gettedPrefab = (GameObject)Instantiate(Resources.Load(this.pathLWFObj), Vector3.zero, Quaternion.identity);

      //エフェクト表示位置指定
      gettedPrefab.transform.parent = GameObject.Find("Anchor").transform;
      gettedPrefab.transform.localPosition = new Vector3(-427, 240, 0 + 1);
      gettedPrefab.transform.localScale = Vector3.one;
    }
    else {
      Debug.Log("No LWF Path! Check LWFAnimation/LWFAnimationConfig.cs IDictionary 'objLWFList' | Application.loadedLevel=" + Application.loadedLevel);
    }
  }
}
