/// <summary>
/// The record of one past business day of a shop: its name and its status that day.
/// </summary>
public class ShopInstanceDetailFrame : GUIFrame
{
    public static ShopInstanceDetailFrame Instance;

    public string instanceName;
    public ShopInstanceStatus instanceStatus;

    public ShopInstanceDetailFrame(int id) : base(id)
    {
        Instance = this;
        isModal = true;
    }

    public override void Active()
    {
        base.Active();
        CallWapperFunction("Refresh", instanceName, instanceStatus);
    }
}
