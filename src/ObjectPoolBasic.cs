/*
 * Keeps a set of instances of one prefab, split between a free list and an in-use list, and
 * creates new ones gradually: callers add to growAmount, and GrowCoroutine, started in Awake,
 * turns one unit of it into a new inactive child instance per frame. GetInstance moves the first
 * free instance into use, ReleaseInstance moves it back, and GenerateInstanceAsync queues growth
 * plus a callback that runs once a later instance exists. m_highTide records the most instances
 * ever in use at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ObjectPoolBasic : MonoBehaviour
{
	[SerializeField]
	protected bool m_initializeOnAwake;
	[SerializeField]
	protected PooledObject m_prefab;
	[SerializeField]
	protected int m_currentSize = 0;		// also = [Free Instances] + [Instances In Use]
	[SerializeField]
	protected int m_initialSize = 10;

	[SerializeField]
	public int minSize = 2;
	[SerializeField]
	public bool expandable = false;			// the pool can expand past its initial size
	[SerializeField]
	public int maxSize = 0;					// -1 = infinite
	[SerializeField]
	protected int m_highTide = 0;

	/// <summary>
	/// Instances still to be created; GrowCoroutine lowers it by one per frame, while Init,
	/// InitCoroutine and GenerateInstanceAsync add to it.
	/// </summary>
	protected int growAmount = 0;
	protected List<PooledObject> m_instancesInUse = new List<PooledObject>(0);
	protected List<PooledObject> m_freeInstances = new List<PooledObject>(0);

	/// <summary>
	/// Pending completions from GenerateInstanceAsync, run first-in first-out, one after each
	/// instance GrowCoroutine creates.
	/// </summary>
	protected List<Action<PooledObject>> callbackList = new List<Action<PooledObject>>();

	public PooledObject Prefab { get { return m_prefab; } }
	public int NumFreeInstances { get { return m_freeInstances.Count; } }
	public int NumInstancesInUse { get { return m_instancesInUse.Count; } }
	public int HighTide { get { return m_highTide; } }
	#region Monobehaviour
	protected virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
		m_prefab.gameObject.SetActive(false);
		
		if(m_initializeOnAwake)
			Init(m_prefab, m_initialSize);

		StartCoroutine("GrowCoroutine");
	}
	protected virtual IEnumerator GrowCoroutine()
	{
		while(true)
		{
			if(growAmount > 0)
			{
				// Clamps growth to the cap, for example maxSize 10, m_currentSize 8 and growAmount
				// 5 leave growAmount 2; a maxSize of 0 or below means no cap here.
				if(maxSize>0 && m_currentSize + growAmount > maxSize)
				{
					growAmount = maxSize - m_currentSize;
					Debug.LogError("EVER HAPPEN?");
				}

				if(growAmount>0)
				{
					// Names are zero-padded to the widest expected count: with m_currentSize 4,
					// growAmount 8 and m_highTide 3, maxNum is 12, the format is "00" and the new
					// instance gets the suffix _05.
					int maxNum = m_highTide > (m_currentSize+growAmount) ? m_highTide : m_currentSize + growAmount;
					string zero = new string('0', maxNum.ToString().Length);

					PooledObject newGO = (PooledObject)Instantiate(m_prefab);
					newGO.name = m_prefab.name + "_" + (m_currentSize + 1).ToString(zero);
					newGO.ParentPool = this;
					newGO.transform.parent = transform;
					newGO.OnInstanceRelease();
					
					m_currentSize++;
					m_freeInstances.Add(newGO);
					growAmount--;
					if(callbackList.Count>0)
					{
						// The queued completion ignores its argument and takes m_freeInstances[0],
						// which is the new instance only when no other free instance was waiting.
						callbackList[0](newGO);
						callbackList.RemoveAt(0);
					}
				}
			}
			
			yield return null;
		}
	}
	
	#endregion
	#region API
	/// <summary>
	/// Resets the counts and lists without destroying existing instances, then queues count new
	/// instances for GrowCoroutine.
	/// </summary>
	public virtual void Init(PooledObject prefab = null, int count = 0)
	{
		m_currentSize = 0;
		m_instancesInUse.Clear();
		m_freeInstances.Clear();
		
		if(prefab != null) m_prefab = prefab;
		if(count > 0) m_initialSize = count;
		gameObject.name = m_prefab.name + "_pool";
		
		growAmount += count;
	}
	/// <summary>
	/// Must run as a coroutine; releasing moves in-use instances into the free list before the
	/// end-of-frame wait, so the destroy loop afterwards covers them too.
	/// </summary>
	public IEnumerator Clear()
	{
		m_currentSize = 0;

		for(int i=0; i<m_instancesInUse.Count;i--, i++)
		{
			m_instancesInUse[i].ReleaseInstance();
		}
		yield return new WaitForEndOfFrame();

		for(int i=0; i<m_freeInstances.Count; i++)
		{
			m_freeInstances[i].OnInstanceRelease();
			Destroy(m_freeInstances[i].gameObject);
		}

		m_instancesInUse.Clear();
		m_freeInstances.Clear();
	}
	public virtual PooledObject GetInstance(Transform parent, Vector3 pos, Quaternion rotation, Vector3 scale)
	{
		// Returns null when nothing is free; it never grows the pool, so callers wanting growth
		// use GenerateInstanceAsync.
		if(m_freeInstances.Count > 0)
		{
			PooledObject obj = m_freeInstances[0];
			m_freeInstances.RemoveAt(0);
			m_instancesInUse.Add(obj);

			m_highTide = NumInstancesInUse > m_highTide ? NumInstancesInUse : m_highTide;

			obj.OnInstanceGet(parent, pos, rotation, scale);
			return obj;
		}
		else return null;
	}

	/// <summary>
	/// Growth happens on a later frame through GrowCoroutine; the callback then receives the
	/// instance, or null right away when the pool is not expandable, is full at maxSize or still
	/// has free instances.
	/// </summary>
	public virtual void GenerateInstanceAsync(Transform parent, Vector3 pos, Quaternion rotation, Vector3 scale, Action<PooledObject> callback)
	{
		// With maxSize 10 and m_currentSize 8, a request queues while growAmount is 1 (9 < 10) but
		// is refused once growAmount is 2.
		if(m_freeInstances.Count == 0 && expandable && (maxSize <= 0 || m_currentSize + growAmount < maxSize))
		{
			Action<PooledObject> completionFunction = (PooledObject poolObject) =>
			{
				PooledObject obj = m_freeInstances[0];
				m_freeInstances.RemoveAt(0);
				m_instancesInUse.Add(obj);
				
				m_highTide = NumInstancesInUse > m_highTide ? NumInstancesInUse : m_highTide;
				
				obj.OnInstanceGet(parent, pos, rotation, scale);
				if(callback != null)
					callback(obj);
			};
			callbackList.Add(completionFunction);
			growAmount++;
		}
		else
		{
			// Also reached when free instances exist, so this message can appear for an expandable
			// pool.
			Debug.LogWarning("[" + name + "]:ObjectPool.GenerateInstanceAsync() : " + m_prefab.name + " not expandable.");
			if(callback != null)
				callback(null);
		}
	}

	public virtual void ReleaseInstance(PooledObject instance)
	{
		for(int i = 0; i < m_instancesInUse.Count; ++i)
		{
			// Instances are matched by Unity instance ID; one not found in use, such as an already
			// released one, is still deactivated but not added to the free list again, so the free
			// list gets no duplicates.
			if(m_instancesInUse[i].GetInstanceID() == instance.GetInstanceID())
			{
				m_instancesInUse.RemoveAt(i);
				instance.OnInstanceRelease();
				m_freeInstances.Add(instance);
				
				return;
			}
		}
		instance.OnInstanceRelease();
	}
	public virtual bool IsObjectReleased(PooledObject _obj)
	{
		return m_freeInstances.Contains (_obj);
	}
	#endregion
	

	#region Debug
	/// <summary>
	/// Gizmo drawing in the editor renames the pool object to the bare prefab name, replacing the
	/// _pool suffix set by Init.
	/// </summary>
	private void OnDrawGizmos()
	{
		if(m_prefab != null) 
            gameObject.name = m_prefab.name;
	}
	#endregion
}
