/*
 * Spawns numofEnemy copies of enemyPrefab as children, places each at a random XY direction from
 * this object at distanceToPlanet times its x scale, then every frame orbits them one degree about
 * the z axis through this position.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlanetEnemy : MonoBehaviour 
{
	[SerializeField]
	private GameObject enemyPrefab = null;

	private float timer = 0f;
	[SerializeField]
	private int numofEnemy = 5;
	[SerializeField]
	private float spawnFrequency = 5f;
	[SerializeField]
	private float distanceToPlanet = 1.5f;
	private List<GameObject> enemyList = new List<GameObject> ();

	void Awake()
	{
		for (int i = 0; i < numofEnemy; ++i)
		{
			GameObject enemyInstance = (GameObject)Instantiate(enemyPrefab, transform.position, transform.rotation);
			enemyInstance.transform.parent = transform;
			enemyList.Add(enemyInstance);
		}

		for (int i = 0; i < numofEnemy; ++i)
		{
			Vector3 pos = new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), 0.0f).normalized;
			enemyList[i].transform.position = transform.position + pos * distanceToPlanet * transform.localScale.x;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		for (int i = 0; i < numofEnemy; ++i)
		{
			enemyList[i].transform.RotateAround(transform.position, Vector3.forward, 1f);
			// RotateAround also turns the enemy, so this resets its rotation and only its position
			// orbits.
			enemyList[i].transform.rotation = Quaternion.Euler(Vector3.zero);
		}
	}
}
