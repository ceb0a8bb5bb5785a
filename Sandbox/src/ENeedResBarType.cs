/// <summary>
/// Four cases with implicit values zero through three, in declaration order.
/// </summary>
public enum ENeedResBarType
{
    eNotNeed,
    eNeed,
    eWithoutClander,
    eIgnore,
}
