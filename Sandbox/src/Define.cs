/// <summary>
/// Shared definitions of the screens.
/// </summary>
public class Define
{
    /// <summary>
    /// The tabs of the player screen, in the order of its toggles and pages.
    /// </summary>
    public enum InfoType
    {
        Info,
        Skill,
        Bag,
        Relation,
        Company,
    }
}
