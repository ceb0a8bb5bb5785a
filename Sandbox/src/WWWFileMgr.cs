/// <summary>
/// Downloads of remote files; App starts, updates and shuts it down, and nothing asks it for a
/// file.
/// </summary>
public class WWWFileMgr
{
    public void Start()
    {
    }

    public void Update()
    {
    }

    public void Shutdown()
    {
    }
}
