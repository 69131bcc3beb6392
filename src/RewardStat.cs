/*
 * Stat row that sets its two labels and plays its tweeners as a timed sequence after each enable.
 * Each enable puts it in None. Update then waits m_startDelay, plays the tweeners forward, and
 * plays them in reverse once the same timer reaches m_reverseDelay.
 */
using UnityEngine;

public class RewardStat : MonoBehaviour {

	public enum EState {
		None,
		Started,
		Reversed
	}

	[SerializeField] UILabel m_statName;
	[SerializeField] UILabel m_statValue;

	[SerializeField] float m_startDelay = 1.0f;
	[SerializeField] float m_reverseDelay = 5.5f;

	[Header("Tweening")]
	[SerializeField] UITweener[] m_tweeners;

	EState m_state;
	bool m_tweenerInitialized;
	float m_tweenerTimer;

	void Start(){
		// Tweeners are reset in OnEnable only after Start has run once; before that, m_state is
		// still the enum default None.
		m_tweenerInitialized = true;
	}

	public void UpdateStat(string _statName, string _statValue) {
		m_statName.text = _statName;
		m_statValue.text = _statValue;
	}

	void SetState (EState _state)
	{
		m_state = _state;

		switch (m_state) {
		case EState.None:
			// Playing forward, disabling, then resetting leaves each tweener at its start pose
			// without animating.
			for (int i = 0; i < m_tweeners.Length; i++) {
				m_tweeners [i].PlayForward ();
				m_tweeners [i].enabled = false;
				m_tweeners [i].ResetToBeginning ();
			}
				
			break;
		case EState.Started:
			for (int i = 0; i < m_tweeners.Length; i++) {
				m_tweeners [i].enabled = true;
				m_tweeners [i].PlayForward ();
			}
			break;
		case EState.Reversed:
			for (int i = 0; i < m_tweeners.Length; i++) {
				m_tweeners [i].enabled = true;
				m_tweeners [i].PlayReverse ();
			}
			break;
		}
	}

	void OnEnable()
	{
		if (m_tweenerInitialized) {
			SetState( EState.None );
		}
		m_tweenerTimer = 0.0f;
	}	
	
	void Update()
	{	
		switch (m_state) {
		case EState.None:
			m_tweenerTimer += Time.deltaTime;
			if (m_tweenerTimer >= m_startDelay) {
				SetState( EState.Started );
			}
			break;
		case EState.Started:
			m_tweenerTimer += Time.deltaTime;
			// The timer is not reset on entering Started, so the reverse delay counts from enable.
			// With the defaults, the forward play starts at 1 s and the reverse at 5.5 s.
			if (m_tweenerTimer >= m_reverseDelay) {
				SetState( EState.Reversed );
				m_tweenerTimer = 0.0f;
			}
			break;
		case EState.Reversed:
			break;
		}
	}
}
