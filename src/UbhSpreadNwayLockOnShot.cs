/*
 * Extends the spread n-way shot so that its center angle points at a target transform, which is
 * looked up by tag if it is not set. Shot aims once and will not fire without a target. While
 * _Aiming is on, Update keeps re-aiming for as long as the shot runs.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("UniBulletHell/Shot Pattern/Spread nWay Shot (Lock On)")]
public class UbhSpreadNwayLockOnShot : UbhSpreadNwayShot
{
	public Transform _TargetTransform;

	public bool _Aiming;
	public bool _SetTargetFromTag = true;
	public string _TargetTagName = "Player";

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Shot()
	{
		if (_Shooting)
		{
			return;
		}

		AimTarget();

		// AimTarget can leave the target null when tag lookup is turned off or finds nothing.
		if (_TargetTransform == null)
		{
			Debug.LogWarning("Cannot shot because TargetTransform is not set.");

			return;
		}

		base.Shot();
	}

	void Update()
	{
		if (_Aiming && _Shooting)
		{
			AimTarget();
		}
	}

	void AimTarget()
	{
		if (_TargetTransform == null && _SetTargetFromTag)
		{
			_TargetTransform = UbhUtil.GetTransformFromTagName(_TargetTagName);
		}
		if (_TargetTransform != null)
		{
			_CenterAngle = UbhUtil.GetAngleFromTwoPosition(transform, _TargetTransform, ShotCtrl._AxisMove);
		}
	}

	IEnumerator AimingCoroutine()
	{
		while (_Aiming)
		{
			if (!_Shooting)
			{
				yield break;
			}

			AimTarget();

			yield return 0;
		}
	}
}
