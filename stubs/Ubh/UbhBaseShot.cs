// Stand-in for the Uni Bullet Hell package: UbhBaseShot, the base of every shot pattern: takes
// bullets from the pool, fires them through the project's UbhBullet and tells when a shot is done.
// Written from the project's callers.
using UnityEngine;

/// <summary>
/// A shot pattern. Shot() fires the pattern; each bullet is taken with GetBullet and fired with
/// ShotBullet, and FinishedShot ends the shot. The bullets belong to the EnemyAI above the shot
/// (none for a drone's or the credit game's shots) and move on the axis of the UbhShotCtrl above it.
/// </summary>
public abstract class UbhBaseShot : UbhMonoBehaviour
{
    #region Serialize fields
    /// <summary>
    /// Bullet prefab; it carries a UbhBullet and an NBUbhBullet.
    /// </summary>
    public GameObject _BulletPrefab;
    public int _BulletNum = 10;
    public float _BulletSpeed = 2f;
    /// <summary>
    /// Seconds of a bullet's own time after which it goes back to the pool; 0 keeps it until it
    /// hits something or leaves the screen.
    /// </summary>
    public float _AutoReleaseTime = 10f;
    #endregion

    private EnemyAI m_enemy;

    /// <summary>
    /// True from the first bullet fired until FinishedShot.
    /// </summary>
    public bool _Shooting { get; private set; }

    public UbhShotCtrl ShotCtrl { get; private set; }

    protected virtual void Awake()
    {
        m_enemy = GetComponentInParent<EnemyAI>();
        ShotCtrl = GetComponentInParent<UbhShotCtrl>();
    }

    /// <summary>
    /// A shot cut off by deactivation (its enemy going back to its pool) is over, so the shot can
    /// be fired again when the object comes back.
    /// </summary>
    protected virtual void OnDisable()
    {
        StopAllCoroutines();
        _Shooting = false;
    }

    public abstract void Shot();

    /// <summary>
    /// A bullet from the pool at the given place, or null when there is no prefab.
    /// </summary>
    protected UbhBullet GetBullet(Vector3 position, Quaternion rotation)
    {
        GameObject goBullet = UbhObjectPool.Instance.GetGameObject(_BulletPrefab, position, rotation);
        return goBullet != null ? goBullet.GetComponent<UbhBullet>() : null;
    }

    /// <summary>
    /// Fires the bullet at the speed and angle (degrees, 0 along +Y) given.
    /// </summary>
    protected void ShotBullet(UbhBullet bullet, float speed, float angle)
    {
        _Shooting = true;
        bullet.SetEnemy(m_enemy);
        bullet.Shot(speed, angle, 0f, 0f, false, null, 0f, false, 0f, 0f, false, 0f, 0f, ShotCtrl._AxisMove, _AutoReleaseTime);
    }

    /// <summary>
    /// Nothing is left to start here: NB_UbhBulletController releases a fired bullet once its own
    /// time reaches the _AutoReleaseTime that ShotBullet handed it.
    /// </summary>
    protected void AutoReleaseBulletGameObject(GameObject goBullet)
    {
    }

    protected void FinishedShot()
    {
        _Shooting = false;
    }
}
