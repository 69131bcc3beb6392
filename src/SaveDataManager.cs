/*
 * Saves game progress as one flat binary record and restores it into the game's static managers.
 * Save starts a coroutine that waits until the state machine is idle. GatherInformation then
 * writes every manager value in a fixed order with a BinaryWriter, and the bytes go to a file
 * under the persistent data path. Load reads that file into the shared m_loadBuffer and passes it
 * to ApplyInformation, which reads the fields back in the same order. If there is no file, the
 * version differs or reading throws, NoSaveData installs defaults instead. The static
 * ESaveLoadState, checked at each entry point, keeps saves, loads and deletes from overlapping;
 * Vita plugin and Google Play handlers drive the same state, buffer and one-shot cloud callback.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using Sony.Vita.SavedGame;
using System.Collections.Generic;


public class SaveDataManager : MonoBehaviour
{
    /// <summary>
    /// The single live instance, assigned in Awake. The static entry points Save, Load and
    /// DeleteData start their coroutines on it, so an Awake must have run before any of them is
    /// called.
    /// </summary>
    private static SaveDataManager m_instance;

    /// <summary>
    /// Appended directly to Application.persistentDataPath by the write, load and delete paths, so
    /// all three address the same file.
    /// </summary>
    private static string m_saveFilename = "//VostokSaveData.dat";
    private static string m_googleSaveFilename = "VostokSaveData";

    public const int TusVariableCount = 8;

    /// <summary>
    /// Shared by every coroutine and plugin handler. Entry points read it to refuse overlapping
    /// work, and the finishing step of each path returns it to None or WaitingForNextCommand.
    /// </summary>
    public static ESaveLoadState m_state = ESaveLoadState.None;
    // Difference between 2 systems
    // Vita do not use file stream for easy of platform compatibility
    // Therefore, vita does not have a reader nor a writer
    private byte[] m_loadBuffer = null;

    private const int kBufferSize = 1024 * 1024;

    // Recommend changing this version if there are going to be changes to the loading/saving data.
    // This will make the game revert back to the default save.
    // Game must have the same version when saved.
    private const Int32 s_saveDataVersion = 22;

    private static string iconPathWithinUnity = @"Media/StreamingAssets/SaveIcon.png";

    /// <summary>
    /// Records that a corrupted-save overwrite prompt has already been shown. A second OverWrite
    /// save error then reports failure instead of prompting again. Saving successfully on the Vita,
    /// or cancelling the prompt, clears it.
    /// </summary>
    private bool isOverridingAttempted = false;

    private long googleCloudDataPlayedTime = -1L;

    /// <summary>
    /// One-shot completion hook. Each handler that finishes a load, a default reset or a cloud step
    /// invokes it once and then sets it to null, so a later operation does not fire it again.
    /// </summary>
    public static CloudSyncCallback oncloudSyncFinishedCallback;

    /// <summary>
    /// The setter logs every real change at error level before storing the value. Assigning the
    /// current value again stores it without logging.
    /// </summary>
    public static ESaveLoadState State
    {
        get
        {
            return m_state;
        }
        set
        {
            if (value != m_state)
            {
                Debug.LogError("SaveLoad: State changed from " + m_state + " to " + value);
            }
            m_state = value;
        }
    }


    /// <summary>
    /// Keeps the first instance and destroys the GameObject of any later one. The duplicate still
    /// runs the two State assignments below, so every Awake leaves the state at None.
    /// </summary>
    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
        else if (m_instance != this)
        {
            GameObject.Destroy(this.gameObject);
            Debug.LogError("Duplicate " + this.name + " has been deleted!");
        }

        State = ESaveLoadState.Initing;

        State = ESaveLoadState.None;
    }

    /// <summary>
    /// Ignores the request only while a save is already gathering or saving. Any other busy state,
    /// such as a load in progress, is handled by the wait loop inside Saving.
    /// </summary>
    public static void Save()
    {
        if (State == ESaveLoadState.Saving || State == ESaveLoadState.GatheringInformation)
        {
            return;
        }
        m_instance.StartCoroutine(m_instance.Saving());
    }

    IEnumerator Saving()
    {
        // While the manager is still initialising, the coroutine ends at once and this save
        // request is dropped rather than deferred.
        while (State == ESaveLoadState.Initing)
        {
            yield break;
        }
        // Polls once per fixed step until the state is None or WaitingForNextCommand. A save
        // requested during a load therefore runs after ApplyInformation or NoSaveData has
        // finished.
        while (State != ESaveLoadState.WaitingForNextCommand && State != ESaveLoadState.None)
        {
            yield return new WaitForFixedUpdate();
        }

        State = ESaveLoadState.Saving;
        // GatherInformation moves the state on to GatheringInformation. writePCAndroidData then
        // resets it to None in its finally block, so the save sequence ends idle even if the file
        // write throws.
        byte[] _data = m_instance.GatherInformation();

        m_instance.writePCAndroidData(_data);

        GenericUIManager.ShowMessage(GenericUIManager.EMessageType.Saving);
    }

    /// <summary>
    /// Only a concurrent Loading state is rejected. A new load can still start while an earlier one
    /// is in ApplyingInformation.
    /// </summary>
    public static void Load()
    {
        if (State == ESaveLoadState.Loading)
        {
            return;
        }

        m_instance.StartCoroutine(m_instance.Loading());
    }

    IEnumerator Loading()
    {
        Debug.LogError("Start Loading...");
        // Unlike Saving, this coroutine waits out the Initing state instead of giving up.
        while (State == ESaveLoadState.Initing)
        {
            yield return new WaitForFixedUpdate();
        }

        // Setting Loading first lets Load reject duplicate requests. loadPCAndroidData then starts
        // ApplyInformation or NoSaveData, and each of those replaces this state as soon as it
        // runs.
        State = ESaveLoadState.Loading;

        m_instance.loadPCAndroidData();
    }

    /// <summary>
    /// Serialises the game state field by field. The order and type of each write here is the file
    /// format: ApplyInformation must read exactly the same types in the same order. Adding,
    /// removing or retyping a field needs the matching change there and a new s_saveDataVersion,
    /// otherwise old files are misread.
    /// </summary>
    byte[] GatherInformation()
    {
        // A re-entrant call returns null instead of a record.
        if (State == ESaveLoadState.GatheringInformation)
        {
            return null;
        }
        State = ESaveLoadState.GatheringInformation;

        // The stream starts with a 16-byte capacity and grows as fields are written.
        var m = new MemoryStream(16);
        var w = new BinaryWriter(m);
        {
            // Version
            w.Write(s_saveDataVersion);

            // Currency
            w.Write(CurrencyManager.Currency);

            // TimePlayed
            w.Write(MainGameController.timePlayed);

            // Experience Manager
            w.Write(ExperienceManager.CurrentLevel);
            w.Write(ExperienceManager.CurrentExperience);

            // Music Volume
            w.Write(MusicManager.MusicMaxVolume);

            // SFX Volume
            w.Write(SoundManager.MaxSFXVol);

            // Ship Upgrades
            for (int i = 0; i < ShipUpgrades.UpgradeLevels.Length; i++)
                w.Write(ShipUpgrades.UpgradeLevels[i]);

            // Player Ship Skins
            for (int i = 0; i < SolarSystemManager.GetAllSolarSystems().Count; i++)
                w.Write(PlayerShipVisual.m_shipEquiped[i]);

            // ShipCurrentSettings and StoreInfoManager each write their own block into the same
            // writer. Their ReadFromBuffer counterparts are called at the same position in
            // ApplyInformation.
            ShipUpgrades.ShipCurrentSettings.WriteIntoBuffer(ref w);

            StoreInfoManager.WriteIntoBuffer(ref w);

            // Exactly 20 radar values are written. The loader reads each with ReadSingle, so every
            // entry must be a four-byte float.
            for (int i = 0; i < 20; ++i)
                w.Write(RadarManager.RadarUpgrades[i]);

            // Save Weapon Levels
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Weapon levels form a 3 by 3 grid. The type index is offset by one, so for
                    // each i the levels stored are those of (WeaponType)1, 2 and 3.
                    w.Write(PlayerShip.weaponInfo.getLevel(i, (WeaponType)(j + 1)));
                }
            }

            // Save player's weapons
            for (int i = 0; i < 5; i++)
            {
                // Each of the five slots contributes three ints whether it is filled or not, so
                // the record length does not depend on which slots hold weapons; an empty slot
                // writes three zeros.
                if (PlayerShip.weaponFirer.weapons[i] != null)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        // Reads the first three entries of the weapon's ordered slot list, so that
                        // list must have at least three entries.
                        w.Write((int)PlayerShip.weaponFirer.weapons[i].getWeaponOrderedSlots()[j]);
                    }
                }
                else
                {
                    for (int j = 0; j < 3; j++)
                    {
                        w.Write((int)0);
                    }
                }
            }

            // Save current used weapon index
            w.Write(PlayerShip.weaponFirer.CurrentWeaponIndex);

            // One flag per weapon definition. The count comes from WeaponDataFile rather than from
            // the file, so changing the number of weapons changes the record layout.
            for (int i = 0; i < WeaponDataFile.Data.weapons.Length; ++i)
            {
                w.Write(WeaponManager.weaponUsed[i]);
            }

            //Businessman
            w.Write(BusinessmanManager.NumOfManagers);
            // The count goes first so the loader knows how many values follow. For example, two
            // managers write the int 2 and then two values, which the loader reads as floats.
            for (int i = 0; i < BusinessmanManager.NumOfManagers; i += 1)
            {
                w.Write(BusinessmanManager.CurrentManager[i]);
            }

            w.Write(BusinessmanManager.NumOfConsultant);
            // Each consultant adds three values in the order totalTime, production, remainingTime,
            // and ApplyInformation rebuilds them in that order.
            for (int i = 0; i < BusinessmanManager.NumOfConsultant; ++i)
            {
                w.Write(BusinessmanManager.CurrentConsultant[i].totalTime);
                w.Write(BusinessmanManager.CurrentConsultant[i].production);
                w.Write(BusinessmanManager.CurrentConsultant[i].remainingTime);
            }

            //Write the Executive infomations
            for (int i = 0; i < ExecutiveManager.GetExecutiveInfomations().Length; ++i)
            {
                // Four values per executive: the loader reads level as an int and the three stats
                // as floats.
                w.Write(ExecutiveManager.GetExecutiveInfomations()[i].currentLevel);
                w.Write(ExecutiveManager.GetExecutiveInfomations()[i].currentHungerStat);
                w.Write(ExecutiveManager.GetExecutiveInfomations()[i].currentThirstStat);
                w.Write(ExecutiveManager.GetExecutiveInfomations()[i].currentHappynessStat);
            }

            for (int i = 0; i < ExecutiveManager.ItemQuantity.Length; ++i)
            {
                w.Write(ExecutiveManager.ItemQuantity[i]);
            }

            // Variables
            int NumOfSolarSystem = SolarSystemManager.GetAllSolarSystems().Count;
            // Nested layout. Each solar system writes its unlocked flag, then each planet writes
            // five fields. Per extractor type, the planet then writes an amount and one flag per
            // upgrade. With two extractor types having 3 and 1 upgrades, a planet writes a float,
            // four bools, an int and 3 bools, then an int and 1 bool. None of these counts is
            // stored, so the loader must see the same numbers of systems, planets, extractors and
            // upgrades.
            for (int i = 0; i < NumOfSolarSystem; ++i)
            {
                w.Write(SolarSystemManager.GetSolarSystemByIndex(i).Unlocked);

                int numPlanets = SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources().Count;
                for (int j = 0; j < numPlanets; j += 1)
                {
                    w.Write(SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].GetExtractedResource());
                    w.Write(SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].PlanetExplored);
                    w.Write(SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].isConquered);
                    w.Write(SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].IsTransporterBought);
                    w.Write(SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].IsTransporterOn);

                    for (int k = 0; k < ResourceDataFile.Data.extractors.Length; ++k)
                    {
                        w.Write(SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].GetExtractor(k));

                        for (int l = 0; l < ResourceDataFile.Data.extractors[k].upgrades.Length; l += 1)
                        {
                            w.Write(SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].GetUpgrade(k, l));
                        }
                    }
                }
            }

            for (int i = 0; i < PlanetResource.extractorsUnlocked.Length; i += 1)
            {
                w.Write(PlanetResource.extractorsUnlocked[i]);
            }

            // Save tutorials seen.
            foreach (AdvisorDataFile.ETutorialType i in Enum.GetValues(typeof(AdvisorDataFile.ETutorialType)))
            {
                // The Max value is skipped here and in the loader, so both walk the same set of
                // enum values.
                if (i ==  AdvisorDataFile.ETutorialType.Max)
                    continue;

                AdvisorTutorialDialog tempAdvisor = AdvisorDataFile.Data.GetTutorial(i);

                // A missing tutorial still writes false so every later field keeps its position.
                // The loader reads and discards one boolean in the same case.
                if (tempAdvisor == null)
                {
                    Debug.LogError("No tutorial data found for \\" + i + "\"");
                    w.Write(false);
                    continue;
                }
                w.Write(tempAdvisor.Seen);
            }

            // Read back with ReadInt32, so this value is written as a four-byte int.
            w.Write(ScoutSpawnerController.tutorialEventCompleted);
            
            // Save story seen.
            for (int i = 0; i < StoryDataFile.Data.dialogs.Length; ++i)
            {
                w.Write(StoryDataFile.Data.dialogs[i].Seen);
            }

            // Save objective states.
            for (int i = 0; i < ObjectiveDataFile.Data.objectives.Length; ++i)
            {
                // Objective states are stored as ints and handed back to SetObjectiveState as
                // ints.
                w.Write((int)ObjectiveManager.GetObjectiveState(i));
                
            }

            // Save stat count.
            const int stat_Num = 785;
            // The stat count is written so the loader loops over the number actually stored rather
            // than a constant of its own.
            w.Write(stat_Num);

             // Save statistics.
            for (int i = 0; i < stat_Num; ++i)
            {
                // Each statistic is read back with ReadDouble, so GetStat must return a double.
                w.Write(StatisticManager.GetStat((StatisticManager.StatType)i));
            }

            w.Write(CurrencyManager.microtransactionPower);
            // The loader compares this with the current day. Saved on day 120 and loaded on day
            // 121, STAT_Sunday_Trading is set to 0; loaded on day 120, it keeps its value.
            w.Write(DateTime.Now.DayOfYear); //To see if we need to reset STAT_Sunday_Trading
            
            w.Write(PlayerShipVisual.VisualUpgraded);
            w.Write(PlayerShipVisual.VisualIndex);
            w.Write(PlanetResource.IsRemovePollutedPurchased);
            w.Write(MainGameController.EnableControllerRumble);

            // These two values are read after the loader's try block, so they must stay the last
            // fields of the record.
            w.Write(SolarSystemManager.CurrentSolarSystemIndex);
            w.Write((Int32)LocalizationLanguage.Language);
        }
        // Closing flushes the writer into the memory stream before its array is taken.
        w.Close();

        // GetBuffer returns the stream's whole internal array, which is usually longer than the
        // bytes written. For example, a 5000-byte record sits in an 8192-byte array, leaving
        // trailing zero bytes in the file. The loader stops after the language field and never
        // reaches them.
        return m.GetBuffer();
    }

    /// <summary>
    /// Reads the record back in GatherInformation's order and assigns each value to its manager. It
    /// then moves the player to the saved solar system and clears transient world objects. Finally
    /// it returns the state to None and fires the cloud callback with true.
    /// </summary>
    IEnumerator ApplyInformation()
    {
        // Re-entry guard. It also makes NoSaveData's own guard refuse to run while this coroutine
        // holds the state.
        if (State == ESaveLoadState.ApplyingInformation)
        {
            yield break;
        }
        State = ESaveLoadState.ApplyingInformation;

        // A buffer shorter than the expected record makes a read throw EndOfStreamException.
        // Inside the try block, the catch below turns that into a reset to defaults.
        MemoryStream m = new MemoryStream(m_loadBuffer);
        BinaryReader r = new BinaryReader(m);

        int version = r.ReadInt32();

        // The state moves to WaitingForNextCommand before NoSaveData starts, because NoSaveData
        // exits at once while the state is ApplyingInformation.
        if (version != s_saveDataVersion)
        {
            r.Close();
            Debug.LogError("SaveDataManager : Expected savedata " + s_saveDataVersion + " but found " + version + ". Upgrading savedata");
            State = ESaveLoadState.WaitingForNextCommand;
            StartCoroutine(NoSaveData());
            yield break;
        }

        try
        {
            //Currency
            CurrencyManager.Currency = r.ReadDouble();

            //TimePlayed
            MainGameController.timePlayed = r.ReadSingle();

            //Experience Manager
            ExperienceManager.CurrentLevel = r.ReadInt32();
            ExperienceManager.CurrentExperience = r.ReadSingle();

            //Music Volume
            MusicManager.MusicMaxVolume = r.ReadSingle();

            //SFX Volume
            SoundManager.MaxSFXVol = r.ReadSingle();

            // The screen lock is cleared on every load, as NoSaveData also does.
            MainGameController.IsScreenLocked = false;

            // Ship Upgades
            ShipUpgrades.ResetAllUpgrades();

            for (int i = 0; i < ShipUpgrades.UpgradeLevels.Length; i++)
            {
                int upgradeCount = r.ReadInt32();
                for (int upgradeIndex = 0; upgradeIndex < upgradeCount; upgradeIndex += 1)
                {
                    ShipUpgrades.Upgrade((ShipUpgrades.EUpgradeFunction)i);
                }
            }

            // Player Ship Skins
            PlayerShipVisual.m_shipEquiped.Clear();
            // The list was cleared above, so it ends with exactly one entry per solar system.
            for (int i = 0; i < SolarSystemManager.GetAllSolarSystems().Count; i++)
            {
                PlayerShipVisual.m_shipEquiped.Add(r.ReadBoolean());
            }

            ShipUpgrades.ShipCurrentSettings.ReadFromBuffer(ref r);

            StoreInfoManager.ReadFromBuffer(ref r);

            for (int i = 0; i < 20; ++i)
                RadarManager.UpgradeRadar((RadarManager.RadarUpgradeType)i, r.ReadSingle());

            //load player weapon level
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Levels are restored before the slots below, so updateUpgrades on each
                    // rebuilt weapon sees the loaded levels.
                    PlayerShip.weaponInfo.setLevel(i, (WeaponType)(j + 1), r.ReadInt32());
                }
            }

            //load weapons in the slot
            for (int i = 0; i < 5; i++)
            {
                // Each slot is rebuilt from three stored types. A slot whose three types are all
                // WeaponType.Empty is set to null. Otherwise a new weapon is created and
                // updateUpgrades is called on it.
                WeaponType[] types = new WeaponType[3];
                bool isEmpty = true;
                for (int j = 0; j < 3; j++ )
                {
                    types[j] = (WeaponType)r.ReadInt32();
                    if (types[j] != WeaponType.Empty)
                        isEmpty = false;
                }
                if (!isEmpty)
                {
                    PlayerShip.weaponFirer.weapons[i] = Weapon.create(new List<WeaponType>(types), WeaponTarget.Enemies);
                    PlayerShip.weaponFirer.weapons[i].updateUpgrades();
                }
                else
                {
                    PlayerShip.weaponFirer.weapons[i] = null;
                }
            }

            //load the current weapon in use
            PlayerShip.weaponFirer.CurrentWeaponIndex = r.ReadInt32();

            for (int i = 0; i < WeaponDataFile.Data.weapons.Length; ++i)
            {
                WeaponManager.weaponUsed[i] = r.ReadBoolean();
            }

            // Load Business Manager and Consultant
            int numOfManager = r.ReadInt32();

            // Manager and consultant lists are rebuilt from the stored counts and replace the
            // previous lists whole, so no old entries survive.
            List<float> ManagerList = new List<float>();
            for (int i = 0; i < numOfManager; ++i)
            {                
                ManagerList.Add(r.ReadSingle());
            }
            BusinessmanManager.CurrentManager = ManagerList;

            int numOfConsulant = (Int32)r.ReadInt32();
            List<BusinessmanManager.ConsultantInfo> ConsultantList = new List<BusinessmanManager.ConsultantInfo>();
            for (int i = 0; i < numOfConsulant; ++i)
            {
                BusinessmanManager.ConsultantInfo pA = new BusinessmanManager.ConsultantInfo();
                pA.totalTime = r.ReadSingle();
                pA.production = r.ReadSingle();
                pA.remainingTime = r.ReadSingle();
                ConsultantList.Add(pA);
            }
            BusinessmanManager.CurrentConsultant = ConsultantList;

            //Load the Executive data
            ExecutiveManager.NumOfExecutives = 0;
            // NumOfExecutives is recomputed as the sum of the executive levels. For example,
            // levels 2, 0 and 3 give 5. UpdateProductionBoost runs only after that sum is
            // complete.
            for (int i = 0; i < ExecutiveManager.GetExecutiveInfomations().Length; ++i)
            {
                ExecutiveManager.GetExecutiveInfomations()[i].currentLevel = r.ReadInt32();
                ExecutiveManager.GetExecutiveInfomations()[i].currentHungerStat = r.ReadSingle();
                ExecutiveManager.GetExecutiveInfomations()[i].currentThirstStat = r.ReadSingle();
                ExecutiveManager.GetExecutiveInfomations()[i].currentHappynessStat = r.ReadSingle();
                ExecutiveManager.NumOfExecutives += ExecutiveManager.GetExecutiveInfomations()[i].currentLevel;
            }
            ExecutiveManager.UpdateProductionBoost();

            for (int i = 0; i < ExecutiveManager.ItemQuantity.Length;++i )
            {
                ExecutiveManager.ItemQuantity[i] = r.ReadInt32();
            }
            // The HUD is refreshed once all item quantities are in place.
            ManagerHUD.UpdateExecutiveItem();

            // Only trigger Title New
            if (MainGameController.State == MainGameController.EState.FrontEnd)
            {
                MusicManager.TriggerMusic(MusicManager.EventType.TITLE);
            }


            int NumOfSolarSystem = SolarSystemManager.GetAllSolarSystems().Count;
            for (int i = 0; i < NumOfSolarSystem; ++i)
            {
                SolarSystemManager.GetSolarSystemByIndex(i).Unlocked = r.ReadBoolean();

                int planetCount = SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources().Count;
                for (int j = 0; j < planetCount; j += 1)
                {
                    // Each planet is reset before its stored values are applied, so anything the
                    // record does not hold returns to its default.
                    SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].ResetPlanetResource();

                    SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].UpdateExtractedResource(r.ReadSingle());
                    SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].PlanetExplored = r.ReadBoolean();
                    SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].isConquered = r.ReadBoolean();
                    SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].IsTransporterBought = r.ReadBoolean();
                    SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].IsTransporterOn = r.ReadBoolean();
                    for (int k = 0; k < ResourceDataFile.Data.extractors.Length; k += 1)
                    {
                        SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].UpdateExtractorAmount(k, r.ReadInt32());
                        for (int l = 0; l < ResourceDataFile.Data.extractors[k].upgrades.Length; l += 1)
                        {
                            SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].SetUpgrade(k, l, r.ReadBoolean());
                        }
                    }
                }
            }

            for (int i = 0; i < PlanetResource.extractorsUnlocked.Length; i += 1)
            {
                PlanetResource.extractorsUnlocked[i] = r.ReadBoolean();
            }

            // Load tutorials seen.
            foreach (AdvisorDataFile.ETutorialType i in Enum.GetValues(typeof(AdvisorDataFile.ETutorialType)))
            {
                if (i == AdvisorDataFile.ETutorialType.Max)
                    continue;

                // Mirrors the writer: a missing tutorial still consumes one boolean so the
                // following fields stay aligned.
                AdvisorTutorialDialog tempAdvisor = AdvisorDataFile.Data.GetTutorial(i);

                if (tempAdvisor != null)
                {
                    tempAdvisor.Seen = r.ReadBoolean();
                }
                else
                {
                    r.ReadBoolean();
                }
            }

            ScoutSpawnerController.tutorialEventCompleted = r.ReadInt32();
            // The scout spawner of every solar system is reset after the tutorial event counter is
            // restored.
            for (int i = 0; i < SolarSystemManager.GetAllSolarSystems().Count; ++i)
            {
                ScoutSpawnerController.Reset(i);
            }

            // Load story seen.
            for (int i = 0; i < StoryDataFile.Data.dialogs.Length; ++i)
            {
                StoryDataFile.Data.dialogs[i].Seen = r.ReadBoolean();
            }

            // Load objective states.
            for (int i = 0; i < ObjectiveDataFile.Data.objectives.Length; ++i)
            {
                ObjectiveManager.SetObjectiveState(i, r.ReadInt32());
            }

            // Load stat count.
            int stat_Num = r.ReadInt32();

            // Load statistics.
            for (int i = 0; i < stat_Num; ++i)
            {
                // Statistic types are taken by index from 0 up to the stored count.
                StatisticManager.SetStat((StatisticManager.StatType)i, r.ReadDouble());
            }

            CurrencyManager.microtransactionPower = r.ReadInt32();

            // Compared with today's day of the year to decide whether STAT_Sunday_Trading is
            // cleared; see the worked example at the writer.
            Int32 lastDayYear = r.ReadInt32();
            if (lastDayYear != DateTime.Now.DayOfYear)
            {
                StatisticManager.SetStat(StatisticManager.StatType.STAT_Sunday_Trading, 0);
            }

            PlayerShipVisual.VisualUpgraded = r.ReadBoolean();
            PlayerShipVisual.VisualIndex = r.ReadInt32();
            PlanetResource.IsRemovePollutedPurchased = r.ReadBoolean();
            MainGameController.EnableControllerRumble = r.ReadBoolean();
        }
        catch (Exception e)
        {
            // Any exception while reading leads to new-game defaults. The state goes to
            // WaitingForNextCommand first so NoSaveData's guard lets it run.
            Debug.LogError("ApplyInformation failed: " + e);

            State = ESaveLoadState.WaitingForNextCommand;
            StartCoroutine(NoSaveData());
            r.Close();
            yield break;
        }

        // C# forbids yield return inside a try block that has a catch clause. The target system is
        // therefore read here, after the try, next to the yielding move that uses it.
        Int32 targetSolIndex = r.ReadInt32();
        // Spawners are swapped from the current system to the target before the move starts.
        ScoutSpawnerController.SwapSolarSystem(SolarSystemManager.CurrentSolarSystemIndex, targetSolIndex);
        // Waits for the move to the saved system to finish before resetting the spawner around the
        // player.
        yield return StartCoroutine(SolarSystemManager.MoveToSolarSystemWithoutCutScene(targetSolIndex));
        SolarSystemManager.CurrentSolarSystem.ResetPlayerSurroundingSpawner(80f);

        LocalizationLanguage.Language = (LocalizationLanguage.ELanguage)r.ReadInt32();

        r.Close();

        // Drones, tips, spawned businessmen, salvage, races, UI caches and advisor or story
        // dialogs are cleared. No state from before the load survives in them.
        DroneController.ClearAllDrone(DroneAI.DroneType.PlayerUpgradeDrone);
        DroneController.ClearAllDrone(DroneAI.DroneType.PlayerWeaponDrone);
        MessagesTipsUIManager.Reset();
        BusinessmanManager.ClearAllSpawnedBusinessman();
        SalvageManager.ClearAllSalvage();
        RacingController.Reset();

        GenericUIManager.GetPlanetUIManager().Reset();

        Utility.Singleton<Advisor>.Instance.Hide(true);
        Utility.Singleton<Advisor>.Instance.ClearDialogQueue(true);
        Utility.Singleton<Story>.Instance.ClearDialogQueue(true);
        Utility.Singleton<Story>.Instance.StopAllCoroutines();

        GenericUIManager.pauseMenuMultiUI.Reset();
        GenericUIManager.motherShipMultiUI.Reset();

        // Setting None releases ChangeUserCoroutine's wait loop and any pending Saving coroutine.
        State = ESaveLoadState.None;
        if (oncloudSyncFinishedCallback != null)
        {
            oncloudSyncFinishedCallback(true);
            oncloudSyncFinishedCallback = null;
        }
        print("Game loaded");
    }

    /// <summary>
    /// Installs new-game values into the same managers that ApplyInformation fills. It then moves
    /// to solar system 0 and clears the same transient objects, ends with the state at None and
    /// fires the cloud callback with true.
    /// </summary>
    IEnumerator NoSaveData()
    {   
        // Exits at once if another apply is running. Callers coming out of a failed
        // ApplyInformation therefore change the state to WaitingForNextCommand first.
        if (State == ESaveLoadState.ApplyingInformation)
            yield break;

        State = ESaveLoadState.ApplyingInformation;

        // Language is taken from the system here, whereas a loaded record restores it from the
        // file.
        LocalizationLanguage.DetectSystemLanguage();

        // Currency
        CurrencyManager.Currency = 0;

        // Time Played
        MainGameController.timePlayed = 0f;

        // Experience Manager
        ExperienceManager.CurrentLevel = 0;
        ExperienceManager.CurrentExperience = 0;

        MainGameController.IsScreenLocked = false;

        // Music & Sound Volume
        MusicManager.MusicMaxVolume = 0.75f;
        SoundManager.MaxSFXVol = 0.75f;

        PlayerShip.IsPod = false;
        PlayerShip.Alive = true;

        PlayerShipVisual.m_shipEquiped.Clear();
        // Only the first solar system's entry starts as true.
        for (int i = 0; i < SolarSystemManager.GetAllSolarSystems().Count; i++)
        {
            if (i != 0)
            {
                PlayerShipVisual.m_shipEquiped.Add(false);
            }
            else
            {
                PlayerShipVisual.m_shipEquiped.Add(true);
            }
        }

        ShipUpgrades.ResetAllUpgrades();

        // Player Weapons
        for (int i = 0; i < 3; i += 1)
            for (int j = 0; j < 3; j += 1)
            {
                // Only the pair i = 0, (WeaponType)1 starts at level 1; every other level starts
                // at 0.
                if (i == 0 && j == 0)
                    PlayerShip.weaponInfo.setLevel(i, (WeaponType)(j + 1), 1);
                else
                    PlayerShip.weaponInfo.setLevel(i, (WeaponType)(j + 1), 0);
            }

        // Slot 4 receives a Bullets weapon and slots 0 to 3 are set to null. CurrentWeaponIndex is
        // set to 4 below to match the only filled slot.
        for (int i = 0; i < 5; i++)
        {
            WeaponType[] types = new WeaponType[3];
            for (int j = 0; j < 3; j++)
            {
                if (i == 4)
                {
                    PlayerShip.weaponFirer.weapons[i] = Weapon.create(new List<WeaponType>(){WeaponType.Bullets}, WeaponTarget.Enemies);
                }
                else
                {
                    PlayerShip.weaponFirer.weapons[i] = null;
                }
            }
        }

        // Select the first weapon as default
        PlayerShip.weaponFirer.CurrentWeaponIndex = 4;

        for (int i = 0; i < WeaponDataFile.Data.weapons.Length; ++i)
        {
            WeaponManager.weaponUsed[i] = false;
        }
        //// Business Manager
        int NumOfManager = 0;
        List<float> ManagersList = new List<float>();

        // Both business lists are replaced with empty lists.
        BusinessmanManager.CurrentManager = ManagersList;

        BusinessmanManager.CurrentConsultant = new List<BusinessmanManager.ConsultantInfo>();

        //Executive
        for (int i = 0; i < ExecutiveManager.GetExecutiveInfomations().Length; ++i)
        {
            ExecutiveManager.GetExecutiveInfomations()[i].currentLevel = 0;
            ExecutiveManager.GetExecutiveInfomations()[i].currentHungerStat = 75.0f;
            ExecutiveManager.GetExecutiveInfomations()[i].currentThirstStat = 75.0f;
            ExecutiveManager.GetExecutiveInfomations()[i].currentHappynessStat = 75.0f;
        }
        ExecutiveManager.NumOfExecutives = 0;
        ExecutiveManager.UpdateProductionBoost();

        for (int i = 0; i < ExecutiveManager.ItemQuantity.Length; ++i )
        {
            ExecutiveManager.ItemQuantity[i] = 0;
        }
        ManagerHUD.UpdateExecutiveItem();

        // Variables
        int NumOfSolarSystem = SolarSystemManager.GetAllSolarSystems().Count;
        for (int i = 0; i < NumOfSolarSystem; ++i)
        {
            // Only solar system 0 starts unlocked.
            SolarSystemManager.GetSolarSystemByIndex(i).Unlocked = i == 0 ? true : false;

            int numPlanets = SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources().Count;
            for (int j = 0; j < numPlanets; j += 1)
            {
                SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].ResetPlanetResource();

                SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].UpdateExtractedResource(0);
                SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].PlanetExplored = false;
                SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].isConquered = false;
                SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].IsTransporterBought = false;
                SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].IsTransporterOn = false;

                for (int k = 0; k < ResourceDataFile.Data.extractors.Length; ++k)
                {
                    SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].UpdateExtractorAmount(k, 0);

                    for (int l = 0; l < ResourceDataFile.Data.extractors[k].upgrades.Length; l += 1)
                    {
                        SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].SetUpgrade(k, l, false);
                    }
                }
            }
        }

        for (int i = 0; i < PlanetResource.extractorsUnlocked.Length; i += 1)
        {
            PlanetResource.extractorsUnlocked[i] = false;
        }
        GenericUIManager.cheatMenu.cheatUnlockAllBuildings = false;

        // Tutorial Temp Fix
        for (int i = 0; i < AdvisorDataFile.Data.tutorials.Length; ++i)
        {
            AdvisorDataFile.Data.tutorials[i].Seen = false;
        }

        for (int i = 0; i < StoryDataFile.Data.dialogs.Length; ++i)
        {
            StoryDataFile.Data.dialogs[i].Seen = false;
        }

        ScoutSpawnerController.tutorialEventCompleted = 0;
        for (int i = 0; i < SolarSystemManager.GetAllSolarSystems().Count; ++i)
        {
            ScoutSpawnerController.Reset(i);
        }

        for (int i = 0; i < ObjectiveDataFile.Data.objectives.Length; ++i)
        {
            ObjectiveManager.SetObjectiveState(i, 0);
        }

        // The same count the writer stores, so every statistic the writer covers starts at 0.
        const int stat_Num = 785;
        for (int i = 0; i < stat_Num; ++i)
        {
            StatisticManager.SetStat((StatisticManager.StatType)i, 0);
        }

        // Spawners are swapped to system 0 and the player is moved there before the spawner around
        // the player is reset.
        ScoutSpawnerController.SwapSolarSystem(SolarSystemManager.CurrentSolarSystemIndex, 0);
        yield return StartCoroutine(SolarSystemManager.MoveToSolarSystemWithoutCutScene(0));
        SolarSystemManager.CurrentSolarSystem.ResetPlayerSurroundingSpawner(80f);

        // tutorial fix for diffulty setting
        RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.Radar, 1);
        RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.IndicatorToMotherbase, 1);
        StatisticManager.SetStat(StatisticManager.StatType.STAT_SolarSystemUnlocked, 1);

        PlayerShip.movement.shootTurnSpeed = 999999f;

        //Set Default Skin to Square
        PlayerShipVisual.VisualIndex = 0;

        DroneController.ClearAllDrone(DroneAI.DroneType.PlayerUpgradeDrone);
        DroneController.ClearAllDrone(DroneAI.DroneType.PlayerWeaponDrone);
        MessagesTipsUIManager.Reset();
        BusinessmanManager.ClearAllSpawnedBusinessman();
        SalvageManager.ClearAllSalvage();
        RacingController.Reset();

        GenericUIManager.GetPlanetUIManager().Reset();

        // Clear Advisor
        Utility.Singleton<Advisor>.Instance.Hide(true);
        Utility.Singleton<Advisor>.Instance.ClearDialogQueue(true);

        // Clear Story
        Utility.Singleton<Story>.Instance.ClearDialogQueue(true);
        Utility.Singleton<Story>.Instance.StopAllCoroutines();

        // Clear the cache for multiple UI
        GenericUIManager.pauseMenuMultiUI.Reset();
        GenericUIManager.motherShipMultiUI.Reset();

        // Objective dictionaries are reset only on this path; ApplyInformation sets objective
        // states without this call.
        ObjectiveManager.ResetObjectiveDictionaries();

        // Setting None releases ChangeUserCoroutine's wait loop and any pending Saving coroutine.
        State = ESaveLoadState.None;
        if (oncloudSyncFinishedCallback != null)
        {
            oncloudSyncFinishedCallback(true);
            oncloudSyncFinishedCallback = null;
        }
        print("No savedata");
    }

    // Put any code that will want to change the save data here
    public static IEnumerator ChangeUserCoroutine()
    {
        MainGameController.State = MainGameController.EState.Loading;
        Load();
        while (State != ESaveLoadState.None)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        MainGameController.State = MainGameController.EState.FrontEnd;
        MusicManager.TriggerMusic(MusicManager.EventType.TITLE);
        PlayerShip.ToMotherbasePosition();
        MainGameController.ClearSurroundingEnemies(50f, false, false, false);
        WeaponManager.ClearAllBullets();

    }

    /// <summary>
    /// Removes the local save file and, in play mode, reloads through ChangeUserCoroutine. With the
    /// file gone, the reload takes the NoSaveData path and the game returns to defaults.
    /// </summary>
    public static void DeleteData(ESaveLoadState deleteMode = ESaveLoadState.Deleting_Normal)
    {
        string outFile = Application.persistentDataPath + m_saveFilename;
        if (File.Exists(outFile))
        {
            File.Delete(outFile);
            print("Deleted save data!");
        }

        if (Application.isPlaying)
        {
            m_instance.StartCoroutine(ChangeUserCoroutine());
        }
    }

    // Update is called once per frame
    public void Update()
    {

    }

    /// <summary>
    /// Handles a Vita save that failed because of an existing file. The parameters hold a force
    /// flag and a data array. It must be started by name, because the cancel delegate stops it with
    /// StopCoroutine("OverridingSaveData"), which only finds coroutines started by string.
    /// </summary>
    private IEnumerator OverridingSaveData(object[] parms)
    {
        bool force = (bool)parms[0];
        byte[] data = (byte[])parms[1];
        // When an overwrite was already attempted, the coroutine reports the failure or logs it,
        // returns the state to None and clears the flag, so a further failure does not loop.
        if (isOverridingAttempted)
        {
            if (!force)
            {
                GenericUIManager.ShowConfirmMenu(Localization.Get("_UI_SAVE_DATA_FAILED_OVERWRITING"),
           new CancelConfirmMenu.DoCancelOrConfirm(delegate { return; }));
                State = ESaveLoadState.None;
            }
            else
            {
                Debug.LogError("OverridingSavedata with force and OverridingAttempted.");
                State = ESaveLoadState.None;
            }
            isOverridingAttempted = false;
        }
        else
        {
            Debug.LogError("Sony data corrupted, overwriting save data...");

            // With force the old data is deleted immediately. Without it the user chooses: cancel
            // returns to None and stops this coroutine, while confirm deletes.
            if (force)
            {
                DeleteData(ESaveLoadState.Deleting_Corrupted);
            }
            else
            {
                isOverridingAttempted = true;
                GenericUIManager.ShowCancelConfirmMenu(Localization.Get("_UI_SAVE_DATA_CORRUPTED_OVERWRITING"),
                        new CancelConfirmMenu.DoCancelOrConfirm(delegate { State = ESaveLoadState.None; this.StopCoroutine("OverridingSaveData"); isOverridingAttempted = false; return; }),
                        new CancelConfirmMenu.DoCancelOrConfirm(delegate { DeleteData(ESaveLoadState.Deleting_Corrupted); return; }));
            }

            // Waits until the state becomes Deleting_Corrupted, which deletePSVitaData sets when
            // it runs in that mode, and then until the state is idle again.
            while (m_state != ESaveLoadState.Deleting_Corrupted)
            {
                yield return new WaitForFixedUpdate();
            }

            while (State != ESaveLoadState.WaitingForNextCommand && State != ESaveLoadState.None)
            {
                yield return new WaitForFixedUpdate();
            }

            // A non-null data array ends the coroutine here. With null, as OnSaveError_Vita
            // passes, the save is retried through Save.
            if (data != null)
                yield break;

            Save();
        }
    }

    /// <summary>
    /// Writes the record to the local file. FileMode.Create creates the file or truncates an
    /// existing one. Write(byte[]) writes the raw bytes without a length prefix, so a later
    /// File.ReadAllBytes returns exactly this buffer.
    /// </summary>
    private void writePCAndroidData(byte[] _data)
    {
        FileStream fileStream;
        string outFile = Application.persistentDataPath + m_saveFilename;
        fileStream = new FileStream(outFile, FileMode.Create);
        print("WritePCData: " + outFile);

        try
        {
            BinaryWriter writer = new BinaryWriter(fileStream);
            writer.Write(_data);
            writer.Close();
        }
        finally
        {
            // The stream is closed and the state returns to None even if the write throws, so a
            // failed save does not leave Save blocked.
            fileStream.Close();

            State = ESaveLoadState.None;
        }
    }

    /// <summary>
    /// Reads the whole file into m_loadBuffer and starts ApplyInformation. If no file exists, it
    /// starts NoSaveData instead.
    /// </summary>
    private void loadPCAndroidData()
    {
        string outFile = Application.persistentDataPath + m_saveFilename;
        print("LoadPCData: " + outFile);

        if (File.Exists(outFile))
        {
            m_loadBuffer = File.ReadAllBytes(outFile);
            StartCoroutine(ApplyInformation());
        }
        else
        {
            StartCoroutine(NoSaveData());
        }
    }

    /// <summary>
    /// The path starts empty, so the fallback always applies and the result is "/app0/" followed by
    /// iconPathWithinUnity.
    /// </summary>
    private string GetSonyIconPath()
    {
        string path = string.Empty;
        if (string.IsNullOrEmpty(path))
        {
            path = "/app0/";
        }
        return path + iconPathWithinUnity;
    }

    /// <summary>
    /// Subscribes every log and save or load handler before Main.Initialise, so plugin messages
    /// from initialisation onward reach them. It then sets the empty-slot icon and a slot count of
    /// 0 before leaving the state at None.
    /// </summary>
    private void initPSVitaSaveLoad()
    {
        Main.enableInternalLogging = true;
        Main.OnLog += OnLog_Vita;
        Main.OnLogWarning += OnLogWarning_Vita;
        Main.OnLogError += OnLogError_Vita;

        SaveLoad.OnGameSaved += OnSavedGameSaved_Vita;
        SaveLoad.OnGameLoaded += OnSavedGameLoaded_Vita;
        SaveLoad.OnLoadError += OnLoadError_Vita;
        SaveLoad.OnLoadNoData += OnSavedGameNoData_Vita;
        SaveLoad.OnSaveError += OnSaveError_Vita;
        SaveLoad.OnGameDeleted += OnSavedGameDeleted_Vita;

        Main.Initialise();

        string initPath = Application.streamingAssetsPath + "/PSP2/Save/SaveIconEmpty.png";
        print("LoadSave: Icon Path = " + initPath);
        SaveLoad.SetEmptySlotIconPath(initPath);
        SaveLoad.SetSlotCount(0);

        State = ESaveLoadState.None;
    }

    /// <summary>
    /// Auto-saves the record to slot 0 with a space check. The outcome arrives later through
    /// OnSavedGameSaved_Vita or OnSaveError_Vita, which reset the state.
    /// </summary>
    private void writePSVitaData(byte[] _data)
    {
        SaveLoad.SavedGameSlotParams info = new SaveLoad.SavedGameSlotParams();
        info.title = "Vostok Inc.";
        info.subTitle = "A Placeholder Studio Production";
        info.detail = "Game Progression Data";
        info.iconPath = Application.streamingAssetsPath + "/SaveIcon.png";
        print("PSVita: Saving Game...");
        SaveLoad.ControlFlags flags = SaveLoad.ControlFlags.SpaceCheck;
        SaveLoad.AutoSaveGame(_data, 0, info, flags);
    }

    private void loadPSVitaData()
    {
        print("Vita Loading...");

        // Some code will be reduncdant if reset the state in OnSavedGameLoaded
        State = ESaveLoadState.Loading;
        // Loading was set just before this call. OnLoadError_Vita and the Busy branch of
        // OnLogError_Vita act only in that state. The result arrives through
        // OnSavedGameLoaded_Vita, OnSavedGameNoData_Vita or OnLoadError_Vita.
        SaveLoad.AutoLoadGame(0);
    }

    /// <summary>
    /// Waits for the plugin to be idle before setting the state to the delete mode.
    /// OnSavedGameDeleted_Vita branches on that mode. Deleting_Normal also switches the game to
    /// Loading before slot 0 is deleted.
    /// </summary>
    private IEnumerator deletePSVitaData(ESaveLoadState deleteMode)
    {
        while (SaveLoad.IsBusy)
        {
            yield return new WaitForFixedUpdate();
        }

        State = deleteMode;

        if (deleteMode == ESaveLoadState.Deleting_Normal)
        {
            MainGameController.State = MainGameController.EState.Loading;
        }

        var result = SaveLoad.Delete(0, false);
    }

    private void OnLog_Vita(Sony.Vita.SavedGame.Messages.PluginMessage msg)
    {
        print("LoadSaveLog: " + msg.Text);
    }

    private void OnLogWarning_Vita(Sony.Vita.SavedGame.Messages.PluginMessage msg)
    {
        print("LoadSave: WARNING: " + msg.Text);
    }

    private void OnLogError_Vita(Sony.Vita.SavedGame.Messages.PluginMessage msg)
    {
        Debug.LogError("LoadSave: OnLogError_Vita: " + msg.type);
        // Fetches the plugin's last error so the result code and SCE code can be logged as eight
        // hex digits.
        ResultCode rs = new ResultCode();
        SaveLoad.GetLastError(out rs);
        Debug.LogError("LoadSave Detailed Info: " + rs.className + ":" + rs.lastError + ", sce error Ox" + (rs.lastErrorSCE).ToString("X8"));
        switch (rs.lastError)
        {
            case ErrorCode.Busy:
                    // When the plugin reports Busy during a load, the Loading coroutine is started
                    // again.
                    if (State == ESaveLoadState.Loading)
                    {
                        m_instance.StartCoroutine(m_instance.Loading());
                    }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears the overwrite flag and returns the state to None. At the front end with a pending
    /// cloud callback, it reports success and reloads through ChangeUserCoroutine.
    /// </summary>
    private void OnSavedGameSaved_Vita(Sony.Vita.SavedGame.Messages.PluginMessage msg)
    {
        isOverridingAttempted = false;
        State = ESaveLoadState.None;
        print("LoadSave: Game Saved!");
        if (MainGameController.State == MainGameController.EState.FrontEnd && oncloudSyncFinishedCallback != null)
        {
            oncloudSyncFinishedCallback(true);
            oncloudSyncFinishedCallback = null;
            StartCoroutine(ChangeUserCoroutine());
        }
    }

    private void OnSavedGameDeleted_Vita(Sony.Vita.SavedGame.Messages.PluginMessage msg)
    {
        // We need to handle the case when the file is not found
        if (msg.type != Sony.Vita.SavedGame.Messages.MessageType.FileNotFound)
        {
            Debug.LogError("Delete failed: " + msg.type);
        }

        print("LoadSave: Game Deleted!");
        // A normal delete at the front end ends in a reload. A corrupted-data delete only returns
        // to WaitingForNextCommand, which lets OverridingSaveData's wait loops continue. Any other
        // state combination is logged.
        if (MainGameController.State == MainGameController.EState.FrontEnd && State == ESaveLoadState.Deleting_Normal)
        {
            State = ESaveLoadState.WaitingForNextCommand;
            StartCoroutine(ChangeUserCoroutine());
        }
        else if (State == ESaveLoadState.Deleting_Corrupted)
        {
            State = ESaveLoadState.WaitingForNextCommand;
        }
        else if (MainGameController.State != MainGameController.EState.FrontEnd || State != ESaveLoadState.ApplyingInformation)
        {
            Debug.LogError("OnGameDeleted_Vita error: the current MainGameController State is " + MainGameController.State + " and the save load state is " + State);
        }
    }

    private void OnSavedGameLoaded_Vita(Sony.Vita.SavedGame.Messages.PluginMessage msg)
    {
        // A null buffer from the plugin is treated like having no save and leads to defaults.
        m_loadBuffer = SaveLoad.GetLoadedGame();

        if (m_loadBuffer != null)
        {
            print("LoadSave: Loaded");
            StartCoroutine(ApplyInformation());
        }
        else
        {
            StartCoroutine(NoSaveData());
            Debug.LogError("OnSavedGameLoaded_Vita: Detected No save data");
        }
    }

    private void OnSavedGameNoData_Vita(Sony.Vita.SavedGame.Messages.PluginMessage msg)
    {
        StartCoroutine(NoSaveData());
        Debug.LogError("OnSavedGameNoData_Vita: Detected No save data");
    }

    private void OnSaveError_Vita(Sony.Vita.SavedGame.Messages.PluginMessage msg)
    {
        Debug.LogError("LoadSave: OnSaveError_Vita: " + msg.type);
        /*
                Conditions for Failure
                message   :   NotFound
                message   :   NoFileSpace
                message   :   BadFile
                message   :   OverWrite
        */
        if (State == ESaveLoadState.Saving)
        {
            if (msg.type == Sony.Vita.SavedGame.Messages.MessageType.NoFileSpace)
            {
                GenericUIManager.ShowMessage(GenericUIManager.EMessageType.InSufficientMemory);
                State = ESaveLoadState.None;
            }
            else if (msg.type == Sony.Vita.SavedGame.Messages.MessageType.OverWrite)
            {
                object[] parms = new object[2] { false, null };
                StartCoroutine("OverridingSaveData", parms);
            }
            else
            {
                State = ESaveLoadState.None;
            }

            // At the front end, a pending cloud callback is told the save failed and the game
            // reloads.
            if (MainGameController.State == MainGameController.EState.FrontEnd && oncloudSyncFinishedCallback != null)
            {
                oncloudSyncFinishedCallback(false);
                oncloudSyncFinishedCallback = null;
                StartCoroutine(ChangeUserCoroutine());
            }
        }
    }

    private void OnLoadError_Vita(Sony.Vita.SavedGame.Messages.PluginMessage msg)
    {
        Debug.LogError("LoadSave: OnLoadError_Vita: " + msg.type);
        if (State == ESaveLoadState.Loading)
        {
            /*
                    Conditions for Failure
                    message   :   NotFound
                    message   :   BadFile
            */
            if (msg.type == Sony.Vita.SavedGame.Messages.MessageType.BadFile)
            {
                GenericUIManager.ShowCancelConfirmMenu(Localization.Get("_UI_SAVE_DATA_CORRUPTED_WHETHER_DELETE"),
                    new CancelConfirmMenu.DoCancelOrConfirm(delegate { StartCoroutine(NoSaveData()); return; }),
                    new CancelConfirmMenu.DoCancelOrConfirm(delegate { DeleteData(ESaveLoadState.Deleting_Corrupted); StartCoroutine(NoSaveData()); return; }));
            }
            else
            {
                StartCoroutine(NoSaveData());
            }
        }
        
    }

    /// <summary>
    /// Shows the saving message unless a save is running; the method writes no data itself.
    /// </summary>
    public static void CloudSave()
    {
        if (State == ESaveLoadState.Saving)
            return;

        GenericUIManager.ShowMessage(GenericUIManager.EMessageType.Saving);
    }

    /// <summary>
    /// Returns in every case without starting a load.
    /// </summary>
    public static void CloudLoad()
    {
        if (State == ESaveLoadState.Loading)
            return;
    }

    // Control the indicator from main menu.
    public enum ESaveLoadState
    {
        None,
        /// <summary>
        /// Set only briefly in Awake. Saving drops a request while in this state, and Loading waits
        /// it out.
        /// </summary>
        Initing,
        Loading,
        ApplyingInformation,
        Saving,
        GatheringInformation,
        Deleting_Normal,
        Deleting_Corrupted,
        /// <summary>
        /// Treated as idle by Saving and OverridingSaveData. It is also set just before NoSaveData
        /// on failure paths so NoSaveData's ApplyingInformation guard passes.
        /// </summary>
        WaitingForNextCommand,
    }

    public struct CloudSaveStat
    {
        public string name;
        public long value;
        public string displayValue;        
    }

    /// <summary>
    /// Receives true or false depending on the path that finished; see the handlers that invoke
    /// oncloudSyncFinishedCallback.
    /// </summary>
    public delegate void CloudSyncCallback(bool success);

    /// <summary>
    /// Returns a new empty array on every call.
    /// </summary>
    public static CloudSaveStat[] GetCurrentStats()
    {
        CloudSaveStat[] currentStats = new CloudSaveStat[]{
        };
        return currentStats;
    }

    /// <summary>
    /// Returns the state to None and invokes any pending callback with true whatever the status,
    /// then logs the status as a warning.
    /// </summary>
    void OnGoogleSavedGameOpen(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {
        State = ESaveLoadState.None;
        if (oncloudSyncFinishedCallback != null)
        {
            oncloudSyncFinishedCallback(true);
            oncloudSyncFinishedCallback = null;
        }
        Debug.LogWarning("Error opening game: " + status);
    }

    /// <summary>
    /// Logs the commit status, returns the state to None and invokes any pending callback with
    /// true.
    /// </summary>
    void OnGoogleSavedGameSave(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {
        Debug.Log("======On Cloud Data Committed===========:"+status);
        State = ESaveLoadState.None;
        if (oncloudSyncFinishedCallback != null)
        {
            oncloudSyncFinishedCallback(true);
            oncloudSyncFinishedCallback = null;
        }
    }

    /// <summary>
    /// Logs an error and installs defaults through NoSaveData whatever the status or data passed
    /// in.
    /// </summary>
    void OnGoogleSavedGameLoad(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, byte[] data)
    {
        Debug.LogError("Error Load Google Data");
        StartCoroutine(NoSaveData());
    }
   
}
