/*
 * Copies a given oxygen fraction onto a filled sprite bar.
 */
using UnityEngine;

public class OxygenBarUI : MonoBehaviour
{
    [SerializeField]
    private UISprite m_fillBar = null;

    public void UpdateOxygenUI(float percentage)
    {
        m_fillBar.fillAmount = percentage;
    }
}
