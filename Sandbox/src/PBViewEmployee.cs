/*
 * Holds one employee's serializable state and works out from it whether and how well they work.
 * CanWork is false while the employee is suspended or recovering, and StartVocation uses it to
 * refuse a break. Current mood maps to a level and then to a coefficient that scales configured
 * charm and strength. ChangeMood keeps mood between zero and the maximum.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PBViewEmployee
{
    public int characterId;
    public int shopId;
    public int current_moral;
    public int current_salary;
    public bool temp;
    public int workingLimit;
    public int wage;
    public int workingDays; // 积累工作天数,用于计算 带薪休假 天数
    public bool bSuspend;
    public int suspendedMonthes;

    public List<int> skillLevel = new List<int>();

    public int maxMood;
    public int curMood;

    // 恢复天数. 恢复天数>0, 则该角色不工作.无法服从玩家指挥(倾倒垃圾啊，组织聚会啊，发传单啊，直接去休假啊，stare at the guests啊，啥的。准备食材或做切割的时候如果在休息中也会无法做).
    public int daysLeft2Recover;

    public bool bDoneCmd4Today;

    public string eName;

    public bool CanWork()
    {
        if (bSuspend)
            return false;

        if (daysLeft2Recover > 0)
            return false;

        return true;
    }

    public bool StartVocation(int days)
    {
        if (!CanWork())
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_vocationNotNow"));
            return false;
        }

        // A positive value keeps CanWork false until it drops back to 0 or below.
        daysLeft2Recover = days;
        return true;
    }

    public void ChangeSalary(int delta)
    {
        current_salary += delta;
    }

    public void UpgradeSkill(int idx, int newLevel)
    {
        skillLevel[idx] = newLevel;
    }

    /// <summary>
    /// The thresholds are strict: 46 and above gives 3, 21 to 45 gives 2, 11 to 20 gives 1, and 10
    /// or below gives 0.
    /// </summary>
    public int GetMoodLevel()
    {
        int ret = 0;
        if (curMood > 45)
            ret = 3; // 精神抖擞
        else if (curMood > 20)
            ret = 2; // 正常
        else if (curMood > 10)
            ret = 1; // 偷懒
        else
            ret = 0; // 罢工
        return ret;
    }

    /// <summary>
    /// Only level 3 adds a bonus. Level 2 leaves stats unchanged, level 1 halves them and level 0
    /// cancels them.
    /// </summary>
    public float GetMoodEffectCoef()
    {
        int moodLevel = GetMoodLevel();
        float moodCoef = 1.0f;
        if (moodLevel == 3) moodCoef = 1.0f;
        else if (moodLevel == 2) moodCoef = 0.0f;
        else if (moodLevel == 1) moodCoef = -0.5f;
        else if (moodLevel == 0) moodCoef = -1.0f;

        return moodCoef;
    }

    public void IncreaseMaxMood(int delta)
    {
        maxMood += delta;
    }

    public void ChangeMood(int delta)
    {
        // The floor at 0 is applied first and then maxMood caps the value; e.g. with maxMood 60,
        // curMood 55 and delta 10 the result is 60.
        curMood += delta;
        if (curMood < 0)
            curMood = 0;
        if (curMood > maxMood)
            curMood = maxMood;
    }

    public int GetRealCharm()
    {
        int ret = 0;

        if (characterId > 0)
        {
            PeopleConfig pc = App.Game.GDHolder.GetPeopleConfig(characterId);
            if (pc != null)
            {
                int origCharm = pc.charm;
                // The adjustment is truncated toward zero. For example, charm 30 at mood 15 has
                // coefficient -0.5, giving 30 - 15 = 15; at mood 50 the same charm doubles to 60.
                int their_delta_charm = (int)(GetMoodEffectCoef() * origCharm);
                ret = origCharm + their_delta_charm;
            }
        }
        else
            ret = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.myRole.charm;

        return ret;
    }

    public int GetRealStrength()
    {
        int ret = 0;

        if (characterId > 0)
        {
            PeopleConfig pc = App.Game.GDHolder.GetPeopleConfig(characterId);
            if (pc != null)
            {
                int origStrength = pc.strength;
                int their_delta_strength = (int)(GetMoodEffectCoef() * origStrength);
                ret = origStrength + their_delta_strength;
            }
        }
        else
            ret = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.myRole.strength;

        return ret;
    }

    /// <summary>
    /// Sorts by current mood in ascending order, lowest first.
    /// </summary>
    public static int CompareMood(PBViewEmployee a, PBViewEmployee b)
    {
        if (a.curMood < b.curMood)
            return -1;
        else if (a.curMood > b.curMood)
            return 1;
        else
            return 0;
    }
}
