/*
 * Holds the two label fields and fills them with a stat's name and value.
 */
using UnityEngine;

public class CloudSyncStat : MonoBehaviour {
	[SerializeField] private UILabel m_nameLabel; 
	[SerializeField] private UILabel m_valueLabel; 
	
	public void SetStat(string name, string value) 
	{ 
		m_nameLabel.text = name; 
		m_valueLabel.text = value; 
	}
}
