/*
 * Prices the unlock of the next solar system and buys it with currency, or shows how much money is
 * missing.
 */
using UnityEngine;

public class Wormhole : MonoBehaviour
{
    const int BaseCost = 100000;
    const float CostMultiplier = 5f;

    [SerializeField]
    private bool m_useFormula;
    [SerializeField]
    private float m_BuildCost = 1E5f;

    /// <summary>
    /// With the formula, the cost is 100000 * 5^index, so index 0 costs 100000 and index 2 costs
    /// 2500000. Otherwise the serialized fixed cost is used.
    /// </summary>
    public double GetCost(int solarSystem_index)
    {
        if (m_useFormula)
            return BaseCost * Mathf.Pow(CostMultiplier, solarSystem_index);
        else
            return m_BuildCost;
    }

    public void BuildWormHole(int solarSystem_index)
    {
        // Does nothing when the next system is already unlocked, so the cost is not charged again.
        if (SolarSystemManager.GetSolarSystemByIndex(solarSystem_index+1).Unlocked) return;

        double moneyRequired = GetCost(solarSystem_index);
        if (CurrencyManager.Currency >= moneyRequired)
        {
            CurrencyManager.ReduceCurrency(moneyRequired);
            SolarSystemManager.UnlockSolarSystem(solarSystem_index + 1);
        }
        else
        {
            // Shows the shortfall truncated to a whole number.
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.InsufficientMoolah, (long)(moneyRequired - CurrencyManager.Currency), Vector3.zero);
        }
    }
}
