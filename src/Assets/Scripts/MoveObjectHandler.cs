/*
 * Animates this object's local position, local scale and, when an NGUI UIPanel or UISprite is
 * present, its alpha as straight-line tweens driven by a millisecond timer in Update. A
 * SetMovePosition overload must run first, because it sets the position run time and status Ready.
 * SetScale and SetAlpha variants then divide by that run time unless given their own, and
 * MoveStart switches to Moving. Each frame a value is start plus per-millisecond step times the
 * time since that track's own start offset. Once all three tracks are past start plus run,
 * position and scale snap to their end values and IsDone reports true. The camera variant rebuilds
 * its step every frame and only ends after a collision with the named target, then destroys the
 * object.
 */
using UnityEngine;

/// <summary>
/// 動かしたいObjectにこのスクリプトをアタッチ
/// 
/// 他のスクリプトから使う場合は初めにmoveObjectHandler = GetComponent<MoveObjectHandler>();を実行すること
/// </summary>
public class MoveObjectHandler : MonoBehaviour
{
    /// <summary>
    /// Update acts only on Moving, and MoveStart sets Moving whatever the current state; Done is
    /// set only by Update once every track has finished.
    /// </summary>
    public enum MoveStatus
    {
        None,
        Ready,
        Moving,
        Done
    }

    /// <summary>
    /// Picked once in Awake, with UIPanel checked before UISprite; it decides which component's
    /// alpha Update writes.
    /// </summary>
    public enum ApplyComponent
    {
        UIPanel,
        UISprite,
        None
    }

    //　移動座標
    private Vector3 _vec3MovePoint = new Vector3(0, 0, 0);

    //　開始座標
    private Vector3 _vec3PositionStart;

    //　終了座標
    private Vector3 _vec3PositionEnd;

    //　移動開始時間
    private int _startTimePosition;

    //　拡大開始時間
    private int _startTimeScale;

    //　透過度合開始時間
    private int _startTimeAlpha;

    //　移動開始からの時間
    private int _runTimePosition;

    //　拡大開始からの時間
    private int _runTimeScale;

    //　透過度合開始からの時間
    private int _runTimeAlpha;

    //　透過度合の変化量
    private float _alpha;

    //　ステータス
    private MoveStatus _status;

    //　タイマー
    private float _timer;

    //　カメラ座標
    private Vector3 _vec3CameraPositionStart;

    //　透明度あるかどうか
    private bool _isAlpha;

    //　カメラ動いているかどうか
    private bool isMoveCamera;

    //　動いているオブジェクトを止める
    private bool isStop;

    //　移動終わり場所オブジェクト名
    private string targetObjName;

    //　position z
    private float positionZ;

    //	拡大・縮小の変化量
    private Vector3 _vec3Scale = new Vector3(0, 0, 0);

    //　開始サイズ
    private Vector3 _vec3SizeStart;

    //　終了サイズ
    private Vector3 _vec3SizeEnd;

    //　アルファ開始値
    private float _alphaStart;

    //　アルファ終了値
    private float _alphaEnd;

    //　カメラオブジェクト
    private GameObject viewCameraObject;

    //　コンポーネント変数
    private ApplyComponent _component;

    /// <summary>
    /// Scratch value used only by the scene-index-37 branch of Update.
    /// </summary>
    private Vector3 tempPosition = Vector3.zero;

