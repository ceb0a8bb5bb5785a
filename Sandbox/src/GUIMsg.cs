/// <summary>
/// A named GUI message. Handlers are registered under the hash of the name (SysUtil.StringToHash),
/// and every handler registered under it receives the message.
/// </summary>
public class GUIMsg
{
    public string name;

    public GUIMsg(string name)
    {
        this.name = name;
    }
}
