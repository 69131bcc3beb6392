// Stand-in for the NGUI library: UIPanel, a clipping area holding widgets.
using UnityEngine;

/// <summary>
/// Keeps the panel's size; its world corners follow from its transform and size (centred on the
/// panel's position).
/// </summary>
public class UIPanel : UIRect
{
	public float width;
	public float height;

	/// <summary>
	/// Bottom-left, top-left, top-right, bottom-right, in world space.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3 p = transform.position;
			Vector3 s = transform.lossyScale;
			float x0 = p.x - width * 0.5f * s.x;
			float x1 = p.x + width * 0.5f * s.x;
			float y0 = p.y - height * 0.5f * s.y;
			float y1 = p.y + height * 0.5f * s.y;
			return new Vector3[] { new Vector3(x0, y0, p.z), new Vector3(x0, y1, p.z), new Vector3(x1, y1, p.z), new Vector3(x1, y0, p.z) };
		}
	}
}
