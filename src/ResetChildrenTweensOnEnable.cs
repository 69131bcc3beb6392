/*
 * Caches the UITweener components on this object, or on it and its children, and replays them from
 * the start each time it is enabled. Start and OnEnable share the cached array, and whichever runs
 * first fills it. ResetTween rewinds and plays on demand, and does nothing until the cache exists.
 */
using UnityEngine;

public class ResetChildrenTweensOnEnable : MonoBehaviour {
	[SerializeField]
	private bool m_ResetChildren = true;
	[SerializeField]
	public bool m_AutoPlayOnEnable = true;
	private UITweener[] m_tweens; 

	void Start () {
		if( m_tweens == null)
		{
			if( m_ResetChildren )
			{
				// Passing true also collects tweens on inactive children.
				m_tweens = GetComponentsInChildren<UITweener> (true);
			}
			else
			{
				m_tweens = GetComponents<UITweener> ();
			}
			if( m_AutoPlayOnEnable )
			{
				for( int i = 0; i < m_tweens.Length; ++i)
				{
					m_tweens[i].enabled = true;
				}
			}
			
		}
	}

	public void OnEnable(){
		if (m_tweens == null){
			// On the first enable this only fills the cache and enables the tweens, without
			// rewinding them.
			Start ();
			return;
		}
		if (m_AutoPlayOnEnable){
			for (int i = 0; i < m_tweens.Length; ++i){
				m_tweens[i].ResetToBeginning ();
				m_tweens[i].enabled = true;
				m_tweens[i].PlayForward ();
			}
		}
	}

	public void ResetTween ()
	{
		if (m_tweens == null)
						return;
		for (int i = 0; i < m_tweens.Length; ++i) {
			m_tweens[i].ResetToBeginning ();
			m_tweens[i].enabled = true;
			m_tweens[i].PlayForward ();
		}
	}
}
