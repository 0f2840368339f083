using System.Collections;
using LWFAnimation;
using UnityEngine;

public class FlashPlayController : MonoBehaviour {
  private string pathLWFObj;

  private void Awake() {
    var type = PlayerPrefs.GetInt("effect_type");
    this.pathLWFObj = LWFAnimationConfig.GetLWFResourcePath(type);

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
