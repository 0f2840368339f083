/*
 * Shows a Texture2D on an NGUI UISprite by wrapping it in a one-sprite UIAtlas, or on a UITexture.
 * The coroutine variants download the image with WWW, optionally show a loading placeholder while
 * they wait, and then hand the texture to ImgSet. Callers run the IEnumerator methods as
 * coroutines.
 */
using UnityEngine;
using System.Collections;

public class NGUIImageSetter : MonoBehaviour {
	
	private const string NAME_ATLAS="Temp_Atras";
	
	/// <summary>
	/// Images the set.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="setUISpriteObjectName">Set UI sprite object.</param>
	/// <param name="position_set_x">x軸</param>
	/// <param name="position_set_y">y軸</param>
	/// <param name="position_set_z">z軸</param>
	public static void ImgSet(Texture2D texture,string setUISpriteObjectName,float position_set_x, float position_set_y,float position_set_z){
		// Each call builds a new material that carries the texture. That material becomes the
		// atlas's sprite material.
		Material material= new Material(Shader.Find("Unlit/Transparent Colored"));
		material.mainTexture = texture;
		
		GameObject setImgObj= GameObject.Find(setUISpriteObjectName);
		// The atlas component is added to the target object itself, so it stays there after the
		// call.
		UIAtlas atlas = setImgObj.AddComponent<UIAtlas>();
		
		atlas.spriteMaterial= material;
		atlas.pixelSize = 0;
		// The single sprite's outer rect spans the whole texture. The UISprite then selects it by
		// name below.
		UIAtlas.Sprite sprite= new UIAtlas.Sprite();
		sprite.name = "atlas_sprite";
		sprite.outer.width = texture.width;
		sprite.outer.height= texture.height;
		
		atlas.spriteList.Add(sprite);
		
		UISprite UiSprite= setImgObj.GetComponent("UISprite")as UISprite ;			//UISpriteのコンポーネントを取得
		UiSprite.atlas = atlas;
		UiSprite.spriteName = "atlas_sprite";
		UiSprite.transform.localPosition =new Vector3(position_set_x,position_set_y,position_set_z);	//座標を指定
		// The scale equals the texture's pixel size, so the image shows at native size. For
		// example, a 256x128 texture gives (256,128,0), because z is omitted here.
		UiSprite.transform.localScale = new Vector3(texture.width , texture.height);	//元の画像サイズの指定
	}
	
	/// <summary>
	/// This is the GameObject overload that every UISprite download coroutine calls once its
	/// download succeeds.
	/// </summary>
	public static void ImgSet(Texture2D texture, GameObject setUISpriteObject,float position_set_x, float position_set_y,float position_set_z){
		if (setUISpriteObject==null) {////プレハブで状態が昔のままだった時に対策
			return;
		}
		Material material= new Material(Shader.Find("Unlit/Transparent Colored"));
		material.mainTexture = texture;
		
		UIAtlas atlas = setUISpriteObject.AddComponent<UIAtlas>();
		
		atlas.spriteMaterial= material;
		atlas.pixelSize = 0;
		UIAtlas.Sprite sprite= new UIAtlas.Sprite();
		sprite.name = "atlas_sprite";
		sprite.outer.width = texture.width;
		sprite.outer.height= texture.height;
		
		atlas.spriteList.Add(sprite);
		
		UISprite UiSprite= setUISpriteObject.GetComponent("UISprite")as UISprite ;			//UISpriteのコンポーネントを取得
		UiSprite.atlas = atlas;
		UiSprite.spriteName = "atlas_sprite";
		UiSprite.transform.localPosition =new Vector3(position_set_x,position_set_y,position_set_z);	//座標を指定
		UiSprite.transform.localScale = new Vector3(texture.width , texture.height);	//元の画像サイズの指定
	}
	
	/// <summary>
	/// Unlike ImgSet, this puts the atlas on a new temporary object named after the target plus
	/// "Atras", and destroys that object at the end. Here the scale's z is 1.
	/// </summary>
	public static void ImgSetDestroyTmpAtlas(Texture2D texture, GameObject setUISpriteObject,float position_set_x, float position_set_y,float position_set_z){
		Material material= new Material(Shader.Find("Unlit/Transparent Colored"));
		material.mainTexture = texture;
		
		GameObject tmpObject = new GameObject(setUISpriteObject.name.ToString()+"Atras");
		tmpObject.AddComponent<UIAtlas>();
		UIAtlas atlas = (UIAtlas)tmpObject.GetComponent("UIAtlas");						//UIAtlasのコンポーネントを取得
		
		atlas.spriteMaterial= material;
		atlas.pixelSize = 0;
		UIAtlas.Sprite sprite= new UIAtlas.Sprite();
		sprite.name = "atras_sprite";
		sprite.outer.width = texture.width;
		sprite.outer.height= texture.height;
		
		atlas.spriteList.Add(sprite);
		
		UISprite UiSprite= (UISprite)setUISpriteObject.GetComponent("UISprite");			//UISpriteのコンポーネントを取得
		UiSprite.atlas = atlas;
		UiSprite.spriteName = "atras_sprite";
		UiSprite.transform.localPosition =new Vector3(position_set_x,position_set_y,position_set_z);	//座標を指定
		UiSprite.transform.localScale = new Vector3(texture.width , texture.height, 1);	//元の画像サイズの指定
		
		Destroy(tmpObject);
	}
	
