// Stand-in for FingerGestures: the gesture objects that its recognizers hand to OnTap/OnLongPress/OnPinch. Nothing here
// recognises touches; a caller or test builds the gesture and sends it as the recognizer would.
using UnityEngine;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

public class Gesture
{
	public Vector2 Position;
}

public class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase;
}

public class TapGesture : Gesture
{
}

public class LongPressGesture : Gesture
{
}

public class PinchGesture : ContinuousGesture
{
	public float Delta;
}
