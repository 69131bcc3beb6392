/*
 * Settings entry that Init configures with a function id, a localized name, a description key and
 * its click handlers. When selected, it sends that description to the SettingsMenuUIManager found
 * among its parents.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsMenuButton : NB_UIButton 
{ 
	[SerializeField] private UILabel m_nameLabel; 
	
	private SettingsMenuUIManager.ESettingFunction m_function; 
	private string m_descLoc; 
	private SettingsMenuUIManager     m_settingsManager; 
	
	public SettingsMenuUIManager.ESettingFunction Function { get { return m_function; } } 
	
	protected override void Awake() 
	{ 
		base.Awake(); 
	} 
	
	public override void OnSelect(bool selected) 
	{ 
		base.OnSelect(selected); 
		if(selected) 
		{ 
			if(m_settingsManager == null) 
			{ 
				// Looked up lazily on first selection and then cached.
				m_settingsManager = GetComponentInParent<SettingsMenuUIManager>(); 
			} 
			m_settingsManager.ShowDescription(m_function, m_descLoc); 
		} 
	} 
	
	/// <summary>
	/// Must run before the button is selected, since OnSelect passes m_function and m_descLoc as
	/// they are. Replaces the click list rather than adding to it.
	/// </summary>
	public void Init(SettingsMenuUIManager.ESettingFunction function, string nameLoc, string descLoc, List<EventDelegate> onClickFunctions) 
	{ 
		m_nameLabel.text   = Localization.Get(nameLoc); 
		m_descLoc     	   = descLoc; 
		this.onClick       = onClickFunctions; 
		m_function         = function; 
	} 
	
	public void UpdateButtonName(string nameLoc) 
	{ 
		m_nameLabel.text = Localization.Get(nameLoc); 
	} 
} 
