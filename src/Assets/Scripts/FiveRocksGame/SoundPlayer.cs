/// <summary>
/// Plays sound effects and looping background music through two GameObjects, each created on first
/// use with one AudioSource. A name-keyed registry of AudioClipInfo entries decides which path each
/// name takes. Play dispatches on the type stored for a name. For a name not yet registered, Play
/// spawns a SoundPlayerResourceReader, which loads the file, registers it through AddAudioClipInfo
/// and calls Play again. PlayBGM is a coroutine that cross-fades to a new track, then unloads the
/// previous track and other BGM clips. Volumes start from PlayerPrefs, change through the setters
/// and are pushed onto a source when Play uses it.
/// </summary>
public class SoundPlayer
{
	public const string GAMEOBJECT_SE = "SEPlayer";
	public const string GAMEOBJECT_BGM = "BGMPlayer";
	/// <summary>
	/// Formats the name of the temporary GameObject that hosts a reader, so a sound named "a01"
	/// gives "LocalFileReader(a01)".
	/// </summary>
	public const string GAMEOBJECT_READER_FORMAT = "LocalFileReader({0})";
	public string SoundName;
	public class AudioClipInfo
	{
		public string resourceName;
		public UnityEngine.AudioClip clip;
		public SoundPlayer.UseType type;
		public AudioClipInfo(string aResourceName, SoundPlayer.UseType aTtype, UnityEngine.AudioClip aClip)
		{
			this.resourceName = aResourceName;
			this.type = aTtype;
			this.clip = aClip;
			return;
		}
	}
	/// <summary>
	/// Values start at 1, so isLoad and SetLoadFlag subtract 1 to map SE, BGM and ExclusiveSE to
	/// loading slots 0, 1 and 2.
	/// </summary>
	public enum UseType
	{
		SE = 1,
		BGM,
		ExclusiveSE
	}
	private UnityEngine.GameObject _se_player;
	private UnityEngine.GameObject _bgm_player;
	private UnityEngine.AudioSource _se_source;
	private UnityEngine.AudioSource _bgm_source;
	private float _se_volume;
	private float _bgm_volume;
	/// <summary>
	/// The entry currently assigned to the BGM source. It is compared by reference to avoid
	/// restarting the same track, and Stop sets it back to null.
	/// </summary>
	private SoundPlayer.AudioClipInfo _bgm_playing;
	public string BGMNname;
	public bool IsLoaded = true;
	private System.Collections.Generic.Dictionary<string, SoundPlayer.AudioClipInfo> _audio_clips = new System.Collections.Generic.Dictionary<string, SoundPlayer.AudioClipInfo>();
	/// <summary>
	/// Holds one pending-load flag per UseType, indexed by the enum value minus 1. Any value
	/// outside 1 to 3 falls out of range.
	/// </summary>
	private bool[] loading = new bool[3];
	public bool isSEPlaying
	{
		get
		{
			bool result = false;
			// The Unity object conversion is false until Play has created the SE source, so this
			// reports false instead of throwing.
			if (this._se_source)
			{
				result = this._se_source.isPlaying;
			}
			return result;
		}
	}
	public SoundPlayer()
	{
		// Missing keys give 0, so both volumes are 0 until a preference is saved or a setter is
		// called.
		this._se_volume = UnityEngine.PlayerPrefs.GetFloat("se_bolume");
		this._bgm_volume = UnityEngine.PlayerPrefs.GetFloat("bgm_bolume");
		for (int i = 0; i < this.loading.Length; i++)
		{
			this.loading[i] = false;
		}
	}
	/// <summary>
	/// Builds a fresh instance on every call, so registered clips and player objects are not shared
	/// between callers.
	/// </summary>
	public static SoundPlayer GetInstance()
	{
		return new SoundPlayer();
	}
	/// <summary>
	/// Registers the clip under its resource name. An existing key keeps its first entry, and a
	/// type outside the three enum values is only logged.
	/// </summary>
	public void AddAudioClipInfo(string aResourceName, SoundPlayer.UseType aTtype, UnityEngine.AudioClip aClip)
	{
		if (this._audio_clips.ContainsKey(aResourceName))
		{
			return;
		}
		switch (aTtype)
		{
		case SoundPlayer.UseType.SE:
			this._audio_clips.Add(aResourceName, new SoundPlayer.AudioClipInfo(aResourceName, aTtype, aClip));
			break;
		case SoundPlayer.UseType.BGM:
			this._audio_clips.Add(aResourceName, new SoundPlayer.AudioClipInfo(aResourceName, aTtype, aClip));
			break;
		case SoundPlayer.UseType.ExclusiveSE:
			this._audio_clips.Add(aResourceName, new SoundPlayer.AudioClipInfo(aResourceName, aTtype, aClip));
			break;
		default:
			UnityEngine.Debug.Log("type not found : " + aTtype.ToString());
			break;
		}
	}
	/// <summary>
	/// Works like the overload above, except the lookup key can differ from the path that PlayBGM
	/// later passes to Resources.Load.
	/// </summary>
	public void AddAudioClipInfo(string keyName, string aResourceName, SoundPlayer.UseType aTtype, UnityEngine.AudioClip aClip)
	{
		if (this._audio_clips.ContainsKey(keyName))
		{
			return;
		}
		switch (aTtype)
		{
		case SoundPlayer.UseType.SE:
			this._audio_clips.Add(keyName, new SoundPlayer.AudioClipInfo(aResourceName, aTtype, aClip));
			break;
		case SoundPlayer.UseType.BGM:
			this._audio_clips.Add(keyName, new SoundPlayer.AudioClipInfo(aResourceName, aTtype, aClip));
			break;
		case SoundPlayer.UseType.ExclusiveSE:
			this._audio_clips.Add(keyName, new SoundPlayer.AudioClipInfo(aResourceName, aTtype, aClip));
			break;
		default:
			UnityEngine.Debug.Log("type not found : " + aTtype.ToString());
			break;
		}
	}
	/// <summary>
	/// Must be run as a coroutine. An empty name stops all playback, and an unregistered name is
	/// only logged, without starting a load.
	/// </summary>
	public System.Collections.IEnumerator PlayBGM(string sound)
	{
		if (sound == string.Empty)
		{
			this.Stop();
			yield break;
		}
		if (!this._audio_clips.ContainsKey(sound))
		{
			UnityEngine.Debug.Log("not register : " + sound);
			yield break;
		}
		SoundPlayer.AudioClipInfo audioClipInfo = this._audio_clips[sound];
		if (this._bgm_player == null)
		{
			this._bgm_player = new UnityEngine.GameObject(SoundPlayer.GAMEOBJECT_BGM);
			this._bgm_source = this._bgm_player.AddComponent<UnityEngine.AudioSource>();
			this._bgm_source.loop = true;
		}
		// A reference to the same entry means the track is already current, so nothing is reloaded
		// or restarted.
		if (this._bgm_playing == audioClipInfo)
		{
			yield break;
		}
		// Reloads the clip from Resources on every switch, replacing any clip that
		// AddAudioClipInfo stored for this entry.
		audioClipInfo.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load(audioClipInfo.resourceName, typeof(UnityEngine.AudioClip));
		if (this._bgm_source.isPlaying)
		{
			float targetVolume = UnityEngine.PlayerPrefs.GetFloat("bgm_bolume");
			float startVolume = this._bgm_source.volume;
			// Each fade lasts about 0.2 s. At 60 frames per second, progress grows by about 0.083
			// per frame, so each loop runs about 12 frames.
			float fadeSpeed = 1f / 0.2f;
			for (float progress = 0f; progress < 1f; progress += UnityEngine.Time.deltaTime * fadeSpeed)
			{
				this._bgm_source.volume = UnityEngine.Mathf.Lerp(startVolume, 0f, progress);
				yield return null;
			}
			// The fade-out loop exits with progress just under 1, so the fade-in starts from
			// whatever volume it left behind.
			startVolume = this._bgm_source.volume;
			this._bgm_source.clip = audioClipInfo.clip;
			this._bgm_source.Play();
			for (float progress = 0f; progress < 1f; progress += UnityEngine.Time.deltaTime * fadeSpeed)
			{
				this._bgm_source.volume = UnityEngine.Mathf.Lerp(startVolume, targetVolume, progress);
				yield return null;
			}
		}
		else
		{
			// With nothing playing there is no fade, and the source keeps its current volume.
			this._bgm_source.clip = audioClipInfo.clip;
			this._bgm_source.Play();
		}
		// Must run before _bgm_playing is reassigned, because at this point it still refers to the
		// previous track, whose clip is the one unloaded.
		this.UnloadCurrentBGM();
		this._bgm_playing = audioClipInfo;
		this.UnloadExtraBGM();
	}
	/// <summary>
	/// Unloads the clip of every BGM entry except the current one and the entry keyed by the
	/// current file name plus ".mp3".
	/// </summary>
	public void UnloadExtraBGM()
	{
		if (this._bgm_playing != null)
		{
			// A resourceName of "Sound/title" gives the key "title.mp3".
			string text = System.IO.Path.GetFileName(this._bgm_playing.resourceName) + ".mp3";
			System.Collections.Generic.Dictionary<string, SoundPlayer.AudioClipInfo>.Enumerator enumerator = this._audio_clips.GetEnumerator();
			while (enumerator.MoveNext())
			{
				System.Collections.Generic.KeyValuePair<string, SoundPlayer.AudioClipInfo> current = enumerator.Current;
				if (current.Key != text && current.Value.type == SoundPlayer.UseType.BGM && current.Value != this._bgm_playing)
				{
					if (current.Value.clip != null)
					{
						UnityEngine.Resources.UnloadAsset(current.Value.clip);
					}
				}
			}
		}
	}
	public void UnloadCurrentBGM()
	{
		if (this._bgm_playing != null)
		{
			// Also unloads an entry keyed by the same file name plus ".mp3", so a registered copy
			// under that key is released too.
			if (this._audio_clips.ContainsKey(System.IO.Path.GetFileName(this._bgm_playing.resourceName) + ".mp3"))
			{
				UnityEngine.Resources.UnloadAsset(this._audio_clips[System.IO.Path.GetFileName(this._bgm_playing.resourceName) + ".mp3"].clip);
			}
			UnityEngine.Resources.UnloadAsset(this._bgm_playing.clip);
		}
	}
	/// <summary>
	/// Returns false only when the name was unregistered and a background load was started instead.
	/// addUseTtype sets only the type for that load; for registered names, the stored type decides.
	/// </summary>
	public bool Play(string sound, SoundPlayer.UseType addUseTtype = SoundPlayer.UseType.ExclusiveSE)
	{
		if (sound == string.Empty)
		{
			this.Stop();
			return true;
		}
		if (!this._audio_clips.ContainsKey(sound))
		{
			UnityEngine.GameObject gameObject = new UnityEngine.GameObject(string.Format(SoundPlayer.GAMEOBJECT_READER_FORMAT, sound));
			SoundPlayerResourceReader soundPlayerResourceReader = gameObject.AddComponent<SoundPlayerResourceReader>();
			// Set before ReadStart, which clears it again on every outcome.
			this.SetLoadFlag(true, addUseTtype);
			soundPlayerResourceReader.ReadStart(sound, addUseTtype, this);
			UnityEngine.Debug.Log("not register : " + sound);
			return false;
		}
		SoundPlayer.AudioClipInfo audioClipInfo = this._audio_clips[sound];
		switch (audioClipInfo.type)
		{
		case SoundPlayer.UseType.SE:
			UnityEngine.Debug.Log("info.clip.name:" + audioClipInfo.clip.name);
			if (this._se_player == null)
			{
				this._se_player = new UnityEngine.GameObject("SEPlayer");
				this._se_source = this._se_player.AddComponent<UnityEngine.AudioSource>();
			}
			this.InitSEVolume();
			this._se_source.PlayOneShot(audioClipInfo.clip);
			break;
		case SoundPlayer.UseType.BGM:
			if (this._bgm_player == null)
			{
				this._bgm_player = new UnityEngine.GameObject("BGMPlayer");
				this._bgm_source = this._bgm_player.AddComponent<UnityEngine.AudioSource>();
				this._bgm_source.loop = true;
			}
			this.InitBGMVolume();
			// Switching tracks here stops the old one outright, with no fade and no clip unloading
			// as PlayBGM does.
			if (this._bgm_playing != audioClipInfo)
			{
				if (this._bgm_source.isPlaying)
				{
					this._bgm_source.Stop();
				}
				this._bgm_source.clip = audioClipInfo.clip;
				this._bgm_source.Play();
				this._bgm_playing = audioClipInfo;
			}
			break;
		case SoundPlayer.UseType.ExclusiveSE:
			if (this._se_player == null)
			{
				this._se_player = new UnityEngine.GameObject("SEPlayer");
				this._se_source = this._se_player.AddComponent<UnityEngine.AudioSource>();
			}
			this.InitSEVolume();
			// Stops whatever the SE source is playing before the new sound starts.
			this._se_source.Stop();
			UnityEngine.Debug.Log("sound=" + sound);
			// Any name containing "v_" anywhere, not only as a prefix, takes the path through
			// PlayOneShot below.
			if (System.Text.RegularExpressions.Regex.IsMatch(sound, "v_"))
			{
				UnityEngine.Debug.Log("CharaVoice");
				this.PlayOneShot(this._se_source, audioClipInfo.clip);
			}
			else
			{
				UnityEngine.Debug.Log("SoundEffect");
				this._se_source.PlayOneShot(audioClipInfo.clip);
			}
			break;
		default:
			UnityEngine.Debug.Log("type not found : " + audioClipInfo.type.ToString());
			break;
		}
		return true;
	}
	/// <summary>
	/// Returns false without stopping the SE source when no BGM player exists yet, and also when
	/// stopping throws.
	/// </summary>
	public bool Stop()
	{
		if (this._bgm_player == null)
		{
			this.SoundName = string.Empty;
			return false;
		}
		try
		{
			if (this._se_source != null)
			{
				this._se_source.Stop();
			}
			if (this._bgm_source != null)
			{
				this._bgm_source.Stop();
			}
			this.SoundName = string.Empty;
			this._bgm_playing = null;
		}
		catch (System.Exception ex)
		{
			UnityEngine.Debug.Log(ex.Message);
			return false;
		}
		return true;
	}
	public bool ContainsKey(string aKey)
	{
		return this._audio_clips.ContainsKey(aKey);
	}
	public UnityEngine.GameObject GetBGMPlayer()
	{
		return this._bgm_player;
	}
	public UnityEngine.GameObject GetSEPlayer()
	{
		return this._se_player;
	}
	public bool SetBGMVolume(float aVolume)
	{
		// The value is stored even without a source and is applied by InitBGMVolume on the next
		// BGM Play. The result tells whether it took effect immediately.
		this._bgm_volume = aVolume;
		bool result = false;
		if (this._bgm_source)
		{
			this._bgm_source.volume = this._bgm_volume;
			result = true;
		}
		return result;
	}
	public bool SetSEVolume(float aVolume)
	{
		this._se_volume = aVolume;
		bool result = false;
		if (this._se_source)
		{
			this._se_source.volume = this._se_volume;
			result = true;
		}
		return result;
	}
	private void InitBGMVolume()
	{
		if (this._bgm_source)
		{
			this._bgm_source.volume = this._bgm_volume;
		}
	}
	private void InitSEVolume()
	{
		if (this._se_source)
		{
			this._se_source.volume = this._se_volume;
		}
	}
	/// <summary>
	/// Assigns the clip and calls Play, which replaces whatever the source was playing, unlike
	/// AudioSource.PlayOneShot, which layers sounds.
	/// </summary>
	public void PlayOneShot(UnityEngine.AudioSource audioSource, UnityEngine.AudioClip clip)
	{
		audioSource.clip = clip;
		audioSource.Play();
	}
	/// <summary>
	/// True while a reader started for this type has not yet finished.
	/// </summary>
	public bool isLoad(SoundPlayer.UseType type)
	{
		return this.loading[(int)type - 1];
	}
	public void SetLoadFlag(bool flag, SoundPlayer.UseType type)
	{
		this.loading[(int)type - 1] = flag;
	}
}
