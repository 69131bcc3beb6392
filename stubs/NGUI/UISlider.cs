// Stand-in for the NGUI library: UISlider, a progress bar the player can drag.
using UnityEngine;

/// <summary>
/// Left and right keys step the value (by 1/(numberOfSteps - 1), or 0.125 without steps).
/// </summary>
public class UISlider : UIProgressBar
{
	public int numberOfSteps = 0;

	protected void OnKey(KeyCode key)
	{
		float step = numberOfSteps > 1 ? 1f / (numberOfSteps - 1) : 0.125f;
		if (key == KeyCode.LeftArrow)
		{
			value -= step;
		}
		else if (key == KeyCode.RightArrow)
		{
			value += step;
		}
	}
}
