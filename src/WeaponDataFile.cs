using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class WeaponDataFile : ScriptableObject {

	private const string filepath = "Assets/Resources/WeaponDataFile.asset";

	[SerializeField] public WeaponData[] weapons;

	private static WeaponDataFile m_instance = null;

	/**
        * Returns an instance of the Weapon File
        */
	public static WeaponDataFile Data{
		get{
			if(m_instance == null){
				m_instance = DataFile.Load<WeaponDataFile>(filepath);
			}
			return m_instance;
		}
	}

	/**
        * Saves this instance of the Weapon File
        */
	public static void Save(){
		DataFile.Save(m_instance);
	}

    public static WeaponData getWeaponData(int id){
		for(int i = 0; i < Data.weapons.Length; ++i)
		{
			if (Data.weapons[i].id == id)
			{
				return Data.weapons[i];
			}
		}
		return null;
	}

	public static int getWeaponIndex(WeaponData data)
	{
		for(int i = 0; i< Data.weapons.Length; ++i)
		{
			if(Data.weapons[i].id == data.id)
			{
				return i;
			}
		}
		Debug.LogError("Cannot find weapon data, id: " + data.id);
		return -1;
	}
}
