using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class StringUnit
{
	public string zh;
	public string tw;
	public string en;
}
/// <summary>
/// Plain int codes starting at 1, one for each text field in StringUnit.
/// </summary>
public class StringLanguage
{
	//语言设置
	public static int lang_English = 1;
	public static int lang_CnZh = 2;
	public static int lang_CnTw = 3;
}

/// <summary>
/// The string table, read from Resources/Data/strings.json on first use: an object whose keys are
/// the text keys and whose values are StringUnit rows. Nothing selects a language at run time, so
/// the texts are English; a key the table lacks is shown as it is.
/// </summary>
public class StringResMgr
{
	private Dictionary<string, StringUnit> texts;

	public int languageId = StringLanguage.lang_English;

	public string GetMutiText(string key)
	{
		if (texts == null)
		{
			TextAsset asset = Resources.Load<TextAsset>("Data/strings");
			texts = JsonMapper.ToObject<Dictionary<string, StringUnit>>(asset.text);
		}
		StringUnit unit;
		if (key == null || !texts.TryGetValue(key, out unit))
		{
			return key;
		}
		if (languageId == StringLanguage.lang_CnZh)
		{
			return unit.zh;
		}
		if (languageId == StringLanguage.lang_CnTw)
		{
			return unit.tw;
		}
		return unit.en;
	}
}
