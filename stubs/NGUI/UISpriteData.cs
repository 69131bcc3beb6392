// Stand-in for the NGUI library: UISpriteData, one sprite's entry in an atlas.
using System;

[Serializable]
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}
