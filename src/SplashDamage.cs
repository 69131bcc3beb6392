/*
 * Handles an area blast. At delay seconds it hits every registered enemy within a radius: it deals
 * damage scaled by the linked weapon's level and sensitivity, stuns and pushes non-boss targets,
 * and can spawn a pooled object on each target hit. Spawned SplashDamage children are one
 * recursion level deeper. OnEnable takes a snapshot of the targets, Update drives the timing and
 * the growing radius, and OnDisable clears the stuns and lists for pooled reuse. SetWeaponID has
 * to be called before any damage is dealt, since damage looks up the weapon by that ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashDamage : MonoBehaviour
{
	public float startRadius;
	public float endRadius;
	public float delay;
	public float lifetime;
	public float damage;
	public PooledObject pooledObject;
	public PooledObject spawnOnHit;
	public float force;
	public bool continuous;
	/// <summary>
	/// -1 means spawns may chain without limit.
	/// </summary>
	public int maxRecursionDepth = -1;
	
	[SerializeField]
	private AudioClip[] m_beforeExplodeSound;
	[SerializeField]
	private AudioClip[] m_explodeSounds;
	
	/// <summary>
	/// Each weapon level above 1 adds this much to the base damage.
	/// </summary>
	const float weaponUpgradeAddedDamage = 1f;
	float time;
	float radius;
	int recursionDepth;
	List<EnemyAI> targets = new List<EnemyAI>();
	List<SplashDamage> newChildren = new List<SplashDamage>();
	List<EnemyAI> spawnedOn = new List<EnemyAI>();
	bool doneDamage;
	
	WeaponTarget target = WeaponTarget.Enemies;
	private int m_linkedWeaponID = -1;
	
	void OnDisable()
	{
		for(int i = 0; i < targets.Count; i++)
		{
			// Clears the stun time set in doDamageAndForceAndSpawn so pushed enemies recover once
			// the blast ends.
			targets[i].stunTime=0;
		}
		targets.Clear();
		newChildren.Clear();
		spawnedOn.Clear();
	}
	
	// Update is called once per frame
	void Update()
	{
		time+=Time.deltaTime;
		// A non-continuous blast hits once, at full endRadius, as soon as the delay passes.
		if(time >= delay && !doneDamage && !continuous)
		{
			// do damage
			doDamageAndForceAndSpawn(endRadius, true, true, true);
			doneDamage = true;
			
			// sfx here
			for (int i=0; i<m_beforeExplodeSound.Length; ++i)
			{
				SoundManager.StopAudioClip(m_beforeExplodeSound[i], false);
			}
			
			if (m_explodeSounds.Length > 0)
			{
				SoundManager.Play2DSound(m_explodeSounds[Random.Range(0, m_explodeSounds.Length)], 1, false, 1, 0, 0, SoundManager.EImportantLevel.Low);
			}
		}
		
		// The object goes back to its pool once lifetime has run past the delay; a lifetime of -1
		// keeps it alive.
		if(pooledObject != null && time >= lifetime+delay && lifetime != -1)
		{
			pooledObject.ReleaseInstance();
		}
		else if(lifetime>0 && time>=delay)
		{
			// Example: start 1, end 3, delay 0.5, lifetime 2 at time 1.5 gives t 0.5 and radius 2.
			// A non-continuous blast only spawns here, while a continuous one also damages and
			// pushes.
			radius = Mathf.Lerp(startRadius, endRadius, (time-delay)/lifetime);
			doDamageAndForceAndSpawn(radius,
					                 continuous,
					                 continuous,
					                 true); // Sustained damage goes here
		}
		else
		{
			radius = startRadius;
		}
	}
	
	// Make sure that we keep as current as possible on what should be hit
	void OnEnable()
	{
		// State is not reset while the game is loading.
		if(MainGameController.State == MainGameController.EState.Loading)
		{
			return;
		}
		
		recursionDepth = 0;
		doneDamage = false;
		time = 0;
		// A copy, so dead targets can be removed without touching the manager's list.
		targets = new List<EnemyAI>(WeaponManager.getRegisteredEnemies());
		
		if (m_beforeExplodeSound.Length > 0)
		{
			SoundManager.Play2DSound(m_beforeExplodeSound[Random.Range(0, m_beforeExplodeSound.Length)], 1, false, 1, 0, 0, SoundManager.EImportantLevel.Low);
		}
  	}
	
	void doDamageAndForceAndSpawn(float _radius, bool doDamage = true, bool doForce = true, bool doSpawn = true){
		for(int i = 0; i < targets.Count; i++)
		{
			// Skip if the enemy has already been destroyed since the damaging animation started
			if(targets[i] == null
				|| !targets[i].gameObject.activeSelf
				|| targets[i].ParentEnemy != null) // failsafe
			{
				// Decrementing i makes the loop revisit the index that now holds the next target.
				targets.RemoveAt(i);
				--i;
				continue;
			}

			Vector2 difference =	(Vector2) targets[i].transform.position
									- (Vector2) transform.position;
			// Comparing squared lengths avoids a square root.
			if(difference.sqrMagnitude > _radius*_radius)
			{
				continue;
			}
			if(damage != 0 && doDamage)
			{
				Health.ChangeHealthArgument healthArg = new Health.ChangeHealthArgument();

                float dam = damage;
		        // Example: damage 5 at weapon level 3 gives 7 before the sensitivity adjustment;
		        // in continuous mode the value is then multiplied by deltaTime, making it a rate
		        // per second.
		        dam += (PlayerShip.weaponFirer.GetWeaponById(m_linkedWeaponID).getWeaponLevel() - 1) * weaponUpgradeAddedDamage;
                dam = WeaponManager.GetDamageBasedOnWeaponSensitivity(dam,m_linkedWeaponID,targets[i].EnemyID);
                dam *= continuous ? Time.deltaTime : 1;
				healthArg.hp = -dam;

				Health.DamageInfo d = new Health.DamageInfo();
			    d.damageSource = Health.EDamageSource.PlayerBullet;

			    d.weaponID = m_linkedWeaponID;
			    targets[i].DoDamage(healthArg, d);
						
				++ComboManager.Combo;
			}
			
			if(force != 0 && doForce)
			{
				// Bosses and planet shields are pushed but never stunned.
				if (targets[i].type != EnemyAI.EnemyType.Boss && targets[i].type != EnemyAI.EnemyType.PlanetShield)
				{
					targets[i].Stun(float.MaxValue, null);
					targets[i].ResetScreenSpacePattern();
				}

				if (targets[i].m_rigidBody != null)
				{
					// Multiplying by mass makes the velocity change equal force for every target,
					// directed away from the blast centre.
					targets[i].m_rigidBody.AddForce( ((Vector2)difference).normalized * force * targets[i].m_rigidBody.mass, ForceMode2D.Impulse);
				}
			}
			
			
			if(spawnOnHit != null)
			{
				if(recursionDepth < maxRecursionDepth || maxRecursionDepth == -1)
				{
					// spawnedOn makes sure each target gets at most one spawn per activation, even
					// though this runs every frame.
					if(doSpawn && !spawnedOn.Contains(targets[i]))
					{
						spawnedOn.Add(targets[i]);
						PooledObject g = spawnOnHit;
						// When spawning its own kind, the pool's prefab is used instead of this
						// live instance, so the name lookup matches the pool.
						if(spawnOnHit == pooledObject)
						{
							g = pooledObject.ParentPool.Prefab;
						}
						
						PooledObject instance = ObjectPoolManager.GetObjectInstance(g.name, null, targets[i].transform.position, Quaternion.identity, g.transform.localScale);
						if(instance==null)
						{
							// With no ready instance, one is generated asynchronously and the
							// depth is set in the callback; continue skips the synchronous setup
							// below.
							ObjectPoolManager.GenerateObjectInstanceAsync(	g.name, null,
											targets[i].transform.position,
											Quaternion.identity,
											g.transform.localScale,
											(PooledObject callbackObj) =>	{
																			instance = callbackObj;
																			if(instance!=null){
																				var sd = instance.GetComponent<SplashDamage>();
																				if(sd!=null)
																				{
																					// The depth is read when the callback runs, one
																					// deeper than this blast.
																					sd.recursionDepth = recursionDepth+1;
																					newChildren.Add(sd);
																				}
																			}
																			}
											);
							continue;
						}
						var s = instance.GetComponent<SplashDamage>();
						if(s!=null)
						{
							s.recursionDepth = recursionDepth+1;
							newChildren.Add(s);
						}
					}
				}
			}
		}
	}
	
	void OnDrawGizmos()
	{
		if(!isActiveAndEnabled){return;}
		// Draws the start, end and current radius.
		Gizmos.DrawWireSphere(transform.position, startRadius);
		Gizmos.DrawWireSphere(transform.position, endRadius);
		Gizmos.DrawWireSphere(transform.position, radius);
	}

	
	public void SetWeaponID(int weaponID)
	{
		m_linkedWeaponID = weaponID;
	}
}
