/*
 * Drives the battle result screen through GUI messages registered by hashed name, and forwards
 * most actions to wrapper functions through CallWapperFunction. Active resets the per-visit flags
 * and the static manaByGotGoal, then refreshes the UI. The first press of the return button can
 * divert an unsuccessful daily instance into an ad offer. Confirming that offer grants a shop
 * point and sets manaByGotGoal. The return path then adds the day's income, and the dataChanged
 * callback adds the mana if it was earned before switching to build mode.
 */
using UnityEngine;

public class BattleResultFrame : GUIFrame
{
    bool bUnlockHandled;
    /// <summary>
    /// Set on the first press of the return button, so the ad offer appears at most once per
    /// activation and the next press goes on to the payout.
    /// </summary>
    bool bAdv2GetGoalHandled;

    /// <summary>
    /// Nonzero only after the ad reward is confirmed; OnAddMoneyDone reads it to decide whether to
    /// add mana, and Active resets it.
    /// </summary>
    static public int manaByGotGoal; 

    public BattleResultFrame( int id) : base(id)
    {
        isModal = false;
        haveShowAnimation = false;
    }

    public override void Active()
    {
        base.Active();
        manaByGotGoal = 0;
        bUnlockHandled = false;
        bAdv2GetGoalHandled = false;
        CallWapperFunction("RefreshUI");

        // Only plain daily battles report completion here; re-entered daily battles do not.
        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily)
        {
            TDGAMission.OnCompleted(App.Game.World.GetLastDateTimeString());
        }
    }

    public override void DeActive()
    {
        base.DeActive();
    }

    void HandlerNextStepMsg( GUIMsg msg){
        if (!IsActive)
        {
            return;
        }
        CallWapperFunction("NextStep");
    }


    void HandlerShowIngredientsMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        CallWapperFunction("ShowIngredient");
    }

	 void HandlerBtnReturnMsg( GUIMsg msg){
        if (!IsActive)
        {
            return;
        }

        // On the first press, AskIfGetGoalByAdv either shows the offer and returns true, which
        // ends the handler, or lets the payout go ahead.
        if ( !bAdv2GetGoalHandled && AskIfGetGoalByAdv())
        {
            return;
        }


        DataSysUser data = App.Game.DataMgr.GetDataSys((int)(DataSys.User)) as DataSysUser;
        // The handler is subscribed before TryAddMoney, so it is in place for any dataChanged
        // raised by that call.
        data.dataChanged += OnAddMoneyDone;
        data.TryAddMoney(BattleMgr.Instance.CurrentShop.lastDayIncome, GameConfig.CoinWay.cw_instance);
    }

    void Adv2GetGoalConfirm(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // After requesting the reward ad, this calls the same ShowAdv2GetGoal wrapper function as
        // the cancel path.
        AdsMgr.instance.TryShowRewardAd("tigerMachineReward");
        CallWapperFunction("ShowAdv2GetGoal");
    }

    void Adv2GetGoalCancel(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        CallWapperFunction("ShowAdv2GetGoal");
    }

    void adv2GetGoalOk(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        ((DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User)).UpdateShopPointsCurMonth(BattleMgr.Instance.CurrentShop, 1);
        manaByGotGoal = GameConfig.mana4Instance;


        CallWapperFunction("RefreshGetGoal");
    }

    bool AskIfGetGoalByAdv()
    {
        InstanceConfig instanceConfig = BattleMgr.Instance.CurInstance;

        // Both daily and re-entered daily battles count here, unlike in Active.
        bool bIsDailyInstance = BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter;
        // The flag is set before the type check, so non-daily battles are also marked as handled.
        bAdv2GetGoalHandled = true;
        
        if ( bIsDailyInstance )
        {
            bool bSuccess = false;
            // bSuccess becomes true if any success checker passes, and then becomes false if any
            // failure checker does not pass. With no success checkers it stays false and the offer
            // is shown. Only the pass flags are used; the progress strings are discarded.
            for (int i = 0; i < instanceConfig.SuccessCheckers.Count; i++)
            {
                var checker = instanceConfig.SuccessCheckers[i];
                bool bIsPass = false;
                string progressData = UIUtil.ConvertLevelConditionWithCurrentValue(checker, out bIsPass);
                if (bIsPass)
                {

                    bSuccess = true;
                }
            }

            for (int i = 0; i < instanceConfig.FailureCheckers.Count; i++)
            {
                var checker = instanceConfig.FailureCheckers[i];
                bool bIsPass = false;
                string progressData = UIUtil.ConvertLevelConditionWithCurrentValue(checker, out bIsPass);
                if (!bIsPass)
                {

                    bSuccess = false;
                }
            }

            if (!bSuccess)
            {
                CallWapperFunction("ShowAdv2GetGoal");
                return true;
            }
        }
        return false;
    }

    void OnAddMoneyDone()
    {
        // Both branches end in build mode; mana is added only when the ad reward has set
        // manaByGotGoal.
        if (manaByGotGoal > 0)
        {
            DataSysUser data = App.Game.DataMgr.GetDataSys((int)(DataSys.User)) as DataSysUser;
            data.TryAddMana(GameConfig.mana4Instance, GameConfig.ManaWay.mw_instance);
            CallWapperFunction("SwitchToBuildMode");
        }
        else
        {
            CallWapperFunction("SwitchToBuildMode");
        }
    }

    void OnCompleteDialog()
    {
        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_winTaskUseDiamond"),
        OnConfirmBuyPoint, OnBuyPointDone);

    }

    /// <summary>
    /// With too little mana this goes straight to build mode. Otherwise it spends the mana, and
    /// OnUseManaDone4BuyPoint adds the point and shows an NPC dialog before build mode.
    /// </summary>
    void OnConfirmBuyPoint()
    {
        var data = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        bool bManaEnough = data.CheckEnoughMana(GameConfig.manaCostForPoint);
        if (!bManaEnough)
        {
            OnBuyPointDone();
        }
        else
        {
            data.dataChanged += OnUseManaDone4BuyPoint;
            data.TryUseMana(GameConfig.manaCostForPoint);
        }
    }

    void OnUseManaDone4BuyPoint()
    {
        var data = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        data.UpdateShopPointsCurMonth(BattleMgr.Instance.CurrentShop, 1);

        UIUtil.ShowNPCDialog( 
            App.StringResCtrl.GetMutiText("dlg_hint_addStarPoint"),
            GameConfig.foodAssoPeopleType,
            OnBuyPointDone);
    }

    void OnBuyPointDone()
    {
        CallWapperFunction("SwitchToBuildMode");
    }

    /// <summary>
    /// Handlers are keyed by the hash of the message name; UnRegisterHandlers lists the same six
    /// pairs so that each handler is removed.
    /// </summary>
    internal override  void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("NextStepMsg"), HandlerNextStepMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnReturnFromBattleMsg"), HandlerBtnReturnMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowIngredientsMsg"), HandlerShowIngredientsMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("Adv2GetGoalConfirmMsg"), Adv2GetGoalConfirm);
        mgr.RegisterHandler(SysUtil.StringToHash("Adv2GetGoalCancelMsg"), Adv2GetGoalCancel);
        mgr.RegisterHandler(SysUtil.StringToHash("adv2GetGoalOk"), adv2GetGoalOk);
    }

    internal override  void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("NextStepMsg"), HandlerNextStepMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnReturnFromBattleMsg"), HandlerBtnReturnMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowIngredientsMsg"), HandlerShowIngredientsMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("Adv2GetGoalConfirmMsg"), Adv2GetGoalConfirm);
        mgr.UnRegisterHandler(SysUtil.StringToHash("Adv2GetGoalCancelMsg"), Adv2GetGoalCancel);
        mgr.UnRegisterHandler(SysUtil.StringToHash("adv2GetGoalOk"), adv2GetGoalOk);
    }
}
