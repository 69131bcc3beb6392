/*
 * Shows one racing gate: it colours its renderers as passed, next or other, labels itself with a
 * countdown number, reports player hits to RacingController and returns itself to its object pool.
 */
using UnityEngine;
using System;

public class RacingGate : MonoBehaviour
{
	// Serialized Data
	[SerializeField] private Renderer[] m_colorChangingComponent;
	[SerializeField] private Color m_passedGateColor;
	[SerializeField] private Color m_nextGateColor;
	[SerializeField] private Color m_otherGateColor;
	[SerializeField] private TextMesh[] m_gateNumber;

	// Non-serialized Data
	[NonSerialized] public bool passed;
	[NonSerialized] public int index;
	[NonSerialized] public int totalNodeCount;

	private PooledObject m_pooledObj;

	public void Init()
	{
		passed = false;
		for (int i = 0; i < m_colorChangingComponent.Length; i++)
		{
			m_colorChangingComponent[i].material.color = m_otherGateColor;
		}

		for (int i = 0; i < m_gateNumber.Length; i++)
		{
			// Gates count down: with 5 gates, index 0 shows 5 and the last, index 4, shows 1. The
			// label is turned to world up so it stays readable however the gate is rotated.
			m_gateNumber[i].text = (totalNodeCount - index).ToString();
			m_gateNumber[i].transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			// Pass through the gate
			if (RacingController.PassThroughGate(this))
			{
				passed = true;
				for (int i = 0; i < m_colorChangingComponent.Length; i++)
				{
					m_colorChangingComponent[i].material.color = m_passedGateColor;
				}
			}
		}
	}

	public void IsNext()
	{
		for (int i = 0; i < m_colorChangingComponent.Length; i++)
		{
			m_colorChangingComponent[i].material.color = m_nextGateColor;
		}
	}

	public void Release()
	{
		if (m_pooledObj == null)
		{
			// Looks up the pooled component once and reuses it on later releases.
			m_pooledObj = GetComponent<PooledObject>();
		}
		m_pooledObj.ReleaseInstance();
	}
}
