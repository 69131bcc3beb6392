/*
 * Exposes seven layer masks, set in the inspector, through static getters that read one registered
 * scene instance. Awake registers the first instance that wakes and destroys any later duplicate's
 * GameObject, so the getters return the first instance's values. Calling any getter before an
 * Awake has run dereferences a null instance and throws.
 */
using UnityEngine;

public class LayerMasks : MonoBehaviour {
	#region Singleton
	private static LayerMasks m_instance;
	public static LayerMask EnemyMask{
		get{return m_instance.m_enemyMask;}
	}
	public static LayerMask UIMask{
		get{return m_instance.m_UIMask;}
	}
	public static LayerMask NoneMask{
		get{return m_instance.m_NoneMask;}
	}
	public static LayerMask EverythingMask{
		get{return m_instance.m_everythingMask;}
	}
	public static LayerMask BulletsMask{
		get{return m_instance.m_bullets;}
	}
	public static LayerMask PlayerMask{
		get{return m_instance.m_player;}
	}
	public static LayerMask PlayerAndEnemiesMask{
		get{return m_instance.m_playerAndEnemies;}
	}
	#endregion

	[SerializeField]
	private LayerMask m_enemyMask;
	[SerializeField]
	private LayerMask m_UIMask;
	[SerializeField]
	private LayerMask m_NoneMask;
	[SerializeField]
	private LayerMask m_everythingMask;
	[SerializeField]
	private LayerMask m_bullets;
	[SerializeField]
	private LayerMask m_player;
	[SerializeField]
	private LayerMask m_playerAndEnemies;

	void Awake()
	{
		// Only the first instance is kept. A later one removes its own GameObject and logs an
		// error.
		if(m_instance == null)
		{
			m_instance = this;
		}
		else if(m_instance != this)
		{
			Destroy(this.gameObject);
			Debug.LogError("Duplicate " + name + " has been deleted!");
		}	
	}
}
