/*
 * Provides a screen transition in which a UIPanel slides across while fading. FadeOut brings it in
 * from the side opposite direction and raises alpha to 1; FadeIn moves it out toward direction and
 * lowers alpha to 0. Both return the same Fade coroutine, which the caller must run.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 画面切り替えのフェード（波が指定方向へ画面を横切って覆い、また去っていく）
/// </summary>
public class FadeManager : MonoBehaviour
{
    public enum FadeType
    {
        Wave,
    }

    private const float FadeTime = 0.5f;      // フェード時間（秒）
    private const float WaveWidth = 960f;     // 波の移動幅

    private static FadeManager instance;
    private UIPanel panel;
    private bool isActive;

    /// <summary>
    /// シーンのフェード（なければAnchorの下に作る）
    /// </summary>
    public static FadeManager Instance
    {
        get
        {
            // With no instance, one is created under Anchor; AddComponent runs Awake at once,
            // which stores the instance and adds the panel.
            if (instance == null)
            {
                GameObject obj = new GameObject("FadeManager");
                obj.transform.parent = GameObject.Find("Anchor").transform;
                obj.transform.localScale = Vector3.one;
                instance = obj.AddComponent<FadeManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        panel = gameObject.AddComponent<UIPanel>();
        panel.alpha = 0f;
    }

    // フェード中か
    public bool GetActive()
    {
        return isActive;
    }

    // 画面を覆う（directionの逆側から波が来る）
    public IEnumerator FadeOut(FadeType type, Vector2 direction)
    {
        return Fade(-direction, Vector2.zero, 0f, 1f);
    }

    // 画面を見せる（波がdirectionへ去る）
    public IEnumerator FadeIn(FadeType type, Vector2 direction)
    {
        return Fade(Vector2.zero, direction, 1f, 0f);
    }

    private IEnumerator Fade(Vector2 from, Vector2 to, float fromAlpha, float toAlpha)
    {
        isActive = true;
        for (float time = 0f; time < FadeTime; time += Time.deltaTime)
        {
            float rate = time / FadeTime;
            // Example: FadeOut with direction (1, 0) starts at x = -960 and reaches 0 after 0.5 s.
            transform.localPosition = (from + (to - from) * rate) * WaveWidth;
            panel.alpha = Mathf.Lerp(fromAlpha, toAlpha, rate);
            yield return null;
        }
        // The loop ends before rate reaches 1, so the final position and alpha are set exactly
        // here.
        transform.localPosition = to * WaveWidth;
        panel.alpha = toAlpha;
        isActive = false;
    }
}
