/*
 * Fills an avatar or story item panel from a parameter dictionary keyed by E_INPUT values.
 * SetParam chooses one of three layouts from the avatar type. Self and house avatars show the name
 * in different brackets plus a charm label. The story type hides charm and sizes the name label by
 * how many lines the name wraps to. Each layout sets the rarity label and starts a coroutine that
 * loads the image URL into the AvatarImage child.
 */
using System;
using System.Collections;
using UnityEngine;

public class GachaAvatarInfo : MonoBehaviour {

  public enum E_AVATAR_TYPE {
    SELF = 1,
    HOUSE = 2,
    STORY = 3
  }
  public enum E_INPUT {
    AVATAR_TYPE = 0,
    NAME = 1,
    CHARM = 2,
    EFFECT = 3,
    IMAGE = 4,
    RARE = 5
  }

  /// <summary>
  /// Spacing subtracted in the story layout. The local variable of the same name in SetParam
  /// shadows it, so there it is reached as GachaAvatarInfo.margin.
  /// </summary>
  private const int margin = 2;

  /// <summary>
  /// Only its y value of 311 is used, as the panel height that the story layout fits the name label
  /// into.
  /// </summary>
  private readonly Vector3 BackgroundScale = new Vector3(600, 311, 1);

  // Use this for initialization
  private void Start() {

  }

