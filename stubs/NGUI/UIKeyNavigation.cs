// Stand-in for the NGUI library: UIKeyNavigation, the objects a controller moves the selection to.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On OnKey(UpArrow/DownArrow) selects onUp (for up, when set) or else the nearest other active
/// navigation object above or below this one.
/// </summary>
public class UIKeyNavigation : MonoBehaviour
{
	public GameObject onUp;

	private static List<UIKeyNavigation> s_list = new List<UIKeyNavigation>();

	protected void OnEnable()
	{
		s_list.Add(this);
	}

	protected void OnDisable()
	{
		s_list.Remove(this);
	}

	protected void OnKey(KeyCode key)
	{
		if (key != KeyCode.UpArrow && key != KeyCode.DownArrow)
		{
			return;
		}
		if (key == KeyCode.UpArrow && onUp != null)
		{
			UICamera.selectedObject = onUp;
			return;
		}
		float direction = key == KeyCode.UpArrow ? 1f : -1f;
		UIKeyNavigation best = null;
		float bestDistance = float.MaxValue;
		foreach (UIKeyNavigation other in s_list)
		{
			Vector3 delta = other.transform.position - transform.position;
			if (other != this && delta.y * direction > 0f && delta.sqrMagnitude < bestDistance)
			{
				best = other;
				bestDistance = delta.sqrMagnitude;
			}
		}
		if (best != null)
		{
			UICamera.selectedObject = best.gameObject;
		}
	}
}
