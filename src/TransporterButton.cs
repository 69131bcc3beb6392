/*
 * Planet-screen transporter button that shows an on or off color with an effect object, and dims
 * when unavailable. On hover, selection and click, it defers to the PlanetUIManager returned by
 * GenericUIManager in Start.
 */
using UnityEngine;

public class TransporterButton : NB_UIButton
{
	[Header("Icon")][SerializeField] private UISprite m_transporterIcon; 
	[Header("Background")][SerializeField] private UISprite      m_background; 
    [SerializeField] private Color       m_offColor; 
    [SerializeField] private Color       m_onColor; 
	
	[Header("Transporter on Effect")]
	[SerializeField] private GameObject TransporterEffect;
	

	private PlanetUIManager  m_planetManager; 
    /// <summary>
    /// Alpha applied to both the icon and the background when the transporter is unavailable;
    /// available restores them to 1.
    /// </summary>
    [SerializeField]private float              m_unavailableAlpha     = 0.3f;
	
	
	void Start() 
	{ 
		// Fetched in Start, so hover, select or click events before Start would find it unset.
		m_planetManager = GenericUIManager.GetPlanetUIManager(); 
		
		TransporterEffect.SetActive(false);
	} 
	
	public void InitButton(string spriteName) 
	{ 
		m_transporterIcon.spriteName = spriteName; 
	} 

	public void UpdateButtonState(bool isTurnedOn) 
	{ 
		m_background.color = isTurnedOn ? m_onColor : m_offColor; 
		
		// The effect object is shown only while the transporter is on.
		TransporterEffect.SetActive(isTurnedOn);
	} 

	public void UpdateButtonAvailability(bool available) 
	{ 
		m_transporterIcon.alpha = available ? 1f : m_unavailableAlpha; 
		m_background.alpha      = available ? 1f : m_unavailableAlpha; 
	} 
	
	protected override void OnHover(bool isOver) 
	{ 
		base.OnHover(isOver); 
		if(isOver) 
		{ 
			m_planetManager.ShowTransporterDescription(); 
		} 
	} 

	public override void OnSelect(bool selected) 
	{ 
		base.OnSelect(selected); 
		if(selected) 
		{ 
			m_planetManager.ShowTransporterDescription(); 
		} 
	} 
	public override void OnClick () 
	{ 
		base.OnClick(); 
		// The base click handling runs first, then the click is forwarded to the planet manager.
		m_planetManager.TransporterOnClick(); 
	}
}
