/*
 * Keeps the attached GameObject alive across scene loads, starting from Awake.
 */
using UnityEngine;

namespace Utility
{
	public class DontDestroyOnLoad : MonoBehaviour 
	{	
		protected void Awake()
		{
			DontDestroyOnLoad(base.gameObject);
		}
	}
}
