/*
 * Fades a balloon panel in and out as its trigger collider meets other colliders, but only after
 * SetIsVisible(true) has been called. Start records the local position, and every fade passes that
 * same position as both start and end to the MoveObjectHandler on this object, so only alpha
 * changes. Entering a collider named VisibleCollider fades the UIPanel to 1 with a duration
 * argument of 500. Leaving it fades to 0 with 100. Entering either side collider drops the alpha
 * to 0 at once.
 */
using UnityEngine;

public class FesClearStatusBalloonEffect : MonoBehaviour
{
    MoveObjectHandler _thisMoveObjectHandler;
    Vector3 _defaultPos;
    bool _isVisible;

	/**********************************************************************
	*	初期化					Start
	**********************************************************************/
    void Start() {
        _defaultPos = transform.localPosition;
    }

	/**********************************************************************
	*	更新処理				Update
	**********************************************************************/
	void Update () {
	}

	/**********************************************************************
	*	吹き出し表示判定セット処理		SetIsVisible
	**********************************************************************/
    public void SetIsVisible(bool isVisible) {
        _isVisible = isVisible;
    }

	/**********************************************************************
	*	当たり判定				OnTriggerEnter
	**********************************************************************/
    private void OnTriggerEnter(Collider other) {
        // While _isVisible is false, trigger contacts are ignored and the panel keeps whatever
        // alpha it had.
        if (_isVisible) {
            // The handler is fetched on first contact, so a MoveObjectHandler must sit on this
            // same GameObject before any visible trigger fires.
            if (_thisMoveObjectHandler == null) {
                GetMoveObjectHandler();
            }
            //結果などで調節できるように放置
            if (other.name == "VisibleColliderRight" || other.name == "VisibleColliderLeft") {
                GetComponent<UIPanel>().alpha = 0;
            }
            if (other.name == "VisibleCollider") {
                // SetAlpha starts from the panel's current alpha, so a fade that begins while a
                // side collider has zeroed it rises from 0.
                _thisMoveObjectHandler.SetMovePosition(_defaultPos, _defaultPos, 500);
                _thisMoveObjectHandler.SetAlpha(GetComponent<UIPanel>().alpha, 1, 500, 0);
                _thisMoveObjectHandler.MoveStart();
            }
        }
    }

	/**********************************************************************
	*	当たり判定				OnTriggerExit
	**********************************************************************/
    private void OnTriggerExit(Collider other) {
        if (_isVisible) {
            if (_thisMoveObjectHandler == null) {
                GetMoveObjectHandler();
            }
            if (other.name == "VisibleCollider") {
                _thisMoveObjectHandler.SetMovePosition(_defaultPos, _defaultPos, 100);
                _thisMoveObjectHandler.SetAlpha(GetComponent<UIPanel>().alpha, 0, 100, 0);
                _thisMoveObjectHandler.MoveStart();
            }
        }
    }

	/**********************************************************************
	*	移動コンポーネント取得		GetMoveObjectHandler
	**********************************************************************/
    private void GetMoveObjectHandler() {
        _thisMoveObjectHandler = GetComponent<MoveObjectHandler>();
    }
}
