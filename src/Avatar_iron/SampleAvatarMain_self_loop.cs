/*
 * Walks this object back and forth along local x, between its starting point and a point 200 units
 * to its left, while bone animation clip 0 loops. Start fixes both end points once, and Update
 * moves the object each frame and flips _reverseFlag at either end.
 */
using UnityEngine;
using SmoothMoves;

public class SampleAvatarSelfController : MonoBehaviour
{
	public BoneAnimation BoneAnimation;
	
	private bool _reverseFlag = false;

	private float _originX = 0f;
	private float _targetX = 0f;

	void Start ()
	{
		_originX = this.gameObject.transform.localPosition.x;
		_targetX = _originX - 200f;

		//繰り返し再生にする
		BoneAnimation.wrapMode = WrapMode.Loop;

		//アニメの再生を開始する。今回は0番をすぐに再生して終わる
		BoneAnimation.Play(0);
	}
	

	
	void Update ()
	{
		//false .. 右から左
		//true .. 左から右
		if (!_reverseFlag) {
			// Speed is drawn again every frame from the integers 20 to 49 units per second, so the
			// walk jitters. At 60 fps one step is about 0.33 to 0.82 units.
			this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x - Time.deltaTime * Random.Range (20, 50)
			                                                      , this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
			this.gameObject.transform.localScale = new Vector3 (1, 1, 1);

			if (this.gameObject.transform.localPosition.x < _targetX) {
				_reverseFlag = true;
			}
		} else {
			this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x + Time.deltaTime * Random.Range (20, 50)
			                                                      , this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
			// The negative x scale mirrors the sprite while it walks right.
			this.gameObject.transform.localScale = new Vector3 (-1, 1, 1);

			if (this.gameObject.transform.localPosition.x >= _originX) {
				_reverseFlag = false;
			}
		}
	}
}
