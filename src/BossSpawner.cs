/*
 * Triggers a boss encounter: once the player can afford the current solar system's wormhole, it
 * warns the player on entering the outer radius. Inside the inner radius it queues a story dialog
 * and enables the linked EventSpawner at the player's position. It then waits for that
 * EventSpawner to switch itself off, disables itself and asks the current solar system to reset
 * its boss spawner. Reset returns both components to the unspawned state.
 */
using UnityEngine;

public class BossSpawner : MonoBehaviour
{
	[SerializeField] EventSpawner m_eventSpawner = null;

    // When player first enter the radius
    [SerializeField] float detectRadius = 80f;
    // When player enters, the boss will spawn in this space around the player
    [SerializeField] float spawnRadius = 40f;

	/// <summary>
	/// Index into StoryDataFile.Data.dialogs of the dialog queued when the boss spawns.
	/// </summary>
	[SerializeField] int m_triggeredStoryIndex = 0;

	bool m_isWarned = false;
	bool m_isSpawned = false;

	public bool isSpawned { get { return m_isSpawned; } }
	public bool canSpawn { get { return this.enabled && !isSpawned && CurrencyManager.Currency >= SolarSystemManager.CurrentSolarSystem.GetWormhole().GetCost(SolarSystemManager.CurrentSolarSystemIndex); } }
	
	void Awake()
	{
		// The GameObject is activated but the component disabled, so the event sequence stays idle
		// until the boss is triggered.
		m_eventSpawner.gameObject.SetActive( true );
		m_eventSpawner.enabled = false;
	}

	void Update()
	{
		// Pause Check
		if(MainGameController.Exists && MainGameController.State != MainGameController.EState.GamePlay )
		{
			return;
		}

		if(MainGameController.IsScreenLocked )
		{
			return;
		}



		// only warn player after unlock
		if (!m_isSpawned && CurrencyManager.Currency >= SolarSystemManager.CurrentSolarSystem.GetWormhole().GetCost(SolarSystemManager.CurrentSolarSystemIndex))
		{
			// Squared distances are compared with squared radii, so no square root is taken; e.g.
			// 30 units away gives 900, which is inside 40*40 = 1600.
			float playerDistance = (PlayerShip.GetTransform().position - transform.position).sqrMagnitude;
	        if (playerDistance <= detectRadius*detectRadius)
	        {
	            // warn player
	            if (!m_isWarned)
				{
					MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.BossAlert, 0, Vector3.zero);
					m_isWarned = true;
				}
	            // boss is spawned
	            if (playerDistance <= spawnRadius*spawnRadius)
				{
	                Utility.Singleton<Story>.Instance.QueueDialog(StoryDataFile.Data.dialogs[m_triggeredStoryIndex]);
					m_isSpawned = true;
					m_eventSpawner.transform.position = PlayerShip.GetTransform().position;
					m_eventSpawner.enabled = true;
					return;
				}
			}
			else
			{
				// Leaving the detect radius re-arms the warning so it shows again on the next
				// approach.
				m_isWarned = false;
			}
		}
	
		
		// Once spawned, an EventSpawner that has turned itself off ends this spawner's work until
		// it is reset.
		if (m_isSpawned && !m_eventSpawner.enabled)
		{
		    this.enabled = false;
			
			// dangerous..but have to make sure there are solar systems, very hacky.
		    SolarSystemManager.CurrentSolarSystem.ResetBossSpawner(180f);
            m_eventSpawner.enabled = false;
		}
	}



	public void Reset()
	{
		m_eventSpawner.Reset();
		m_eventSpawner.enabled = false;
		m_isWarned = false;
		m_isSpawned = false;
	}
	

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, detectRadius);
        Gizmos.DrawWireSphere(transform.position, spawnRadius);
    }
}
