/*
 * Holds the list of solar systems and switches which one is active. Awake fills the static list
 * with the scene's fixed systems and unlocks the first; GenerateNextSolarSystem appends generated
 * ones. Travelling deactivates every other system, sets the current index and moves the player to
 * the motherbase. This happens either behind a ship transition, whose FinishTransition callback
 * completes the switch, or in a coroutine that first reloads enemy pools and particles for the new
 * system.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SolarSystemManager : MonoBehaviour
{
    public static int CurrentSolarSystemIndex { get { return m_currentSolarSystemIndex; } }
    /// <summary>
    /// Reads the list at the current index, which is -1 until a move sets it.
    /// </summary>
    public static SolarSystemGenerator CurrentSolarSystem { get { return m_solarSystemList[m_currentSolarSystemIndex]; } }

    private static SolarSystemManager m_instance;
    [SerializeField]
    private SolarSystemGenerator [] m_fixedSolarSystems;
    [SerializeField]
    private GameObject m_solarSystemPrefab;

    static List<SolarSystemGenerator> m_solarSystemList = new List<SolarSystemGenerator>();

    static int m_currentSolarSystemIndex = -1;

    void Awake()
    {
        // A duplicate is destroyed and returns before the loop below, so its fixed systems are
        // not added to the static list a second time.
        if (m_instance == null)
        {
            m_instance = this;
            m_solarSystemList.Clear();
        }
        else if (m_instance != this)
        {
            // Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of this manager.
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
            return;
        }

        // The list is static and is cleared when a new instance takes over, so a reloaded scene
        // does not keep the old entries.
        for (int i = 0; i < m_fixedSolarSystems.Length; ++i)
        {
            m_solarSystemList.Add(m_fixedSolarSystems[i]);

            if(MainGameController.Exists)
                m_fixedSolarSystems[i].gameObject.SetActive(true);
        }

        // The first system is unlocked on every startup, so the list must hold at least one fixed
        // system.
        m_solarSystemList[0].Unlocked = true;


    }

    /// <summary>
    /// Runs when the ship transition ends: shows the new system with its background colour and
    /// music, and returns control to the player.
    /// </summary>
    void FinishTransition()
    {
        PlayerCamera.GetCamera().backgroundColor = m_solarSystemList[m_currentSolarSystemIndex].GetSolarSystemColor();
        m_solarSystemList[m_currentSolarSystemIndex].gameObject.SetActive(true);

        MainGameController.State = MainGameController.EState.GamePlay;
        PlayerShip.movement.allowPlayerControl = true;
        PlayerCamera.GetCamera().enabled = true;

        MusicManager.SwitchTrack(CurrentSolarSystem.MusicTrackID);

        RacingController.Reset();
    }

    public static List<SolarSystemGenerator> GetAllSolarSystems()
    {
        // Returns the live list, so any change a caller makes affects the manager.
        return m_solarSystemList;
    }

    public static SolarSystemGenerator GetSolarSystemByIndex(int index)
    {
        // An out-of-range index gives null rather than throwing.
        if(index >= 0 && index < m_solarSystemList.Count)
            return m_solarSystemList[index];
        else
            return null;
    }

    public static SolarSystemGenerator GetSolarSystemByName(string name)
    {
        // Matches on the GameObject name; the first match wins.
        for(int i = 0; i < m_solarSystemList.Count; ++i)
            if(m_solarSystemList[i].name == name)
                return m_solarSystemList[i];

        return null;
    }

    public void GenerateNextSolarSystem()
    {
        // Uses the singleton's prefab and transform, so the new system is parented under the
        // singleton whichever instance calls this.
        GameObject systemObj = (GameObject)Instantiate(m_instance.m_solarSystemPrefab);
        systemObj.transform.parent = m_instance.transform;
        systemObj.transform.localPosition = Vector3.zero;
        SolarSystemGenerator generator = systemObj.GetComponent<SolarSystemGenerator>();
        // New systems start inactive and are shown only when a move selects them.
        systemObj.SetActive(false);

        m_solarSystemList.Add(generator);
        // The random name is assigned after the system is added to the list.
        systemObj.name = RandomNameGeneratorManager.GenerateRandomSolarSystemName();
    }

    public static void UnlockSolarSystem(int index)
    {
        // The statistic counts only the first unlock of each system.
        if(!m_solarSystemList[index].Unlocked)
        {
            m_solarSystemList[index].Unlocked = true;
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_SolarSystemUnlocked, 1);
        }
    }

    public static void MoveToSolarSystemWithCutScene(int index)
    {
        // An out-of-range index does nothing.
        if (index >= 0 && index < m_solarSystemList.Count)
        {
            MusicManager.TriggerMusic(MusicManager.EventType.UI_Generic);
            // FinishTransition runs when the transition ends, but the rest of this method runs at
            // once, so the index and player position change while the transition plays.
            ShipTransitionManager.PlayShipTransition(ShipTransitionManager.ShipTransitionType.TeleportSolarSystem, m_instance.FinishTransition);
            SoundManager.Play2DSound(SoundManager.GetAudioByName("SolarSystem_Warp").audioClip);
            PlayerShip.movement.allowPlayerControl = false;
            // Player control and the gameplay camera stay off until FinishTransition turns them
            // back on.
            PlayerCamera.GetCamera().enabled = false;
            RadarManager.TrackedPlanetIndex = -1;
            SalvageManager.ClearAllSalvage();
            for (int i = 0; i < m_solarSystemList.Count; ++i)
                if (i != index)
                    m_solarSystemList[i].gameObject.SetActive(false);

            m_currentSolarSystemIndex = index;
            CurrentSolarSystem.ResetPlayerSurroundingSpawner(5f);
            PlayerShip.ToMotherbasePosition();
        }
    }

    public static void ClearSystemSpawners(int systemIndex)
    {
        m_solarSystemList[systemIndex].ClearSurroundingSpawners();
    }

    public static IEnumerator MoveToSolarSystemWithoutCutScene(int index)
    {
        // Travelling to the current system just deactivates and reactivates it, which makes Unity
        // run its OnDisable and OnEnable handlers.
        if (index == m_currentSolarSystemIndex)
        {
            m_solarSystemList[m_currentSolarSystemIndex].gameObject.SetActive(false);
            m_solarSystemList[m_currentSolarSystemIndex].gameObject.SetActive(true);

            yield break;
        }

        if (index >= 0 && index < m_solarSystemList.Count)
        {
            // The pool and particle loads take the old and new index, so they run before the
            // current index is updated. Each load finishes before the next step starts.
            ScoutSpawnerController.SwapSolarSystem(m_currentSolarSystemIndex, index);

            yield return m_instance.StartCoroutine(ObjectPoolManager.LoadSolarSystemEnemy(m_currentSolarSystemIndex, index));
            yield return m_instance.StartCoroutine(ParticleManager.LoadSolarSystemParticle(m_currentSolarSystemIndex, index));

            UbhSingletonMonoBehavior<UbhObjectPool>.Instance.DestroyAllBulletsInSolarSystem(m_currentSolarSystemIndex, index);

            RadarManager.TrackedPlanetIndex = -1;
            SalvageManager.ClearAllSalvage();
            for (int i = 0; i < m_solarSystemList.Count; ++i)
                if (i != index)
                    m_solarSystemList[i].gameObject.SetActive(false);

            m_currentSolarSystemIndex = index;
            CurrentSolarSystem.ResetPlayerSurroundingSpawner(5f);
            PlayerCamera.GetCamera().backgroundColor = m_solarSystemList[m_currentSolarSystemIndex].GetSolarSystemColor();
            m_solarSystemList[m_currentSolarSystemIndex].gameObject.SetActive(true);
            PlayerShip.ToMotherbasePosition();

            MusicManager.SwitchTrack(CurrentSolarSystem.MusicTrackID);

            RacingController.Reset();
        }
    }

    /// <summary>
    /// Sums the production of every system in the list.
    /// </summary>
    public static float GetUniversalProduction()
    {
        float production = 0f;

        for (int index = 0; index < m_solarSystemList.Count; ++index)
        {
            production += m_solarSystemList[index].GetSolarSystemProduction();
        }

        return production;
    }

    /// <summary>
    /// Maps system indices 0 to 5 to the boss-defeated statistics; any other index returns false. A
    /// boss counts as defeated once its statistic is above zero.
    /// </summary>
    public static bool IsBossDefeatedInCurrentSolarsystem(int index)
    {
        switch(index)
        {
            case 0:
                return StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss1Defeated) > 0;
            case 1:
                return StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss2Defeated) > 0;
            case 2:
                return StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss3Defeated) > 0;
            case 3:
                return StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss4Defeated) > 0;
            case 4:
                return StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss5Defeated) > 0;
            case 5:
                return StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss6Defeated) > 0;
            default:
                return false;
        }
    }
}
