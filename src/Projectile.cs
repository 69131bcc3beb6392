/*
 * Settings and runtime state for one fired projectile, which is either a bullet or a laser.
 * Inspector fields cover the shot pattern, motion, targeting, hit effects and knockback, while
 * hidden fields carry per-flight state. The position and rotation properties write through the
 * Rigidbody2D when Awake finds one, and straight to the transform otherwise. copyFrom takes most
 * tuning values from another projectile but leaves runtime state, sounds and visual objects as
 * they are.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Projectile : MonoBehaviour {

	public enum ProjectileType{
		Bullet,
		Laser
	}
	
	/// <summary>
	/// Explicit values keep the integers stored for these members stable if the members are
	/// reordered.
	/// </summary>
	public enum TargetingType{
		None = 0,
		HeatSeeking = 1,
		AutoAiming = 2
	}
	
	public enum BulletDestroyType{
        destroyOnHit = 0,
        hitSameTargetOnce = 1,
        hitMultipleTimes = 2
	}
	
	/// <summary>
	/// Bullet tuning is serialized inline on the Projectile. The hidden fields at the end hold
	/// per-flight state, and BulletSpawner.shoot sets velocity and timeLeft when the bullet is
	/// fired.
	/// </summary>
	[Serializable]
	public class Bullet{
		public int bulletsPerShot = 1;
		[Header("Bullet Shot Settings")]
		public float bulletSpreadDeg = 0f;
		public float shotsSpreadDeg = 30;
		public float shotsPerSec = 3f;
		public enum EBulletTranslateType
		{
			Evenly,
			Randomly
		}
		/// <summary>
		/// Bullet's copy of this enum has a None member, so its scaleByCode is 1, whereas in
		/// Laser's copy scaleByCode is 0; the two enums are separate types.
		/// </summary>
		public enum ERayLengthOverrideType
		{
			None,
			scaleByCode,
			target2target
		}
		public EBulletTranslateType bulletTranslateType = EBulletTranslateType.Randomly;
		public float bulletTranslateX = 0;
		public float shotTranslateX = 0;
		public float burstShootTime = 0.5f;
		public float burstRestTime;
		public SoundManager.SFXInfo[] soundEffect;

		[Header("Common Settings")]
		public float speed = 500f;
		public float acceleration = 0f;
		public float maxSpeedAfterAcceleration = 30;
		public float lifetime = 1f;

		public SplashDamage radialDamage;

		[Header("Wobble")]
		public float wobbleSpeed = 0;
		public float wobbleAmount = 0;
		public WobbleType wobbleType = Bullet.WobbleType.Sine;
		public enum WobbleType
		{
			Sine,
			Random
		}
	

		[Header("Special effect")]
		public float stunTime = 0;
		public float turncoatTime = 0;
		
		public string resultParticle;
		public bool resultParticlePlayOnCenter = true;
		public float burnTime = 0f;
		public float burnMultiplier = 1f;

		public GameObject spawnOnTimeout;
		public SoundManager.SFXInfo[] soundOnTimeout;

	    [Header("Bounce")]
	    public int maxBounces = 0;
	    public float bounceDamageMultiplier = 0.5f;

		//object
		[HideInInspector]
		public Vector2 velocity;
		[HideInInspector]
		public float timeLeft;
		[HideInInspector]
		public float wobbleAngle;
		[HideInInspector]
        public int bouncesLeft;
	}
	
	/// <summary>
	/// Laser tuning, with State, chargingTimer and lifeTimer as runtime fields. GravityLaser
	/// divides chargingTimer by chargingDuration to scale its throw, and treats a zero duration as
	/// full charge.
	/// </summary>
	[Serializable]
	public class Laser{
		[Header("Laser Shot Settings")]
		public float chargingDuration;
		public SoundManager.SFXInfo[] chargingSoundEffect;
		public bool fullyChargingRequired;
		public GameObject chargingVisual;

		public float lifeTime;
		public SoundManager.SFXInfo[] firingSoundEffect;
		public GameObject normalVisual;

		public float cooldownTime;

		public enum ERayLengthOverrideType
		{
			scaleByCode,
			target2target
		}
		[Header("Laser ray setting")]
		public ERayLengthOverrideType rayLengthOverrideType = ERayLengthOverrideType.scaleByCode;
		public float rayLength = 1f;
		public float rayWidth = 1f;
		public SoundManager.SFXInfo[] target2target_noTargetSound;

		[Header("Reflecting")]
		public bool reflecting = false;
		public float reflectiveRayWidth = 1f;
		public float reflectedDamageMulti;
		public GameObject reflectBeam;

		[Header("Turn speed")]
		public float chargeTurnSpeed = 999999f;
		public float shootTurnSpeed = 999999f;

		public enum EState
		{
			Charging,
			Firing
		}
		[HideInInspector]
		public EState State;
		[HideInInspector]
		public float chargingTimer;
		[HideInInspector]
		public float lifeTimer;
	}

	public ProjectileType projectileType;
	
	//common settings
	public Color weaponColor;
	public float damage = 1f;
	[Header("Targeting Type")]
	public TargetingType targetingType;
	public float seekDetectAngle = 40f;
	public float seekDetectRange = 20f;
	[Header("Do damage type")]
	public BulletDestroyType destroyType = Projectile.BulletDestroyType.destroyOnHit;

	//bullet
	public Bullet bullet;
	
	//laser
	public Laser laser;

	//knockback
	[Header("Knock back")]
	public float knockbackForce = 0.5f;
	public float knockbackDistance = 0.2f;
	
	//reaction
	[Header("Particles/GameObject on hit or spawn")]
	public string particlesOnHit;
	public GameObject spawnOnHit;
	public SoundManager.SFXInfo[] soundOnHit;

	/// <summary>
	/// Always reads from the transform; writes go to the Rigidbody2D whenever Awake found one.
	/// </summary>
	public Vector3 position
	{
		get 
		{
			return transform.position; 
		}
		set
		{
			if(rigidBody==null){
				transform.position = value;
			}else{
				rigidBody.position = value;
			}
		}
	}

	public Quaternion rotation
	{
		get 
		{
			return transform.rotation; 
		}
		set
		{
			if(rigidBody==null){
				transform.rotation = value;
			}else{
				// A Rigidbody2D stores only an angle in degrees around z, so the x and y rotation
				// of the assigned value is lost.
				rigidBody.rotation = value.eulerAngles.z;
			}
		}
	}

	[HideInInspector]
	public int weaponID;
	[HideInInspector]
	public Vector3 startPosition;
	[HideInInspector]
	public Quaternion startRotation;
	[HideInInspector]
	public bool alive;
	[HideInInspector]
	public List<GameObject> colliders;
	[HideInInspector]
	public Transform firerTransform;
	[HideInInspector]
	public int staggeredUpdate;
	[HideInInspector]
	public Rigidbody2D rigidBody;
	[HideInInspector]
	public EnemyAI	heatSeekingTarget;
	[HideInInspector]
	public EnemyAI[] heatSeekingValidTargets;
	[HideInInspector]
	public Vector2 seekDirection;
	[HideInInspector]
	public Vector2 direction;
	[HideInInspector]
	public float dotFirerSeekDir;

	[HideInInspector]
	public bool isGamePlayBullet = true;

	/// <summary>
	/// Caches the Rigidbody2D before position and rotation are used; if it is absent, both
	/// properties fall back to the transform.
	/// </summary>
	void Awake() {

		rigidBody = GetComponent<Rigidbody2D>();
	}
	

	/// <summary>
	/// Copies values field by field, so both projectiles' bullet and laser blocks must exist.
	/// GameObject fields such as spawnOnTimeout and spawnOnHit end up pointing at the same objects.
	/// Sound arrays, the charging and normal visuals, reflectBeam, fullyChargingRequired, the turn
	/// speeds, weaponColor, projectileType and all hidden runtime fields are not copied.
	/// </summary>
	public void copyFrom(Projectile other) {
		damage = other.damage;

		//bullet
		bullet.bulletSpreadDeg = other.bullet.bulletSpreadDeg;
		bullet.bulletsPerShot = other.bullet.bulletsPerShot;
		bullet.shotsSpreadDeg = other.bullet.shotsSpreadDeg;
		bullet.shotsPerSec = other.bullet.shotsPerSec;
		bullet.bulletTranslateType = other.bullet.bulletTranslateType;
		bullet.bulletTranslateX = other.bullet.bulletTranslateX;
		bullet.shotTranslateX = other.bullet.shotTranslateX;
		bullet.burstShootTime = other.bullet.burstShootTime;
		bullet.burstRestTime = other.bullet.burstRestTime;
		bullet.speed = other.bullet.speed;
		bullet.lifetime = other.bullet.lifetime;
		bullet.radialDamage = other.bullet.radialDamage;
		bullet.wobbleSpeed = other.bullet.wobbleSpeed;
		bullet.wobbleAmount = other.bullet.wobbleAmount;
		bullet.wobbleType = other.bullet.wobbleType;
		bullet.stunTime = other.bullet.stunTime;
		bullet.turncoatTime = other.bullet.turncoatTime;
		bullet.resultParticle = other.bullet.resultParticle;
		bullet.resultParticlePlayOnCenter = other.bullet.resultParticlePlayOnCenter;
		bullet.burnTime = other.bullet.burnTime;
		bullet.burnMultiplier = other.bullet.burnMultiplier;
		bullet.spawnOnTimeout = other.bullet.spawnOnTimeout;
		bullet.acceleration = other.bullet.acceleration;
		bullet.maxSpeedAfterAcceleration = other.bullet.maxSpeedAfterAcceleration;
		bullet.maxBounces = other.bullet.maxBounces;
		bullet.bounceDamageMultiplier = other.bullet.bounceDamageMultiplier;
		
		//laser
		laser.chargingDuration = other.laser.chargingDuration;
		laser.lifeTime = other.laser.lifeTime;
		laser.cooldownTime = other.laser.cooldownTime;
		laser.rayLengthOverrideType = other.laser.rayLengthOverrideType;
		laser.rayLength = other.laser.rayLength;
		laser.rayWidth = other.laser.rayWidth;
		laser.reflecting = other.laser.reflecting;
		laser.reflectedDamageMulti = other.laser.reflectedDamageMulti;
		laser.reflectiveRayWidth = other.laser.reflectiveRayWidth;

		//common
		targetingType = other.targetingType;
		seekDetectAngle = other.seekDetectAngle;
		seekDetectRange = other.seekDetectRange;
		destroyType = other.destroyType;
		knockbackForce = other.knockbackForce;
		knockbackDistance = other.knockbackDistance;
		particlesOnHit = other.particlesOnHit;
		spawnOnHit = other.spawnOnHit;
	}
}
