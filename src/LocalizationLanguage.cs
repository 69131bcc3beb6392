/*
 * Keeps the active UI language in a static instance and moves NGUI labels between bitmap and
 * dynamic fonts when that language changes. The first component to run Awake becomes the shared
 * instance, then a language is picked from the OS setting. SwitchLanguage passes the language name
 * to Localization, stores it on that instance and saves while the game is in its UI state.
 * SwitchToTargetFont compares a label's recorded language with the current one and uses the
 * configured font pairs to swap its font and rescale its size. ProcessCurrencySymbol rewrites '#'
 * in strings for the four Asian languages.
 */
using System;
using UnityEngine;

public class LocalizationLanguage : MonoBehaviour
{
	public enum ELanguage
	{
		en,
		fr,
		de,
		es,
		jp,
		kr,
		scn,
		tcn,
		debug
	}

	[Serializable]
	public struct FontScaler
	{
		public Font dynamicFont;

		public float ngui2dynamicScaler;
	}

	[Serializable]
	public class NguiDynamicFontPair
	{
		public UIFont nguiFont;

		public FontScaler fontScaler_JP;

		public FontScaler fontScaler_KR;

		public FontScaler fontScaler_SCN;

		public FontScaler fontScaler_TCN;
	}

	/// <summary>
	/// Set by the first component to run Awake; later components never replace it.
	/// </summary>
	private static LocalizationLanguage m_instance;

	[SerializeField]
	[ContextMenuItem("Swtich Language", "ResetLanguage")]
	private ELanguage m_currentLanguage = ELanguage.en;

	[SerializeField]
	[Header("Dynamic font switcher")]
	private NguiDynamicFontPair[] m_fontPairs = new NguiDynamicFontPair[0];

	/// <summary>
	/// Reads en when no instance has registered yet.
	/// </summary>
	public static ELanguage Language
	{
		get
		{
			if (m_instance != null)
			{
				return m_instance.m_currentLanguage;
			}
			return ELanguage.en;
		}
		set
		{
			SwitchLanguage(value);
		}
	}

	public static void SwitchLanguage(ELanguage language)
	{
		// Reads through the Language getter, so setting the current value again skips the
		// Localization update and the save.
		if (Language != language)
		{
			// Localization gets the enum name, for example "scn" or "debug".
			Localization.language = language.ToString();
			m_instance.m_currentLanguage = language;
			// The language is saved only while the game is in its UI state.
			if (MainGameController.State == MainGameController.EState.UI)
			{
				SaveDataManager.Save();
			}
		}
	}

