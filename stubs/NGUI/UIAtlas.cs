// Stand-in for the NGUI library: UIAtlas, a named set of sprites.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds sprite data by name. With a replacement set, the replacement's sprites are used instead.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (replacement != null)
		{
			return replacement.GetSprite(name);
		}
		for (int i = 0; i < spriteList.Count; ++i)
		{
			if (spriteList[i].name == name)
			{
				return spriteList[i];
			}
		}
		return null;
	}
}
