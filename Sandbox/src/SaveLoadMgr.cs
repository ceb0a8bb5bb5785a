using System;
using System.IO;
using System.Text;
using OdinSerializer;
using UnityEngine;

/// <summary>
/// Saves and loads the three local save slots and their cloud copies.
/// Each slot is a folder under Application.persistentDataPath:
///   slot{n}/user.json       the player's data (DataSysUser.viewUser)
///   slot{n}/world.json      the world (App.Game.World)
///   slot{n}/name.txt        the name shown for the slot: the role's name and the world's date
///   slot{n}/shops/{shop id}_{day}.json   the business day of a shop on a day
/// The files are the serializer's JSON (OdinSerializer.SerializationUtility). A cloud chunk is
/// user.json and world.json of a slot packed together, gzip-compressed and base64-encoded.
/// To play a slot, the user data system must exist (DataSysFact.Build); LoadUserData then
/// LoadWorld bring the slot back.
/// </summary>
public static class SaveLoadMgr
{
    public static string slotName1 = "";
    public static string slotName2 = "";
    public static string slotName3 = "";

    const string userFile = "user.json";
    const string worldFile = "world.json";
    const string nameFile = "name.txt";
    const string shopFolder = "shops";

    /// <summary>
    /// user.json and world.json of a slot, as they are on disk, for the cloud.
    /// </summary>
    [Serializable]
    public class CloudChunk
    {
        public string user;
        public string world;
    }

    static string SlotFolder(int slot)
    {
        string folder = Path.Combine(Application.persistentDataPath, "slot" + slot);
        Directory.CreateDirectory(folder);
        return folder;
    }

    static string SlotFile(int slot, string file)
    {
        return Path.Combine(SlotFolder(slot), file);
    }

