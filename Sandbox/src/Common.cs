/*
 * Records how a battle ended and checks numeric conditions against live battle statistics.
 * BattleResult is filled by Initiate or InitiateJump and then read only through its properties. A
 * Condition pulls a number from its ParamGetter, stores it in valueLeft and compares it with
 * valueRight using its Comparator. Conditions passes only when every Condition in its array
 * passes. Each getter reads a counter from BattleState.Instance.MyStatics, so a result reflects
 * the statistics at the moment Pass is called. LoadParamGetter turns a configured performance type
 * into the matching getter.
 */
using TelveZa.Basis.Misc;
using UnityEngine;

public class BattleResult
{
    public enum FightResultType
    {
        win,
        lose,
        retreat,
        jump,// 跳关
        giveup,
    }
    /// <summary>
    /// Stays false unless Initiate sets it; InitiateJump leaves both this and stars untouched.
    /// </summary>
    bool isTimeout = false;
    int stars = 0;//触发了几个星级条件
    /// <summary>
    /// Defaults to win, the first enum member, so a fresh BattleResult reports IsLeftWin as true
    /// until one of the Initiate methods runs.
    /// </summary>
    FightResultType resultType;
    Replay playback;
    public FightResultType ResultType
    {
        get
        {
            return resultType;
        }
    }
    /// <summary>
    /// True only for win; a give-up reports false even when the local side was ahead.
    /// </summary>
    public bool IsLeftWin
    {
        get
        {
            return resultType == FightResultType.win;
        }
    }
    /// <summary>
    /// Only InitiateJump produces this state.
    /// </summary>
    public bool IsUnfinished
    {
        get
        {
            return resultType == FightResultType.jump;
        }
    }
    public bool IsTimeout
    {
        get
        {
            return isTimeout;
        }
    }
    public Replay Playback
    {
        get
        {
            return playback;
        }
    }
    public int Stars
    {
        get
        {
            return stars;
        }
    }
    /// <summary>
    /// Keeps whatever isTimeout and stars were already set, so a jump result carries no star count
    /// of its own.
    /// </summary>
    public void InitiateJump(Replay playback)
    {
        resultType = FightResultType.jump;
        this.playback = playback;
    }

    /// <summary>
    /// Give-up overrides the win/lose choice: isLocalWin true with bGiveup true ends as giveup, so
    /// IsLeftWin is false. No path here sets retreat.
    /// </summary>
    public void Initiate(bool isLocalWin, bool isTimeout, int starCount, Replay playback, bool bGiveup)
    {
        resultType = isLocalWin ? FightResultType.win : FightResultType.lose;
        if (bGiveup) 
        {
            resultType = FightResultType.giveup;
        }

        this.isTimeout = isTimeout;
        this.playback = playback;
        this.stars = starCount;
    }
}

public class Condition
{
    private ParamGetter paramGetter;
    /// <summary>
    /// Passed to the getter's Get; the per-type getters use it as a type key and the others ignore
    /// it.
    /// </summary>
    public int valueForGetter;
    /// <summary>
    /// Overwritten on every parameterless Pass call, so it holds the most recently fetched value,
    /// or 0 before the first call.
    /// </summary>
    public double valueLeft;
    public double valueRight;

    public enum Comparator
    {
        equal,
        notEqual,
        bigger,
        smaller,
        biggerEqual,
        smallerEqual,
    }
    private Comparator comparator;

    public Condition(ParamGetter getter, int vForGetter, double right, Comparator comparator)
    {
        this.paramGetter = getter;
        this.valueForGetter = vForGetter;
        this.valueRight = right;
        this.comparator = comparator;
    }

    /// <summary>
    /// Fetches the current statistic, caches it in valueLeft, then compares it against the fixed
    /// threshold in valueRight.
    /// </summary>
    public bool Pass()
    {
        valueLeft = paramGetter.Get(valueForGetter);
        return Pass(valueLeft, valueRight);
    }
    

