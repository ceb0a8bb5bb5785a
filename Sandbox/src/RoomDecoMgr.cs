using System.Collections.Generic;

/// <summary>
/// The rooms of the player's home and their decorations. Decorations are bought in id order; a
/// decoration's goIndex holds its room (goIndex / 100) and its place in the room, so a room opens
/// once every decoration of the rooms before it is bought.
/// </summary>
public class RoomDecoMgr
{
    static RoomDecoMgr instance = new RoomDecoMgr();

    /// <summary>The decorations shown, by goIndex.</summary>
    public List<int> shownDecos = new List<int>();

    public static RoomDecoMgr get
    {
        get { return instance; }
    }

    /// <summary>
    /// The room the player is in: the one kept in the player's data, so a loaded game is back in
    /// its room.
    /// </summary>
    public int CurrentRoomIdx
    {
        get { return User.viewUser.currentRoomIdx; }
    }

    static DataSysUser User
    {
        get { return App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser; }
    }

    static int RoomOf(DecoConfig cfg)
    {
        return cfg.goIndex / 100;
    }

    /// <summary>
    /// The room of the next decoration to buy, or -1 when all are bought.
    /// </summary>
    public int GetNextDecoRoom()
    {
        DecoConfig next = App.Game.GDHolder.GetRoomDecoConfig(User.viewUser.currentRoomDecoIdx + 1);
        return next == null ? -1 : RoomOf(next);
    }

    /// <summary>
    /// The part of the room's decorations already bought, from 0 to 1.
    /// </summary>
    public float GetDecoPercent(int roomIdx)
    {
        int total = 0;
        int bought = 0;
        for (int id = 1; App.Game.GDHolder.GetRoomDecoConfig(id) != null; id++)
        {
            if (RoomOf(App.Game.GDHolder.GetRoomDecoConfig(id)) == roomIdx)
            {
                total++;
                if (id <= User.viewUser.currentRoomDecoIdx)
                {
                    bought++;
                }
            }
        }
        return total == 0 ? 0f : (float)bought / total;
    }

    public bool IsRoomUnlocked(int roomIdx)
    {
        int next = GetNextDecoRoom();
        return next < 0 || roomIdx <= next;
    }

    /// <summary>
    /// Whether the next decoration belongs to the given room.
    /// </summary>
    public bool IsNextDecoReady2Unlock(int roomIdx)
    {
        return GetNextDecoRoom() == roomIdx;
    }

    /// <summary>
    /// Shows the decoration bought last.
    /// </summary>
    public void ShowNewDeco()
    {
        DecoConfig cfg = App.Game.GDHolder.GetRoomDecoConfig(User.viewUser.currentRoomDecoIdx);
        if (cfg != null && !shownDecos.Contains(cfg.goIndex))
        {
            shownDecos.Add(cfg.goIndex);
        }
    }

    /// <summary>
    /// Turns the view to the room; the room itself is stored in the player's data by the caller.
    /// </summary>
    public void SwitchRoom(int roomIdx)
    {
    }
}
