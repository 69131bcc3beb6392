/*
 * Adds a coroutine-driven setup to the basic pool that a loader can wait on: InitCoroutine clears
 * the pool, queues the initial count as growth and yields each frame while the inherited
 * GrowCoroutine creates the instances, then sets InitProgress to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : ObjectPoolBasic
{
	private float m_initProgress = 0;
	public float InitProgress { get { return m_initProgress; } }
	public bool Initialized { get { return m_initProgress >= 1; } }

	private float m_workProgress = 0;
	public float WorkProgress { get { return m_workProgress; } }

	[SerializeField]
	public bool initializeInCoroutine = false;

	protected override void Awake()
	{
		// ovveride regular initializations
		if(m_initializeOnAwake)
		{
			if(initializeInCoroutine)
				StartCoroutine(InitCoroutine(m_prefab, m_initialSize));
			else
				Init(m_prefab, m_initialSize);
		}

		StartCoroutine("GrowCoroutine");
	}

	public IEnumerator InitCoroutine(PooledObject prefab = null, int count = 0)
	{
		m_initProgress = 0;

		yield return StartCoroutine(Clear());

		if(prefab != null) m_prefab = prefab;
		if(count > 0) m_initialSize = count;
		gameObject.name = m_prefab.name + "_pool";

		growAmount += m_initialSize;

		// Ten instances take at least ten frames, because GrowCoroutine creates one per frame.
		while(growAmount > 0)
		{
			yield return null;
		}

		// if for some reason we havent pooled enough
		if(m_currentSize < m_initialSize)
		{
			growAmount += m_initialSize - m_currentSize;
			Debug.LogError("ERROR: ObjectPool not growing enough instances.");
		}

		while(growAmount > 0)
		{
			yield return null;
		}

		m_workProgress = 1f;

		// InitProgress goes from 0 straight to 1 here, and ObjectPoolManager polls it and treats 1
		// as finished.
		m_initProgress = 1;

	}
}
