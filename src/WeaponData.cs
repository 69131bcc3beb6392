using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class WeaponData {
	
	// Visible Data
	public int id;
	public string name;
	public string flavourText;
	public string spriteName = "Bullet";	// Just the name of the sprite to use for the overall shot.
	public string projectilePrefab = "Bullet";	// For now, just give the weapon one projectile to fire per slot.

	// Invisible Data:
	public float kickback;

	public WeaponData() {}

	/// <summary>
	/// Argument order does not affect the result, because generateID sorts the slots.
	/// </summary>
	public static int GenerateId(int slot1, int slot2, int slot3){
		List<WeaponType> slots = new List<WeaponType>();
		slots.Add((WeaponType)slot1);
		slots.Add((WeaponType)slot2);
		slots.Add((WeaponType)slot3);

		return Weapon.generateID(slots);
	}

	public WeaponData clone() {
		// Fields are ints, floats and strings, so the copy shares nothing mutable.
		return (WeaponData)MemberwiseClone();
	}
}
