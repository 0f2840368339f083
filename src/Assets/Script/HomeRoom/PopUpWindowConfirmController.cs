/*
 * Shows a confirmation dialog that reports the answer back to its caller. SetParam reads a
 * dictionary keyed by E_INPUT: the caller object, the method names to call back and the three
 * label texts. The dialog grows from zero scale in 0.1 steps. Each answer button sends its method
 * name to the caller and marks the dialog to be destroyed on the next Update.
 */
using UnityEngine;
using System.Collections;


public class PopUpWindowConfirmController : MonoBehaviour
{
    #region public enum
    /// <summary>
    /// These are the keys of SetParam's dictionary. Each value is cast directly: PARENT_OBJECT to
    /// GameObject and every other key to string.
    /// </summary>
    public enum E_INPUT
    {
        PARENT_OBJECT,
        POSITIVE_METHOD_NAME,
        NEGATIVE_METHOD_NAME,
        POSITIVE_BUTTON_TEXT,
        NEGATIVE_BUTTON_TEXT,
        TEXT,
    }
    #endregion

    #region vals
    GameObject _parentObject;
    string _sendMessagePositive;
    string _sendMessageNegative;

    private enum E_STATUS
	{
		START,
		STAY,
		FINISH,
	}

	E_STATUS _status;

	private const float SCALE_CHANGE_SPAN = 0.01f;
	private const float SCALE_MAX = 1.0f;
	private float _scale;
	private float _scaleChangeTimer;
    #endregion

    #region unity event
	// Use this for initialization
    void Awake()
    {
		_status = E_STATUS.START;
		_scale = 0.0f;
		_scaleChangeTimer = 0.0f;
		transform.localScale = new Vector3(_scale, _scale, 1);
    }
	
	// Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
	void Update ()
    {
 		switch(_status)
		{
		case E_STATUS.START:
			
			ScaleExpand();
			break;
			
		case E_STATUS.STAY:
			
			break;

		case E_STATUS.FINISH:
			Destroy(gameObject);
			break;
			
		}
	}
    #endregion

    #region local function
    private void ScaleExpand()
    {
		if ( _scale < SCALE_MAX )
		{
			_scaleChangeTimer += Time.deltaTime;
			
			if ( _scaleChangeTimer >= SCALE_CHANGE_SPAN )
			{
				_scaleChangeTimer = 0.0f;
				
				_scale += 0.1f;
				
				transform.localScale = new Vector3(_scale, _scale, 1);
			}
		}
		else
		{
			_status = E_STATUS.STAY;
		}
	}
    #endregion

    #region public function
    public void Close()
    {
		_status = E_STATUS.FINISH;
	}

	/// <summary>
	/// パラメータを受けて自分の設定を保持する
	/// </summary>
    public void SetParam(IDictionary dictionary)
    {
        _parentObject = (GameObject)dictionary[E_INPUT.PARENT_OBJECT];
        _sendMessagePositive = (string)dictionary[E_INPUT.POSITIVE_METHOD_NAME];
        _sendMessageNegative = (string)dictionary[E_INPUT.NEGATIVE_METHOD_NAME];

		// The prefab must keep the children Confirm/LabelText,
		// Confirm/ButtonPositive/LabelPositive and Confirm/ButtonNegative/LabelNegative; a missing
		// child throws here.
		UILabel labelText = transform.FindChild("Confirm").FindChild("LabelText").gameObject.GetComponent<UILabel>();
        UILabel labelPositive = transform.FindChild("Confirm").FindChild("ButtonPositive").FindChild("LabelPositive").gameObject.GetComponent<UILabel>();
        UILabel labelNegative = transform.FindChild("Confirm").FindChild("ButtonNegative").FindChild("LabelNegative").gameObject.GetComponent<UILabel>();

        labelText.text = (string)dictionary[E_INPUT.TEXT];
        labelPositive.text = (string)dictionary[E_INPUT.POSITIVE_BUTTON_TEXT];
        labelNegative.text = (string)dictionary[E_INPUT.NEGATIVE_BUTTON_TEXT];
    }

    public void OnButtonPositive()
    {
		// Without a parent the button does nothing and the dialog stays open, so SetParam must run
		// before the dialog can be answered.
		if (null != _parentObject)
		{
            // The callback is sent first; the dialog is destroyed on the following Update.
            _parentObject.SendMessage(_sendMessagePositive);
			_status = E_STATUS.FINISH;
		}
    }

    public void OnButtonNegative()
    {
		if (null != _parentObject)
		{
            _parentObject.SendMessage(_sendMessageNegative);

			_status = E_STATUS.FINISH;
		}
    }
    #endregion
}
