using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// UBH bullet object class
/// Component of bullet prefab
/// </summary>
public class UbhBullet : UbhMonoBehaviour {

    #region Serialize fields
    [SerializeField]
    private GameObject m_deathParticle;
    #endregion

    /// <summary>
    /// NB UBH bullet component
    /// </summary>
    [NonSerialized]
    public NBUbhBullet nbBullet;

    /// <summary>
    /// Looks under this object first, then on the object itself. A bullet with no NBUbhBullet keeps
    /// nbBullet null, and SetEnemy then does nothing.
    /// </summary>
    private void Awake() {
        // check if this object has NB UBH bullet component
        if( nbBullet == null ) {
            // search NB UBH bullet component under my game object
            nbBullet = GetComponentInChildren<NBUbhBullet>();
            if( nbBullet == null ) {
                // as fail safe, search on this game object
                nbBullet = GetComponent<NBUbhBullet>();
            }
        }
        // Back-reference so the NB component can reach this bullet. It is set only when a
        // component was found.
        if( nbBullet != null ) {
            // store this class object to NB UBH bullet component for convenient
            nbBullet.ubhBullet = this;
        }
    }

    /// <summary>
    /// Store attacking enemy to bullet
    /// </summary>
    /// <param name="enemy">Owner enemy</param>
    public void SetEnemy( EnemyAI enemy ) {
        if( nbBullet != null ) {
            nbBullet.attachedEnemy = enemy;
        }
    }

    /// <summary>
    /// Whether this bullet is shooting or not
    /// </summary>
    public bool _Shooting {
        get; private set;
    }

    /// <summary>
    /// Disabling is the release point. Reset position, rotation and the shooting flag here so the
    /// object starts clean when it is shot again.
    /// </summary>
    private void OnDisable() {
        // about to release bullet and game object
        if( m_deathParticle != null ) {
            // The particle is looked up by the prefab's name, so the name must match what
            // ParticleManager knows.
            ParticleManager.PlayParticle( m_deathParticle.name ,transform.position ,transform.forward);
        }

        // Stop movement before resetting the transform so no coroutine step moves it afterwards.
        StopAllCoroutines();
        transform.ResetPosition( false );
        transform.ResetRotation( false );
        _Shooting = false;
    }

    /// <summary>
    /// Shot this bullet by passed arguments
    /// </summary>
    /// <param name="speed">Speed</param>
    /// <param name="angle">Angle</param>
    /// <param name="accelSpeed">Speed accelation rate</param>
    /// <param name="accelTurn">Turn accelation rate</param>
    /// <param name="homing">Homing on or off</param>
    /// <param name="homingTarget">Homing target</param>
    /// <param name="homingAngleSpeed">Homing angle speed</param>
    /// <param name="wave">Wave on or off</param>
    /// <param name="waveSpeed">Speed to be used for animate wave movement</param>
    /// <param name="waveRangeSize">Wave range angle size</param>
    /// <param name="pauseAndResume">Pause and resume on or off</param>
    /// <param name="pauseTime">Bullet moving wait time</param>
    /// <param name="resumeTime">Bullet moving start time again</param>
    /// <param name="axisMove">Bullet moving axis</param>
    public void Shot( float speed ,float angle ,float accelSpeed ,float accelTurn ,bool homing ,Transform homingTarget ,float homingAngleSpeed ,
               bool wave ,float waveSpeed ,float waveRangeSize ,
               bool pauseAndResume ,float pauseTime ,float resumeTime ,
               UbhUtil.AXIS axisMove ,float autoReleaseTime ) {

        // A bullet already in flight ignores further Shot calls until OnDisable clears the flag.
        if( this._Shooting )
            return;

        // Set before handing off to the controller, so a repeated Shot on the same bullet returns
        // at the guard above.
        this._Shooting = true;

        //bullet game object fire
        NB_UbhBulletController.FireBullet( this ,speed ,angle ,accelSpeed ,accelTurn ,homing ,homingTarget ,homingAngleSpeed ,
                                           wave,waveSpeed ,waveRangeSize ,
                                           pauseAndResume ,pauseTime ,resumeTime ,
                                           axisMove ,nbBullet ,autoReleaseTime );

    }

