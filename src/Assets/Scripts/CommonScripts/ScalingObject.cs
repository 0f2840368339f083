/*
 * Makes this object's local scale pulse along a sine wave around its Awake-time scale, reaching
 * the configured maximum at the peak. StartScaling works out the offset from the base scale to the
 * maximum and enables the component, and Update advances the phase and writes the scale each
 * frame. StopScaling, a zero period or a maximum equal to the current scale switches it off and
 * leaves the scale as it is.
 */
using UnityEngine;

public class ScalingObject : MonoBehaviour
{
    // 一周期
    private const float PERIOD_VALUE = 2.0f;

    [SerializeField]
    private float m_period = 0;  	// 一周期が終わるまでの秒

    [SerializeField]
    private bool isScaling; 		// アニメーション中かフラグ

    public ScalingType scalingType;

    [SerializeField]
    private Vector3 m_maxSize = Vector3.one;

    public Vector3 maxSize
    {
        set
        {
            // differenceSize is recomputed only in StartScaling, so call StartScaling again after
            // setting a new maximum.
            this.m_maxSize = value;
        }
    }

    public float period
    {
        set
        {
            if (value > 0.0f)
            {
                this.m_period = value;
            }
        }
    }

    private float angleSpeed;
    private float angle;
    private Vector3 differenceSize = Vector3.zero;  	// 最大と通常時の大きさの差。
    public Vector3 baseSize      = Vector3.one;  	// 通常時の大きさ。

    public enum ScalingType{
        Horizone,
        Vertical,
        HorizoneAndVertical
    }

    void OnValidate()
    {
        if (this.m_period <= 0)
        {
            this.isScaling = false;
            this.m_period = 0;
        }

        if (this.isScaling)
        {
            this.StartScaling();
        }
    }

    // Use this for initialization
    void Awake()
    {
        this.baseSize = this.transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        if( isScaling ){
            // PERIOD_VALUE * PI / m_period gives 2π radians per m_period seconds. With m_period 4
            // the angle grows by π/2 each second, so one full swell and shrink takes 4 seconds.
            this.angle += (PERIOD_VALUE * Mathf.PI / this.m_period) * Time.deltaTime;

            // The scale swings between baseSize - differenceSize and baseSize + differenceSize.
            // With base (1,1,1) and maximum (1.5,1.5,1), x and y range from 0.5 to 1.5.
            Vector3 temp = baseSize + this.differenceSize * Mathf.Sin(this.angle);

            if( this.scalingType == ScalingType.Horizone ){
                temp.y = this.transform.localScale.y;
            } else if( this.scalingType == ScalingType.Vertical ){
                temp.x  = this.transform.localScale.x;
            } 

            temp.z = this.transform.localScale.z;
            this.transform.localScale = temp;
        } else {
            this.enabled = false;
        }
    	
    }

    // 拡大縮小アニメーション開始
    public void  StartScaling()
    {
    	// 周期の指定がされていない場合、あるいはmax_sizeの大きさが現在の大きさと同じ（拡大しない）場合、アニメーション不要なので、強制終了する
        if( this.m_period == 0 || this.m_maxSize.Equals( this.transform.localScale ) ){
            this.StopScaling();
            return;
        }

        this.differenceSize = this.m_maxSize - this.baseSize;
        this.angleSpeed = PERIOD_VALUE / this.m_period;
        this.isScaling = true;

        this.enabled = true;
    }

    // 拡大縮小アニメーション停止
    public void StopScaling()
    {
    	this.isScaling = false;
        this.enabled = false;
    }
}
