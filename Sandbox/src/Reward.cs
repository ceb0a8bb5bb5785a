/// <summary>
/// Pairs an integer reward type with a count, with no validation or behavior.
/// </summary>
public class Reward
{
    public int rewardType;
    public int rewardCount;

}
