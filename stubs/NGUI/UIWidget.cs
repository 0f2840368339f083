// Stand-in for NGUI (2.x): UIWidget and the widgets the game uses (UILabel, UISprite, UITexture); no rendering.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public virtual Texture mainTexture { get; set; }

	public float alpha
	{
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}

	/// Rounds the widget's position and size to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3((float)System.Math.Round(pos.x), (float)System.Math.Round(pos.y), pos.z);
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3((float)System.Math.Round(scale.x), (float)System.Math.Round(scale.y), scale.z);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	public string text = "";

	UIFont mFont;
	/// The label's font; a label that was given none has the blank one (there is no art).
	public UIFont font
	{
		get
		{
			// NGUI's getter returns null for an unset font instead.
			if (mFont == null) mFont = Resources.Load<UIFont>("Blank Font");
			return mFont;
		}
		set { mFont = value; }
	}
	public int lineWidth;
	public int maxLineCount;
	public bool shrinkToFit;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName = "";

	/// A sprite that the scene would have named (a placeholder's) bears its object's name.
	void Awake()
	{
		if (spriteName.Length == 0 && gameObject.placeholder) spriteName = name;
	}

	UIAtlas mAtlas;
	/// The sprite's atlas; a sprite that was given none has the blank one (there is no art).
	public UIAtlas atlas
	{
		get
		{
			// NGUI's getter returns null for an unset atlas instead.
			if (mAtlas == null) mAtlas = Resources.Load<UIAtlas>("Blank Atlas");
			return mAtlas;
		}
		set { mAtlas = value; }
	}

	float mFillAmount = 1f;
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public UIAtlas.Sprite GetAtlasSprite()
	{
		return atlas.GetSprite(spriteName);
	}

	/// Takes the size of its sprite, where the atlas gives it one.
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sprite = GetAtlasSprite();
		if (sprite != null && sprite.outer.width > 0f && sprite.outer.height > 0f)
			transform.localScale = new Vector3(sprite.outer.width, sprite.outer.height, transform.localScale.z);
		base.MakePixelPerfect();
	}
}

public class UITexture : UIWidget
{
	public Shader shader;
}
