/// <summary>
/// Game-wide events; Game updates and shuts it down, and no event is queued on it.
/// </summary>
public class EventMgr
{
    public void Update()
    {
    }

    public void Shutdown()
    {
    }
}
