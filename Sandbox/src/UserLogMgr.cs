using System.Collections.Generic;

/// <summary>
/// Player analytics: each log is the game date, an action id and one parameter. Most callers pass
/// the action id as a number; the named ones are in LogType.
/// </summary>
public class UserLogMgr
{
    public static class LogType
    {
        public const int forced_guide_start = 1001;
        public const int forced_guide_detail = 1002;
        public const int Battle_MenuForCustomer = 1003;
        public const int FrameAchievement = 1004;
        public const int ItemUse = 1005;
        public const int TEMP_LABOUR = 1006;
        public const int TEMP_LABOUR_HIRE = 1007;
        public const int QueueChange = 1008;
        public const int BeatClick = 1009;
        public const int ViewPlayerPersonalInfo = 1010;
        public const int ViewPlayerSkill = 1011;
        public const int ViewPlayerBag = 1012;
        public const int ViewPlayerRelation = 1013;
        public const int ViewCompany = 1014;
    }

    static UserLogMgr instance = new UserLogMgr();

    /// <summary>
    /// The logs made so far, five numbers each: year, month, day, action, parameter.
    /// </summary>
    public List<int> logs = new List<int>();

    public static UserLogMgr Instance
    {
        get { return instance; }
    }

    public void CreateLog(int year, int month, int day, int action, int param = 0)
    {
        logs.Add(year);
        logs.Add(month);
        logs.Add(day);
        logs.Add(action);
        logs.Add(param);
    }
}
