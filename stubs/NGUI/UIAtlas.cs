// Stand-in for NGUI (2.x): UIAtlas and UIFont. The art is blank: an atlas holds only the sprites that code adds.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "";
		public Rect outer;
		public Rect inner;
	}

	public Material spriteMaterial;
	public float pixelSize = 1f;
	public List<Sprite> spriteList = new List<Sprite>();

	/// The sprite of that name; a name that the (blank) atlas lacks gets a blank sprite of no size.
	public Sprite GetSprite(string name)
	{
		foreach (Sprite sprite in spriteList)
			if (sprite.name == name) return sprite;
		Sprite blank = new Sprite();
		blank.name = name;
		return blank;
	}
}

public class UIFont : MonoBehaviour
{
	/// Breaks the text into lines no wider than maxWidth, counting a full-width glyph as 1 and a half-width one as 0.5;
	/// maxLineCount 0 means no limit.
	public string WrapText(string text, float maxWidth, int maxLineCount)
	{
		StringBuilder sb = new StringBuilder();
		int lines = 1;
		float width = 0f;
		foreach (char c in text)
		{
			float w = (c < 0x100 || (c >= 0xFF61 && c <= 0xFF9F)) ? 0.5f : 1f;
			if (c != '\n' && width + w > maxWidth && width > 0f)
			{
				if (maxLineCount > 0 && lines == maxLineCount) break;
				sb.Append('\n');
				lines++;
				width = 0f;
			}
			if (c == '\n')
			{
				if (maxLineCount > 0 && lines == maxLineCount) break;
				lines++;
				width = 0f;
			}
			else width += w;
			sb.Append(c);
		}
		return sb.ToString();
	}
}
