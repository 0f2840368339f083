/*
 * Swings an object along one axis around its starting local position and can also fade an NGUI
 * panel or sprite on it. Both effects are driven each frame by a sine of Time.time. Awake records
 * the start position and which component is present. Setting Vec3PositionStart moves the centre of
 * the swing.
 */
using UnityEngine;

/// <summary>
/// 繰り返しオブジェクトをハンドリングするスクリプト
/// </summary>
public class RepeatObjectHandler : MonoBehaviour
{

	/// <summary>
	/// 変化させたいコンポーネント
	/// </summary>
	public enum ApplyComponent
	{
		UIPanel,
		UISprite,
		None
	}
	/// <summary>
	/// 横方向
	/// </summary>
	public bool IsHorizontal = false;
	/// <summary>
	/// 振動フラグ
	/// </summary>
	public bool IsSwing = true;
	/// <summary>
	/// 点滅フラグ
	/// </summary>
	public bool IsBlink = false;
	/// <summary>
	/// 頻度
	/// </summary>
	public float Interval = 6.0f;
	
	/// <summary>
	/// 振動距離
	/// </summary>
	public float Distance = 10.0f;
	
	/// <summary>
	/// 生成時の位置
	/// </summary>
	private Vector3 _vec3PositionStart;
	
	private ApplyComponent _component;
	/// <summary>
	/// 生成時の位置
	/// </summary>
	public Vector3 Vec3PositionStart {
		get {
			return _vec3PositionStart;
		}
		set {
			_vec3PositionStart = value;
		}
	}

	/// <summary>
	/// 開始関数
	/// </summary>
	private void Awake ()
	{
		_vec3PositionStart = this.gameObject.transform.localPosition;
		
		// A UIPanel is chosen over a UISprite if both exist. With neither component, blinking does
		// nothing.
		if (this.gameObject.GetComponent ("UIPanel")) {
			_component = ApplyComponent.UIPanel;
		} else if (this.gameObject.GetComponent ("UISprite")) {
			_component = ApplyComponent.UISprite;	
		} else {
			_component = ApplyComponent.None;
		}
	}
	private void Start ()
	{
	}

	/// <summary>
	/// 更新関数
	/// </summary>
	private void Update ()
	{
		if (IsSwing) {
			Vector3 newPosition = _vec3PositionStart;
			
			// 上下運動
			if (!IsHorizontal) {
				// Interval is the angular speed in radians per second, so the default 6 gives a
				// period of about 1.05 seconds. Distance is the amplitude, for example 10 units
				// either side of the start.
				newPosition.y += 
						Distance * Mathf.Sin (Time.time * Interval);
			} else {
				// 左右運動
				newPosition.x += 
						Distance * Mathf.Sin (Time.time * Interval);
			}
			this.gameObject.transform.localPosition = newPosition;
		}
		
		if (IsBlink) {
			switch (_component) {
			// The sine runs from -1 to 1, so the alpha is zero or below for half of each cycle.
			case ApplyComponent.UIPanel:
				((UIPanel)this.gameObject.GetComponent ("UIPanel")).alpha = 
					Mathf.Sin (Time.time * Interval);
				break;
	
			case ApplyComponent.UISprite:
				((UISprite)this.gameObject.GetComponent ("UISprite")).alpha = 
					Mathf.Sin (Time.time * Interval);
				break;
	
			case ApplyComponent.None:
			default:
				break;
			}
		}
	}
}
