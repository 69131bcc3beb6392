// Stand-in for the NGUI library: UIKeyNavigation, the objects a controller moves the selection to.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On OnKey(an arrow key) selects onUp (for up, when set) or else the nearest other active
/// navigation object in that direction: above, below, left or right of this one, within 45
/// degrees of it as NGUI has it. The Vertical constraint leaves left and right to the object
/// itself (a horizontal slider steps on them), as in NGUI.
/// </summary>
public class UIKeyNavigation : MonoBehaviour
{
	public enum Constraint
	{
		None,
		Vertical,
	}

	public Constraint constraint = Constraint.None;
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
		Vector3 direction;
		switch (key)
		{
			case KeyCode.UpArrow: direction = Vector3.up; break;
			case KeyCode.DownArrow: direction = Vector3.down; break;
			case KeyCode.LeftArrow: direction = Vector3.left; break;
			case KeyCode.RightArrow: direction = Vector3.right; break;
			default: return;
		}
		if (key == KeyCode.UpArrow && onUp != null)
		{
			UICamera.selectedObject = onUp;
			return;
		}
		if (constraint == Constraint.Vertical && direction.y == 0f)
		{
			return;
		}
		UIKeyNavigation best = null;
		float bestDistance = float.MaxValue;
		foreach (UIKeyNavigation other in s_list)
		{
			Vector3 delta = other.transform.position - transform.position;
			if (other != this && Vector3.Dot(delta.normalized, direction) >= 0.707f && delta.sqrMagnitude < bestDistance)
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
