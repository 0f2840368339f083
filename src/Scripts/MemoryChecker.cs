using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/** 
 * メモリ切れの検知 仮実装
 */
public class MemoryChecker : MonoBehaviour
{
	private class MemoryInfo
	{
		public int UsedMemorySize;
		public int AvailableUseMemorySize;
		public int MaxMemorySize;
		public float MaxMemoryTime;
		public int MinMemorySize;
		public float MinMemoryTime;
		
		public MemoryInfo ()
		{
			UsedMemorySize = 0;
			AvailableUseMemorySize = 0;
			MaxMemorySize = 0;
			MaxMemoryTime = 0f;
			MinMemorySize = int.MaxValue;
			MinMemoryTime = 0f;
		}
	}

	public float TimeSpan = 0.5f;
	public int BufferSize = 100;
	public float UseRatio = 0.5f;
	public float DalvikRatio = 0.8f;
	public int AllocSize = 50;
	public int DalvikSize = 8;
	public string DisplayWord = string.Empty;

	public const string ERR_CODE_USE_MEMORY = "001";
	public const string ERR_CODE_DALVIK_MEMORY = "002";
	public bool IsMemoryCheckerDebug;
	
	private int _checkCount;
	private int _fixUpdateCount;
	private bool _isDitailDisp;
	private MemoryInfo _current;
	private float _fps;
	private float _timer;
	private bool _isUpdateFPSFlag;
	private bool _isUpdateMaxTimeFlag;
	private bool _isUpdateMinTimeFlag;
	private Dictionary<string, MemoryInfo> _memoryData;
	private NsPlugin.MemoryData _data;
	public static bool _isDalvikMemoryCaution;
	private Dictionary<string, bool> _miniGameFlags;
	private GameObject _popUpWindowClone;
	
	private List<byte[]> _buffers;
	private bool _debugButtonDisp = false;
	private GUIStyle _memoryAreaStyle;
	private GUIStyle _buttonStyle;
	private GUIStyle _debugStyle;
	private GUIStyleState _memoryAreaState;
	private GUIStyleState _buttonStateNormal;
	private GUIStyleState _buttonStateActive;
	private GUIStyleState _debugStateNormal;
	private GUIStyleState _debugStateActive;
	public static bool _isUseMemoryCaution = false;
	
	private void Start ()
	{
		Destroy (gameObject);
	}
	
	private void CheckSceneNameCreate ()
	{
		_miniGameFlags = new Dictionary<string, bool> ();
		_miniGameFlags.Add (Config.SceneList.Mypage.ToString (), false);
		_miniGameFlags.Add (Config.SceneList.StoryResult.ToString (), false);
		_miniGameFlags.Add (Config.SceneList.TownMap.ToString (), true);
	}

