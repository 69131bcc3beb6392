/*
 * Keeps one combo counter for the scene, clamped between 0 and a cap, and mirrors it to a label
 * and a fill bar. Each change made through Combo resets a timer. Update then holds the counter for
 * the pause cooldown and drains it linearly to zero over the drain cooldown. Both static
 * properties read the instance set in Awake, so a live ComboManager must exist before they are
 * used.
 */
using UnityEngine;

public class ComboManager : MonoBehaviour {
	static ComboManager m_instance;
	
	[Header("UI & Sound")]
	[SerializeField]
	GameObject m_comboRoot;
	[SerializeField]
	UILabel m_comboLabel;
	[SerializeField]
	UISprite m_comboFillbar;
	[SerializeField]
	AudioClip m_comboSoundEffect;

	int m_combo = 0;
	[SerializeField]
	float m_comboDamageMultiplier = 0.05f;
	[SerializeField]
	int m_comboCap = 200;

	[Header("Timer")]
	[SerializeField]
	float m_comboPauseCooldown = 1f;
	[SerializeField]
	float m_comboDrainColldown = 1f;
	float m_cooldownTimer = 0;
	int m_drainStartCombo = 0;

	public static int Combo
	{
		get
		{
			return m_instance.m_combo;
		}
		set
		{
			// Inequality is tested against the unclamped value, so setting 201 while at cap 200
			// still resets the timer and plays the sound, though the combo stays 200.
			if(m_instance.m_combo != value)
			{
				value = Mathf.Clamp(value, 0, m_instance.m_comboCap);
				m_instance.m_cooldownTimer = 0;
				m_instance.m_combo = value;
				m_instance.m_drainStartCombo = value;

				// Show UI
				if(m_instance.m_combo > 1)
					m_instance.ShowComboUI(m_instance.m_combo);
				else
					m_instance.ShowComboUI(0);

				// The max-combo stat is raised whenever the new value reaches or beats the stored
				// record.
				if(StatisticManager.GetStat(StatisticManager.StatType.STAT_MaxCombo) <= value)
				{
					StatisticManager.SetStat(StatisticManager.StatType.STAT_MaxCombo, value);
				}

				SoundManager.Play2DSound(m_instance.m_comboSoundEffect, 1f, false, 1f, 0, 0, SoundManager.EImportantLevel.Low);
			}
		}
	}
	public static float ComboMultiplier
	{
		get
		{
			return m_instance.m_comboDamageMultiplier;
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this;
			if (MainGameController.Exists)
			{
				MainGameController.MakeChildOf(gameObject);
			}
		}
		else if (m_instance != this)
		{
			Destroy(gameObject);
			Debug.LogError("Duplicate " + name + " has been deleted!");
		}
		// Clear combo
		ShowComboUI(0);
	}
	
	// Update is called once per frame
	void Update()
	{
		if(Combo > 0)
		{
			m_cooldownTimer += Time.deltaTime;
			if(m_cooldownTimer >= m_comboPauseCooldown + m_comboDrainColldown)
			{
				// This writes m_combo directly rather than through Combo, so draining does not
				// reset the timer, play the sound or touch stats. With both cooldowns at 1, this
				// branch zeroes the combo 2 seconds after the last change.
				m_combo = 0;
				ShowComboUI(m_combo);
			}
			else if(m_cooldownTimer >= m_comboPauseCooldown)
			{
				// The combo from before the drain is scaled by the fraction of drain time left,
				// so it falls linearly. For example, combo 100 with half the drain
				// time left becomes 50.
				m_combo = Mathf.FloorToInt(m_drainStartCombo * Mathf.Max((m_comboDrainColldown + m_comboPauseCooldown - m_cooldownTimer), 0f) / m_comboDrainColldown);
				ShowComboUI(m_combo);
			}
		}
	}
	
	void ShowComboUI(int combo)
	{
		// At exactly the cap the label shows the localized max text instead of a number. The fill
		// bar shows the share of the cap, so 50 of 200 fills 0.25.
		if(combo == m_comboCap)
		{
			m_comboLabel.text = Localization.Get("_UI_MAX");
		}
		else
		{
			m_comboLabel.text = combo.ToString();
		}
		m_comboFillbar.fillAmount = (float)combo / (float)m_comboCap;
	}
}
