/*
 * Sets this object's local x every frame from the screen's width-to-height ratio, rounded down to
 * two decimals, while keeping y and z. Only ratios above 1.33 and up to 1.5 use iPhone4X; every
 * other ratio uses iPhone5X.
 */
using System;
using UnityEngine;

/// <summary>指定のオブジェクトを右下隅に配置します。</summary>
public class ViewPortBottomRightAdjuster : MonoBehaviour
{
    /// <summary>小数点第3位を切り捨てるための係数</summary>
    private double dCoef;
    /// <summary>解像度とビューポートサイズの縦横比の結果</summary>
    private double rate;
    /// <summary>新しいポジション</summary>
    private Vector3 newPosition;
    /// <summary>デバイスの解像度 iPhone4 Xアジャスト値</summary>
    public int iPhone4X = 360;
    /// <summary>デバイスの解像度 iPhone5 Xアジャスト値</summary>
    public int iPhone5X = 427;
    /// <summary>下部左アンカーオブジェクト参照</summary>
    private GameObject objAnchorBottomLeft;
    private void Awake()
    {
        // A factor of 100 makes the multiply, floor and divide steps keep two decimal places.
        dCoef = Math.Pow(10, 2);
        calcScaleRate();
    }

    /// <summary>
    /// Recomputed every frame, so a resolution change takes effect immediately.
    /// </summary>
    private void Update()
    {
        calcScaleRate();
    }

    /// <summary>
    /// ビューポートサイズと解像度の縦横比の比率計測。
    /// </summary>
    private void calcScaleRate()
    {

        // {float(幅)/float(高さ)} x coef / coef で小数点3位で切り捨てする
        rate = Math.Floor((float)Screen.width / (float)Screen.height * dCoef) / dCoef;
        if (null == objAnchorBottomLeft)
        {
            objAnchorBottomLeft = GameObject.FindGameObjectWithTag("AnchorBottomLeft");
        }
        newPosition = gameObject.transform.localPosition;
        // For example, 1024x768 gives 1.3333, which is floored to 1.33 and takes this branch.
        // 960x640 gives exactly 1.5, takes the next branch and uses iPhone4X.
        if (rate <= 1.3300000429153442)
        {
            newPosition = new Vector3(iPhone5X, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        }
        else if (rate <= 1.5)
        {
            // 比率が1.5以下だったら(1.33:3:4,1.5:2:3,3:2:1.5,4:3:2)
            newPosition = new Vector3(iPhone4X, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        }
        else if (rate > 1.5 && rate < 1.77f)
        {
            newPosition = new Vector3(iPhone5X, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        }
        else
        {
            // その他の場合
            newPosition = new Vector3(iPhone5X, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        }
        gameObject.transform.localPosition = newPosition;
    }
}
