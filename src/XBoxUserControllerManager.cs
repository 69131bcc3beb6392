/*
 * Holds a static state that starts as Initing; the State setter logs each actual change at error
 * level before storing the new value.
 */
using UnityEngine;

public class XBoxUserControllerManager : MonoBehaviour
{
    #region Singleton
    private static XBoxUserControllerManager m_instance;
    #endregion

	public enum EState {None, Initing, Engaging};
	public static EState m_state = EState.Initing;
	public static EState State
	{
		get{return m_state;}
		set{
			if(value != m_state)
				Debug.LogError("XBoxUserControllerManager: State changed from " + m_state.ToString() + " to " + value.ToString());
			m_state = value;
		}
	}
}
