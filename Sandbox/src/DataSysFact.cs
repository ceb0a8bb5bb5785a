/// <summary>
/// Builds the data systems of one save: a fresh user data system replaces any earlier one.
/// </summary>
public class DataSysFact
{
    public static void Build(DataSysMgr mgr)
    {
        mgr.AddDataSys(new DataSysUser(DataSys.User));
    }

    public static void Clear(DataSysMgr mgr)
    {
        mgr.RemoveDataSys(DataSys.User);
    }
}
