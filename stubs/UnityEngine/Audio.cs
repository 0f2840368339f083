// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener — sound is a device: a source "plays" for its clip's length on game time, and nothing is heard.
namespace UnityEngine
{
	/// <summary>
	/// length is always 0 here; Unity's gives the clip's duration.
	/// </summary>
	public class AudioClip : Object
	{
		/// <summary>Blank sound: no samples.</summary>
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		float playEnd = -1f;
		float shotEnd = -1f;
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return (playing && (loop || Time.time < playEnd)) || Time.time < shotEnd; }
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			playEnd = Time.time + clip.length;
		}

		public void Stop()
		{
			playing = false;
			shotEnd = -1f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null && Time.time + clip.length > shotEnd) shotEnd = Time.time + clip.length;
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
