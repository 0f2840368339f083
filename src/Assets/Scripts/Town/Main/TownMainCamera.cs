/*
 * Controls the side-scrolling town camera. It remembers the starting orthographic size and
 * position, and freezes camera dragging while an interior is being dragged. While a dragged
 * interior nears the screen edge, it nudges the camera left or right. startPosition is what
 * stopCameraPosition restores, and every explicit move updates it.
 */
using UnityEngine;

namespace Town.Main
{
	/// <summary>
	/// タウンを横に見渡すビューカメラ(ViewCamera)の制御
	/// </summary>
	public class TownMainCamera : MonoBehaviour
	{
		// 画面端とみなす割合
		private const float EDGE_RATE = 0.8f;
		// インテリアを画面端まで運んだ時のスクロール量(1フレーム)
		private const float SCROLL_SPEED = 0.02f;

		private Camera viewCamera;
		private UIDraggableCamera draggableCamera;
		private float initOrthographicSize;
		private Vector2 dragScale;
		private Vector3 startPosition;
		private bool moveStartFlg = false;

		/// <summary>
		/// インテリアのドラッグ中か(ドラッグ中はカメラのドラッグを止める)
		/// </summary>
		public bool MoveStartFlg {
			get { return moveStartFlg; }
			set {
				moveStartFlg = value;
				if (draggableCamera != null) {
					// A zero scale stops the camera from dragging; the scale saved in Awake
					// restores it.
					draggableCamera.scale = value ? Vector2.zero : dragScale;
				}
			}
		}

		private void Awake()
		{
			viewCamera = gameObject.GetComponent<Camera>();
			draggableCamera = gameObject.GetComponent<UIDraggableCamera>();
			if (draggableCamera != null) {
				// Saved once, so a later change to the drag scale made elsewhere is not what gets
				// restored.
				dragScale = draggableCamera.scale;
			}
			initOrthographicSize = viewCamera.orthographicSize;
			startPosition = transform.position;
		}

		/// <summary>
		/// ピンチで変わった大きさを初期に戻す
		/// </summary>
		public void SetInitOrthographicSize()
		{
			viewCamera.orthographicSize = initOrthographicSize;
		}

		/// <summary>
		/// 今のカメラ位置を基準位置にする
		/// </summary>
		public void setStartPosition()
		{
			startPosition = transform.position;
		}

		/// <summary>
		/// カメラを基準位置で止める
		/// </summary>
		public void stopCameraPosition()
		{
			transform.position = startPosition;
		}

		/// <summary>
		/// 指定のワールド座標が画面中央に来るよう横に動かす
		/// </summary>
		public void SetWorldPosition(Vector3 position)
		{
			transform.position = new Vector3(position.x, transform.position.y, transform.position.z);
			startPosition = transform.position;
		}

		/// <summary>
		/// ドラッグ中のインテリアが画面端に来たら、動かしている方向へカメラをスクロールする
		/// </summary>
		public void checkCameraPosition(Vector3 interiorPosition, bool rightMove)
		{
			if (!moveStartFlg) {
				return;
			}
			// Half the view width in world units: the world x of the screen's right edge minus the
			// camera's x.
			float halfWidth = viewCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - transform.position.x;
			float offset = interiorPosition.x - transform.position.x;
			// Example: with halfWidth 2, the camera scrolls right by 0.02 per call only while the
			// interior is more than 1.6 right of centre and moving right.
			if (rightMove && offset > halfWidth * EDGE_RATE) {
				transform.position = transform.position + Vector3.right * SCROLL_SPEED;
			} else if (!rightMove && offset < -halfWidth * EDGE_RATE) {
				transform.position = transform.position + Vector3.left * SCROLL_SPEED;
			}
			// Updated so that stopCameraPosition does not snap the camera back after scrolling.
			startPosition = transform.position;
		}
	}
}
