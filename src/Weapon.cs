/*
 * Builds a weapon from up to three slot types packed one byte per slot into an int id, and copies
 * that id's WeaponData entry from WeaponDataFile. Callers run shoot on each firing frame and
 * update every frame. The two share the shooting flag and the fire, burst and cooldown timers, so
 * update must follow shoot to clear the flag and advance the timers. shoot throttles fire and
 * spawns projectiles through WeaponManager. Damage upgrades come from the player's per-slot levels
 * through updateUpgrades.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Weapon{

	public const float weaponLightFadeDuration = 0.5f;
	public const int SLOT_COUNT = 3;
	public const int TYPE_COUNT = 3;

	[HideInInspector]
	public WeaponData data;
	private float timer;
	private float burstTimer;
	private float coolDownTimer;
	[HideInInspector]
	public WeaponTarget target;
    private bool shooting;
    private float damageUpgrade;
    private bool bursting = true;

    private Color m_weaponLightColor;
    private float m_weaponLightFadeTimer = 0f;

	/// <summary>
	/// Keeps the player's slot order, not the sorted id order, because getAddedDamage looks up
	/// levels by slot position.
	/// </summary>
	private WeaponType[] orderedSlots = new WeaponType[SLOT_COUNT];
	private Weapon() {
		data = new WeaponData();
	}

	//weapons maybe shouldn't actually be created this way but for now it is convenient
	private Weapon(WeaponData weaponData, WeaponTarget target) {
		// Works on a clone so that upgrades and resets never change the entry held in
		// WeaponDataFile.
		data = weaponData.clone();
		for(int i=0; i<SLOT_COUNT; i++)
		{
			// A zero byte decodes to None and any other byte is cast to its WeaponType.
			if(((data.id >> i*8) & 0xFF) > 0)
				orderedSlots[i] = (WeaponType)((data.id >> i*8) & 0xFF);
			else
				orderedSlots[i] = WeaponType.None;
		}
		this.target = target;
	}

	/// <summary>
	/// Pads and sorts the caller's list in place, in descending order, so the id does not depend on
	/// slot order. For example, types 1, 3 and 2 become 3, 2, 1, giving id 3 | 2&lt;&lt;8 |
	/// 1&lt;&lt;16 = 66051.
	/// </summary>
	public static int generateID(List<WeaponType> slots) {
		while (slots.Count < SLOT_COUNT)
			slots.Add(WeaponType.None);
		slots.Sort();
		slots.Reverse();
		int id = 0;
		for(int i=0;i<SLOT_COUNT;i++)
		{
			int ord = (int)slots[i];
			id |= ord << i*8;
		}
		return id;	
	}

	public static Weapon create(List<WeaponType> slots, WeaponTarget target) {
		// Copies the first three entries so that generateID's padding and sorting never touch the
		// caller's list.
		List<WeaponType> slots2 = new List<WeaponType>();
		for(int i=0;i<SLOT_COUNT;i++)
		{
			if(i < slots.Count)
				slots2.Add(slots[i]);
			else
				slots2.Add(WeaponType.None);
		}
		int id = generateID(slots2);
		WeaponData weaponData = WeaponDataFile.getWeaponData(id);
		if (weaponData == null) {
			Debug.Log("Weapon with id \"" + id + "\" doesn't exist!");
			return new Weapon();
		}
		Weapon weapon = new Weapon(weaponData, target);
		// Replaces the decoded, sorted slots with the caller's original order.
		for(int i=0;i<SLOT_COUNT;i++)
		{
			if(i < slots.Count)
				weapon.orderedSlots[i] = slots[i];
			else
				weapon.orderedSlots[i] = WeaponType.None;
		}
		return weapon;
	}

	public static Weapon create(int id, WeaponTarget target) {
		WeaponData weaponData = WeaponDataFile.getWeaponData(id);
		if (weaponData == null) {
			Debug.Log("Weapon with id \"" + id + "\" doesn't exist!");
			return new Weapon();
		}
		return new Weapon(weaponData, target);
	}


	public Projectile[] shoot (Vector2 basePosition, Quaternion baseDirection, Transform firerTransform, Vector2 firerVelocity, out Vector2 kickback){
		// Setting shooting stops update from also counting the fire timer down this frame. A dummy
		// weapon from a failed lookup has id 0 and never fires.
		shooting = true;
		kickback = Vector2.zero;
		//return null if the weapon is dummied
		if(data.id == 0)
		return null;
		// Stop bursting if resting or allow burst to fire
		if(WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).projectileType == Projectile.ProjectileType.Bullet && WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.burstRestTime != 0){
			float burstThreshhold;
			burstThreshhold = bursting ? WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.burstShootTime : WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.burstRestTime;

			// When a phase ends, the leftover time is checked and then discarded. With shoot 1 and
			// rest 0.5, a burstTimer of 1.2 leaves 0.2, which is not over 0.5, so the weapon rests
			// and the timer restarts at 0.
			if (burstTimer > burstThreshhold) {
				burstTimer -= burstThreshhold;
				bursting = !bursting;
				if(!bursting && burstTimer > WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.burstRestTime)
					bursting = true;
				burstTimer = 0f;
			}

			if (bursting == false) {
				return null;
			}
		}
		// Laser cooloff
		else if(WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).projectileType == Projectile.ProjectileType.Laser && WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).laser.cooldownTime != 0 && WeaponManager.getSpare(data.projectilePrefab) != null){
			// A laser fires only after coolDownTimer reaches cooldownTime, and only update
			// advances that timer.
			if(coolDownTimer < WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).laser.cooldownTime)
				return null;

			coolDownTimer = 0f;
		}

		if(WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).projectileType == Projectile.ProjectileType.Bullet) {
			timer -= Time.deltaTime;

			if (timer > 0) {
	            return null;
			}
			// Adding the interval keeps any overshoot. At 10 shots per second, a timer of -0.003
			// becomes 0.097.
			timer += 1f / WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.shotsPerSec;
		}

        // Counts each weapon combination in the statistic only the first time it fires during
        // gameplay.
        if (WeaponManager.weaponUsed[WeaponDataFile.getWeaponIndex(data)] == false && MainGameController.State == MainGameController.EState.GamePlay)
        {
            WeaponManager.weaponUsed[WeaponDataFile.getWeaponIndex(data)] = true;
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_WeaponCombinationUsed, 1);
        }

		Projectile[] bullets = null;
		switch(WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).projectileType) {
		case Projectile.ProjectileType.Bullet:
			{
                m_weaponLightFadeTimer = weaponLightFadeDuration;
                m_weaponLightColor = WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).weaponColor;
				bullets = new Projectile[WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletsPerShot];
				
				for (int i = 0; i < bullets.Length; i++) {
					Vector2 bulletPosition = basePosition;
					Quaternion bulletDirection = baseDirection;
					// Spreads the bullets evenly from -0.5 to 0.5. For three bullets with
					// shotsSpreadDeg 30, the values -0.5, 0 and 0.5 give rotations of -15, 0 and
					// 15 degrees.
					float angle = (i/(WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletsPerShot - 1.0f) - 0.5f);
                    // With one bullet the angle is 0/0, so every use of angle is guarded by
                    // bulletsPerShot > 1.
                    if (WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletsPerShot > 1)
                    {
						bulletDirection = Quaternion.Euler(0,0,angle * WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.shotsSpreadDeg) * bulletDirection;
					}
					bulletDirection = Quaternion.Euler(0,0,UnityEngine.Random.Range(-0.5f,0.5f) * WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletSpreadDeg) * bulletDirection;

					// The base direction's local -X axis serves as the sideways axis for position
					// offsets.
					Vector2 xDirection = (Vector2)(baseDirection * new Vector3(-1, 0, 0));
                    if (WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletsPerShot > 1)
                    {
						bulletPosition += angle * WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.shotTranslateX * xDirection;
					}
                    if (WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletsPerShot > 1 && WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletTranslateType == Projectile.Bullet.EBulletTranslateType.Evenly)
                    {
						bulletPosition += angle * WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletTranslateX * xDirection;
					} else {
						bulletPosition += UnityEngine.Random.Range(-0.5f,0.5f) * WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletTranslateX * xDirection;
					} 
					bullets[i] = WeaponManager.shoot(data, 0, bulletPosition, bulletDirection, firerTransform, firerVelocity, baseDirection, target);
					bullets[i].damage += damageUpgrade;
					kickback += bullets[i].bullet.velocity;
                    if (WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).bullet.bulletsPerShot > 1)
                    {
                        // Scales wobble from -1 to 1 across the spread, so outer bullets wobble in
                        // opposite directions and the center bullet does not wobble.
                        bullets[i].bullet.wobbleAmount *= 2 * angle;
					}
				}
				
				break;
			}
		case Projectile.ProjectileType.Laser:
		{
                m_weaponLightFadeTimer = weaponLightFadeDuration;
                m_weaponLightColor = WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).weaponColor;
				bullets = new Projectile[1];
				Vector2 bulletPosition = basePosition;
				Quaternion bulletDirection = baseDirection;
				bullets[0] = WeaponManager.shoot(data, 0, bulletPosition, bulletDirection, firerTransform, firerVelocity, baseDirection, target);
				// Assigns the laser's damage outright from the default value, unlike bullets,
				// which add the upgrade to their spawned damage.
				bullets[0].damage = (WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).damage + damageUpgrade);
				kickback += bullets[0].laser.State == Projectile.Laser.EState.Firing ? bullets[0].direction : Vector2.zero;
				break;
		}
		}
        // Kickback points against the summed shot direction and has length data.kickback. A zero
        // sum gives zero kickback.
        kickback = -kickback.normalized * data.kickback;

        return bullets;
    }

	public void update() {
		if(!shooting)
			timer = Mathf.Max(0, timer - Time.deltaTime);
		shooting = false;
        burstTimer += Time.deltaTime;
		if(WeaponManager.getSpare(data.projectilePrefab) != null)
		{
			coolDownTimer += Time.deltaTime;
		}
        if (m_weaponLightFadeTimer > 0f)
        {
            m_weaponLightFadeTimer -= Time.deltaTime;
            // The color is scaled by the remaining fraction on every frame, so the fade compounds.
            // With 0.5s duration and 0.1s frames, the color is 0.8 and then 0.48 of the original.
            m_weaponLightColor *= m_weaponLightFadeTimer / weaponLightFadeDuration;
        }
    }

	public Weapon clone() {
		// The copy is shallow, so it shares data and the orderedSlots array with this weapon.
		return MemberwiseClone() as Weapon;
	}

	public void resetUpgrades() {
		if(WeaponDataFile.getWeaponData(data.id) != null)
			data = WeaponDataFile.getWeaponData(data.id).clone();
		else
		Debug.LogError("Weapon_ResetUpgrades: weapon id " + data.id + " is invalid.");
	}

	public static List<WeaponType> getSlotsFromID(int id)
	{
		List<WeaponType> ids = new List<WeaponType>();
		for(int i=0;i<SLOT_COUNT;i++)
		{
			int idInBits = (id >> i*8) & 0xFF;
			ids.Add((WeaponType)idInBits);
		}
		return ids;
	}

	public void updateUpgrades() {
		resetUpgrades();
		damageUpgrade = getAddedDamage();
	}

	public static string[] weaponTypeNames = { "Kinetic", "Laser", "Intelligent" };

	public float getBaseDamage()
	{
		if(WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab) != null)
			return WeaponManager.GetDefaultValueOfProjectile(data.projectilePrefab).damage;
		// Used only when WeaponManager has no default for the prefab. It returns 0 if the prefab
		// is missing.
		GameObject obj = Resources.Load("Bullets/" + data.projectilePrefab) as GameObject;
		if(obj != null)
			return obj.GetComponent<Projectile>().damage;
		else
			Debug.LogError("Wrong bullet prefab names:" + data.projectilePrefab);
		return 0;
	}

	//this function can be used for finding all the upgrades that we have added to our weapon
	public float getAddedDamage()
	{
		int added_level = 0;
		for(int i=0;i<SLOT_COUNT;i++)
		{
			if(orderedSlots[i] == WeaponType.None)
				continue;
			// Only levels above 1 count. With base damage 10 and slot levels 2 and 3, the added
			// level is 3 and the added damage is 30.
			added_level += PlayerShip.weaponInfo.getLevel(i, orderedSlots[i]) - 1;
		}
		return getBaseDamage() * added_level;
	}

	public float getWeaponLevel()
	{
		int weaponLevel = 0;
		for(int i=0;i<SLOT_COUNT;i++)
		{
			if(orderedSlots[i] == WeaponType.None)
				continue;
			weaponLevel += PlayerShip.weaponInfo.getLevel(i, orderedSlots[i]) - 1;
		}
		// The same summed level, with 1 added so that an unupgraded weapon reports level 1.
		return weaponLevel + 1;
	}

	public static int getWeaponTypeAsIndex(WeaponType type)
	{
		return (int)type - 1;
	}

	public WeaponType[] getWeaponOrderedSlots()
	{
		// Returns the internal array itself, so any changes the caller makes alter this weapon.
		return orderedSlots;
	}

}