    /// <summary>
    /// Left operand is the statistic and right the threshold, e.g. biggerEqual with 3 and 3 passes
    /// while bigger fails. Equality uses exact double comparison. A comparator outside the six
    /// cases returns false.
    /// </summary>
    internal bool Pass(double leftValue, double rightValue)
    {
        double a = leftValue;
        double b = rightValue;
        switch (comparator)
        {
            case Comparator.equal:
                return a == b;
            case Comparator.notEqual:
                return a != b;
            case Comparator.bigger:
                return a > b;
            case Comparator.smaller:
                return a < b;
            case Comparator.biggerEqual:
                return a >= b;
            case Comparator.smallerEqual:
                return a <= b;
        }
        return false;
    }

    /// <summary>
    /// Returns null for any type without a case, and a Condition built with that null getter throws
    /// NullReferenceException when Pass is called.
    /// </summary>
    public static ParamGetter LoadParamGetter(InstanceConfig.InstancePerformanceType type)
    {
        ParamGetter getter = null;
        switch (type)
        {
            case InstanceConfig.InstancePerformanceType.IPT_CustomersServed:
                getter = new CustomerServedGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_AngryCustomers:
                getter = new CustomerAngryGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_DishCompleted:
                getter = new DishCompletedGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_IngedientUsed:
                getter = new IngredientUsedGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_EquipUsed:
                getter = new EquipUsedGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_CoinsMade:
                getter = new TotalPaidMoneyGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_DishesBurned:
                getter = new DishesBurnedGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_DishDiscard:
                getter = new DishesDiscardedGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_MaxCombo:
                getter = new ComboMaxCountGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_TotalCombo:
                getter = new ComboTimesGetter();
                break;
            case InstanceConfig.InstancePerformanceType.IPT_SpecialCustomerServed:
                getter = new SpecialCustomerGetter();
                break;
        }
        return getter;
    }
}

public class Conditions
{
    public int id;
    public Condition[] conditions;

    /// <summary>
    /// Stops at the first failing condition, so later getters are not queried. An empty array
    /// passes, and a null array throws when enumerated.
    /// </summary>
    internal bool Pass()
    {
        foreach (var item in conditions)
        {
            if (!item.Pass())
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// 获取已服务客户数量
/// </summary>
public class CustomerServedGetter : ParamGetter
{
    /// <summary>
    /// Ignores the argument and returns the running total.
    /// </summary>
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetCustomerServed();
    }
}
/// <summary>
/// 获取愤怒的客户数量
/// </summary>
public class CustomerAngryGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetCustomerAngry();
    }
}
/// <summary>
/// 获取烧焦的食物
/// </summary>
public class DishesBurnedGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetDishesBurned();
    }
}
/// <summary>
/// 获取丢弃的食物数量
/// </summary>
public class DishesDiscardedGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetDishDiscarded();
    }
}
/// <summary>
/// 获取赚取的金钱
/// </summary>
public class TotalPaidMoneyGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetTotalPay();
    }
}
/// <summary>
/// 获取声望
/// </summary>
public class ReputationGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetReputation();
    }
}
/// <summary>
/// 获取Combo总次数
/// </summary>
public class ComboTimesGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetComboTimes();
    }
}
/// <summary>
/// 获取最多连击
/// </summary>
public class ComboMaxCountGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetMaxComboCount();
    }
}
/// <summary>
/// 获取完成的食物数量
/// </summary>
public class DishCompletedGetter : ParamGetter
{
    /// <summary>
    /// Uses the argument as the dish type key, so one statistics store serves every dish type.
    /// </summary>
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetDishCompletedByType(v);
    }
}
/// <summary>
/// 获取使用的配料数量
/// </summary>
public class IngredientUsedGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetIngredientUsedByType(v);
    }
}
/// <summary>
/// 设备使用数量
/// </summary>
public class EquipUsedGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetEquipmentUsedByType(v);
    }
}

/// <summary>
/// 特殊客户服务数量
/// </summary>
public class SpecialCustomerGetter : ParamGetter
{
    public double Get(int v)
    {
        return BattleState.Instance.MyStatics.GetSpecialCustomerServed(v);
    }
}
