// Stand-in for the NGUI library: SpringPanel, which springs a scroll panel to a position.
using System;
using UnityEngine;

/// <summary>
/// Moves its object's local position toward <see cref="target"/> each frame (unscaled time), faster
/// with a higher strength, and disables itself on arrival.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	private float m_lastRealtime;

	/// <summary>
	/// Starts (or retargets) the spring on <paramref name="go"/>, adding the component if needed.
	/// </summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	protected void OnEnable()
	{
		m_lastRealtime = Time.realtimeSinceStartup;
	}

	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = now - m_lastRealtime;
		m_lastRealtime = now;

		Transform t = transform;
		Vector3 pos = Vector3.Lerp(t.localPosition, target, 1f - (float)Math.Exp(-strength * delta));
		if ((pos - target).sqrMagnitude < 0.01f)
		{
			pos = target;
			enabled = false;
		}
		t.localPosition = pos;
	}
}
