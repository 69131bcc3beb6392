/*
 * Shows an animated "+amount" label where currency is earned. Each time it is enabled it picks
 * random tween targets and a random start scale within the serialized ranges, so pooled floaters
 * vary their motion. OnFinished deactivates it, which lets BusinessmanUIManager reuse it.
 */
using UnityEngine;

public class CurrencyFloater : MonoBehaviour
{
    [SerializeField]
    private UILabel m_currencyLabel;
    [SerializeField]
    private TweenPosition m_positionHorizontal;
    [SerializeField]
    private float m_horizontalPositionRangeMin;
    [SerializeField]
    private float m_horizontalPositionRangeMax;
    [SerializeField]
    private TweenPosition m_positionVertical;
    [SerializeField]
    private float m_verticalPositionRangeMin;
    [SerializeField]
    private float m_verticalPositionRangeMax;
    [SerializeField]
    private TweenScale m_tweenScale;
    [SerializeField]
    private float m_scaleRangeMin;
    [SerializeField]
    private float m_scaleRangeMax;

    private void OnEnable()
    {
        // Horizontal and vertical drift use separate tweens, each moving along one axis only. The
        // X and Y start scales are drawn independently, so the label can appear stretched; Z stays
        // 1.
        m_positionHorizontal.to = new Vector3(Random.Range(m_horizontalPositionRangeMin, m_horizontalPositionRangeMax), 0.0f, 0.0f);
        m_positionVertical.to = new Vector3(0.0f, Random.Range(m_verticalPositionRangeMin, m_verticalPositionRangeMax), 0.0f);
        m_tweenScale.from = new Vector3(Random.Range(m_scaleRangeMin, m_scaleRangeMax), Random.Range(m_scaleRangeMin, m_scaleRangeMax), 1.0f);
    }

    public void UpdateValue(double currencyChangeValue)
    {
        // "+" is always prefixed whatever the value's sign. The number formatting is left to
        // CurrencyManager.Currency2String.
        m_currencyLabel.text = "+" + CurrencyManager.Currency2String(currencyChangeValue, true, true);
    }

    public void OnFinished()
    {
        gameObject.SetActive(false);
    }
}
