/*
 * Gun component that builds its Weapon from weaponID on Awake and fires it at whichever target the
 * caller passes. Each projectile it spawns starts with its full speed and lifetime. When an
 * EnemyAI sits on this object or a parent, each projectile's damage is raised by that enemy's
 * level multiplier. shouldShoot lets the caller gate firing on the enemy's current behaviour, and
 * a gizmo arrow shows the muzzle direction in the editor.
 */
using UnityEngine;

public class BulletSpawner : MonoBehaviour {
	[SerializeField, HideInInspector]public Weapon weapon;
	public int weaponID = 3;
	[Tooltip("This defines which enemy behaviours this gun is allowed to fire on. Leave the array empty to fire whenever the player's in range.")]
	public int[] firingBehaviours = new int[0];

	[HideInInspector] public float damage;
	[HideInInspector] public float speed;
	[HideInInspector] public float lifetime;
	[HideInInspector] public float acceleration;
	[HideInInspector] public float maxSpeedAfterAcceleration;
	[HideInInspector] public bool destroyedOnHit;
	[HideInInspector] public bool isHeatSeeking;
	[HideInInspector] public float heatSeekAngle;
	[HideInInspector] public float heatSeekRange;
	[HideInInspector] public float shotSpread;
	[HideInInspector] public float bulletSpread;
	[HideInInspector] public int bulletsPerShot;
	[HideInInspector] public float shotsPerSecond;
	[HideInInspector] public float burstShootTime;
	[HideInInspector] public float burstRestTime;

	[HideInInspector] public float knockbackForce;
	[HideInInspector] public float knockbackDistance;
	
	[HideInInspector] public bool bouncingScreenEdge;

	/// <summary>
	/// Null when no EnemyAI is found on this object or its parents, and then shoot leaves damage
	/// unscaled.
	/// </summary>
	EnemyAI m_attachedEnemy;


	void Awake(){
		// The weapon is created aimed at the player, but shoot overwrites weapon.target on every
		// call.
		weapon = Weapon.create(weaponID, WeaponTarget.Player);
		m_attachedEnemy = GetComponentInParent<EnemyAI>();
	}

	public void shoot(Vector2 firerVelocity, Quaternion baseDirection, out Vector2 kickback, WeaponTarget target) {
		weapon.target = target;
		Projectile[] projectiles = weapon.shoot(transform.position, baseDirection, transform, firerVelocity, out kickback);
		// kickback has already been set by weapon.shoot, so it holds its value even when no
		// projectiles come back.
		if(projectiles == null)
			return;

		for (int i = 0; i < projectiles.Length; i++) {
			// Sets velocity to speed times direction; for example, speed 500 along (0,1) gives
			// (0,500).
			projectiles[i].bullet.velocity = projectiles[i].bullet.speed * projectiles[i].direction;
			projectiles[i].bullet.timeLeft = projectiles[i].bullet.lifetime;
			if(m_attachedEnemy!=null){
				// The ternary condition binds first, so the division applies only in the else
				// branch. Below MaxLevelInFile, that level's multiplier is used as it is. At or
				// above it, the last row's multiplier is spread linearly by level. Example:
				// MaxLevelInFile 10, last multiplier 0.9, level 12 gives 0.9/10*12 = 1.08, so
				// damage is multiplied by 2.08.
				float enemyDamageIncreaseRate = m_attachedEnemy.Level < ExperienceManager.MaxLevelInFile ?
												LevelDataFile.GetTargetLevelData(m_attachedEnemy.Level).enemyDamageAddedMultiplier :
												LevelDataFile.GetTargetLevelData(ExperienceManager.MaxLevelInFile-1).enemyDamageAddedMultiplier
												/ ExperienceManager.MaxLevelInFile * m_attachedEnemy.Level;//Max level is Maxlevel in leveldata file minus 1. 
				projectiles[i].damage = projectiles[i].damage * (1+enemyDamageIncreaseRate);
			}
		}
	}

	/// <summary>
	/// Returns true for any behaviour when the list is empty. Entries are one-based, so entry 3
	/// matches behaviour 2.
	/// </summary>
	public bool shouldShoot(int behaviour){
		if(firingBehaviours.Length==0){
			return true;
		}
		for(int i = 0; i < firingBehaviours.Length; i++){
			if(firingBehaviours[i]-1 == behaviour){
				return true;
			}
		}
		return false;
	}

    void OnDrawGizmos()
    {
        // These points draw an arrowhead: a line half a unit along local up, with two short
        // strokes meeting at its tip.
        Vector3 pos1 = transform.position + transform.rotation * new Vector3(-0.05f, 0.45f, 0);
        Vector3 pos2 = transform.position + transform.rotation * new Vector3(0.05f, 0.45f, 0);
        Vector3 pos3 = transform.position + transform.rotation * new Vector3(0, 0.5f, 0);
        Gizmos.color = new Color(1, 0, 0);
        Gizmos.DrawLine(transform.position, pos3); 
        Gizmos.DrawLine(pos1, pos3);
        Gizmos.DrawLine(pos3, pos2);
    }
}