	/// <summary>
	/// The placeholder is loaded from Resources and shares the target's parent and layer. It sits
	/// 50 units lower in z than the target position, so position (10,20,0) puts it at (10,20,-50),
	/// and its scale is fixed at (43,43,-80).
	/// </summary>
	public static IEnumerator ImgSetUrl(string textureUrl,GameObject setUISpriteObject,Vector3 position_set){
		//はじめはロード中にしておいて
		GameObject LoadImage= Instantiate(Resources.Load("Prefab/LoadSprite"),Vector3.zero,Quaternion.identity)as GameObject;
		LoadImage.transform.parent = setUISpriteObject.transform.parent;
		LoadImage.layer = setUISpriteObject.layer;
		LoadImage.transform.localPosition = new Vector3(position_set.x,position_set.y,position_set.z-50);
		LoadImage.transform.localScale = new Vector3(43, 43, -80);
		//ここから
		WWW www= new WWW(textureUrl);
		// The coroutine pauses here until the download finishes, whether it succeeds or fails.
		yield return www;
		if(www.error==null){
			// Unity's bool test on an object skips the assignment if the target was destroyed
			// during the download.
			if(setUISpriteObject){
				ImgSet(www.texture,setUISpriteObject,position_set.x,position_set.y,position_set.z);
			}
		}else{
			Debug.Log("[NGUIImageSetter]"+www.error);
		}
		
		// The placeholder is removed on both success and failure. After a failure the sprite keeps
		// its old image.
		Destroy(LoadImage);
		
	}
	
	/// <summary>
	/// Same as the three-argument version, except the placeholder goes at animation_position_set
	/// and the final sprite at position_set.
	/// </summary>
	public static IEnumerator ImgSetUrl(string textureUrl,GameObject setUISpriteObject,Vector3 animation_position_set,Vector3 position_set){
		//はじめはロード中にしておいて
		GameObject LoadImage= Instantiate(Resources.Load("Prefab/LoadSprite"),Vector3.zero,Quaternion.identity)as GameObject;
		LoadImage.transform.parent = setUISpriteObject.transform.parent;
		LoadImage.layer = setUISpriteObject.layer;
		LoadImage.transform.localPosition = new Vector3(animation_position_set.x,animation_position_set.y,animation_position_set.z-50);
		LoadImage.transform.localScale = new Vector3(43, 43, -80);
		//ここから
		WWW www= new WWW(textureUrl);
		yield return www;
		if(www.error==null){
			if(setUISpriteObject){
				ImgSet(www.texture,setUISpriteObject,position_set.x,position_set.y,position_set.z);
			}
		}else{
			Debug.Log("[NGUIImageSetter]"+www.error);
		}
		
		Destroy(LoadImage);
	}
	
	
	/// <summary>
	/// ImgSet sets the scale to the texture's pixel size, so scale_set is applied afterwards to
	/// override it.
	/// </summary>
	public static IEnumerator ImgSetUrl(string textureUrl,GameObject setUISpriteObject,Vector3 animation_position_set,Vector3 position_set,Vector3 scale_set){
		//はじめはロード中にしておいて
		GameObject LoadImage= Instantiate(Resources.Load("Prefab/LoadSprite"),Vector3.zero,Quaternion.identity)as GameObject;
		LoadImage.transform.parent = setUISpriteObject.transform.parent;
		LoadImage.layer = setUISpriteObject.layer;
		LoadImage.transform.localPosition = new Vector3(animation_position_set.x,animation_position_set.y,animation_position_set.z-50);
		LoadImage.transform.localScale = new Vector3(43, 43, -80);
		//ここから
		WWW www= new WWW(textureUrl);
		yield return www;
		if(www.error==null){
			if(setUISpriteObject){
				ImgSet(www.texture,setUISpriteObject,position_set.x,position_set.y,position_set.z);
				setUISpriteObject.transform.localScale = scale_set;
			}
		}else{
			Debug.Log("[NGUIImageSetter]"+www.error);
		}
		
		Destroy(LoadImage);
		
		yield return null;
	}
	
	/// <summary>
	/// Adds a completion notice: after the placeholder is gone, callBackFunction is sent to
	/// callBackObj whether the download succeeded or failed.
	/// </summary>
	public static IEnumerator ImgSetUrl(string textureUrl,GameObject setUISpriteObject,Vector3 animation_position_set,Vector3 position_set,Vector3 scale_set,GameObject callBackObj,string callBackFunction){
		//はじめはロード中にしておいて
		GameObject LoadImage= Instantiate(Resources.Load("Prefab/LoadSprite"),Vector3.zero,Quaternion.identity)as GameObject;
		LoadImage.transform.parent = setUISpriteObject.transform.parent;
		LoadImage.layer = setUISpriteObject.layer;
		LoadImage.transform.localPosition = new Vector3(animation_position_set.x,animation_position_set.y,animation_position_set.z-50);
		LoadImage.transform.localScale = new Vector3(43, 43, -80);
		//ここから
		WWW www= new WWW(textureUrl);
		yield return www;
		if(www.error==null){
			if(setUISpriteObject){
				ImgSet(www.texture,setUISpriteObject,position_set.x,position_set.y,position_set.z);
				setUISpriteObject.transform.localScale = scale_set;
			}
		}else{
			Debug.Log("[NGUIImageSetter]"+www.error);
		}
		
		Destroy(LoadImage);
		callBackObj.SendMessage(callBackFunction);
		yield return null;
	}
	
