// Stand-in for the NGUI library: UIButton (the game uses its own NB_UIButton for behaviour).
using System.Collections.Generic;

/// <summary>
/// Runs its onClick delegates when NGUI's camera sends it OnClick.
/// </summary>
public class UIButton : UIWidgetContainer
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected void OnClick()
	{
		EventDelegate.Execute(onClick);
	}
}