	private void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this;
		}
		// Runs on every Awake, including components that did not become the instance.
		DetectSystemLanguage();
	}

	public static void DetectSystemLanguage()
	{
		// Only these four system languages are mapped; any other leaves the serialized
		// m_currentLanguage unchanged.
		switch (Application.systemLanguage)
		{
		case SystemLanguage.German:
			Language = ELanguage.de;
			break;
		case SystemLanguage.Spanish:
			Language = ELanguage.es;
			break;
		case SystemLanguage.French:
			Language = ELanguage.fr;
			break;
		case SystemLanguage.English:
			Language = ELanguage.en;
			break;
		}
	}

	/// <summary>
	/// Scans the pairs in order and returns the first one whose dynamic font for the given language
	/// matches; for any language other than jp, kr, scn or tcn no case matches, so the result is
	/// null.
	/// </summary>
	private static NguiDynamicFontPair GetFontPair(Font _dynamicFont, ELanguage _labelLanguage)
	{
		for (int i = 0; i < m_instance.m_fontPairs.Length; i++)
		{
			switch (_labelLanguage)
			{
			case ELanguage.jp:
				if (_dynamicFont == m_instance.m_fontPairs[i].fontScaler_JP.dynamicFont)
				{
					return m_instance.m_fontPairs[i];
				}
				break;
			case ELanguage.kr:
				if (_dynamicFont == m_instance.m_fontPairs[i].fontScaler_KR.dynamicFont)
				{
					return m_instance.m_fontPairs[i];
				}
				break;
			case ELanguage.scn:
				if (_dynamicFont == m_instance.m_fontPairs[i].fontScaler_SCN.dynamicFont)
				{
					return m_instance.m_fontPairs[i];
				}
				break;
			case ELanguage.tcn:
				if (_dynamicFont == m_instance.m_fontPairs[i].fontScaler_TCN.dynamicFont)
				{
					return m_instance.m_fontPairs[i];
				}
				break;
			}
		}
		return null;
	}

	/// <summary>
	/// Reverse lookup: the first pair whose bitmap font matches.
	/// </summary>
	private static NguiDynamicFontPair GetFontPair(UIFont _nguiFont)
	{
		for (int i = 0; i < m_instance.m_fontPairs.Length; i++)
		{
			if (_nguiFont == m_instance.m_fontPairs[i].nguiFont)
			{
				return m_instance.m_fontPairs[i];
			}
		}
		return null;
	}

	public static void SwitchToTargetFont(UILabel _uilabel)
	{
		// A label whose recorded language already matches is left alone, so repeated calls cost
		// nothing.
		if (_uilabel == null || m_instance == null || _uilabel.currentLanguage == m_instance.m_currentLanguage)
		{
			return;
		}
		// flag is true when the current language uses dynamic fonts, flag2 when the label's
		// recorded language does; if neither does, both sides use bitmap fonts and the label's
		// language stays unchanged.
		bool flag = m_instance.m_currentLanguage == ELanguage.jp || m_instance.m_currentLanguage == ELanguage.kr || m_instance.m_currentLanguage == ELanguage.scn || m_instance.m_currentLanguage == ELanguage.tcn;
		bool flag2 = _uilabel.currentLanguage == ELanguage.jp || _uilabel.currentLanguage == ELanguage.kr || _uilabel.currentLanguage == ELanguage.scn || _uilabel.currentLanguage == ELanguage.tcn;
		if (!flag && !flag2)
		{
			return;
		}
		bool flag3 = false;
		// Going from an Asian language to a Latin one restores the bitmap font and divides the
		// size, so 30 with a scaler of 1.5 becomes 20.
		if (flag2 && !flag)
		{
			if (_uilabel.bitmapFont == null)
			{
				NguiDynamicFontPair fontPair = GetFontPair(_uilabel.trueTypeFont, _uilabel.currentLanguage);
				if (fontPair != null)
				{
					switch (_uilabel.currentLanguage)
					{
					case ELanguage.jp:
						_uilabel.ambigiousFont = fontPair.nguiFont;
						_uilabel.fontSize = Mathf.RoundToInt((float)_uilabel.fontSize / fontPair.fontScaler_JP.ngui2dynamicScaler);
						flag3 = true;
						break;
					case ELanguage.kr:
						_uilabel.ambigiousFont = fontPair.nguiFont;
						_uilabel.fontSize = Mathf.RoundToInt((float)_uilabel.fontSize / fontPair.fontScaler_KR.ngui2dynamicScaler);
						flag3 = true;
						break;
					case ELanguage.scn:
						_uilabel.ambigiousFont = fontPair.nguiFont;
						_uilabel.fontSize = Mathf.RoundToInt((float)_uilabel.fontSize / fontPair.fontScaler_SCN.ngui2dynamicScaler);
						flag3 = true;
						break;
					case ELanguage.tcn:
						_uilabel.ambigiousFont = fontPair.nguiFont;
						_uilabel.fontSize = Mathf.RoundToInt((float)_uilabel.fontSize / fontPair.fontScaler_TCN.ngui2dynamicScaler);
						flag3 = true;
						break;
					}
				}
			}
		}
		else if (!flag2 && flag)
		{
			// Going from a Latin language to an Asian one multiplies the size, so 20 with a scaler
			// of 1.5 becomes 30.
			if (_uilabel.bitmapFont != null)
			{
				NguiDynamicFontPair fontPair2 = GetFontPair(_uilabel.bitmapFont);
				if (fontPair2 != null)
				{
					switch (m_instance.m_currentLanguage)
					{
					case ELanguage.jp:
						_uilabel.ambigiousFont = fontPair2.fontScaler_JP.dynamicFont;
						_uilabel.fontSize = Mathf.RoundToInt((float)_uilabel.fontSize * fontPair2.fontScaler_JP.ngui2dynamicScaler);
						flag3 = true;
						break;
					case ELanguage.kr:
						_uilabel.ambigiousFont = fontPair2.fontScaler_KR.dynamicFont;
						_uilabel.fontSize = Mathf.RoundToInt((float)_uilabel.fontSize * fontPair2.fontScaler_KR.ngui2dynamicScaler);
						flag3 = true;
						break;
					case ELanguage.scn:
						_uilabel.ambigiousFont = fontPair2.fontScaler_SCN.dynamicFont;
						_uilabel.fontSize = Mathf.RoundToInt((float)_uilabel.fontSize * fontPair2.fontScaler_SCN.ngui2dynamicScaler);
						flag3 = true;
						break;
					case ELanguage.tcn:
						_uilabel.ambigiousFont = fontPair2.fontScaler_TCN.dynamicFont;
						_uilabel.fontSize = Mathf.RoundToInt((float)_uilabel.fontSize * fontPair2.fontScaler_TCN.ngui2dynamicScaler);
						flag3 = true;
						break;
					}
				}
			}
		}
		else if (flag && flag2 && _uilabel.bitmapFont == null)
		{
			// Going from one Asian language to another converts the size back to bitmap scale with
			// the old scaler and then forward with the new one: 30 / 1.5 = 20, then 20 × 1.2 = 24.
			// num is rounded only once, at the end.
			NguiDynamicFontPair fontPair3 = GetFontPair(_uilabel.trueTypeFont, _uilabel.currentLanguage);
			if (fontPair3 != null)
			{
				float num = 1f;
				switch (_uilabel.currentLanguage)
				{
				case ELanguage.jp:
					num = (float)_uilabel.fontSize / fontPair3.fontScaler_JP.ngui2dynamicScaler;
					break;
				case ELanguage.kr:
					num = (float)_uilabel.fontSize / fontPair3.fontScaler_KR.ngui2dynamicScaler;
					break;
				case ELanguage.scn:
					num = (float)_uilabel.fontSize / fontPair3.fontScaler_SCN.ngui2dynamicScaler;
					break;
				case ELanguage.tcn:
					num = (float)_uilabel.fontSize / fontPair3.fontScaler_TCN.ngui2dynamicScaler;
					break;
				}
				switch (m_instance.m_currentLanguage)
				{
				case ELanguage.jp:
					_uilabel.trueTypeFont = fontPair3.fontScaler_JP.dynamicFont;
					_uilabel.fontSize = Mathf.RoundToInt(num * fontPair3.fontScaler_JP.ngui2dynamicScaler);
					flag3 = true;
					break;
				case ELanguage.kr:
					_uilabel.trueTypeFont = fontPair3.fontScaler_KR.dynamicFont;
					_uilabel.fontSize = Mathf.RoundToInt(num * fontPair3.fontScaler_KR.ngui2dynamicScaler);
					flag3 = true;
					break;
				case ELanguage.scn:
					_uilabel.trueTypeFont = fontPair3.fontScaler_SCN.dynamicFont;
					_uilabel.fontSize = Mathf.RoundToInt(num * fontPair3.fontScaler_SCN.ngui2dynamicScaler);
					flag3 = true;
					break;
				case ELanguage.tcn:
					_uilabel.trueTypeFont = fontPair3.fontScaler_TCN.dynamicFont;
					_uilabel.fontSize = Mathf.RoundToInt(num * fontPair3.fontScaler_TCN.ngui2dynamicScaler);
					flag3 = true;
					break;
				}
			}
		}
		// The label's language is updated only after a font was assigned, so a label that found no
		// pair, or was not on the expected font type, logs an error and is tried again on the next
		// call.
		if (flag3)
		{
			_uilabel.currentLanguage = m_instance.m_currentLanguage;
		}
		else
		{
			Debug.LogError("LocalizationLanguage, not found target fontpair.");
		}
	}

	public static string ProcessCurrencySymbol(string _value)
	{
		// In each of the four Asian languages, every '#' becomes '$'; in any other language, '#'
		// is left in place.
		if (_value.Contains("#"))
		{
			if (Language == ELanguage.jp)
			{
				_value = _value.Replace("#", "$");
			}
			else if (Language == ELanguage.kr)
			{
				_value = _value.Replace("#", "$");
			}
			else if (Language == ELanguage.scn)
			{
				_value = _value.Replace("#", "$");
			}
			else if (Language == ELanguage.tcn)
			{
				_value = _value.Replace("#", "$");
			}
		}
		return _value;
	}
}
