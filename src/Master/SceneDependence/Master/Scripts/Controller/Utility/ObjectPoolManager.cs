/*
 * Keeps named GameObjects under one child called ObjectPool and looks them up by name. Awake must
 * run first, because it creates both the dictionary and the pool object. The instantiating
 * overloads clone a prefab or Resources asset into the pool, and AddObjectPool moves an existing
 * object in. GetObject, RemoveObject and SearchObjectPool work on the name key, and a name already
 * pooled is rejected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPoolManager : MonoBehaviour {

	private GameObject _objectPool;
	/// <summary>
	/// Maps each name to its pooled GameObject; the name is the only key, so names must be unique
	/// within the pool.
	/// </summary>
	private IDictionary _objectPoolDic;

	/**********************************************************************
	*	初期化					Awake
	**********************************************************************/
    private void Awake() {
		
		_objectPoolDic = new Dictionary<string, GameObject>();
        
        _objectPool = new GameObject("ObjectPool");
        _objectPool.transform.parent = this.transform;
        // A zero-scaled parent gives every child zero world size, which hides pooled objects
        // without deactivating them.
        _objectPool.transform.localScale = Vector3.zero;
    }

	/**********************************************************************
	*	オブジェクトを生成してオブジェクトプールに登録する	InstantiateAddObjectPool
	**********************************************************************/
	public void InstantiateAddObjectPool(GameObject gameObject){
		
		GameObject instanceObject = (GameObject)Instantiate(gameObject,Vector3.zero,Quaternion.identity);
		
		instanceObject.transform.parent = this._objectPool.transform;
		instanceObject.name = gameObject.name;
		instanceObject.transform.localScale = new Vector3(1f,1f,1f);
		instanceObject.transform.localPosition = Vector3.zero;
		
		// On a name clash the new clone is destroyed and the existing entry kept; for example,
		// adding prefab Enemy twice leaves the first Enemy pooled.
		if(!this._objectPoolDic.Contains(instanceObject.name)){
			
			this._objectPoolDic[instanceObject.name] = instanceObject;
			
		}else{
			
			Debug.Log("[ObjectPoolManager][ERROR]同じキー名を持つオブジェクトがプールに存在します");
			
			Destroy(instanceObject);
			
			Resources.UnloadUnusedAssets();
		}
		
	}

	public void InstantiateAddObjectPool(string resourcesPath){
		
		GameObject instanceObject = (GameObject)Instantiate(Resources.Load(resourcesPath),Vector3.zero,Quaternion.identity);
		
		instanceObject.transform.parent = this._objectPool.transform;
		// The asset's own name becomes the key, so loading the same path twice always clashes.
		instanceObject.name = Resources.Load(resourcesPath).name;
		instanceObject.transform.localScale = new Vector3(1f,1f,1f);
		instanceObject.transform.localPosition = Vector3.zero;
		
		if(!this._objectPoolDic.Contains(instanceObject.name)){
			
			this._objectPoolDic[instanceObject.name] = instanceObject;
			
		}else{
			
			Debug.Log("[ObjectPoolManager][ERROR]同じキー名を持つオブジェクトがプールに存在します");
			
			Destroy(instanceObject);
			
			Resources.UnloadUnusedAssets();
		}
		
	}

	public void InstantiateAddObjectPool(string resourcesPath,string objectName){
		
		GameObject instanceObject = (GameObject)Instantiate(Resources.Load(resourcesPath),Vector3.zero,Quaternion.identity);
		
		instanceObject.transform.parent = this._objectPool.transform;
		// The caller-chosen name is the key, so one asset can be pooled several times under
		// different names.
		instanceObject.name = objectName;
		instanceObject.transform.localScale = new Vector3(1f,1f,1f);
		instanceObject.transform.localPosition = Vector3.zero;
		
		if(!this._objectPoolDic.Contains(instanceObject.name)){
			
			this._objectPoolDic[instanceObject.name] = instanceObject;
			
		}else{
			
			Debug.Log("[ObjectPoolManager][ERROR]同じキー名を持つオブジェクトがプールに存在します");
			
			Destroy(instanceObject);
			
			Resources.UnloadUnusedAssets();
		}
		
	}
	
	/**********************************************************************
	*	オブジェクトプールに登録する	AddObjectPool
	**********************************************************************/
	public void AddObjectPool(GameObject gameObject){
		
		// Unlike the instantiating overloads, a duplicate name here leaves the passed object where
		// it is, outside the pool.
		if(!this._objectPoolDic.Contains(gameObject.name)){
			
			gameObject.transform.parent = this._objectPool.transform;
			gameObject.name = gameObject.name;
			this._objectPoolDic[gameObject.name] = gameObject;
			
		}else{
			
			Debug.Log("[ObjectPoolManager][ERROR]同じキー名を持つオブジェクトがプールに存在します");
			
		}
		
	}
	
	/**********************************************************************
	*	指定したオブジェクトを取得する	GetObject
	**********************************************************************/
	public GameObject GetObject(string objectName){
		
		if(this._objectPoolDic.Contains(objectName)){
			
			// Returns the pooled instance itself, still parented under the zero-scaled pool, and
			// keeps it in the dictionary.
			return (GameObject)this._objectPoolDic[objectName];
			
		}else{
		
			Debug.Log("[ObjectPoolManager][ERROR]該当するオブジェクトがプールに存在しません");
			return null;
			
		}
		
	}
	
	/**********************************************************************
	*	指定したオブジェクトを削除する	RemoveObject
	**********************************************************************/
	public bool RemoveObject(string objectName){
		
		if(this._objectPoolDic.Contains(objectName)){
			
			// The entry is dropped at once, so the name can be reused even though Destroy takes
			// effect later in the frame.
			Destroy((GameObject)this._objectPoolDic[objectName]);
			this._objectPoolDic.Remove(objectName);
			
			return true;
			
		}else{
			
			Debug.Log("[ObjectPoolManager][ERROR]該当するオブジェクトがプールに存在しません");
			
			return false;
			
		}
		
	}
	
	/**********************************************************************
	*	指定したオブジェクトが存在するかを調べる	SearchObjectPool
	**********************************************************************/
	public bool SearchObjectPool(string objectName){
		
		if(this._objectPoolDic.Contains(objectName)){
			
			return true;
			
		}else{
			
			return false;
			
		}
		
	}
	
}
