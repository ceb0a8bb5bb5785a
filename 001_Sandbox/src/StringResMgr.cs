using UnityEngine;
using LitJson;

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
