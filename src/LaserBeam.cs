/*
 * Holds a laser's line renderer, its child particle systems and its collider-hit counters. It puts
 * the particles and counters back to idle when it wakes and again whenever it is disabled.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour
{
	[System.NonSerialized]
	public LineRenderer lineRenderer;

	[System.NonSerialized]
	public ParticleSystem[] particles = new ParticleSystem[0];
	[System.NonSerialized]
	public int[] colliderHits = new int[5];

	void Awake()
	{
		lineRenderer = GetComponent<LineRenderer>();
		particles = GetComponentsInChildren<ParticleSystem>();
		// Awake fills particles before calling Reset; until then the empty array keeps the reset
		// loop from doing anything.
		Reset();
	}

	void OnDisable()
	{
		Reset();
	}

	public void Reset()
	{
		for (int i = 0; i < particles.Length; ++i)
		{
			particles[i].gameObject.SetActive(false); 
			particles[i].transform.position = Vector3.zero;
		}
		for (int i = 0; i < colliderHits.Length; ++i)
			colliderHits[i] = 0;
	}
}