    private IEnumerator MoveCoroutine( float speed ,float angle ,float accelSpeed ,float accelTurn ,bool homing ,Transform homingTarget ,float homingAngleSpeed ,
                                    bool wave ,float waveSpeed ,float waveRangeSize ,
                                    bool pauseAndResume ,float pauseTime ,float resumeTime ,
                                    UbhUtil.AXIS axisMove ) {

        // On the X_AND_Z axis the angle is applied negated to Y rotation; otherwise it is applied
        // directly to Z.
        if( axisMove == UbhUtil.AXIS.X_AND_Z ) {
            transform.SetEulerAnglesY( -angle );
        } else {
            transform.SetEulerAnglesZ( angle );
        }

        float selfFrameCnt = 0f;
        float selfTimeCount = 0f;

        while( true ) {
            if( homing ) {
                // Homing turns at most homingAngleSpeed times delta per step. With no target or a
                // non-positive speed, the heading stays as it is.
                if( homingTarget != null && 0f < homingAngleSpeed ) {
                    float targetAngle = UbhUtil.GetAngleFromTwoPosition( transform ,homingTarget ,axisMove );
                    float currentAngle = 0f;
                    if( axisMove == UbhUtil.AXIS.X_AND_Z ) {
                        currentAngle = -transform.eulerAngles.y;
                    } else {
                        currentAngle = transform.eulerAngles.z;
                    }
                    float newAngle = Mathf.MoveTowardsAngle( currentAngle ,targetAngle ,UbhSingletonMonoBehavior<UbhTimer>.Instance.DeltaTime * homingAngleSpeed );

                    if( axisMove == UbhUtil.AXIS.X_AND_Z ) {
                        transform.SetEulerAnglesY( -newAngle );
                    } else {
                        transform.SetEulerAnglesZ( newAngle );
                    }
                }
            } else if( wave ) {
                angle += accelTurn * UbhSingletonMonoBehavior<UbhTimer>.Instance.DeltaTime;
                if( 0f < waveSpeed && 0f < waveRangeSize ) {
                    // The angle swings by half the range either side. For example, waveRangeSize
                    // 30 gives ±15 degrees around the drifting base angle.
                    float newAngle = angle + waveRangeSize / 2f * Mathf.Sin( selfFrameCnt * waveSpeed / 100f );
                    if( axisMove == UbhUtil.AXIS.X_AND_Z ) {
                        transform.SetEulerAnglesY( -newAngle );
                    } else {
                        transform.SetEulerAnglesZ( newAngle );
                    }
                }
                ++selfFrameCnt;
            } else {
                float rotZ = accelTurn * UbhSingletonMonoBehavior<UbhTimer>.Instance.DeltaTime;
                if( axisMove == UbhUtil.AXIS.X_AND_Z ) {
                    transform.AddEulerAnglesY( -rotZ );
                } else {
                    transform.AddEulerAnglesZ( rotZ );
                }
            }

            // accel speed
            speed += accelSpeed * UbhSingletonMonoBehavior<UbhTimer>.Instance.DeltaTime;

            // move
            if( axisMove == UbhUtil.AXIS.X_AND_Z ) {
                transform.position += transform.forward.normalized * speed * UbhSingletonMonoBehavior<UbhTimer>.Instance.DeltaTime;
            } else {
                transform.position += transform.up.normalized * speed * UbhSingletonMonoBehavior<UbhTimer>.Instance.DeltaTime;
            }

            yield return 0;

            // wait while game is not in play and bullet has an attached enemy
            while( MainGameController.Exists &&
                 MainGameController.State != MainGameController.EState.GamePlay &&
                 ( nbBullet != null && nbBullet.attachedEnemy != null ) ) {

                // Only bullets with an attached enemy freeze outside GamePlay; bullets without an
                // enemy keep moving.
                yield return new WaitForSeconds( Time.deltaTime );
            }

            selfTimeCount += UbhSingletonMonoBehavior<UbhTimer>.Instance.DeltaTime;
            if( pauseAndResume ) {
                // Pausing needs 0 <= pauseTime < resumeTime. For example, 1 and 2 hold the bullet
                // still from 1 s to 2 s of its own time.
                if( 0f <= pauseTime && pauseTime < resumeTime ) {
                    while( pauseTime <= selfTimeCount && selfTimeCount < resumeTime ) {
                        yield return 0;
                        selfTimeCount += UbhSingletonMonoBehavior<UbhTimer>.Instance.DeltaTime;
                    }
                }
            }
        }

    }
}
