/*
 * Owns the scouting event spawners. At startup it instantiates tutorial and per-solar-system
 * EventSpawner prefabs under itself with their components disabled, and each Spawn call then
 * enables one of them. Tutorial events are used first, in array order, while in solar system 0;
 * after that a random event not yet seen in the current system is chosen, and once all have been
 * seen the seen flags are cleared. SwapSolarSystem disables and resets the events of the system
 * being left and the one being entered. All state is static, so the one instance built by Awake
 * serves every caller.
 */
using UnityEngine;

public class ScoutSpawnerController : MonoBehaviour
{
    [System.Serializable]
    public class solarSystemScoutEvent
    {
        public EventSpawner[] eventSpawners;

        [HideInInspector]
        public bool[] seen;
    }

    /// <summary>
    /// Static count of tutorial events already handed out, which is also the index of the next one;
    /// nothing in this class resets it.
    /// </summary>
    public static int tutorialEventCompleted = 0;

    [SerializeField, Tooltip("It will spawn by the order placed in this array")]
    private GameObject[] m_tutorialEventSpawnerPrefabs;

    [SerializeField, Tooltip("Make sure you have settings for all solarsystems")]
    private solarSystemScoutEvent[] m_solarSystemEventSpawnerPrefabs;

    private static EventSpawner[] m_tutorialEventSpawners;

    private static solarSystemScoutEvent[] m_solarSystemEventSpawners;

    private static EventSpawner m_currentSpawner;
    public static EventSpawner currentSpawner
    {
        get { return m_currentSpawner; }
    }

    public static ScoutSpawnerController m_instance = null;

    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
            return;
        }

        m_tutorialEventSpawners = new EventSpawner[m_tutorialEventSpawnerPrefabs.Length];
        for (int i = 0; i < m_tutorialEventSpawners.Length; ++i)
        {
            GameObject spawnerObj = Instantiate(m_tutorialEventSpawnerPrefabs[i]) as GameObject;
            spawnerObj.transform.parent = transform;
            m_tutorialEventSpawners[i] = spawnerObj.GetComponent<EventSpawner>();
            // The component is disabled but the object stays active, so the event waits until
            // Spawn enables it.
            m_tutorialEventSpawners[i].enabled = false;

            spawnerObj.SetActive(true);
        }

        m_solarSystemEventSpawners = new solarSystemScoutEvent[m_solarSystemEventSpawnerPrefabs.Length];
        for (int i = 0; i < m_solarSystemEventSpawnerPrefabs.Length; ++i)
        {
            m_solarSystemEventSpawners[i] = new solarSystemScoutEvent();
            m_solarSystemEventSpawners[i].eventSpawners = new EventSpawner[m_solarSystemEventSpawnerPrefabs[i].eventSpawners.Length];
            m_solarSystemEventSpawners[i].seen = new bool[m_solarSystemEventSpawnerPrefabs[i].eventSpawners.Length];

            for (int j = 0; j < m_solarSystemEventSpawnerPrefabs[i].eventSpawners.Length; ++j)
            {
                // These changes are made on the referenced prefab before cloning, so each clone
                // starts with its EventSpawner disabled and its child Spawner objects inactive.
                m_solarSystemEventSpawnerPrefabs[i].eventSpawners[j].enabled = false;

                Spawner[] spawners = m_solarSystemEventSpawnerPrefabs[i].eventSpawners[j].GetComponentsInChildren<Spawner>();
                for (int k = 0; k < spawners.Length; k++)
                {
                    spawners[k].gameObject.SetActive(false);
                }

                GameObject spawnerObj = Instantiate(m_solarSystemEventSpawnerPrefabs[i].eventSpawners[j].gameObject) as GameObject;
                spawnerObj.transform.parent = transform;
                m_solarSystemEventSpawners[i].eventSpawners[j] = spawnerObj.GetComponent<EventSpawner>();
                m_solarSystemEventSpawners[i].eventSpawners[j].enabled = false;

                spawnerObj.SetActive(true);
                m_solarSystemEventSpawners[i].seen[j] = false;
            }
        }

        m_currentSpawner = null;
    }

    public static void Spawn()
    {
        if (MainGameController.IsScreenLocked)
            return;

        // The tutorial branch returns right away, so no solar-system event is picked on the same
        // call.
        if (tutorialEventCompleted < m_tutorialEventSpawners.Length &&
                SolarSystemManager.CurrentSolarSystemIndex == 0)
        {
            m_tutorialEventSpawners[tutorialEventCompleted].enabled = true;
            ++tutorialEventCompleted;
            return;
        }

        bool shouldReset = true;
        for (int i = 0; i < m_solarSystemEventSpawners[SolarSystemManager.CurrentSolarSystemIndex].eventSpawners.Length; ++i)
        {
            if (m_solarSystemEventSpawners[SolarSystemManager.CurrentSolarSystemIndex].seen[i] == false)
            {
                shouldReset = false;
                break;
            }
        }

        // Once every event has been seen the flags are cleared, so the retry loop below can find
        // an unseen one.
        if (shouldReset)
        {
            Reset(SolarSystemManager.CurrentSolarSystemIndex);
        }

        int index = 0;
        do
        {
            // Retries until it hits an unseen index: with flags [true, true, false], only index 2
            // ends the loop.
            index = Random.Range(0, m_solarSystemEventSpawners[SolarSystemManager.CurrentSolarSystemIndex].eventSpawners.Length);
        } while (m_solarSystemEventSpawners[SolarSystemManager.CurrentSolarSystemIndex].seen[index]);

        m_currentSpawner = m_solarSystemEventSpawners[SolarSystemManager.CurrentSolarSystemIndex].eventSpawners[index];
        m_solarSystemEventSpawners[SolarSystemManager.CurrentSolarSystemIndex].eventSpawners[index].enabled = true;
        m_solarSystemEventSpawners[SolarSystemManager.CurrentSolarSystemIndex].seen[index] = true;
    }

    public static void Reset(int solarSystemIndex)
    {
        // Clears the seen flags of every solar system entry.
        for (int i = 0; i < m_solarSystemEventSpawners.Length; ++i)
        {
            for (int j = 0; j < m_solarSystemEventSpawners[i].eventSpawners.Length; ++j)
            {
                m_solarSystemEventSpawners[i].seen[j] = false;
            }
        }
    }

    public static void SwapSolarSystem(int prevSolIndex, int currentSolIndex)
    {
        for (int i = 0; i < m_tutorialEventSpawners.Length; ++i)
        {
            m_tutorialEventSpawners[i].enabled = false;
        }

        // An index of -1 means there is no system on that side, so that side is skipped.
        if (prevSolIndex != -1)
        {
            for (int i = 0; i < m_solarSystemEventSpawners[prevSolIndex].eventSpawners.Length; ++i)
            {
                m_solarSystemEventSpawners[prevSolIndex].eventSpawners[i].enabled = false;
                m_solarSystemEventSpawners[prevSolIndex].seen[i] = false;
            }
        }

        if (currentSolIndex != -1)
        {
            for (int i = 0; i < m_solarSystemEventSpawners[currentSolIndex].eventSpawners.Length; ++i)
            {
                m_solarSystemEventSpawners[currentSolIndex].eventSpawners[i].enabled = false;
                m_solarSystemEventSpawners[currentSolIndex].seen[i] = false;
            }
        }
    }
}
