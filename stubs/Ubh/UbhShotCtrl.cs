// Stand-in for the Uni Bullet Hell package: UbhShotCtrl, the gun that fires its shot patterns over
// and over while its shot routine runs. Written from the project's callers.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the shots under it (not those under a nested UbhShotCtrl) in order: each shot is fired,
/// waited on until it finishes, then _ShotInterval seconds of bullet time pass before the next; after
/// the last the list starts again, until StopShotRoutine.
/// </summary>
public class UbhShotCtrl : UbhMonoBehaviour
{
    #region Serialize fields
    /// <summary>
    /// Plane this gun's bullets move in.
    /// </summary>
    public UbhUtil.AXIS _AxisMove = UbhUtil.AXIS.X_AND_Y;
    public float _ShotInterval = 1f;
    #endregion

    public bool IsShooting { get; private set; }

    public void StartShotRoutine()
    {
        IsShooting = true;
        StartCoroutine(ShotRoutine());
    }

    public void StopShotRoutine()
    {
        StopAllCoroutines();
        IsShooting = false;
    }

    /// <summary>
    /// Deactivation ends the routine, so an enemy coming back from its pool starts shooting again.
    /// </summary>
    void OnDisable()
    {
        StopShotRoutine();
    }

    IEnumerator ShotRoutine()
    {
        List<UbhBaseShot> shots = new List<UbhBaseShot>(GetComponentsInChildren<UbhBaseShot>());
        shots.RemoveAll(s => s.GetComponentInParent<UbhShotCtrl>() != this);
        if (shots.Count == 0)
        {
            yield break;
        }

        while (true)
        {
            for (int i = 0; i < shots.Count; i++)
            {
                shots[i].Shot();
                while (shots[i]._Shooting)
                {
                    yield return null;
                }
                // At least one frame passes, so shots that finish at once never spin the loop.
                float waited = 0f;
                do
                {
                    yield return null;
                    waited += UbhTimer.Instance.DeltaTime;
                }
                while (waited < _ShotInterval);
            }
        }
    }
}
