/*
 * Zooms the home room view by pinching. OnPinch moves the "BottomRight" sprite by the pinch delta
 * and this object by half of it, clamps both, and moves the view camera to follow when an
 * "AnchorBottomLeft"-tagged object exists. During a pinch the draggable camera's horizontal scale
 * is 0, and it goes back to 1 when the pinch ends. OnTap casts a ray from the view camera and
 * sends "OnTouched" to a hit object that has a BasePetController.
 */
using UnityEngine;

public class PinchController : MonoBehaviour
{
    private GameObject _viewCamera;      // カメラオブジェクト

    private GameObject _bottomRight; // 画面右下の花火Sprite

    private float _originObjY;          // オブジェクトの初期Ｙ位置
    private float _currentObjY;         // オブジェクトの現在Ｙ位置
    private float _maxObjY;             // オブジェクトの最大Ｙ位置

    private float _originBottomRightY;    // 背景の初期Ｙ位置
    private float _currentBottomRightY;   // 背景の現在Ｙ位置
    private float _maxBottomRightY;       // 背景の最大Ｙ位置

    private readonly float _bottomRightScaleRate = 3f;    // 背景のスケール係数

    private readonly float _objScaleRate;           // オブジェクトスケール係数

    UIDraggableCamera _dCamera;

    GameObject AnchorBottomLeft; // 下部マージンオブジェクト

    float marginDiff; // オブジェクトの移動位置とマージンオブジェクトの上部までの差分

    void Start()
    {
        _viewCamera = GameObject.Find("ViewCamera");

        if(_viewCamera.GetComponent<UIDraggableCamera>())
        {
            _dCamera = _viewCamera.GetComponent<UIDraggableCamera>();
        }


        _currentObjY = _originObjY = gameObject.transform.localPosition.y;
        _maxObjY = _originObjY * _objScaleRate / 100f;

        _bottomRight = GameObject.Find("BottomRight");
        _originBottomRightY = _currentBottomRightY = _bottomRight.transform.localPosition.y;
        // The sprite's limit is three times its start height. For example, a start of -200 gives
        // -600, and the clamp below keeps the sprite between -600 and -200; this ordering needs a
        // negative start.
        _maxBottomRightY = _originBottomRightY * _bottomRightScaleRate;
    }

    // スパレグピンチイベント
    void OnPinch(PinchGesture gesture)
    {
        Debug.Log("pinch now.");

        Debug.Log(gesture.Phase);

        if ((gesture.Phase == ContinuousGesturePhase.Started) || (gesture.Phase == ContinuousGesturePhase.Updated))
        {
            if (_dCamera != null)
            {
                // Horizontal dragging is set to zero so the draggable camera does not slide
                // sideways while the fingers pinch.
                _dCamera.scale.x = 0;
            }

            if(!(bool)AnchorBottomLeft) {
                // The anchor is looked up on first need and then cached. If nothing has the tag,
                // it stays null and the camera is left where it is.
                AnchorBottomLeft = GameObject.FindWithTag("AnchorBottomLeft");
            }

            float bottomRightY = _currentBottomRightY + gesture.Delta;
            // For example, a delta of 40 moves the sprite 40 units and the object 20.
            float objY = _currentObjY + gesture.Delta / 2;

            // カメラの補正位置 = オブジェクトの移動位置
            float correcting_offset_y = objY;
            
            if(null != AnchorBottomLeft) {
                // 下部マージンオブジェクトとの座標差分
                marginDiff = AnchorBottomLeft.transform.localPosition.y - _originBottomRightY;
            }

            // Above the start height, both objects snap back to their starting positions. Below
            // the limit, the sprite is held at the limit, while the object and the camera target
            // take the sprite's start height.
            if (bottomRightY > _originBottomRightY)
            {
                bottomRightY = _originBottomRightY;
                objY = _originObjY;
                correcting_offset_y = _originObjY;
            }
            else if(_maxBottomRightY > bottomRightY){
                bottomRightY = _maxBottomRightY;
                objY = _originBottomRightY;
                correcting_offset_y = _originBottomRightY;
            }


            _currentBottomRightY = bottomRightY;
            _currentObjY = objY;

            _bottomRight.transform.localPosition = new Vector3(_bottomRight.transform.localPosition.x, bottomRightY, _bottomRight.transform.localPosition.z);
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, objY, gameObject.transform.localPosition.z);

            // 下オフセットのマイナスを補正
            if (AnchorBottomLeft)
            {
                // The camera follows the object while the object's y stays above the margin
                // difference. Otherwise it is pinned 30 units below that difference.
                if (objY > marginDiff)
                {
                    _viewCamera.transform.localPosition = new Vector3(_viewCamera.transform.localPosition.x, correcting_offset_y, _viewCamera.transform.localPosition.z);
                }
                else
                {
                    _viewCamera.transform.localPosition = new Vector3(_viewCamera.transform.localPosition.x, marginDiff-30.0f, _viewCamera.transform.localPosition.z);
                }
            }
        }
        else if (gesture.Phase == ContinuousGesturePhase.Ended)
        {
            if (_dCamera != null)
            {
                _dCamera.scale.x = 1f;
            }
        }
    }

    void OnTap(TapGesture gesture)
    {
        Camera cameraComponent = GameObject.FindWithTag("ViewCamera").gameObject.GetComponent<Camera>();

        Ray ray = cameraComponent.ScreenPointToRay(new Vector3(gesture.Position.x, gesture.Position.y, 0f));

        RaycastHit hit;
        hit = new RaycastHit();
        // Only colliders within 100 units along the ray count. The message goes only to objects
        // with a BasePetController, so an OnTouched receiver must live on such an object.
        if (Physics.Raycast(ray, out hit, 100f))
        {
            Debug.Log(hit.collider.gameObject);
            if (null != hit.collider.gameObject.GetComponent<BasePetController>())
            {
                hit.collider.gameObject.SendMessage("OnTouched");
            }
        }
    }
}
