// Stand-in for the NGUI library: UIToggle, an on/off control.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps an on/off value; a click flips it. Each change of the value runs <see cref="onChange"/>.
/// </summary>
public class UIToggle : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	private bool m_value;

	public bool value
	{
		get { return m_value; }
		set
		{
			if (m_value != value)
			{
				m_value = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	protected void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}
