/*
 * Connects a UbhBullet to the game's damage rules. On each 2D trigger hit it decides whether to
 * damage the player, a drone or an enemy, using the hit collider's tag and the enemy that fired it
 * (none means a drone fired it). It then plays the hit sounds and returns the bullet's object to
 * UbhObjectPool. The UbhBullet reference is found lazily on the first hit or on DestroyByBullet,
 * and is linked back through its nbBullet field. The shoot sound plays on every enable, so a
 * pooled bullet plays it again each time it is reused.
 */
using UnityEngine;

[RequireComponent(typeof(UbhBullet))]
public class NBUbhBullet : MonoBehaviour
{
	/// <summary>
	/// Enemy that fired this bullet; null is treated as a drone bullet in OnTriggerEnter2D.
	/// </summary>
	private EnemyAI m_attachedEnemy = null;
	public EnemyAI attachedEnemy { get{return m_attachedEnemy;} set{ m_attachedEnemy = value;}}
	
	[System.NonSerialized]
	public UbhBullet ubhBullet = null;
	
	[SerializeField]
	private float m_initialDamage;
	
	[SerializeField]
	private SoundManager.SFXInfo[] m_shootAudio;
	
	[SerializeField]
	private SoundManager.SFXInfo[] m_hitAudio;
	
	public float bulletCircleColliderRaiuds = 0;
	public Vector2 bulletBoxColliderSize = Vector2.zero;
	
	void Awake()
	{
		
		// Outside the ShootableBullets layer, the bullet must not have its own Collider2D or
		// Rigidbody2D; this only logs an error and removes nothing.
		Collider2D col = GetComponent<Collider2D>();
		if(col != null && gameObject.layer != LayerMask.NameToLayer("ShootableBullets"))
		{
			Debug.LogError("NBH bullet "+gameObject.name+" has collider2D attached to it.");
		}
		Rigidbody2D rig = GetComponent<Rigidbody2D>();
		if(rig != null && gameObject.layer != LayerMask.NameToLayer("ShootableBullets"))
		{
			Debug.LogError("NBH bullet "+gameObject.name+" has rigidbody2D attached to it.");
		}
	}
	
	void OnEnable()
	{
		if(m_shootAudio != null)
		{
			SoundManager.PlayAudioSet(m_shootAudio, SoundManager.EImportantLevel.High);
		}
	}
	
