using System.Collections.Generic;

/// <summary>
/// Holds the data systems by id. DataSysFact fills and empties it; an id that is not registered
/// gives null.
/// </summary>
public class DataSysMgr
{
    private Dictionary<int, DataSys> dataSysDic = new Dictionary<int, DataSys>();

    public void Start()
    {
    }

    public void Update()
    {
    }

    public void Shutdown()
    {
        dataSysDic.Clear();
    }

    public void AddDataSys(DataSys sys)
    {
        dataSysDic[sys.ID] = sys;
    }

    public void RemoveDataSys(int id)
    {
        dataSysDic.Remove(id);
    }

    public DataSys GetDataSys(int id)
    {
        DataSys sys = null;
        dataSysDic.TryGetValue(id, out sys);
        return sys;
    }
}
