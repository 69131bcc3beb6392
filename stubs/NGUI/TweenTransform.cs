// Stand-in for the NGUI library: TweenTransform, a tween of position, rotation and scale between two transforms.
using UnityEngine;

/// <summary>
/// Moves this object from <see cref="from"/> to <see cref="to"/> in world position and rotation and
/// in local scale. Without a from, the object's own pose when the tween first applies is the start.
/// </summary>
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	private bool m_startKept;
	private Vector3 m_startPosition;
	private Quaternion m_startRotation;
	private Vector3 m_startScale;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null)
		{
			return;
		}
		Transform t = transform;
		if (!m_startKept)
		{
			m_startKept = true;
			m_startPosition = t.position;
			m_startRotation = t.rotation;
			m_startScale = t.localScale;
		}
		Vector3 position = from != null ? from.position : m_startPosition;
		Quaternion rotation = from != null ? from.rotation : m_startRotation;
		Vector3 scale = from != null ? from.localScale : m_startScale;
		t.position = Vector3.Lerp(position, to.position, factor);
		t.rotation = Quaternion.Slerp(rotation, to.rotation, factor);
		t.localScale = Vector3.Lerp(scale, to.localScale, factor);
	}
}
