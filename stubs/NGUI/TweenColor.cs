// Stand-in for the NGUI library: TweenColor, a tween of a widget's or renderer's colour.
using UnityEngine;

/// <summary>
/// Tweens the colour of the UIWidget on the same object, or else of the Renderer's material;
/// with neither it reads black and changes nothing.
/// </summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			Renderer renderer = GetComponent<Renderer>();
			return widget != null ? widget.color : renderer != null ? renderer.material.color : Color.black;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.color = value;
			}
			else if (GetComponent<Renderer>() != null)
			{
				GetComponent<Renderer>().material.color = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = new Color(Mathf.Lerp(from.r, to.r, factor), Mathf.Lerp(from.g, to.g, factor), Mathf.Lerp(from.b, to.b, factor), Mathf.Lerp(from.a, to.a, factor));
	}

	public override void SetStartToCurrentValue()
	{
		from = value;
	}
}
