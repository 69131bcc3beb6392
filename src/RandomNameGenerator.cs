/*
 * Renames its GameObject to a random planet name or to the localized text found by m_fixedName,
 * and returns that name.
 */
using UnityEngine;

public class RandomNameGenerator : MonoBehaviour 
{
	[SerializeField]
	public bool IsRandomise;
	[SerializeField]
	public string m_fixedName;

	public void ForceApplyChange()
	{
		ApplyChange();
	}

	public string ApplyChange()
	{
		string name;

		if (IsRandomise)
		{
			name = RandomNameGeneratorManager.GenerateRandomPlanetName();
		}
		else
		{
			name = Localization.Get(m_fixedName);
		}

		gameObject.name = name;

		return name;
	}
}
