/*
 * Loads newline-separated word lists for planet and solar-system names into static arrays and
 * builds names by joining an optional first, middle and last part. The first instance is kept and
 * parented under MainGameController when one exists; later ones destroy themselves. The static
 * generators read the arrays filled in Awake, so an instance must have woken before they are
 * called.
 */
using UnityEngine;

public class RandomNameGeneratorManager : MonoBehaviour
{
	[Header("Planet name")]
	[SerializeField]
	private TextAsset planet_firstNamesText = null;
	[SerializeField]
	private TextAsset planet_middleNamesText = null;
	[SerializeField]
	private TextAsset planet_lastNamesText = null;

	[Header("Solar system name")]
	[SerializeField]
	private TextAsset solarsystem_firstNamesText = null;
	[SerializeField]
	private TextAsset solarsystem_middleNamesText = null;
	[SerializeField]
	private TextAsset solarsystem_lastNamesText = null;

	private static string[] planet_firstNames = null;
	private static string[] planet_middleNames = null;
	private static string[] planet_lastNames = null;

	private static string[] solarsystem_firstNames = null;
	private static string[] solarsystem_middleNames = null;
	private static string[] solarsystem_lastNames = null;
	
	private static RandomNameGeneratorManager m_instance;
	
	void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this;
			
			if (MainGameController.Exists)
			{
				MainGameController.MakeChildOf(gameObject);
			}
		}
		else if (m_instance != this)
		{
			// Execution continues after Destroy, so a duplicate still reloads the shared arrays
			// from its own text assets.
			Destroy(gameObject);
			Debug.LogError("Duplicate " + name + " has been deleted!");
		}


		// Only '\n' splits lines, so a '\r' from CRLF text stays on each entry; last-name lists
		// keep empty entries, which add nothing to a name.
		char[] delimiters = {'\n'};
		planet_firstNames = planet_firstNamesText.text.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
		planet_middleNames = planet_middleNamesText.text.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
		planet_lastNames = planet_lastNamesText.text.Split(delimiters);

		solarsystem_firstNames = solarsystem_firstNamesText.text.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
		solarsystem_middleNames = solarsystem_middleNamesText.text.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
		solarsystem_lastNames = solarsystem_lastNamesText.text.Split(delimiters);
	}

	public static string GenerateRandomPlanetName()
	{
		string name = string.Empty;

		while (name == string.Empty)
		{
			// Integer Range excludes the max, so IDs run from -1 to Length-1 and -1 leaves the
			// part out; with 10 first names that happens one time in 11. Parts join with no
			// separator, and an empty result is re-rolled.
			int firstNameID = Random.Range(-1, planet_firstNames.Length);
			if (firstNameID >= 0)
			{
				name +=  planet_firstNames[firstNameID];
			}
			
			int middleNameID = Random.Range(-1, planet_middleNames.Length);
			if (middleNameID >= 0)
			{
				name += planet_middleNames[middleNameID];
			}
			
			int lastNameID = Random.Range(-1, planet_lastNames.Length);
			if (lastNameID >= 0)
			{
				name += planet_lastNames[lastNameID];
			}
		}

		return name;
	}

	public static string GenerateRandomSolarSystemName()
	{
		string name = string.Empty;
		
		while (name == string.Empty)
		{
			int firstNameID = Random.Range(-1, solarsystem_firstNames.Length);
			if (firstNameID >= 0)
			{
				name +=  solarsystem_firstNames[firstNameID];
			}
			
			int middleNameID = Random.Range(-1, solarsystem_middleNames.Length);
			if (middleNameID >= 0)
			{
				name += solarsystem_middleNames[middleNameID];
			}
			
			int lastNameID = Random.Range(-1, solarsystem_lastNames.Length);
			if (lastNameID >= 0)
			{
				name += solarsystem_lastNames[lastNameID];
			}

		}
		
		return name;
	}
}
