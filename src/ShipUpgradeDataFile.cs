/*
 * Holds the ship equipment table as a ScriptableObject asset, loaded lazily through DataFile and
 * cached in m_instance. Enums name the equipment categories and their sub-stats. An upgrade is
 * addressed either by its equipment and local position or by one flat index that counts upgrades
 * across equipment in array order, and the static helpers convert between the two.
 */
using System;

using UnityEngine;

public class ShipUpgradeDataFile : ScriptableObject {

    const string filepath="Assets/Resources/ShipUpgradeDataFile.asset";


    #region SINGLETON
    static ShipUpgradeDataFile m_instance=null;
    #endregion


    [SerializeField]
    public ShipEquipmentData[] equipments;

    public enum ShipEquipmentType {
        Health,
        Energy,
        Radar
    }

    /// <summary>
    /// Carries one sub-type field for each equipment category: health, energy and radar.
    /// </summary>
    [Serializable]
    public struct ShipSubType {
        public HealthUpgrade healthType;
        public EnergyUpgrade energyType;
        public RadarManager.RadarUpgradeType radarType;
    }

    public enum HealthUpgrade {
        HealthMaxPoint,
    }
    public enum EnergyUpgrade {
        EnergyMaxPoint,
        EnergyRegenerateSpeed,
        EscapepodInvinsibleDuration,
    }

    #region GETTERS_AND_SETTERS
    public static ShipUpgradeDataFile Data {
        get {
            if(m_instance==null) {
                m_instance=DataFile.Load<ShipUpgradeDataFile>(filepath);
            }
            return m_instance;
        }
    }

    #endregion GETTERS_AND_SETTERS

    #region PUBLIC_METHODS
    /// <summary>
    /// Writes the cached instance, which is only set once Data has been read.
    /// </summary>
    public static void Save() {
        DataFile.Save(m_instance);
    }
    /// <summary>
    /// Example: equipment with 2, 0 and 3 upgrades. Index 2 gives [2, 3, 4], and index 1 gives an
    /// empty array.
    /// </summary>
    public static int[] GetUpgadeIndeces(int equipment_index) {
        int[] indeces=new int[Data.equipments[equipment_index].upgrades.Length];
        int count=0;
        for(int i=0;i<Data.equipments.Length;++i) {
            if(i<equipment_index) {
                count+=Data.equipments[i].upgrades.Length;
            } else {
                if(i==equipment_index) {
                    for(int j=0;j<indeces.Length;++j) {
                        indeces[j]=count+j;
                    }
                    return indeces;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// With the same counts, flat index 3 maps to [2, 1]. Indices outside 0 to GetUpgradeCount()-1
    /// give null.
    /// </summary>
    public static int[] GetUpgradePosition(int upgrade_index) {
        int[] position=new int[2];
        int current_index=0;
        for(int i=0;i<Data.equipments.Length;++i) {
            for(int j=0;j<Data.equipments[i].upgrades.Length;++j) {
                if(current_index==upgrade_index) {
                    position[0]=i;
                    position[1]=j;
                    return position;
                }
                current_index++;
            }
        }
        return null;
    }

    public static int GetUpgradeCount() {
        int total=0;
        for(int i=0;i<Data.equipments.Length;++i) {
            total+=Data.equipments[i].upgrades.Length;
        }
        return total;
    }
    #endregion PUBLIC_METHODS
}
