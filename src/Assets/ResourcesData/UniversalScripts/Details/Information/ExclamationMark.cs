/*
 * Swings a badge transform back and forth about a pivot in repeated bursts, then rests until
 * restarted or stopped. AnimationStart shows the badge and enables the component so that Update
 * runs. Update alternates between two states: ANIMATION plays a decaying oscillation, and INTERVAL
 * waits interval seconds before replaying. AnimationStop hides the badge and disables the
 * component. Initialize resets the shared timer, amplitude and speed before each burst.
 */
using UnityEngine;

namespace Information {
	public class ExclamationMark : MonoBehaviour {

		[SerializeField]
		private Transform exclamationMark;

		[SerializeField]
		private Transform basePositionObject;

		[SerializeField]
		private GameObject background;

		private readonly Vector3 offSetExclamationPosition = new Vector3(-2f, 2.5f, -5f);
		public float offSetSpeed;
		private float speed;
		public float accele;
		private float timeCount;
		public float threshold;
		public float offSetAmplitude;
		private float amplitude;
		[SerializeField]
		private float interval;

		private ExclamationMark.State state = ExclamationMark.State.OFF;

		private Vector3 baseToMark = Vector3.zero;

		[SerializeField]
		private float MAX_RADIAN = 45.0f;
		public float attenuation = 0.9f;

		private enum State {
			INTERVAL,
			ANIMATION,
			OFF
		}

		public float Interval{
			get{
				return interval;
			}
			set{
				if(value < 0){
					value = 0;
				}
				interval = value;
			}
		}

		private void Awake(){
			exclamationMark.gameObject.SetActive(false);
			basePositionObject.gameObject.SetActive(false);
			// Disabled until AnimationStart, so Update does not run while the badge is hidden.
			enabled = false;
		}

		private void Update(){
			if(state == State.INTERVAL){
				if(timeCount > interval){
					state = State.ANIMATION;
					Initialize ();
				}else{
					timeCount += Time.deltaTime;
				}
			}else if(state == State.ANIMATION){
				// The angle is the cosine of the scaled timer times the decaying amplitude. Euler
				// takes degrees, so with MAX_RADIAN at 45 and amplitude 1 the first swing is 45
				// degrees. Rotating baseToMark keeps the mark circling the base point.
				float degree	= MAX_RADIAN * Mathf.Cos (timeCount) * amplitude;
				Quaternion quar = Quaternion.Euler(new Vector3(0, 0, degree));
				exclamationMark.localRotation = quar;
				exclamationMark.localPosition = basePositionObject.localPosition + quar * baseToMark;
				// Amplitude decays per frame, not per second. Starting from 1 with attenuation 0.9
				// and threshold 0.1, it stops after 22 frames, since 0.9^22 is about 0.098.
				if(amplitude > threshold){
					amplitude *= attenuation;
					timeCount += Time.deltaTime * speed;
					speed += accele;
				}else{
					exclamationMark.localRotation = Quaternion.Euler(Vector3.zero);
					exclamationMark.localPosition = basePositionObject.localPosition + baseToMark;
					timeCount = 0;
					state = State.INTERVAL;
				}
			}
		}

		public void AnimationStart(){
			if(!exclamationMark.gameObject.activeSelf){
				exclamationMark.gameObject.SetActive(true);
			}
			if(!background.activeSelf){
				background.SetActive(true);
			}
			// Only the first call after a stop starts a burst; repeated calls while running leave
			// the swing alone.
			if(!enabled){
				enabled = true;
				state = State.ANIMATION;
				baseToMark = offSetExclamationPosition - basePositionObject.localPosition;
				Initialize ();
			}
		}

		public void AnimationStop(){
			state = State.OFF;
			exclamationMark.localRotation = Quaternion.Euler(Vector3.zero);
			exclamationMark.localPosition = offSetExclamationPosition;
			if(exclamationMark.gameObject.activeSelf){
				exclamationMark.gameObject.SetActive(false);
			}
			if(background.activeSelf){
				background.SetActive(false);
			}
			if(enabled){
				enabled = false;
			}
		}

		private void Initialize(){
			timeCount 	= 0;
			amplitude	= offSetAmplitude;
			speed		= offSetSpeed;
		}
	
	}
}
