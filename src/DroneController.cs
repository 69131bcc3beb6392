/*
 * Keeps two static registries of drones, one for drones orbiting the weapon-preview firer and one
 * for drones in play, and places each drone on a circle around its owner according to its index in
 * its list. RegisterDrone picks the list by whether the preview firer is active and enabled, and
 * GetTargetPos spreads the drones evenly by angle around a shared rotation that Update advances.
 * Removing a live drone starts a short invincibility window that Update pushes to every live
 * drone's health. The static methods read the single instance set in Awake, so Awake must run
 * before any of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DroneController : MonoBehaviour
{
	private const float orbitSpeed = 90f;
	private const float orbitDistance = 3f;

	private static DroneController m_instance;

	[SerializeField] private GameObject m_playerPerkDronePrefab;

	[SerializeField] private SoundManager.SFXInfo[] m_droneReleaseSound;

	private static List<DroneAI> droneList = new List<DroneAI>();
	private static List<DroneAI> previewDroneList = new List<DroneAI>();
	/// <summary>
	/// Shared orbit angle in degrees. It grows without wrapping, and every drone's slot is offset
	/// from it.
	/// </summary>
	private static float m_mainRotateAngle = 0f;
	public static float invincibleTimer = 0f;

	public static WeaponFirer weaponPreviewFirer;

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
        }
    }

	private void Update ()
	{
		m_mainRotateAngle += orbitSpeed * Time.deltaTime;
		invincibleTimer -= Time.deltaTime;

		for ( int i = 0; i < droneList.Count; i++ )
		{
			// After UnRegisterDrone sets the timer to 0.2, each remaining live drone stays
			// invincible for about 0.2 seconds of frame time.
			droneList[i].health.Invincible = invincibleTimer > 0f;
		}
	}

	public static void SpawnPlayerPerkDrone(Vector3 pos)
	{
		var obj = ObjectPoolManager.GetObjectInstance(m_instance.m_playerPerkDronePrefab.name, null,
			pos: pos,
			rotation: m_instance.m_playerPerkDronePrefab.transform.rotation,
			scale: m_instance.m_playerPerkDronePrefab.transform.localScale);

		// When the pool returns null, an instance is generated asynchronously instead. The count
		// below sees only drones that are already registered.
		if(obj == null)
		{
			ObjectPoolManager.GenerateObjectInstanceAsync(m_instance.m_playerPerkDronePrefab.name, null,
				pos: pos,
				rotation: m_instance.m_playerPerkDronePrefab.transform.rotation,
				scale: m_instance.m_playerPerkDronePrefab.transform.localScale, null);
		}

		int num = 0;
		for (int i = 0; i < droneList.Count; i++ )
		{
			if (droneList[i].droneType == DroneAI.DroneType.PlayerPerk)
				num++;
			// The check sits inside the loop, so it fires as soon as the fourth PlayerPerk drone
			// is counted. With 4 perk drones, num reaches 4 and the stat is set once.
			if (num > 3 && StatisticManager.GetStat(StatisticManager.StatType.STAT_Have4Drones) == 0)
				StatisticManager.SetStat(StatisticManager.StatType.STAT_Have4Drones, 1);
		}
	}

	public static void RegisterDrone ( DroneAI drone )
	{
		if ( weaponPreviewFirer.isActiveAndEnabled )
		{
			if (!previewDroneList.Contains(drone))
			{
				previewDroneList.Add(drone);
				SoundManager.PlayAudioSet(m_instance.m_droneReleaseSound, SoundManager.EImportantLevel.High);
			}
		}
		else if(!droneList.Contains(drone))
		{
			droneList.Add(drone);
			SoundManager.PlayAudioSet(m_instance.m_droneReleaseSound, SoundManager.EImportantLevel.High);
		}
	}

	public static void UnRegisterDrone ( DroneAI drone )
	{
		if ( previewDroneList.Contains( drone ) )
		{
			previewDroneList.Remove( drone );
		}

		if ( droneList.Contains (drone) )
		{
			droneList.Remove( drone );
            invincibleTimer = 0.2f;
		}
	}

	public static void ClearAllDrone( DroneAI.DroneType _droneType )
	{
		// Walking backwards keeps the remaining indices valid if Release removes entries from this
		// list.
		for ( int i = droneList.Count - 1; i >= 0 ; i-- )
		{
			if ( droneList[i].droneType == _droneType )
			{
				droneList[i].Release();
			}
		}

		for ( int i = previewDroneList.Count-1; i >= 0; i-- )
		{
			if ( previewDroneList[i].droneType == _droneType )
			{
				previewDroneList[i].Release();
			}
		}
	}

	public static Vector3 GetTargetPos ( DroneAI drone )
	{
		if ( weaponPreviewFirer.isActiveAndEnabled && previewDroneList.Contains( drone ) )
		{
			int i = previewDroneList.IndexOf( drone );
			// Slots are spaced 360/count degrees apart. With 4 drones and a main angle of 0, the
			// drones sit at 0, 90, 180 and 270 degrees.
			float tempAngle = m_mainRotateAngle + 360f / (float)previewDroneList.Count * i;
			// The orbit radius is scaled by the preview firer's x lossyScale, so it follows the
			// size of the preview.
			return weaponPreviewFirer.transform.position + weaponPreviewFirer.transform.lossyScale.x * orbitDistance * ( Quaternion.Euler( new Vector3( 0f, 0f, tempAngle ) ) * Vector3.up );
		}
		else if ( droneList.Contains( drone ) )
		{
			int i = droneList.IndexOf( drone );
			float tempAngle = m_mainRotateAngle + 360f / (float)droneList.Count * i;
			return PlayerShip.GetTransform().position + orbitDistance * ( Quaternion.Euler( new Vector3( 0f, 0f, tempAngle ) ) * Vector3.up );
		}
		// A drone that is in neither list is sent to the world origin.
		return Vector3.zero;
	}
}
