// Stand-in for the NGUI library: UILabel, a text widget. This is the project's modified UILabel:
// it knows the language its font was chosen for and has LocalizationLanguage swap its font when the
// language changes.
using UnityEngine;

/// <summary>
/// Keeps a label's text, fonts, size and effect colour. After each change of
/// Localization.language, the label's next Update calls LocalizationLanguage.SwitchToTargetFont once.
/// </summary>
public class UILabel : UIWidget
{
	public string text = "";
	public UIFont bitmapFont;
	public Font trueTypeFont;
	public int fontSize = 16;
	public Color effectColor = Color.black;
	public LocalizationLanguage.ELanguage currentLanguage = LocalizationLanguage.ELanguage.en;

	private int m_seenLanguageChange = -1;

	/// <summary>
	/// The label's font: the bitmap font if there is one, else the dynamic font. Setting a UIFont
	/// makes it the bitmap font; setting a Font makes it the dynamic font and clears the bitmap one.
	/// </summary>
	public Object ambigiousFont
	{
		get { return bitmapFont != null ? (Object)bitmapFont : trueTypeFont; }
		set
		{
			bitmapFont = value as UIFont;
			trueTypeFont = value as Font;
		}
	}

	protected void Update()
	{
		if (m_seenLanguageChange != Localization.changeCount)
		{
			m_seenLanguageChange = Localization.changeCount;
			LocalizationLanguage.SwitchToTargetFont(this);
		}
	}
}
