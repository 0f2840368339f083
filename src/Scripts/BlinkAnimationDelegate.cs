using System.Collections;

/// <summary>
/// アバターの瞬き（表情変更）アニメーション
/// </summary>
public delegate IEnumerator BlinkAnimationDelegate();
