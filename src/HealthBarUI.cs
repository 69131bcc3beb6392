/*
 * Draws one pooled health bar: fill amounts and "current/max" text for health and shield, an enemy
 * level readout coloured against the player's level, and a cooldown fill. HealthUIManager calls
 * these methods when it binds the bar to a Health.
 */
using UnityEngine;

public class HealthBarUI : MonoBehaviour
{
    [SerializeField]
    UISprite m_healthFillBar;
    [SerializeField]
    UISprite m_shieldFillBar;
    [SerializeField]
    UILabel m_healthLabel;
    [SerializeField]
    UILabel m_shieldLabel;

    [SerializeField]
	private UILabel m_levelLabel;
    [SerializeField]
    private UILabel m_levelTitleLabel;
    [SerializeField]
    private GameObject m_levelRoot;
    [SerializeField]
    private Color       m_higherThanPlayer;
    [SerializeField]
    private Color       m_equalPlayer;
    [SerializeField]
    private Color       m_lowerThanPlayer;

    [Header("Explosive Start")]
    [SerializeField]
    UISprite m_explosiveStartSprite;

    public void UpdateHealthUI(Health health, float hp=0, Health.DamageInfo info = new Health.DamageInfo())
    {
        m_healthFillBar.fillAmount = health.HealthPercentage;
        // The casts truncate, so 57.9 of 100 shows "57/100".
        m_healthLabel.text = (int)health.HealthPoints + "/" + (int)health.MaxHealthPoints;

        // A Health with no shield capacity hides the shield bar and text through alpha rather than
        // deactivating them. The same pooled bar can therefore show a shield again when it is
        // reused.
        if (health.MaxShieldPoints != 0)
        {
            m_shieldFillBar.alpha = 1;
            m_shieldFillBar.fillAmount = health.ShieldPercentage;
            m_shieldLabel.alpha = 1;
            m_shieldLabel.text = (int)health.ShieldPoints + "/" + (int)health.MaxShieldPoints;
        }
        else
        {
            m_shieldFillBar.alpha = 0;
            m_shieldLabel.alpha = 0;
        }
    }

    public void UpdateLevel(int level)
    {
        // -1 hides the whole level block; HealthUIManager passes it for the player's own bar.
        if(level == -1)
        {
            m_levelRoot.SetActive(false);
            return;
        }

        m_levelRoot.SetActive(true);
        // Level is stored from zero and shown from one, so level 4 displays "5". The colour
        // compares the raw value with ExperienceManager.CurrentLevel, so both must use the same
        // base.
        m_levelLabel.text = (level + 1).ToString();

        if (level > ExperienceManager.CurrentLevel)
        {
            m_levelLabel.color = m_higherThanPlayer;
            m_levelTitleLabel.color = m_higherThanPlayer;
        }
        else if (level == ExperienceManager.CurrentLevel)
        {
            m_levelLabel.color = m_equalPlayer;
            m_levelTitleLabel.color = m_equalPlayer;
        }
        else
        {
            m_levelLabel.color = m_lowerThanPlayer;
            m_levelTitleLabel.color = m_lowerThanPlayer;
        }
    }

    public void UpdateExplosiveStart(float coolDown)
    {
        // The value is used directly as the fill fraction.
        m_explosiveStartSprite.fillAmount = coolDown;
    }
}
