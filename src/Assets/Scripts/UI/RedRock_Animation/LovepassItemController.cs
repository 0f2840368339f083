/*
 * Fills one exchange-list item from a dictionary keyed by Param values and passes a buy click to
 * the ShortageLovepassControler on a given base object. SetParam must run with non-empty data
 * before OnClickBuyButton, because it stores the base object, exchange id and name that the click
 * uses.
 */
using UnityEngine;
using System;
using System.Collections;


public class LovepassItemController : MonoBehaviour {
	
    public enum Param
    {
        ExchangeID = 0,
        Name ,
        Info ,
        Avatar,
        AvatarRoom,
        Count,
        Effect,
    }

	GameObject _objLavelName;
	GameObject _objLavelInfo;

	private int _exchengeID;
	private string _itemName;

	System.Collections.IDictionary _dic;

	GameObject _objBase;

	// Use this for initialization
	void Start () {
		
		this._objLavelName = 
			this.gameObject.transform.FindChild ("ItemName").gameObject;
		
		this._objLavelInfo = 
			this.gameObject.transform.FindChild ("ItemInfo").gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetParam( System.Collections.IDictionary aDic , GameObject aBase ){

		// An empty dictionary only logs a message and leaves any earlier values in place.
		if (aDic.Count > 0) {
			
			this._objBase = aBase;

			// SetParam can run before Start has cached the labels, so each label is looked up here
			// if it is still unset.
			if(!_objLavelName )
			{
				this._objLavelName = 
					this.gameObject.transform.FindChild ("ItemName").gameObject;
			}
			
			if(!_objLavelInfo )
			{
				this._objLavelInfo = 
					this.gameObject.transform.FindChild ("ItemInfo").gameObject;
			}

			_dic = aDic;

			_objLavelName.transform.GetComponent<UILabel>().text = 
				System.Convert.ToString( _dic[Param.Name] );

			_objLavelInfo.transform.GetComponent<UILabel>().text = 
				System.Convert.ToString( _dic[Param.Info] );

			_exchengeID = System.Convert.ToInt32( _dic[Param.ExchangeID] );

			_itemName = System.Convert.ToString( _dic[Param.Name] );
			


		} else {
		
			Debug.Log("not data !! >>>>>>>>>>>>>>>>>>>>>>");
		
		}
	
	
	}


	public void OnClickBuyButton()
	{
		this._objBase.GetComponent<ShortageLovepassControler> ().ExchangeStart (this._exchengeID , this._itemName);
	}


	
}
