// Stand-in for NGUI (2.x): UIRoot (the UI's virtual screen height) and UICamera (the touch being handled).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// The height the UI is laid out for: the fixed height (the build is a mobile one), or the screen's within the limits.
	public int activeHeight
	{
		get
		{
			// FixedSizeOnMobiles fixes it everywhere here; NGUI, on mobiles only.
			if (scalingStyle != Scaling.PixelPerfect) return manualHeight;
			int height = Screen.height;
			return height < minimumHeight ? minimumHeight : height > maximumHeight ? maximumHeight : height;
		}
	}
}

public class UICamera : MonoBehaviour
{
	/// The touch being handled (-1: the mouse), where it last was, and the camera that saw it.
	public static int currentTouchID = -1;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static Camera currentCamera;

	public static Camera mainCamera
	{
		get { return Camera.main; }
	}
}
