/*
 * Ties one instance to the pool that created it and handles get and release: placing and
 * activating it and notifying optional EnemyAI and BossSnake components, or deactivating it,
 * releasing attached particles, unregistering ranged culling and reparenting it under its pool.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
	private ObjectPoolBasic m_parentPool;
	private RangedCulling m_rangedCulling;

	private EnemyAI m_enemyAI;
	private BossSnake m_bossSnake;

	public RangedCulling rangedCulling { get { return m_rangedCulling; } }
	public ObjectPoolBasic ParentPool
	{
		get { return m_parentPool; }
		set { m_parentPool = value; }
	}
	void Awake()
	{
		// Components are cached once, so ones added later are not notified.
		m_rangedCulling = GetComponent<RangedCulling> ();
		m_enemyAI = GetComponent<EnemyAI> ();
		m_bossSnake = GetComponent<BossSnake> ();
	}
	public void ReleaseInstance()
	{
		if(m_parentPool != null)
		{
			m_parentPool.ReleaseInstance(this);
		}
	}

	public virtual void OnInstanceGet(Transform parent, Vector3 pos, Quaternion rotation, Vector3 scale)
	{
		if(parent != null) gameObject.transform.parent = parent;
		transform.position = pos;
		transform.rotation = rotation;
		// Scale is divided by the parent's lossy scale so the world size matches the request: a
		// parent at 2 and a requested 1 give a local 0.5.
		if(transform.parent == null) 
			transform.localScale = scale;
		else
			transform.localScale = new Vector3(scale.x / transform.parent.lossyScale.x, scale.y / transform.parent.lossyScale.y,scale.z / transform.parent.lossyScale.z); 

		gameObject.SetActive(true);

		if (m_enemyAI != null) {
			m_enemyAI.OnInstanceGet ();
		}
		if (m_bossSnake != null) {
			m_bossSnake.OnInstanceGet ();
		}
	}
	public virtual void OnInstanceRelease()
	{
		gameObject.SetActive(false);

		ParticleManager.ReleaseAllParticlesAttached (gameObject);

		if (m_enemyAI != null) {
			m_enemyAI.OnInstanceRelease ();
		}
		if (m_bossSnake != null) {
			m_bossSnake.OnInstanceRelease ();
		}
		if (m_rangedCulling != null) {
			m_rangedCulling.UnRegisterRangedCulling ();
		}
		// Needs ParentPool set, which GrowCoroutine does before its first release call.
		transform.parent = m_parentPool.transform;		// return to parent object (local space so +0,0,0)
	}
	public bool IsReleased()
	{
		return m_parentPool.IsObjectReleased (this);
	}
}
