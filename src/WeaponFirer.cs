/*
 * Runs a ship's weapons. Start fills a five-slot weapon array, and each frame during gameplay
 * Update ticks every weapon, reads the D-pad to pick one of the four favourite slots, fires the
 * selected weapon while the ship is shooting, and tracks how long the player has gone without a
 * usable weapon. Slots may be null, and a weapon whose data id is 0 counts as no weapon both for
 * switching and for the statistic. Start must run before Update or shoot, because both index the
 * array that Start builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponFirer : MonoBehaviour
{
    /// <summary>
    /// Slots 0 to 3 are the D-pad favourites (up, right, down, left) and slot 4 holds the default
    /// weapon.
    /// </summary>
    [HideInInspector]
    public Weapon[] weapons;

    Rigidbody2D rigidbody;

    NBInput input;

    BulletSpawner m_bulletSpawner;

    public int CurrentWeaponIndex { get; set; }

	// Use this for initialization

	void Start () 
    {
        this.rigidbody = this.GetComponent<Rigidbody2D>();
        this.input = this.GetComponent<NBInput>();
        m_bulletSpawner = GetComponentInChildren<BulletSpawner>();

        // The first four slots start empty, so only the default bullet weapon at index 4 can fire
        // at first.
        this.weapons = new Weapon[] { null, null, null, null, Weapon.create(new List<WeaponType>() { WeaponType.Bullets }, WeaponTarget.Enemies) };

        this.CurrentWeaponIndex = 4;

        // Called after the array exists so the default weapon picks up its current upgrade levels.
        this.updateUpgrades();
	}

    public void updateUpgrades()
    {
        for (int i = 0; i < this.weapons.Length; i++)
        {
            if (this.weapons[i] != null)
                this.weapons[i].updateUpgrades();
        }
    }

    /// <summary>
    /// Searches the slots in order and skips null ones. When no slot has that id, it returns a
    /// freshly created weapon that is not stored in the array.
    /// </summary>
    public Weapon GetWeaponById(int weaponID)
    {
        for (int i = 0; i < this.weapons.Length; i++)
        {
            if (this.weapons[i] != null && this.weapons[i].data.id == weaponID)
                return this.weapons[i];
        }

        return Weapon.create(weaponID, WeaponTarget.Enemies);
    }

    public void shoot(int weapon)
    {
        // Shots leave from the child BulletSpawner when there is one, otherwise from the ship's
        // own position.
        Vector3 pos = this.transform.position;
        if (m_bulletSpawner != null)
            pos = m_bulletSpawner.transform.position;


        Vector2 delta = Vector2.zero;

        this.weapons[weapon].shoot(pos, this.transform.rotation, this.transform, this.rigidbody.velocity, out delta);
        // The weapon reports a positional offset through the out parameter, and the ship is moved
        // by it right after firing.
        transform.position += (Vector3)delta;
    }

	// Update is called once per frame
	void Update () 
    {
        if (MainGameController.State != MainGameController.EState.GamePlay) return;

        for (int i = 0; i < this.weapons.Length; i++)
        {
            if (this.weapons[i] != null)
                this.weapons[i].update();
        }

        int requestedWeaponIndex = CurrentWeaponIndex;

        // Horizontal input is checked first, so a diagonal press past 0.9 on both axes picks the
        // left or right slot. The favourites UI is shown on every frame the pad stays held, even
        // when the slot is already selected.
        if (input.GetAxis(NBInputManager.EAxis.dPadHorizontal) > 0.9F)
        {
            requestedWeaponIndex = 1;
            if (weapons[requestedWeaponIndex] != null && weapons[requestedWeaponIndex].data.id != 0)
            {
                GenericUIManager.ShowFavouritesUI(CurrentWeaponIndex, requestedWeaponIndex);
            }
        }
        else if (input.GetAxis(NBInputManager.EAxis.dPadHorizontal) < -0.9F)
        {
            requestedWeaponIndex = 3;
            if (weapons[requestedWeaponIndex] != null && weapons[requestedWeaponIndex].data.id != 0)
            {
                GenericUIManager.ShowFavouritesUI(CurrentWeaponIndex, requestedWeaponIndex);
            }
        }
        else if (input.GetAxis(NBInputManager.EAxis.dPadVertical) > 0.9F)
        {
            requestedWeaponIndex = 0;
            if (weapons[requestedWeaponIndex] != null && weapons[requestedWeaponIndex].data.id != 0)
            {
                GenericUIManager.ShowFavouritesUI(CurrentWeaponIndex, requestedWeaponIndex);
            }
        }
        else if (input.GetAxis(NBInputManager.EAxis.dPadVertical) < -0.9F)
        {
            requestedWeaponIndex = 2;
            if (weapons[requestedWeaponIndex] != null && weapons[requestedWeaponIndex].data.id != 0)
            {
                GenericUIManager.ShowFavouritesUI(CurrentWeaponIndex, requestedWeaponIndex);
            }
        }


        // The selection changes only to a slot that holds a weapon with a nonzero id and differs
        // from the current one. Pressing toward an empty slot keeps the current weapon.
        if (weapons[requestedWeaponIndex] != null && weapons[requestedWeaponIndex].data.id != 0 && requestedWeaponIndex != CurrentWeaponIndex)
        {
            Debug.Log("Changed weapon to favourite #" +  requestedWeaponIndex);
            CurrentWeaponIndex = requestedWeaponIndex;
        }

        if (PlayerShip.movement.Shooting)
        {
            if (this.weapons[CurrentWeaponIndex] != null)
                this.shoot(CurrentWeaponIndex);
        }

        // Time accumulates while the selected slot is empty or has id 0, and any frame with a real
        // weapon resets it to zero.
        if (this.weapons[CurrentWeaponIndex] == null || this.weapons[CurrentWeaponIndex].data.id == 0)
        {
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TimeSurvivedWithoutWeapon, Time.deltaTime);
        }
        else
        {
            StatisticManager.SetStat(StatisticManager.StatType.STAT_TimeSurvivedWithoutWeapon, 0);
        }
	}
}
