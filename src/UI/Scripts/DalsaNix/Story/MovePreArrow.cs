/*
 * Bobs an arrow around the local position recorded in Awake. Each frame y is offset by Distance
 * times the sine of time times Interval, and x by the same amount, mirrored when the parent is
 * named "Choice1".
 */
#pragma warning disable 109

using UnityEngine;

namespace Dalsanix.Story
{
public class MovePreArrow : MonoBehaviour {

    //floatで何度移動するか
	public float Interval = 6.0f ;
    //矢印の移動距離
    public float Distance = 10.0f ;

    private Vector3 _vec3PositionStart ;

    #region プロパティ
    public Vector3 Vec3PositionStart
    {
        get { return _vec3PositionStart ; }
        set { _vec3PositionStart = value ; }
    }
    #endregion

	void Awake () {
        _vec3PositionStart = this.gameObject.transform.localPosition ;
	}

	void Start () {
	
	}
	
	void Update () {
        var vec3Position = _vec3PositionStart ;
        // With Distance 10 the offset swings between -10 and 10; with Interval 6 one cycle takes
        // about 1.05 seconds (2π/6).
        vec3Position.y -= Distance * Mathf.Sin(Time.time * Interval);

        if(transform.parent.gameObject.name == "Choice1") {
          vec3Position.x -= Distance * Mathf.Sin(Time.time * Interval);
        }
        else {
          vec3Position.x += Distance * Mathf.Sin(Time.time * Interval);
        }

        this.gameObject.transform.localPosition = vec3Position ;

	}
}
}
