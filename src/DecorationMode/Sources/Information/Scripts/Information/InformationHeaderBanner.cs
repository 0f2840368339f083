/*
 * Turns press state changes into separate press and release messages. mPress remembers the last
 * state, so only a change sends a message, and a release is sent only after a press. While
 * disabled it still tracks the state but sends nothing.
 */
using UnityEngine;

public class InformationHeaderBanner : MonoBehaviour
{
	[SerializeField]
	public GameObject targetOnRelease;
	[SerializeField]
	public string functionNameOnRelease = string.Empty;
	[SerializeField]
	public GameObject targetOnPress;
	[SerializeField]
	public string functionNameOnPress = string.Empty;

	bool mPress = false;

	private bool isFuncName(string name)
	{
		if(name == null || name.Equals(string.Empty)) {
			return false;
		}
		return true;
	}

	public void OnPress (bool isPress)
	{
		if(enabled && mPress && !isPress && targetOnRelease != null && isFuncName(functionNameOnRelease)) {
			targetOnRelease.SendMessage(functionNameOnRelease);
		}

		if(enabled && !mPress && isPress && targetOnPress != null && isFuncName(functionNameOnPress)) {
			targetOnPress.SendMessage(functionNameOnPress);
		}

		if(mPress && !isPress) {
			mPress = false;
		} else if(!mPress && isPress) {
			mPress = true;
		}
	}
}
