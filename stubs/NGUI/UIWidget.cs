// Stand-in for the NGUI library: UIWidget, a drawable UI element (nothing is drawn here).
using UnityEngine;

/// <summary>
/// Keeps a widget's colour, alpha, depth and size.
/// </summary>
public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	/// <summary>
	/// The alpha of <see cref="color"/>.
	/// </summary>
	public float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	/// <summary>
	/// Asks for the widget to be redrawn; nothing is drawn here.
	/// </summary>
	public void MarkAsChanged()
	{
	}
}
