/*
 * Holds one daily task row, decides from the user's cafe level and bOpen whether it is offered,
 * picks the IAP reward count when App.Game.IsIAPEnabled, and provides Compare for sorting task
 * lists by claim state, completion, category and count.
 */
using UnityEngine;

public class DailyTaskConfig
{
    public int id;
    public int category;
    public string name;
    public string desc;
    public int count;
    public int param;
    public int rewardType;
    public int rewardCount;
    public int guideId;
    public bool bOpen;
    //可用需要的最低咖啡馆等级
    public int minLevel;
    //可用最高的咖啡馆等级
    public int maxLevel;

    //点金手激活后的奖励数量
    public int rewardCount4IAP;

    public bool IsAvailable()
    {
        // Both bounds are inclusive: minLevel 3 and maxLevel 5 accept levels 3, 4 and 5, and bOpen
        // must also be true.
        int gVal = ((DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User)).GetCafeLevel4FunctionalityOpen();
        if (gVal >= this.minLevel && gVal <= this.maxLevel && this.bOpen)
        {
            return true;
        }
        return false;
    }

    public int RewardCount
    {
        get
        {
            if (App.Game.IsIAPEnabled)
            {
                return rewardCount4IAP;
            }
            return rewardCount;
        }
    }
    /// <summary>
    /// Sorts unclaimed tasks before claimed ones, then completed tasks (status at or above count)
    /// before unfinished ones, then by category ascending and, within one category, by count
    /// ascending. If the user data system is missing, every pair compares equal.
    /// </summary>
    public static int Compare(DailyTaskConfig a, DailyTaskConfig b)
    {
        DataSysUser gDataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (gDataSysUser == null)
        {
            return 0;
        }
        bool aGot = gDataSysUser.IsDailyTaskRewardGot(a);
        bool bGot = gDataSysUser.IsDailyTaskRewardGot(b);
        // A positive result puts a after b, so a claimed task sinks below an unclaimed one.
        if (aGot && !bGot)
        {
            return 1;
        }

        if (!aGot && bGot)
        {
            return -1;
        }

        bool aHasDone = gDataSysUser.GetDailyTaskStatus(a) >= a.count;
        bool bHasDone = gDataSysUser.GetDailyTaskStatus(b) >= b.count;

        if (aHasDone && !bHasDone)
        {
            return -1;
        }

        if (!aHasDone && bHasDone)
        {
            return 1;
        }
 
        if (a.category == b.category)
        {
            if (a.count > b.count)
            {
                return 1;
            }
            if (a.count < b.count)
            {
                return -1;
            }
        }
        else
        {
            if (a.category > b.category)
            {
                return 1;
            }
            if (a.category < b.category)
            {
                return -1;
            }
        }
        return 0;
    }
    public string Name
    {
        get
        {
            return App.StringResCtrl.GetMutiText(name);
        }
    }

    public string Desc
    {
        get
        {
            return App.StringResCtrl.GetMutiText(desc);
        }
    }
}
