using UnityEngine;

/// <summary>
/// Loads resources by path through Resources; locaResPath is the folder of the player's local data.
/// </summary>
public class ResMgr
{
    public static string locaResPath
    {
        get { return Application.persistentDataPath + "/"; }
    }

    public void Start()
    {
    }

    public void Update()
    {
    }

    public void ShutDown()
    {
    }

    public Object LoadRes(string path)
    {
        return Resources.Load(path);
    }
}
