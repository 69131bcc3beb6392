// Stand-in for the NGUI library: TweenOrthoSize, a tween of a camera's orthographic size.
using UnityEngine;

/// <summary>
/// Tweens the orthographicSize of the Camera on the same object.
/// </summary>
public class TweenOrthoSize : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { return GetComponent<Camera>().orthographicSize; }
		set { GetComponent<Camera>().orthographicSize = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public override void SetStartToCurrentValue()
	{
		from = value;
	}
}
