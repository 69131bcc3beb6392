// Stand-in for the NGUI library: UIScrollView, a panel whose content scrolls.
using UnityEngine;

/// <summary>
/// Keeps the bounds of its content and the axes it may move along; the panel is on the same object.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public Bounds bounds;
	public bool canMoveHorizontally = true;
	public bool canMoveVertically = false;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	/// <summary>
	/// Follows a scroll bar's value. The content's scroll offset is not modelled (nothing is drawn);
	/// the bar keeps the value the game reads.
	/// </summary>
	public void OnScrollBar()
	{
	}
}
