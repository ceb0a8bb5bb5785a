/// <summary>
/// Both fields are GameObject names. An empty mNameTarget means the step has no target.
/// </summary>
public class ArrowStruct
{
    //Gui GameObj Name
    public string mGuiMsgName;
    //target GameObj Name when onClick
    public string mNameTarget;
}