  /// <summary>
  /// AVATAR_TYPE must hold a boxed int, because the cast unboxes it directly. NAME, IMAGE and
  /// EFFECT must be strings or null. The children ItemNameLabel, CharmLabel, RareLabel and
  /// AvatarImage must exist under this object.
  /// </summary>
  public void SetParam(IDictionary param) {

    // An avatar type other than 1, 2 or 3 matches no branch below, so the panel is left unchanged.
    var avatarType = (E_AVATAR_TYPE)((int)param[E_INPUT.AVATAR_TYPE]);
    var name = (string)param[E_INPUT.NAME];
    var image = (string)param[E_INPUT.IMAGE];
    var charm = Convert.ToInt16(param[E_INPUT.CHARM]);
    var effect = (string)param[E_INPUT.EFFECT];
    var rare = Convert.ToInt16(param[E_INPUT.RARE]);

    Debug.Log(Convert.ToInt32(param[E_INPUT.RARE]));
    Debug.Log("item_rare :" + rare);


    // 自分のアバター
    if (avatarType == E_AVATAR_TYPE.SELF) {

      // 自分のアバターの方は「」で名前表示
      (gameObject.transform.FindChild("ItemNameLabel").GetComponent<UILabel>()).text = string.Format("「{0}」", name);
	    (gameObject.transform.FindChild("ItemNameLabel").GetComponent<UILabel>()).enabled = true;
      // 魅力の数値を表示
      (gameObject.transform.FindChild("CharmLabel").GetComponent<UILabel>()).text = string.Format("魅力:{0}", charm);

      //レアの値
      switch (rare) {
        // Rarity 1 to 3 sets the label text and enables it. Any other value leaves RareLabel as it
        // was.
        case 1:
          (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).text = "レア度：ノーマル";
		      (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).enabled = true;
          break;
        case 2:
          (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).text = "レア度：レア";
		      (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).enabled = true;
          break;
        case 3:
          (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).text = "レア度：プレミアム";
		      (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).enabled = true;
          break;
      }

      // 画像をアバターの小さな部分に表示
      var sprite = (gameObject.transform.FindChild("AvatarImage")).gameObject;
      // Started on this component, so the load stops if this object is destroyed or deactivated.
      // It passes a z ten less than the sprite's, the sprite's current position and a 200x200x1
      // scale.
      this.StartCoroutine(NGUIImageSetter.ImgSetUrl(image, sprite,
                                                    new Vector3(0, 0, sprite.transform.localPosition.z - 10), // 画像用
      new Vector3(sprite.transform.localPosition.x, sprite.transform.localPosition.y, sprite.transform.localPosition.z),
                                                    new Vector3(200, 200, 1)));

    } else if (avatarType == E_AVATAR_TYPE.HOUSE) {
      // 家アバターの方は『』で名前表示
      (gameObject.transform.FindChild("ItemNameLabel").GetComponent<UILabel>()).text = string.Format("『{0}』", name);
	    (gameObject.transform.FindChild("ItemNameLabel").GetComponent<UILabel>()).enabled = true;

      // 魅力の数値を表示
      (gameObject.transform.FindChild("CharmLabel").GetComponent<UILabel>()).text = string.Format("魅力:{0}", charm);

      //レアの値
      switch (rare) {
        case 1:
          (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).text = "レア度：ノーマル";
		      (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).enabled = true;
          break;
        case 2:
          (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).text = "レア度：レア";
		      (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).enabled = true;
          break;
        case 3:
          (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).text = "レア度：プレミアム";
		      (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).enabled = true;
          break;
      }

      // 画像をアバターの小さな部分に表示
      var sprite = (gameObject.transform.FindChild("AvatarImage")).gameObject;
      this.StartCoroutine(NGUIImageSetter.ImgSetUrl(image, sprite,
                                                    new Vector3(0, 0, sprite.transform.localPosition.z - 10), // 画像用
      new Vector3(sprite.transform.localPosition.x, sprite.transform.localPosition.y, sprite.transform.localPosition.z),
                                                    new Vector3(200, 200, 1)));

    } else if (avatarType == E_AVATAR_TYPE.STORY) {

      var sprite = (gameObject.transform.FindChild("AvatarImage")).gameObject;

       // UILabel周りの幅の調節に必要
      var label = (gameObject.transform.FindChild("ItemNameLabel").GetComponent<UILabel>());
      // Wraps the name at the label's width in unscaled units, which is why lineWidth is divided
      // by the label's x scale.
      var overflowText = label.font.WrapText(name, label.lineWidth / label.transform.localScale.x, 0);
      // Line count is the number of newlines plus one, so a name wrapped to "ab\ncd\nef" gives 3.
      int returnCode = overflowText.Length - overflowText.Replace("\n", string.Empty).Length + 1;

      // Half of the height left in the 311-high panel after the sprite. For a sprite 200 high this
      // is (311-200)*0.5 = 55.5, truncated to 55.
      var margin = (int)((this.BackgroundScale.y - sprite.transform.localScale.y) * 0.5f);
      // With that example the label sits at y = (200+55)*0.5 - 2 = 125.5.
      label.transform.localPosition = new Vector3(0, ((sprite.transform.localScale.y + margin) * 0.5f) - GachaAvatarInfo.margin, 0);

      // A one-line name gets size 30. For more lines the leftover space is split with integer
      // division, so 3 lines give 55/3 - 2 = 16.
      int label_size = returnCode > 1 ? (margin) / returnCode - GachaAvatarInfo.margin : 30;
      label.transform.localScale = new Vector3(label_size, label_size, 1);

      //　表示文を治す
      label.text =  string.Format("{0}", name);

      // 魅力は表示しない
      (gameObject.transform.FindChild("CharmLabel").gameObject).SetActive(false);

      //レアの値
      switch (rare) {
        case 1:
          (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).text = "レア度：ノーマル";
		      (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).enabled = true;
          break;
        case 2:
          (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).text = "レア度：レア";
		      (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).enabled = true;
          break;
        case 3:
          (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).text = "レア度：プレミアム";
		      (gameObject.transform.FindChild("RareLabel").GetComponent<UILabel>()).enabled = true;
          break;
      }

      // 画像をストーリーの全部の部分に表示
      this.StartCoroutine(NGUIImageSetter.ImgSetUrl(image, sprite,
                                                    new Vector3(0, 0, sprite.transform.localPosition.z - 10), // 画像用
      new Vector3(sprite.transform.localPosition.x, sprite.transform.localPosition.y, sprite.transform.localPosition.z),
                                                    new Vector3(200, 200, 1)));
    }
  }
}