	public void OnTriggerEnter2D(Collider2D col)
	{
		// Save the ubhBullet if we can
		if(ubhBullet == null)
		{
			// Tries the parent chain first, then the object itself, and caches whichever is found
			// so later hits skip the search.
			ubhBullet=GetComponentInParent<UbhBullet>();
			if(ubhBullet == null)
			{
				ubhBullet=GetComponent<UbhBullet>();
				if(ubhBullet == null)
				{
					Debug.LogError(gameObject.name+" or "+transform.parent.name+" bullet doesn't have ubhBullet script attached to.");
					return;
				}
			}
		}
		if(ubhBullet!=null)
		{
			ubhBullet.nbBullet = this;
		}
		
		// Damage the player if we can
		Health.DamageInfo d = new Health.DamageInfo();
		// Only bullets fired by an enemy whose target is Player can hurt the player.
		if(col.CompareTag("Player") && m_attachedEnemy!=null && m_attachedEnemy.target==WeaponTarget.Player)
		{
			// The Player tag alone is not enough: the collider must be the live player ship
			// itself, otherwise the tag is reported as misplaced. The bullet is released in either
			// case.
			if(PlayerShip.Exists && col.transform==PlayerShip.GetTransform())
			{
				d.damageSource = Health.EDamageSource.EnemyBullet;
				d.enemyAI = m_attachedEnemy;
                float enemyDmgMultiplier;

                // Below MaxLevelInFile the level's table entry is used directly; above it the last
                // entry is scaled linearly, e.g. max 10, level 15, last multiplier 0.5 gives
                // 0.5/10*15 = 0.75.
                if (m_attachedEnemy.Level < ExperienceManager.MaxLevelInFile)
                    enemyDmgMultiplier = LevelDataFile.GetTargetLevelData(m_attachedEnemy.Level).enemyDamageAddedMultiplier;
                else
                    enemyDmgMultiplier = LevelDataFile.GetTargetLevelData(ExperienceManager.MaxLevelInFile-1).enemyDamageAddedMultiplier / ExperienceManager.MaxLevelInFile * m_attachedEnemy.Level;

                // Damage is passed as a negative health change, e.g. initial 4 with multiplier
                // 0.75 gives -7.
                PlayerShip.DoDamage(-m_initialDamage * (1 + enemyDmgMultiplier), d);
				
				if(m_hitAudio != null)
				{
					SoundManager.PlayAudioSet(m_hitAudio, SoundManager.EImportantLevel.Medium);
				}
			}
			else
			{
				Debug.LogError("NBUbhBullet: Error, "+col.name+" has been tagged as Player.");
			}
			UbhSingletonMonoBehavior<UbhObjectPool>.Instance.ReleaseGameObject(ubhBullet.gameObject, false);
		}
		// Damage a drone if we can
		else if(col.CompareTag("Drone") && m_attachedEnemy!=null && m_attachedEnemy.target==WeaponTarget.Player)
		{
			// Drones get the same level-scaled damage as the player.
			DroneAI droneAI = col.GetComponent<DroneAI>();
			d.damageSource = Health.EDamageSource.EnemyBullet;
			d.enemyAI = m_attachedEnemy;
			
			float droneDmgMultiplier;
			if (m_attachedEnemy.Level < ExperienceManager.MaxLevelInFile)
				droneDmgMultiplier = LevelDataFile.GetTargetLevelData(m_attachedEnemy.Level).enemyDamageAddedMultiplier;
			else
				droneDmgMultiplier = LevelDataFile.GetTargetLevelData(ExperienceManager.MaxLevelInFile-1).enemyDamageAddedMultiplier / ExperienceManager.MaxLevelInFile * m_attachedEnemy.Level;
			droneAI.DoDamage(-m_initialDamage * (1 + droneDmgMultiplier), d);
			if(m_hitAudio != null)
			{
				SoundManager.PlayAudioSet(m_hitAudio, SoundManager.EImportantLevel.Medium);
			}
			
			UbhSingletonMonoBehavior<UbhObjectPool>.Instance.ReleaseGameObject(ubhBullet.gameObject, false);
		}
		// Damage an enemy if we can
		else if(col.CompareTag("Enemy"))
		{
			EnemyAI enemyAI = col.GetComponent<EnemyAI>();
			// Drone bullet
			if(m_attachedEnemy == null)
			{
				// Drone bullets hit only enemies whose target is Player, and deal unscaled damage.
				if(enemyAI != null && enemyAI.target == WeaponTarget.Player)
				{
					d.damageSource = Health.EDamageSource.DroneBullet;
					d.drone = col.GetComponent<DroneAI>();
					
					enemyAI.DoDamage(-m_initialDamage, d);
					if(m_hitAudio != null)
					{
						SoundManager.PlayAudioSet(m_hitAudio, SoundManager.EImportantLevel.Medium);
					}
					UbhSingletonMonoBehavior<UbhObjectPool>.Instance.ReleaseGameObject(ubhBullet.gameObject, false);
				}
			}
			// Enemy bullet
			else if(enemyAI != null)
			{
				// Enemy bullets hurt only enemies on a different target. Even then they skip the
				// shooter, its parent and its children, so a bullet never damages its own group.
				if(m_attachedEnemy.target != enemyAI.target)
				{
					if( enemyAI != null
						&& enemyAI != m_attachedEnemy
						&& enemyAI != m_attachedEnemy.ParentEnemy
						&& !m_attachedEnemy.childrenEnemies.Contains(enemyAI) )
					{
						d.damageSource = Health.EDamageSource.DroneBullet;
						d.enemyAI = m_attachedEnemy;
						
						enemyAI.DoDamage(-m_initialDamage, d);
						
						if(m_hitAudio != null)
						{
							SoundManager.PlayAudioSet(m_hitAudio, SoundManager.EImportantLevel.Medium);
						}
						UbhSingletonMonoBehavior<UbhObjectPool>.Instance.ReleaseGameObject(ubhBullet.gameObject, false);
					}
				}
				// keep the enemy shot by another bullet from itself or its children
				else if(enemyAI != null
					&& enemyAI.type == EnemyAI.EnemyType.Environment
					&& enemyAI != null
					&& enemyAI != m_attachedEnemy
					&& enemyAI != m_attachedEnemy.ParentEnemy
					&& !m_attachedEnemy.childrenEnemies.Contains(enemyAI) )
				{
					// An Environment enemy on the same target absorbs the bullet with only a sound
					// and no damage.
					if(m_hitAudio != null)
					{
						SoundManager.PlayAudioSet(m_hitAudio, SoundManager.EImportantLevel.Medium);
					}
					UbhSingletonMonoBehavior<UbhObjectPool>.Instance.ReleaseGameObject(ubhBullet.gameObject, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the bullet with no damage or sound, after the same lazy UbhBullet lookup as a
	/// trigger hit.
	/// </summary>
	public void DestroyByBullet()
	{
		// Save the ubhBullet if we can
		if(ubhBullet == null)
		{
			ubhBullet=GetComponentInParent<UbhBullet>();
			if(ubhBullet == null)
			{
				ubhBullet=GetComponent<UbhBullet>();
				if(ubhBullet == null)
				{
					Debug.LogError(gameObject.name+" or "+transform.parent.name+" bullet doesn't have ubhBullet script attached to.");
					return;
				}
			}
		}
		if(ubhBullet!=null)
		{
			ubhBullet.nbBullet = this;
		}
		
		UbhSingletonMonoBehavior<UbhObjectPool>.Instance.ReleaseGameObject(ubhBullet.gameObject, false);
	}
}
