/*
 * Declares a MonoBehaviour whose only member is a private static instance field.
 */
using UnityEngine;
public class MobileControlsManager : MonoBehaviour {
	#region SINGLETON
	private static MobileControlsManager m_instance;
	#endregion

}
