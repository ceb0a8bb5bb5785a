/*
 * Returns the local account settings folder from ResMgr.locaResPath, creating the directory on
 * disk first when it does not exist yet.
 */
using Sandbox;
using System.IO;

public class DataSysUserSetting : DataSys
{
    public DataSysUserSetting(int id)
    : base(id)
    {
    }

    public string GetLocalAccountSettingPath()
    {
        string ret = ResMgr.locaResPath;
        if (!Directory.Exists(ret))
            Directory.CreateDirectory(ret);
        return ret;
    }

    public void SaveUserSetting(string userName, PBViewCharacter disc, int language = 2, int sceneID = 1)//0繁体//1简体//2中文,1、咖啡厅//2、写字楼
    {
        return;
    }

    public PBUserSetting LoadUserSetting()
    {
        return null;
    }
}