	private void OnGUI ()
	{
		if (GUI.Button (new Rect (0, 0, 65, 30), string.Empty)) {
			_isDitailDisp = !_isDitailDisp; 
		}
		
		if (_isUpdateFPSFlag) {
			_fps = 1f / Time.deltaTime;
			_isUpdateFPSFlag = false;
		}
		
		if (_isUpdateMaxTimeFlag) {
			_current.MaxMemoryTime = _timer;
			_isUpdateMaxTimeFlag = false;
		}
		
		if (_isUpdateMinTimeFlag) {
			_current.MinMemoryTime = _timer;
			_isUpdateMinTimeFlag = false;
		}
		
		if (_isDitailDisp) {
			GUI.Label (new Rect (0f, Screen.height - 185, Screen.width, 85f), string.Format ("使用中:{0} / {1}MB ({2})", _current.UsedMemorySize.ToString ().PadLeft (4), 
                            _current.AvailableUseMemorySize.ToString ().PadLeft (4), _data.Threshold.ToString().PadLeft(4)), _memoryAreaStyle);
			
			GUI.Label (new Rect (0f, Screen.height - 100, Screen.width, 80f), string.Format ("{0}fps", _fps.ToString ("0.0")), _memoryAreaStyle);
			
			if(IsMemoryCheckerDebug)
			{
				string activeButtonStr = _debugButtonDisp ? "ON" : "OFF";
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - 180, 115, 75f), "デバッグ\n" + activeButtonStr, _debugStyle)) {
					_debugButtonDisp = !_debugButtonDisp; 
				}
			}
			if (_debugButtonDisp) {
				if (GUI.Button (new Rect (Screen.width - 360, Screen.height - 100, 115f, 75f), "Dalvik\n" + DalvikSize + "MB Alloc", _debugStyle)) {
					DalvikAlloc (DalvikSize);
				}
				if (GUI.Button (new Rect (Screen.width - 240, Screen.height - 100, 115f, 75f), "Main\n" + AllocSize + "MB Alloc", _debugStyle)) {
					DebugAlloc (AllocSize); 
				}
			}
			if (GUI.Button (new Rect (Screen.width - 120, Screen.height - 100, 115f, 75f), "ログ出力", _buttonStyle)) {
				AdbOutput (); 
			}
		}
	}
	
	private void Update ()
	{
		_timer += Time.deltaTime;
	}
	
	private void OnLevelWasLoaded ()
	{
		_timer = 0f;
		if (_memoryData.ContainsKey (Application.loadedLevelName)) {
			_memoryData.TryGetValue (Application.loadedLevelName, out _current);
		} else {
			_current = new MemoryInfo ();
			_memoryData.Add (Application.loadedLevelName, _current);
		}
		if (_miniGameFlags.ContainsKey (Application.loadedLevelName)) {
			CheckOutOfMemory ();
		}
	}
	
	private void FixedUpdate ()
	{
		if (!_isDitailDisp) {
			return;
		}
		
		_fixUpdateCount++;
		if (_fixUpdateCount == _checkCount) {
			NsPlugin plugin = gameObject.GetComponent<NsPlugin> ();
			_data = plugin.GetMemoryInfo (BufferSize, UseRatio, DalvikRatio);
			
			_current.UsedMemorySize = (int)_data.TotalUse;
			
			if (_current.UsedMemorySize != 0 && _current.UsedMemorySize > _current.MaxMemorySize) {
				_current.MaxMemorySize = _current.UsedMemorySize;
				_isUpdateMaxTimeFlag = true;
			}
			
			if (_current.UsedMemorySize != 0 && _current.UsedMemorySize < _current.MinMemorySize) {
				_current.MinMemorySize = _current.UsedMemorySize;
				_isUpdateMinTimeFlag = true;
			}
#if UNITY_ANDROID
			_current.AvailableUseMemorySize = SystemInfo.systemMemorySize;
#else
			_current.AvailableUseMemorySize = 512;
#endif
			_isUpdateFPSFlag = true;
			_fixUpdateCount = 0;
		}
	}
	
	private void AdbOutput ()
	{
		print ("MEMORY_DATA, シーン名, 最小サイズ(MB), 最大サイズ(MB), 最小時刻(s), 最大時刻(s)");
		foreach (string sceneName in _memoryData.Keys) {
			MemoryInfo info = _memoryData [sceneName];
			print (string.Format ("MEMORY_DATA, {0}, {1}, {2}, {3}, {4}", sceneName, info.MinMemorySize, info.MaxMemorySize, System.Convert.ToInt32 (info.MinMemoryTime), System.Convert.ToInt32 (info.MaxMemoryTime))); 
		}
	}
	
	private void CheckOutOfMemory ()
	{
		NsPlugin plugin = gameObject.GetComponent<NsPlugin> ();
		if (!plugin) {
			Debug.Log ("[MemoryChecker] NsPlugin not found!!");
			return;
		}
		_data = plugin.GetMemoryInfo (BufferSize, UseRatio, DalvikRatio);
		if (_data.IsMemoryOver && !_isUseMemoryCaution) {
			_isUseMemoryCaution = true;
			CreateWarningPopUp (ERR_CODE_USE_MEMORY);
		} else if (_data.IsDarvikOver && !_isDalvikMemoryCaution) {
			_isDalvikMemoryCaution = true;
			CreateWarningPopUp (ERR_CODE_DALVIK_MEMORY);
		}
	}
	
	private void DebugAlloc (int size)
	{
		if (_isDitailDisp) {
			_buffers.Add (new byte[size * 1048576]);
		}
	}
	
	private void DalvikAlloc (int size)
	{
		if (_isDitailDisp) {
			gameObject.GetComponent<NsPlugin> ().OutputMemoryInfo (size);
		}
	}
	
	private void CreateWarningPopUp (string errCode)
	{
		if (!_popUpWindowClone) {
			_popUpWindowClone = Instantiate (Resources.Load ("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
			_popUpWindowClone.layer = 0;
			if (!_miniGameFlags [Application.loadedLevelName]) {
				_popUpWindowClone.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
				_popUpWindowClone.transform.localPosition = new Vector3 (0f, 0f, -300f);
				_popUpWindowClone.transform.localScale = new Vector3 (1, 1, 1);
			} else {
				if (Camera.main.orthographic) {
					_popUpWindowClone.transform.parent = Camera.main.transform;
					_popUpWindowClone.transform.localPosition = Vector3.zero;
					_popUpWindowClone.transform.position += new Vector3 (0f, 0f, 7f);
					_popUpWindowClone.transform.localScale = (Vector3.one) * ((Camera.main.orthographicSize * 0.01f) / 4f);
				} else {
					_popUpWindowClone.transform.parent = Camera.main.transform;
					_popUpWindowClone.transform.localPosition = Vector3.zero;
					_popUpWindowClone.transform.position += new Vector3 (0f, 0f, Camera.main.near + 7f + ((60f - Camera.main.fieldOfView) / 60f));
					_popUpWindowClone.transform.localScale = (Vector3.one) * ((Camera.main.fieldOfView * 0.01f) / 60f);
				}
			}
			_popUpWindowClone.name = "OOMEWarningPopUpWindow";
		}

		if (DisplayWord == string.Empty) {
			DisplayWord = "※注意※\n\nメモリ容量不足により\n強制終了の恐れがあります\n\n端末を再起動してから\nプレイしてください\n\n";
		}
		_popUpWindowClone.SendMessage ("PULabel", DisplayWord + "CODE : " + errCode + "\n\n");
		_popUpWindowClone.SendMessage ("CloseButtonDelete");
		_popUpWindowClone.SendMessage ("PUOkButtonMethodSetter", "OnClickOkButtonWarningPopUp");
		_popUpWindowClone.SendMessage ("PUOkButton", gameObject);
		_popUpWindowClone.SendMessage ("SetSize", "Medium");
		_popUpWindowClone.SendMessage ("Active", true);
		StartCoroutine (SendAlertInfoToServer (errCode));
	}
	
	private void OnClickOkButtonWarningPopUp ()
	{
		_popUpWindowClone.SendMessage ("Close");
	}

	private IEnumerator SendAlertInfoToServer (string errCode)
	{
		string reportURL = "http://memory-report.example/memory_caution_api.php";
		string textToSend = "[ErrorCode" + errCode + "]: " + "NS_ID ->" + PlayerPrefs.GetString ("nsid") +
						   " phone ->" + SystemInfo.deviceModel.ToString () +
						   " Device_OS ->" + SystemInfo.operatingSystem.ToString () +
						   " SystemMemorySize ->" + SystemInfo.systemMemorySize.ToString () +
						   " TotalPss ->" + _data.TotalUse.ToString () +
						   " DalvikTotal ->" + _data.DalvikTotal.ToString () +
						   " DalvikKeep ->" + _data.DalvikKeep.ToString ();
		WWW www = new WWW (reportURL, Encoding.ASCII.GetBytes (textToSend));
		//サーバーから返答が来るまで待機
		yield return www;
	}
}
