/*
 * Holds the world object a tip follows and sets its button sprite.
 */
using UnityEngine;

public class TipsInfo : MonoBehaviour
{
	[SerializeField]	UISprite 		m_button;
	GameObject      m_attachedOBJ;

	public GameObject	AttachedOBJ {
		get { return m_attachedOBJ; }
		set { m_attachedOBJ = value; }
	}


	public void UpdateValue(string buttonName)
	{
		m_button.spriteName = buttonName;
	}
}
