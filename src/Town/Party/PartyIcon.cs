/*
 * Makes a party icon follow its parent avatar up and down. Start records the icon's starting
 * height and whether the parent has an avatar or a pet controller. If it is an avatar, each frame
 * sets the icon's y to that height plus the y of the parent's "_All" child; in any other case the
 * icon stays put.
 */
namespace Town.Party
{
  using UnityEngine;

  public class PartyIcon : MonoBehaviour
  {
    /// <summary>
    /// 初期化用の原点となるY座標
    /// </summary>
    private float originY;
    
    /// <summary>
    /// 親プレハブの種類
    /// </summary>
    private ParentType pType = ParentType.None;
    /// <summary>
    /// None stays when the parent has neither controller; the icon then never moves.
    /// </summary>
    private enum ParentType { Avatar, Pet, None };

    void Start()
    {
      //親に基礎スクリプトがあるかをもとに、自分の親がアバターかペットかをここで判別しておく
      originY = this.gameObject.transform.localPosition.y;

      // Reads transform.parent, so the icon must already have a parent when Start runs.
      if (this.gameObject.transform.parent.GetComponent<BaseAvatarController>()) { pType = ParentType.Avatar; }
      else if (this.gameObject.transform.parent.GetComponent<BasePetController>()) { pType = ParentType.Pet; }
    }

    void Update()
    {
      //アバターなら＆状態の親にくっついて動く
      if(pType == ParentType.Avatar)
      {
        // For example, originY 1.2 and "_All" at y 0.3 give y 1.5; x and z are kept.
        Vector3 pos = new Vector3(this.gameObject.transform.localPosition.x, originY + this.gameObject.transform.parent.FindChild("_All").localPosition.y, this.gameObject.transform.localPosition.z);
        this.gameObject.transform.localPosition = pos;
      }
    }

  }

  
}
