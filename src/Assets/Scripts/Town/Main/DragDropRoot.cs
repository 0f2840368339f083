using UnityEngine;

/// <summary>
/// ドラッグ＆ドロップ用
/// </summary>
public class DragDropRoot : MonoBehaviour 
{
	/// <summary>
	/// Static, so it holds the transform of the last instance to run Awake.
	/// </summary>
	public static Transform root; 
	
	/// <summary>
	/// Awake
	/// </summary>
	private void Awake() 
	{
		root = gameObject.transform;
	}
}