    /// <summary>
    /// Writes beside the file first and then swaps it in, so a crash while writing leaves the
    /// previous save whole.
    /// </summary>
    static void WriteFile(string path, byte[] bytes)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        string temp = path + ".tmp";
        File.WriteAllBytes(temp, bytes);
        File.Move(temp, path, true);
    }

    static DataSysUser UserSys
    {
        get { return App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser; }
    }

    #region 本地存档

    public static bool HasSave(int slot)
    {
        return File.Exists(Path.Combine(Application.persistentDataPath, "slot" + slot, userFile));
    }

    public static void SaveUserData(int slot)
    {
        WriteFile(SlotFile(slot, userFile), SerializationUtility.SerializeValue(UserSys.viewUser, DataFormat.JSON));
        SaveSlotName(slot);
    }

    /// <summary>
    /// Writes the world. bRefreshSlotName also rewrites the slot's name, which carries the
    /// world's date.
    /// </summary>
    public static void SaveWorld(int slot, bool bRefreshSlotName)
    {
        WriteFile(SlotFile(slot, worldFile), SerializationUtility.SerializeValue(App.Game.World, DataFormat.JSON));
        if (bRefreshSlotName)
        {
            SaveSlotName(slot);
        }
    }

    /// <summary>
    /// Reads the slot's player data into the user data system and brings it up to date
    /// (PBViewUser.CheckMemberParameters). The player's settings are applied as the settings screen
    /// applies them, the guide is on or off as chosen at creation, and the favourite food has its
    /// bonus. False when the slot has none.
    /// </summary>
    public static bool LoadUserData(int slot)
    {
        string path = Path.Combine(Application.persistentDataPath, "slot" + slot, userFile);
        if (!File.Exists(path))
        {
            return false;
        }
        Sandbox.PBViewUser user = SerializationUtility.DeserializeValue<Sandbox.PBViewUser>(File.ReadAllBytes(path), DataFormat.JSON);
        UserSys.viewUser = user;
        user.CheckMemberParameters();
        App.SndMgr.MusicEnable = !user.bMusicOff;
        App.SndMgr.SoundEnable = !user.bSoundOff;
        GameConfig.bEnergyMode = user.bEnegryMode;
        Application.targetFrameRate = user.bEnegryMode ? 30 : 60;
        GameConfig.bVibrate = user.bVibrate;
        GameConfig.bAutoFindIngredientDestination = user.bAutoFindIngredientDestination;
        GameConfig.bHideTakeoutResult = user.bHideTakeoutResult;
        GameConfig.bHideWeekEnd = user.bHideWeekEnd;
        App.Game.NewbieGuideMgr.bEnable = user.bGuideEnabled;
        App.Game.GDHolder.SetRegionalFoodEffect(user.myRole.favoriteFood, 50);
        return true;
    }

    /// <summary>
    /// Reads the slot's world and makes it the game's world. False when the slot has none.
    /// </summary>
    public static bool LoadWorld(int slot)
    {
        string path = Path.Combine(Application.persistentDataPath, "slot" + slot, worldFile);
        if (!File.Exists(path))
        {
            return false;
        }
        Sandbox.World world = SerializationUtility.DeserializeValue<Sandbox.World>(File.ReadAllBytes(path), DataFormat.JSON);
        App.Game.World = world;
        Sandbox.World.instance = world;
        return true;
    }

    public static void DeleteSlot(int slot)
    {
        string folder = Path.Combine(Application.persistentDataPath, "slot" + slot);
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
        SetSlotName(slot, "");
    }

    /// <summary>
    /// Reads the names of the three slots into slotName1..3; an empty slot gets "".
    /// </summary>
    public static void LoadSlotNames()
    {
        for (int slot = 1; slot <= 3; slot++)
        {
            string path = Path.Combine(Application.persistentDataPath, "slot" + slot, nameFile);
            SetSlotName(slot, File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : "");
        }
    }

    static void SaveSlotName(int slot)
    {
        string name = UserSys.viewUser.myRole.name + "  " + App.Game.World.GetDateTimeString();
        File.WriteAllText(SlotFile(slot, nameFile), name, Encoding.UTF8);
        SetSlotName(slot, name);
    }

    static void SetSlotName(int slot, string name)
    {
        if (slot == 1)
        {
            slotName1 = name;
        }
        else if (slot == 2)
        {
            slotName2 = name;
        }
        else if (slot == 3)
        {
            slotName3 = name;
        }
    }

    /// <summary>
    /// Stamps the slot with the running version of the game, first bringing an older world up to
    /// it (Character.AddNewSkillsForOldVersion), and saves both.
    /// </summary>
    public static void RefreshVersionCodeOnSaveSlot(int slot)
    {
        Sandbox.PBViewUser viewUser = UserSys.viewUser;
        int mainVersion, subVersion, minorVersion;
        SysUtil.GetVersionCode(Application.version, out mainVersion, out subVersion, out minorVersion);
        if (viewUser.saveSlotMainVersion != mainVersion || viewUser.saveSlotSubVersion != subVersion || viewUser.saveSlotMinorVersion != minorVersion)
        {
            foreach (Sandbox.Character c in App.Game.World.characters.Values)
            {
                c.AddNewSkillsForOldVersion(viewUser.saveSlotMainVersion, viewUser.saveSlotSubVersion, viewUser.saveSlotMinorVersion);
            }
        }
        viewUser.saveSlotMainVersion = mainVersion;
        viewUser.saveSlotSubVersion = subVersion;
        viewUser.saveSlotMinorVersion = minorVersion;
        SaveWorld(slot, true);
        SaveUserData(slot);
    }

    #endregion

    #region 每日关卡

    static string ShopInstanceFile(int slot, int shopId, string dateString)
    {
        StringBuilder day = new StringBuilder();
        foreach (char ch in dateString)
        {
            day.Append(char.IsLetterOrDigit(ch) ? ch : '_');
        }
        return Path.Combine(SlotFolder(slot), shopFolder, shopId + "_" + day + ".json");
    }

    /// <summary>
    /// A shop's business day is kept under its shop and its name, which is the day's date.
    /// </summary>
    public static void SaveShopInstance(int slot, InstanceConfig instance)
    {
        WriteFile(ShopInstanceFile(slot, instance.curShop.id, instance.name), SerializationUtility.SerializeValue(instance, DataFormat.JSON));
    }

    /// <summary>
    /// The shop's business day of that date, or null when there is none. The day is given back
    /// its shop, the player's shop with that id.
    /// </summary>
    public static InstanceConfig LoadShopInstance(int slot, int shopId, string dateString)
    {
        string path = ShopInstanceFile(slot, shopId, dateString);
        if (!File.Exists(path))
        {
            return null;
        }
        InstanceConfig instance = SerializationUtility.DeserializeValue<InstanceConfig>(File.ReadAllBytes(path), DataFormat.JSON);
        PBViewShop shop = UserSys.GetShop(shopId);
        if (shop != null)
        {
            instance.curShop = shop;
        }
        return instance;
    }

    #endregion

    #region 云存档

    public static string GetCloudChunk(int slot)
    {
        CloudChunk chunk = new CloudChunk();
        chunk.user = File.ReadAllText(SlotFile(slot, userFile), Encoding.UTF8);
        chunk.world = File.ReadAllText(SlotFile(slot, worldFile), Encoding.UTF8);
        return Convert.ToBase64String(SerializationUtility.SerializeValue(chunk, DataFormat.Binary));
    }

    /// <summary>
    /// Makes the chunk the slot's local save and loads it. False when the chunk is not a save.
    /// </summary>
    public static bool LoadFromCloudChunk(int slot, string chunk)
    {
        CloudChunk data;
        try
        {
            data = SerializationUtility.DeserializeValue<CloudChunk>(Convert.FromBase64String(chunk), DataFormat.Binary);
        }
        catch (Exception e)
        {
            Logger.LogError("云存档无法读取: " + e.Message);
            return false;
        }
        if (data == null || data.user == null || data.world == null)
        {
            return false;
        }
        WriteFile(SlotFile(slot, userFile), Encoding.UTF8.GetBytes(data.user));
        WriteFile(SlotFile(slot, worldFile), Encoding.UTF8.GetBytes(data.world));
        if (!LoadUserData(slot) || !LoadWorld(slot))
        {
            return false;
        }
        SaveSlotName(slot);
        return true;
    }

    /// <summary>
    /// Uploads the slot as last saved.
    /// </summary>
    public static void SaveOnCloud(int slot)
    {
        HttpSender.SendUpdateCharBin(slot, GetCloudChunk(slot));
    }

    /// <summary>
    /// The automatic cloud save after a business day: saves the slot first, so the upload holds
    /// the day just played and the reset of the days counted since the last one.
    /// </summary>
    public static void SaveOnCloudV2(int slot)
    {
        SaveUserData(slot);
        SaveWorld(slot, true);
        SaveOnCloud(slot);
    }

    #endregion

    #region 排行榜记录

    public static string GetSerializedRecordData(DailyInstanceRecord record)
    {
        return Convert.ToBase64String(SerializationUtility.SerializeValue(record, DataFormat.Binary));
    }

    /// <summary>
    /// Null when the chunk is not a record, so the rank list can skip it.
    /// </summary>
    public static DailyInstanceRecord GetDeserializedRecordData(string chunk)
    {
        try
        {
            return SerializationUtility.DeserializeValue<DailyInstanceRecord>(Convert.FromBase64String(chunk), DataFormat.Binary);
        }
        catch (Exception e)
        {
            Logger.LogError("排行记录无法读取: " + e.Message);
            return null;
        }
    }

    #endregion
}
