/*
 * Serializable record of a player's name, language, scene background and character.
 */
using System;

[Serializable]
public class PBUserSetting
{
    public string name;
    public int languageId;//0繁体//1简体//2中文
    public int sceneBgId;//1为自由咖啡屋，2为自由写字楼
    public PBViewCharacter playerCharacter;
    public PBUserSetting()
	{}
}
