/// <summary>
/// The dishes the player has learned; bShowUpgradeHint asks the view to point at where a dish can
/// be improved.
/// </summary>
public class LearnedDishesFrame : GUIFrame
{
    public static LearnedDishesFrame Instance;

    public bool bShowUpgradeHint;

    public LearnedDishesFrame(int id) : base(id)
    {
        Instance = this;
        needResBarType = ENeedResBarType.eNeed;
    }

    public override void Active()
    {
        base.Active();
        Refresh();
        bShowUpgradeHint = false;
    }

    public void Refresh()
    {
        if (IsActive)
        {
            CallWapperFunction("Refresh", bShowUpgradeHint);
        }
    }
}
