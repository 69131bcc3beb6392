// Stand-in for the NGUI library: TweenRotation, a tween of the local rotation by Euler angles.
using UnityEngine;

/// <summary>
/// Interpolates each Euler angle from <see cref="from"/> to <see cref="to"/>, so a tween from 0 to
/// 360 makes a full turn.
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
	}

	public override void SetStartToCurrentValue()
	{
		from = value.eulerAngles;
	}
}
