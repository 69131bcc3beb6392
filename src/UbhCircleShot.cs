/*
 * Fires one ring of bullets spread evenly over a full circle from this object's position, then
 * signals that the shot is finished.
 */
using UnityEngine;

/// <summary>
/// Shot type((20) circle shot)
/// </summary>
[AddComponentMenu( "UniBulletHell/Shot Pattern/Circle Shot" )]
public class UbhCircleShot : UbhBaseShot {

    protected override void Awake() {
        base.Awake();
    }

    public override void Shot() {
        if( _BulletNum <= 0 || _BulletSpeed <= 0f ) {
            Debug.LogWarning( "Cannot shot because BulletNum or BulletSpeed is not set." );
            return;
        }

        // Spacing between bullets; with 8 bullets this is 45, giving angles 0, 45, 90 and so on up
        // to 315.
        float addAngle = 360f / _BulletNum;

        for( int i = 0 ;i < _BulletNum ;i++ ) {
            UbhBullet bullet = GetBullet( transform.position ,transform.rotation );
            // A null bullet ends the ring early, but FinishedShot is still called below.
            if( bullet == null )
                break;

            float angle = addAngle * i;
            ShotBullet( bullet ,_BulletSpeed ,angle );
            AutoReleaseBulletGameObject( bullet.gameObject );
        }

        FinishedShot();
    }

}
