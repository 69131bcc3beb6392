/*
 * Builds the label text each time the component is enabled from the configured stats: a localized
 * name line, then a value line formatted as currency or with up to two decimals, with a blank line
 * between entries.
 */
using UnityEngine;
using System.Text;

public class StatsDisplay : MonoBehaviour 
{
	[System.Serializable]
	public struct DisplayStat
	{
		[SerializeField]
		public StatisticManager.StatType	statType;
		[SerializeField]
		public bool							currency;
	}

	[SerializeField]
	private UILabel						m_label;
	[SerializeField]
	private UIScrollBar					m_scrollbar;
	[SerializeField]
	private DisplayStat[]				m_displayStats = new DisplayStat[]{};
	private StringBuilder				m_sb = new StringBuilder();
	
	private void OnEnable()
	{
		// Clears text from the previous enable so entries are not appended twice.
		m_sb.Length = 0;
		for (int i = 0; i < m_displayStats.Length; i++)
		{
			m_sb.Append(Localization.Get(m_displayStats[i].statType.ToString()));
			m_sb.AppendLine();
			if (m_displayStats[i].currency)
			{
				m_sb.Append(CurrencyManager.Currency2String(StatisticManager.GetStat(m_displayStats[i].statType), true, true));
			}
			else
			{
				// Shows up to two decimals and drops trailing zeros, so 2.50 shows as 2.5 and 3.0
				// as 3.
				m_sb.Append(StatisticManager.GetStat(m_displayStats[i].statType).ToString("0.##"));
			}

			m_sb.AppendLine();
			m_sb.AppendLine();
		}
		m_label.text = m_sb.ToString();
	}

	void Update () 
	{
	}
}
