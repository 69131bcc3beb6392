/*
 * Chooses once, in Awake, which platform atlas the shared target atlas is redirected to, based on
 * the detected controller type.
 */
using UnityEngine;

public class platformAtlasController : MonoBehaviour {
    [SerializeField]
    UIAtlas m_targetAtlas;


	[Header("Platform atlas"), SerializeField]
	private UIAtlas m_ps4Atlas;
	[SerializeField]
	private UIAtlas m_psVitaAtlas;
	[SerializeField]
	private UIAtlas m_xboxAtlas;
	[SerializeField]
	private UIAtlas m_wiiUAtlas;
	[SerializeField]
	private UIAtlas m_pcAtlas;

	// Use this for initialization
	void Awake () {
        // Setting replacement on m_targetAtlas makes widgets that use it draw from the chosen
        // atlas. No controller, and any type not listed, fall back to the PC atlas, and both Xbox
        // controller types share one atlas.
        switch (NBInputManager.currentController)
        {
            
            case NBInputManager.EControllerType.NONE:
                {
                    m_targetAtlas.replacement = m_pcAtlas;
                    break;
                }
                
            case NBInputManager.EControllerType.PS4:
                {
                    m_targetAtlas.replacement = m_ps4Atlas;
                    break;
                }
            case NBInputManager.EControllerType.XBOX_360:
                {
                    m_targetAtlas.replacement = m_xboxAtlas;
                    break;
                }
            case NBInputManager.EControllerType.XBOX_ONE:
                {
                    m_targetAtlas.replacement = m_xboxAtlas;
                    break;
                }
            default:
                {
                    m_targetAtlas.replacement = m_pcAtlas;
                    break;
                }
        }
	}
	

}
