// Stand-in for the NGUI library: Localization, the table of translated texts.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Translated texts read from the CSV text asset "Localization" in Resources: the first row is
/// "KEY" followed by one column per language (the column header is the language name), then one row
/// per key. Get returns the text of the current language, or the key where there is none.
/// </summary>
public static class Localization
{
	#region Fields
	private static Dictionary<string, string[]> m_texts;
	private static string[] m_languages = new string[0];
	private static string m_language;
	private static int m_column = -1;

	/// <summary>
	/// Counts language changes; each UILabel compares it with the count it last saw.
	/// </summary>
	internal static int changeCount;
	#endregion

	/// <summary>
	/// The current language (a column header). Until set it is the first language column, or empty
	/// when there is no data. Setting it reloads the data and tells the labels.
	/// </summary>
	public static string language
	{
		get
		{
			if (m_texts == null)
			{
				Load();
			}
			return m_language;
		}
		set
		{
			m_language = value;
			Load();
			++changeCount;
		}
	}

	/// <summary>
	/// The text of <paramref name="key"/> in the current language; the key itself where the key or
	/// its text is missing.
	/// </summary>
	public static string Get(string key)
	{
		if (key == null)
		{
			return null;
		}
		if (m_texts == null)
		{
			Load();
		}
		string[] row;
		if (m_column > 0 && m_texts.TryGetValue(key, out row) && m_column < row.Length && row[m_column].Length > 0)
		{
			return row[m_column];
		}
		return key;
	}

	private static void Load()
	{
		m_texts = new Dictionary<string, string[]>();
		m_languages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset != null)
		{
			List<string[]> rows = ParseCsv(asset.text.TrimStart('\uFEFF'));
			if (rows.Count > 0)
			{
				m_languages = rows[0];
			}
			for (int i = 1; i < rows.Count; ++i)
			{
				if (rows[i][0].Length > 0)
				{
					m_texts[rows[i][0]] = rows[i];
				}
			}
		}
		if (m_language == null)
		{
			m_language = m_languages.Length > 1 ? m_languages[1] : "";
		}
		m_column = Array.IndexOf(m_languages, m_language);
	}

	/// <summary>
	/// Splits CSV text into rows of fields; quoted fields may hold commas, line breaks and doubled
	/// quotes.
	/// </summary>
	private static List<string[]> ParseCsv(string text)
	{
		List<string[]> rows = new List<string[]>();
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"')
				{
					field.Append(c);
				}
				else if (i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					++i;
				}
				else
				{
					quoted = false;
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					++i;
				}
				fields.Add(field.ToString());
				field.Length = 0;
				rows.Add(fields.ToArray());
				fields.Clear();
			}
			else
			{
				field.Append(c);
			}
		}
		if (field.Length > 0 || fields.Count > 0)
		{
			fields.Add(field.ToString());
			rows.Add(fields.ToArray());
		}
		return rows;
	}
}
