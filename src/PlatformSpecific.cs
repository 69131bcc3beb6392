using UnityEngine;

public class PlatformSpecific : MonoBehaviour {
	[Header("PS Vita")]
	[SerializeField]
	private Behaviour[] m_vita_turnOffComponents;
	[SerializeField]
	private GameObject[] m_vita_turnOffGameObject;

	[Header("PS4")]
	[SerializeField]
	private Behaviour[] m_ps4_turnOffComponents;
	[SerializeField]
	private GameObject[] m_ps4_turnOffGameObject;
	
	[Header("XBOX")]
	[SerializeField]
	private Behaviour[] m_xbox_turnOffComponents;
	[SerializeField]
	private GameObject[] m_xbox_turnOffGameObject;
	
	[Header("Android")]
	[SerializeField]
	private Behaviour[] m_android_turnOffComponents;
	[SerializeField]
	private GameObject[] m_android_turnOffGameObject;
	
	[Header("PC")]
	[SerializeField]
	private Behaviour[] m_pc_turnOffComponents;
	[SerializeField]
	private GameObject[] m_pc_turnOffGameObject;

	void Awake()
	{
	#if UNITY_PSV || UNITY_PS3
		for(int i = 0; i < m_vita_turnOffComponents.Length; ++i)
			m_vita_turnOffComponents[i].enabled = false;		
		for(int i = 0; i < m_vita_turnOffGameObject.Length; ++i)
			m_vita_turnOffGameObject[i].SetActive(false);
	#elif UNITY_PS4
		for(int i = 0; i < m_ps4_turnOffComponents.Length; ++i)
			m_ps4_turnOffComponents[i].enabled = false;		
		for(int i = 0; i < m_ps4_turnOffGameObject.Length; ++i)
			m_ps4_turnOffGameObject[i].SetActive(false);
	#elif UNITY_XBOX360 || UNITY_XBOXONE
		for(int i = 0; i < m_xbox_turnOffComponents.Length; ++i)
			m_xbox_turnOffComponents[i].enabled = false;		
		for(int i = 0; i < m_xbox_turnOffGameObject.Length; ++i)
			m_xbox_turnOffGameObject[i].SetActive(false);
	#elif UNITY_ANDROID || UNITY_IPHONE
		for(int i = 0; i < m_android_turnOffComponents.Length; ++i)
			m_android_turnOffComponents[i].enabled = false;		
		for(int i = 0; i < m_android_turnOffGameObject.Length; ++i)
			m_android_turnOffGameObject[i].SetActive(false);
	#else //UNITY_STANDALONE
		for(int i = 0; i < m_pc_turnOffComponents.Length; ++i)
			m_pc_turnOffComponents[i].enabled = false;		
		for(int i = 0; i < m_pc_turnOffGameObject.Length; ++i)
			m_pc_turnOffGameObject[i].SetActive(false);
	#endif
	}
}
