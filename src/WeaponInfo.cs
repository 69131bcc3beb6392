/*
 * Stores the upgrade level of each weapon type in each of three slots and prices the next upgrade
 * from per-slot inspector values. Levels live in a 3x3 array indexed by slot and type, and a new
 * game starts with only slot 0's first type at level 1. Prices grow geometrically with the stored
 * level.
 */
using UnityEngine;

public class WeaponInfo : MonoBehaviour
{
	/// <summary>
	/// Rows are slots 0 to 2, and columns are the weapon type's integer value minus one.
	/// </summary>
	private int[,] levels = new int[3,3];

    [SerializeField]
    WeaponSlotPrice m_slot1;
    /// <summary>
    /// Base price and growth multiplier for each weapon type in a single slot. Each slot has its
    /// own copy so that costs can differ per slot.
    /// </summary>
    [System.Serializable]
    public struct WeaponSlotPrice
    {
        public float basicPrice_bullet;
        public float multiplier_bullet;
        public float basicPrice_laser;
        public float multiplier_laser;
        public float basicPrice_missile;
        public float multiplier_missile;
    }
    [SerializeField]
    WeaponSlotPrice m_slot2;
    [SerializeField]
    WeaponSlotPrice m_slot3;
 
	public void Awake()
	{
        this.reset();
	}

	public void reset() // run at a new game
	{
		this.levels = new int[3,3];
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
                this.levels[i, j] = 0;

        // The only level that starts above zero, giving slot 0 its first weapon type from the
        // start.
        this.levels[0, 0] = 1;
	}

    public int upgrade(int slot, WeaponType type)
    {
        // The pre-increment stores the new level and returns it, so upgrading from 1 returns 2.
        return ++this.levels[slot, (int)type - 1];
    }

    /// <summary>
    /// Gets the cost of upgrading a particular slot to a particular weapon type
    /// </summary>
    public double getUpgradeCost(int slot, WeaponType type)
    {
        int typeIndex = Weapon.getWeaponTypeAsIndex(type);
        int currentLvel = levels[slot, typeIndex];


        // Cost equals the base price times the multiplier raised to the current level. For
        // example, a base of 100, a multiplier of 1.5 and level 2 give 100 × 1.5² = 225. Any type
        // other than the three listed costs 0.
        switch (slot)
        {
            case 0:
                switch (type) 
                {
                    case WeaponType.Bullets:
                        return m_slot1.basicPrice_bullet * System.Math.Pow(m_slot1.multiplier_bullet, currentLvel);

                    case WeaponType.Lasers:
                        return m_slot1.basicPrice_laser * System.Math.Pow(m_slot1.multiplier_laser, currentLvel);
                        
                    case WeaponType.Missiles:
                        return m_slot1.basicPrice_missile * System.Math.Pow(m_slot1.multiplier_missile, currentLvel);

                    default:
                        return 0;
                }

            case 1:
                switch (type)
                {
                    case WeaponType.Bullets:
                        return m_slot2.basicPrice_bullet * System.Math.Pow(m_slot2.multiplier_bullet, currentLvel);

                    case WeaponType.Lasers:
                        return m_slot2.basicPrice_laser * System.Math.Pow(m_slot2.multiplier_laser, currentLvel);

                    case WeaponType.Missiles:
                        return m_slot2.basicPrice_missile * System.Math.Pow(m_slot2.multiplier_missile, currentLvel);

                    default:
                        return 0;
                }

            case 2:
                switch (type)
                {
                    case WeaponType.Bullets:
                        return m_slot3.basicPrice_bullet * System.Math.Pow(m_slot3.multiplier_bullet, currentLvel);

                    case WeaponType.Lasers:
                        return m_slot3.basicPrice_laser * System.Math.Pow(m_slot3.multiplier_laser, currentLvel);

                    case WeaponType.Missiles:
                        return m_slot3.basicPrice_missile * System.Math.Pow(m_slot3.multiplier_missile, currentLvel);

                    default:
                        return 0;
                }

        }
   
        return 0;
    }

    public int getLevel(int slot, WeaponType type)
    {
        // WeaponType.None has no column, so it reports level 0 instead of indexing the array.
        if (type == WeaponType.None)
            return 0;

        return this.levels[slot, (int)type - 1];
    }

    public void setLevel(int slot, WeaponType type, int level)
    {
        // Levels for None are silently ignored for the same reason.
        if (type == WeaponType.None)
            return;

        this.levels[slot, (int)type - 1] = level;
    }
}
