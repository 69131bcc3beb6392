// Stand-in for the NGUI library: UISprite, a widget showing one sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>
	/// The atlas data of the current sprite, or null without an atlas or such a sprite.
	/// </summary>
	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}
}