	/// <summary>
	/// Same download-and-set flow without the loading placeholder. The sprite keeps its previous
	/// image until the texture arrives.
	/// </summary>
	public static IEnumerator ImgSetUrlNonAnim(string textureUrl,GameObject setUISpriteObject,Vector3 position_set){
		WWW www= new WWW(textureUrl);
		yield return www;
		if(www.error==null){
			if(setUISpriteObject){
				ImgSet(www.texture,setUISpriteObject,position_set.x,position_set.y,position_set.z);
			}
		}else{
			Debug.Log("[NGUIImageSetter]"+www.error);
		}
		
		yield return null;
		
	}
	
	/// <summary>
	/// Applies scale_set after ImgSet, replacing the native pixel size.
	/// </summary>
	public static IEnumerator ImgSetUrlNonAnim(string textureUrl,GameObject setUISpriteObject,Vector3 position_set,Vector3 scale_set){
		WWW www= new WWW(textureUrl);
		yield return www;
		if(www.error==null){
			if(setUISpriteObject){
				ImgSet(www.texture,setUISpriteObject,position_set.x,position_set.y,position_set.z);
				setUISpriteObject.transform.localScale = scale_set;
			}
		}else{
			Debug.Log("[NGUIImageSetter]"+www.error);
		}
		
		yield return null;
	}
	
	//ストーリー専用画像セット(UISprite直接指定)
	public static void ImgSetStory(Texture2D texture,UISprite splite,Vector3 vec3){
		Material material= new Material(Shader.Find("Unlit/Transparent Colored"));
		material.mainTexture = texture;

		GameObject tempObj = new GameObject(NAME_ATLAS);
		tempObj.AddComponent<UIAtlas>();
		UIAtlas atlas = (UIAtlas)tempObj.GetComponent("UIAtlas");

		atlas.spriteMaterial= material;
		atlas.pixelSize = 0;
		UIAtlas.Sprite sprite= new UIAtlas.Sprite();
		sprite.name = "atras_sprite";
		sprite.outer.width = texture.width;
		sprite.outer.height= texture.height;
		
		atlas.spriteList.Add(sprite);
		
		splite.atlas = atlas;
		splite.spriteName = "atras_sprite";
		
		splite.transform.localPosition =vec3;	//座標を指定
		splite.transform.localScale = new Vector3(texture.width , texture.height, 1);	//元の画像サイズの指定
		
		Destroy(tempObj);
	}
	
	//ストーリー専用画像セット(UISprite直接指定)
	public static void ImgSetScale(Texture2D texture,UISprite splite,Vector3 vec3,Vector3 scale){
		Material material= new Material(Shader.Find("Unlit/Transparent Colored"));
		material.mainTexture = texture;

		GameObject tempObj = new GameObject(NAME_ATLAS);
		tempObj.AddComponent<UIAtlas>();
		UIAtlas atlas = (UIAtlas)tempObj.GetComponent("UIAtlas");

		atlas.spriteMaterial= material;
		atlas.pixelSize = 0;
		UIAtlas.Sprite sprite= new UIAtlas.Sprite();
		sprite.name = "atras_sprite";
		sprite.outer.width = texture.width;
		sprite.outer.height= texture.height;
		
		atlas.spriteList.Add(sprite);
		
		splite.atlas = atlas;
		splite.spriteName = "atras_sprite";
		
		splite.transform.localPosition =vec3;	//座標を指定
		splite.transform.localScale = scale;	//スケールを指定
		
		Destroy(tempObj);
	}
	
	//UITexture
	public static IEnumerator ImgSetUrlTexture(string textureUrl,GameObject setUITextureObject,Vector3 position,Vector3 scale){
		// The component is fetched before the download starts, so setUITextureObject must exist
		// when the coroutine starts. The check after the yield covers the case where it is
		// destroyed during the wait.
		UITexture uiTextuer = setUITextureObject.GetComponent<UITexture> ();
		WWW www= new WWW(textureUrl);
		yield return www;
		if(www.error==null){
			if(setUITextureObject){
				uiTextuer.mainTexture = www.texture;
				uiTextuer.shader = Shader.Find("Unlit/Transparent");
				setUITextureObject.transform.localPosition = position;
				setUITextureObject.transform.localScale = scale;
			}
		}else{
			Debug.Log("[NGUIImageSetter]ImgSetUrlTexture"+www.error);
		}

		yield return null;
	}
}
