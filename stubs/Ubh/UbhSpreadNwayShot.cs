// Stand-in for the Uni Bullet Hell package: UbhSpreadNwayShot, lines of _WayNum bullets fanned
// around a centre angle, one line after another. Written from the project's callers.
using System.Collections;
using UnityEngine;

/// <summary>
/// Fires _BulletNum bullets in lines of _WayNum, _BetweenAngle degrees apart and centred on
/// _CenterAngle, waiting _NextLineDelay seconds of bullet time between lines. For example 3 ways
/// 10 degrees apart around 180 go out at 170, 180 and 190.
/// </summary>
public class UbhSpreadNwayShot : UbhBaseShot
{
    #region Serialize fields
    public int _WayNum = 5;
    public float _CenterAngle = 180f;
    public float _BetweenAngle = 10f;
    public float _NextLineDelay = 0.1f;
    #endregion

    public override void Shot()
    {
        if (_BulletNum <= 0 || _BulletSpeed <= 0f || _WayNum <= 0)
        {
            Debug.LogWarning("Cannot shot because BulletNum or BulletSpeed or WayNum is not set.");
            return;
        }
        StartCoroutine(ShotCoroutine());
    }

    /// <summary>
    /// The angle is read as each bullet goes out, so a lock-on shot re-aiming between lines turns
    /// the later lines.
    /// </summary>
    IEnumerator ShotCoroutine()
    {
        for (int i = 0; i < _BulletNum; i++)
        {
            int wayIndex = i % _WayNum;
            if (i > 0 && wayIndex == 0)
            {
                for (float waited = 0f; waited < _NextLineDelay; waited += UbhTimer.Instance.DeltaTime)
                {
                    yield return null;
                }
            }

            UbhBullet bullet = GetBullet(transform.position, transform.rotation);
            if (bullet == null)
            {
                break;
            }

            float angle = _CenterAngle + (wayIndex - (_WayNum - 1) / 2f) * _BetweenAngle;
            ShotBullet(bullet, _BulletSpeed, angle);
            AutoReleaseBulletGameObject(bullet.gameObject);
        }

        FinishedShot();
    }
}
