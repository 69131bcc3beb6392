/*
 * Pulls enemies touched by a laser onto its beam, then throws them when the laser turns off. An
 * enemy entering the trigger is stunned with no time limit, its collider is disabled, and its
 * distance along the beam is recorded. Update draws each held enemy toward the matching point in
 * front of the projectile. OnDisable launches the enemies along the beam with force scaled by the
 * laser's charge, turns their colliders back on and deals weapon damage. Only the first instance
 * to wake stays active.
 */
using UnityEngine;
using System.Collections.Generic;


//Gravity laser is a script to attach to a laser to give the ability of pulling enemies in front of it
public class GravityLaser: MonoBehaviour
{
	public class EnemyInfo
	{
		public EnemyAI ai;
		public Rigidbody2D rigidbody;
		public Collider2D collider;
		public float targetRelativeDistance;
		public float timer;
	}
	/// <summary>
	/// Set by the first instance to wake; any later instance deactivates its own object in Awake.
	/// </summary>
	static GravityLaser m_instance;

	List<EnemyInfo> m_enemyList = new List<EnemyInfo>();
	Projectile attachedProjectile;

	[SerializeField] float grabDuration = 1f;
	[SerializeField] float fireSpeed = 10f;

	void Awake()
	{
		if (m_instance == null)
			m_instance = this;
		else
		{
			gameObject.SetActive(false);
		}
		attachedProjectile = GetComponentInParent<Projectile>();
	}

	void Update()
	{
		for (int i = 0; i < m_enemyList.Count; ++i)
		{
			// An enemy deactivated while held is dropped, and the index steps back so the entry
			// shifted into this slot is not skipped.
			if (!m_enemyList[i].ai.gameObject.activeSelf)
			{
				m_enemyList.RemoveAt(i);
				--i;
				continue;
			}
			m_enemyList[i].timer += Time.deltaTime;
			Vector3 targetPos = transform.up * m_enemyList[i].targetRelativeDistance + attachedProjectile.transform.position;
			// Lerp clamps timer/grabDuration at 1, so after grabDuration seconds the enemy sits
			// exactly on the target point.
			m_enemyList[i].ai.transform.position = Vector3.Lerp(m_enemyList[i].ai.transform.position, targetPos, m_enemyList[i].timer / grabDuration);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Enemy"))
		{
			for (int i = 0; i < m_enemyList.Count; ++i)
			{
				// A collider that is already held is ignored, so one enemy is never added twice.
				if (m_enemyList[i].collider == col)
					return;
			}

			var enemyAI = col.GetComponent<EnemyAI>();
			if (enemyAI != null)
			{

				// Bosses, planet shields, child enemies and enemies flagged as unaffected are
				// never grabbed.
				if (enemyAI.type == EnemyAI.EnemyType.Boss || enemyAI.type == EnemyAI.EnemyType.PlanetShield || 
				    enemyAI.ParentEnemy != null || !enemyAI.affectedByGravityWeapon)
					return;

				EnemyInfo currentEnemyInfo = new EnemyInfo();
				currentEnemyInfo.ai = enemyAI;
				currentEnemyInfo.ai.Stun(float.MaxValue, null);
				currentEnemyInfo.ai.ResetScreenSpacePattern();
				currentEnemyInfo.rigidbody = enemyAI.GetComponent<Rigidbody2D>();
				currentEnemyInfo.collider = col;
				currentEnemyInfo.collider.enabled = false;
				// Keeps only the length along the beam's up axis, so any sideways offset is
				// dropped and the enemy is drawn onto the beam line.
				currentEnemyInfo.targetRelativeDistance = Vector3.Project(col.transform.position - attachedProjectile.transform.position, transform.up).magnitude;
				m_enemyList.Add(currentEnemyInfo);
			}
		}
	}

	void OnDisable()
	{
		// The charge fraction is chargingTimer/chargingDuration, or 1 when there is no charge
		// time. With fireSpeed 10, charging 0.5 s of 2 s gives a speed change of 10*0.25 = 2.5,
		// because the impulse is multiplied by mass.
		var chargingRate = attachedProjectile.laser.chargingDuration == 0f ? 1f : (attachedProjectile.laser.chargingTimer) / attachedProjectile.laser.chargingDuration;
		for (int i = 0; i < m_enemyList.Count; ++i)
		{
			m_enemyList[i].rigidbody.AddForce(transform.up * fireSpeed * m_enemyList[i].rigidbody.mass * chargingRate, ForceMode2D.Impulse);
			// A very short stun replaces the unlimited stun set on grab.
			m_enemyList[i].ai.Stun(0.01f, null);
			m_enemyList[i].collider.enabled = true;

			Health.DamageInfo di = new Health.DamageInfo();
			di.damageSource = Health.EDamageSource.PlayerBullet;
			di.weaponID = attachedProjectile.weaponID;
			m_enemyList[i].ai.DoDamage(-WeaponManager.GetDamageBasedOnWeaponSensitivity(attachedProjectile.damage, attachedProjectile.weaponID, m_enemyList[i].ai.EnemyID), di);
		}
		// Clearing the list means a re-enabled laser starts with no held enemies.
		m_enemyList.Clear();
	}
}
