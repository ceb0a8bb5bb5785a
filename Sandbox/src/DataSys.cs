/// <summary>
/// Base of the data systems kept by DataSysMgr; each one is registered under its id.
/// </summary>
public class DataSys
{
    //用户数据系统
    public const int User = 11;

    //玩家属性，道具的effectParam1
    public enum EUserAttribute
    {
        Level = 2,
    }

    private int id;

    public DataSys(int id)
    {
        this.id = id;
    }

    public int ID
    {
        get { return id; }
    }
}
