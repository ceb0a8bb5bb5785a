/*
 * Holds achievement and main-task rows from configuration, with sort comparers and accessors that
 * resolve rewards and localized text at call time. A reward switches to the IAP amount whenever
 * the game reports IAP as enabled. Name and Desc look up text keys through the string resource
 * controller. The comparers read the player's progress from the user data system and treat every
 * pair as equal when that system is absent.
 */
using UnityEngine;

/*
Transfer from AchievementConfig
 */
public class AchievementConfig
{
    public int id = 0;
	public int category = 0;
    public string name;
    public string desc;
	public int count = 0;
	public int param = 0;
	public int rewardType = 0;
	public int rewardCount = 0;
	public int rewardCount4IAP = 0;
	public int tab = 0;
    
    /// <summary>
    /// Sort order: achievements whose reward is already claimed go last. Among the rest, completed
    /// ones come before unfinished ones, then lower category first, then lower count within a
    /// category.
    /// </summary>
    public static int Compare(AchievementConfig a, AchievementConfig b)
    {
        DataSysUser us = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (us == null)
        {
            return 0;
        }

        bool gotRewardA = us.IsAchievementRewardGot(a);
        bool gotRewardB = us.IsAchievementRewardGot(b);

        if (gotRewardA && !gotRewardB)
            return 1;
        if (!gotRewardA && gotRewardB)
            return -1;

        // Completed means progress has reached count, e.g. progress 10 against count 10.
        bool gotA = us.GetAchievementStatus(a) >= a.count ? true : false;
        bool gotB = us.GetAchievementStatus(b) >= b.count ? true : false;

        if (gotA && !gotB)
            return -1;
        if (!gotA && gotB)
            return 1;

        if (a.category == b.category)
        {
            if (a.count > b.count)
                return 1;
            if (a.count < b.count)
                return -1;
        }
        else
        {
            if (a.category > b.category)
                return 1;
            if (a.category < b.category)
                return -1;
        }
        return 0;
    }

    public int RewardCount
    {
        get
        {
            if (!App.Game.IsIAPEnabled)
            {
                return rewardCount;
            }
            else
            {
                return rewardCount4IAP;
            }
        }
    }

    public string Name
    {
        get
        {
            // The key is built from id, e.g. id 12 reads "achieve_12".
            return App.StringResCtrl.GetMutiText("achieve_" + id);
        }
    }

    public string Desc
    {
        get
        {
            // desc holds a text key, not display text.
            return App.StringResCtrl.GetMutiText(desc);
        }
    }
}

/*
Transfer from MainTaskConfig
 */
public class MainTaskConfig {
    public int id = 0;
	public int category = 0;
    public string name;
    public string desc;
	public int count = 0;
	public int param = 0;
	public int rewardType = 0;
	public int rewardCount = 0;
    public int rewardCount4IAP = 0;
	public int guideId = 0;
    public bool bOpen = false;
    public int prevId = 0;
    public int level = 0;
    public bool IsAvailable()
    {
        // Both conditions are needed: the task must be flagged open, and the cafe level must reach
        // level.
        if ((App.Game.DataMgr.GetDataSys (DataSys.User) as DataSysUser).GetCafeLevel4FunctionalityOpen() >= level && bOpen)
            return true;
        return false;
    }

    public int RewardCount
    {
        get
        {
            if (!App.Game.IsIAPEnabled)
            {
                return rewardCount;
            }
            else
            {
                return rewardCount4IAP;
            }
        }
    }

    public string Name
    {
        get
        {
            return App.StringResCtrl.GetMutiText((name));
        }
    }

    public string Desc
    {
        get
        {
            return App.StringResCtrl.GetMutiText((desc));
        }
    }
    /// <summary>
    /// Finished tasks sort before unfinished ones; all other pairs compare equal.
    /// </summary>
    public static int Compare(MainTaskConfig a, MainTaskConfig b)
    {
        DataSysUser us = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (us == null)
        {
            return 0;
        }

        bool gotA = us.IsMainTaskDone(a);
        bool gotB = us.IsMainTaskDone(b);
        if (gotA && !gotB)
            return -1;
        if (!gotA && gotB)
            return 1;
        return 0;

    }
}

/// <summary>
/// The tabs of the achievement list (AchievementConfig.tab).
/// </summary>
public static class AchievementTab
{
    public const int Daily = 1;
    public const int Tasks = 2;
}
