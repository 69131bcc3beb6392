/*
 * Holds only a private static field typed as its own class.
 */
using UnityEngine;

public class SonyNPInit : MonoBehaviour {
	#region Singleton

	private static SonyNPInit m_instance;

	#endregion
}