    /// <summary>
    /// Start and end are both set to the current transform, so a tween whose setters are never
    /// called snaps back to where the object already was.
    /// </summary>
    private void Awake()
    {
        // スタート位置を保存
        _vec3PositionStart = this.gameObject.transform.localPosition;
        _vec3PositionEnd = this.gameObject.transform.localPosition;

        // スタートのサイズを保存
        _vec3SizeStart = this.gameObject.transform.localScale;
        _vec3SizeEnd = this.gameObject.transform.localScale;

        // NGUIのコンポーネントの場合は、それように設定
        if ((UIPanel)gameObject.GetComponent("UIPanel"))
        {
            _component = ApplyComponent.UIPanel;
            // Start and end alpha are copied from the component and the step stays 0, so alpha
            // holds steady unless a SetAlpha variant is called.
            _alphaStart = ((UIPanel)gameObject.GetComponent("UIPanel")).alpha;
            _alphaEnd = _alphaStart;
            _isAlpha = true;
        }
        else if ((UISprite)gameObject.GetComponent("UISprite"))
        {
            _component = ApplyComponent.UISprite;
            _alphaStart = ((UISprite)gameObject.GetComponent("UISprite")).alpha;
            _alphaEnd = _alphaStart;
            _isAlpha = true;
        }
        else
        {
            _component = ApplyComponent.None;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Captured after every Awake, so the scene-37 branch in Update keeps this z instead of the
        // interpolated one.
        positionZ = transform.localPosition.z;
    }

    // Update is called once per frame
    void Update()
    {
        if (_status == MoveObjectHandler.MoveStatus.Moving)
        {
            // Converts seconds to milliseconds to match the int start and run times; at 60 fps
            // each frame adds about 16.7.
            _timer += Time.deltaTime * 1000;

            // もし、カメラ移動を使っていれば
            if (isMoveCamera)
            {
                // The end point is read in units of the camera's orthographic size around the
                // camera start: end x 1, size 5, camera start x 10 gives a real end x of 15.
                float orthographicSize = viewCameraObject.GetComponent<Camera>().orthographicSize;

                // 移動点を作成
                Vector3 vec3RealEndPoint = new Vector3(
                    _vec3PositionEnd.x * orthographicSize + _vec3CameraPositionStart.x,
                    _vec3PositionEnd.y * orthographicSize + _vec3CameraPositionStart.y,
                    _vec3PositionEnd.z);

                // The step is rebuilt every frame from the current end point and from how far the
                // camera has moved since it started, so the object follows a moving camera.
                _vec3MovePoint = (vec3RealEndPoint -
                    _vec3PositionStart +
                    (viewCameraObject.transform.localPosition - _vec3CameraPositionStart)) /
                    (float)_runTimePosition;
            }

            // ポジションを再調整
            float num = Mathf.Min(_timer - _startTimePosition, (float)_runTimePosition);

            // The Min above caps progress at the run time, and a negative value leaves position
            // untouched before its start offset. With offset 200 and run 500, timer 300 gives 100
            // and timer 900 gives 500.
            if (num >= 0.0f)
            {
            	if(Application.loadedLevel == 37)
				{
					tempPosition = _vec3PositionStart + (_vec3MovePoint * num);
					this.gameObject.transform.localPosition = new Vector3(tempPosition.x, tempPosition.y, positionZ);
				}
				else
				{
					this.gameObject.transform.localPosition = _vec3PositionStart + (_vec3MovePoint * num);
				}
            }

            // スケール
            num = _timer - _startTimeScale;

            // Scale is not capped by Min, so it keeps changing past its run time until the final
            // snap below.
            if (num >= 0)
            {
                this.gameObject.transform.localScale = _vec3SizeStart + (_vec3Scale * num);
            }

            // アルファ
            if (_isAlpha)
            {
                num = _timer - _startTimeAlpha;

                // Alpha is written through the component chosen in Awake; the tween is applied
                // only if Awake found a UIPanel or UISprite.
                switch (_component)
                {
                    case ApplyComponent.UIPanel:
                        ((UIPanel)gameObject.GetComponent("UIPanel")).alpha = _alphaStart + (_alpha * num);
                        break;
                    case ApplyComponent.UISprite:
                        ((UISprite)gameObject.GetComponent("UISprite")).alpha = _alphaStart + (_alpha * num);
                        break;
                    case ApplyComponent.None:
                        break;
                }
            }

            // Completion needs all three tracks past start plus run. Because MoveStart copies the
            // position run time into any zero scale or alpha run time, they end together by
            // default.
            if (_timer >= _startTimePosition + _runTimePosition &&
                _timer >= _startTimeScale + _runTimeScale &&
                _timer >= _startTimeAlpha + _runTimeAlpha)
            {
                // ポジションを再調整
                this.gameObject.transform.localPosition = _vec3PositionEnd;

                // スケールを再調整
                this.gameObject.transform.localScale = _vec3SizeEnd;

                // In camera mode the status stays Moving until OnCollisionEnter sets isStop, so
                // each later frame recomputes the position and snaps it back to the end again.
                if (isMoveCamera)
                {
                    if (isStop)
                    {
                        // Destroy takes effect after the current frame, so Done is still stored
                        // for any IsDone call made in this frame.
                        Destroy(gameObject);
                        _status = MoveObjectHandler.MoveStatus.Done;
                    }
                }
                else
                {
                    _status = MoveObjectHandler.MoveStatus.Done;
                }
            }
        }

        // A zero position run time while Moving means MoveStart ran without a SetMovePosition call
        // first, so a warning is logged every frame.
        if (_status == MoveObjectHandler.MoveStatus.Moving
            && _runTimePosition == 0)
        {
            Debug.Log("==================== Don't run MoveStart(). Please call SetMovePosition!! ====================");
        }
    }

    //　移動を開始する
    public void MoveStart()
    {
        try
        {
            // 拡大・縮小終わりタイムが指定できなかった時に移動時間を代入
            if (_runTimeScale == 0)
            {
                // Scale and alpha tracks without their own run time reuse the position run time.
                _runTimeScale = _runTimePosition;
            }

            // 透過度合終わりタイムが指定できなかった時に移動時間を代入
            if (_runTimeAlpha == 0)
            {
                _runTimeAlpha = _runTimePosition;
            }

            // Resetting the timer measures every start offset from this call.
            _timer = 0;

            // 移動開始
            _status = MoveObjectHandler.MoveStatus.Moving;
        }
        catch (System.Exception e)
        {
            Debug.Log(string.Format("stop watch not start !! -> {0}", e.Message));
        }
    }

    //　移動する
    public void SetMovePosition(Vector3 aPositionStart, Vector3 aPositionEnd, int aRunTime)
    {
        Debug.Log(string.Format("[SetMovePosition] start.x={0}, start.y={1}, start.z={2}, end.x={3}, end.y={4}, end.z={5}, runtime={6}",
            aPositionStart.x, aPositionStart.y, aPositionStart.z,
            aPositionEnd.x, aPositionEnd.y, aPositionEnd.z,
            aRunTime));

        _vec3PositionStart = aPositionStart;
        _vec3PositionEnd = aPositionEnd;
        _runTimePosition = aRunTime;
        // Step per millisecond: start (0,0,0), end (100,0,0) and a run of 500 give (0.2,0,0).
        _vec3MovePoint = (_vec3PositionEnd - _vec3PositionStart) / (float)_runTimePosition;

        _status = MoveObjectHandler.MoveStatus.Ready;
    }

    //　移動する(指定なし)
    public void SetMovePosition(Vector3 aPositionStart, Vector3 aPositionEnd, int aRunTime, int aStartTime)
    {
        Debug.Log(string.Format("[SetMovePosition] start.x={0}, start.y={1}, start.z={2}, end.x={3}, end.y={4}, end.z={5}, runtime={6}, startTime={7}",
            aPositionStart.x, aPositionStart.y, aPositionStart.z,
            aPositionEnd.x, aPositionEnd.y, aPositionEnd.z,
            aRunTime, aStartTime));

        _vec3PositionStart = aPositionStart;
        _vec3PositionEnd = aPositionEnd;
        _runTimePosition = aRunTime;
        // Only this overload sets the position start offset; the others keep the earlier value,
        // which starts at 0.
        _startTimePosition = aStartTime;
        _vec3MovePoint = (_vec3PositionEnd - _vec3PositionStart) / (float)_runTimePosition;

        _status = MoveObjectHandler.MoveStatus.Ready;
    }

    //　移動する（カメラ制御付き）
    public void SetMovePosition(Vector3 aPositionStart, Vector3 aPositionEnd, Vector3 aPositionCamera, int aRunTime, string aTargetObjName)
    {
        Debug.Log(string.Format("[SetMovePosition] start.x={0}, start.y={1}, start.z={2}, end.x={3}, end.y={4}, end.z={5}, runtime={6}",
            aPositionStart.x, aPositionStart.y, aPositionStart.z,
            aPositionEnd.x, aPositionEnd.y, aPositionEnd.z,
            aRunTime));

        // Looks up the object named ViewCamera. The start is stored offset by the camera position,
        // and the step is left for Update to build each frame.
        viewCameraObject = GameObject.Find("ViewCamera");
        isMoveCamera = true;

        _vec3CameraPositionStart = aPositionCamera;
        _vec3PositionStart = aPositionStart + aPositionCamera;
        _vec3PositionEnd = aPositionEnd;
        _runTimePosition = aRunTime;
        targetObjName = aTargetObjName;

        _status = MoveObjectHandler.MoveStatus.Ready;
    }

    //　拡大・縮小する
    public void SetScale(float aStartWidth, float aStartHeight, float aEndWidth, float aEndHeight)
    {
        Debug.Log(string.Format("[SetScale] startWidth={0}, startHeight={1}, endWidth={2}, endheight={3}",
            aStartWidth, aStartHeight, aEndWidth, aEndHeight));

        _vec3SizeStart = new Vector3(aStartWidth, aStartHeight, (float)1);
        _vec3SizeEnd = new Vector3(aEndWidth, aEndHeight, (float)1);
        // Divides by the position run time, so SetMovePosition must come first. The z scale is
        // fixed at 1.
        _vec3Scale = (_vec3SizeEnd - _vec3SizeStart) / _runTimePosition;
    }

    //　拡大・縮小する
    public void SetScale(float aEndWidth, float aEndHeight)
    {
        Debug.Log(string.Format("[SetScale] defaultWidth={0}, defaultHeight={1}, endWidth={2}, endheight={3}",
            this.gameObject.transform.localScale.x, this.gameObject.transform.localScale.y,
            aEndWidth, aEndHeight));

        _vec3SizeEnd = new Vector3(aEndWidth, aEndHeight, (float)1);
        // Uses the start size from Awake (the current scale) or from an earlier SetScale: start 1,
        // end 2 and a run of 1000 give 0.001 per ms.
        _vec3Scale = (_vec3SizeEnd - _vec3SizeStart) / _runTimePosition;
    }

    //　拡大・縮小する（指定なし）
    public void SetScale(float aStartWidth, float aStartHeight, float aEndWidth, float aEndHeight, int aRunTime, int aStartTime)
    {
        Debug.Log(string.Format("[SetScale] defaultWidth={0}, defaultHeight={1}, endWidth={2}, endheight={3}, runTime={4}, startTime={5}",
            this.gameObject.transform.localScale.x, this.gameObject.transform.localScale.y,
            aEndWidth, aEndHeight, aRunTime, aStartTime));

        _vec3SizeStart = new Vector3(aStartWidth, aStartHeight, (float)1);
        _vec3SizeEnd = new Vector3(aEndWidth, aEndHeight, (float)1);
        _runTimeScale = aRunTime;
        _startTimeScale = aStartTime;
        // Uses its own run time and start offset instead of the position timing.
        _vec3Scale = (_vec3SizeEnd - _vec3SizeStart) / _runTimeScale;
    }

    //　透過値
    public void SetAlpha(float aStartAlpha, float aEndAlpha)
    {
        Debug.Log(string.Format("[SetAlpha] startAlpha={0}, endAlpha={1}", aStartAlpha, aEndAlpha));
        _alphaStart = aStartAlpha;
        _alphaEnd = aEndAlpha;
        // Fades over the position run time. This does not set _isAlpha, so it only shows if Awake
        // found an NGUI component.
        _alpha = (_alphaEnd - _alphaStart) / _runTimePosition;
    }

    //　透過値On
    public void SetAlphaOn()
    {
        Debug.Log(string.Format("[SetAlphaOn] startAlpha={0}, endAlpha={1}", 0.0f, 1.0f));
        _alphaStart = 0.0f;
        _alphaEnd = 1.0f;
        // 0 to 1 over a run of 500 gives 0.002 per ms.
        _alpha = (_alphaEnd - _alphaStart) / _runTimePosition;
    }

    //　透過値Off
    public void SetAlphaOff()
    {
        Debug.Log(string.Format("[SetAlphaOff] startAlpha={0}, endAlpha={1}", 1.0f, 0.0f));
        _alphaStart = 1.0f;
        _alphaEnd = 0.0f;
        _alpha = (_alphaEnd - _alphaStart) / _runTimePosition;
    }
    //　透過値（指定なし）
    public void SetAlpha(float aStartAlpha, float aEndAlpha, int aRunTime, int aStartTime)
    {
        _alphaStart = aStartAlpha;
        _alphaEnd = aEndAlpha;
        _startTimeAlpha = aStartTime;
        _runTimeAlpha = aRunTime;
        // Uses its own run time and start offset instead of the position timing.
        _alpha = (_alphaEnd - _alphaStart) / _runTimeAlpha;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Compares names only; isStop matters only in camera mode.
        if (targetObjName == collision.gameObject.name)
        {
            isStop = true;
        }
    }

    //　終了座標を返す
    public Vector3 GetEndPosition()
    {
        return _vec3PositionEnd;
    }

    //　アニメーション終了してるか
    public bool IsDone()
    {
        // True only in the Done state.
        bool flag = false;
        if (_status == MoveObjectHandler.MoveStatus.Done)
        {
            return true;
        }
        return flag;
    }
}
