/*
 * Handles input for the cafe level-up screen, where the player picks recipes to learn from
 * unlockFunctions. A direct choice learns the dish, records it in clickedItems and saves. After
 * the first choice it also shows the close button and, when several options exist, ad buttons on
 * the rest. An ad choice is split into two messages: the first stores the dish id and requests a
 * rewarded ad, and the second learns that stored dish. Closing flies the recipe items away, may
 * queue a level dialogue as a world event, and opens either the tutorial or the main UI.
 */
using System.Collections.Generic;
using UnityEngine;

//MVC GUIFrame
public class CafeUpgradeFrame : GUIFrame
{
    public static CafeUpgradeFrame Instance;
    /// <summary>
    /// Dish id waiting for the rewarded ad. It is cleared on activation and when used, so a stale
    /// id is not learned on a later open.
    /// </summary>
    private int dish2LearnByAdv = 0;
    /// <summary>
    /// The wrapper reads this list to build one item per entry.
    /// </summary>
    public List<UnlockConfig> unlockFunctions = new List<UnlockConfig>();
    public CafeUpgradeFrame(int id) : base(id)
    {
        // The first constructed frame keeps Instance, and later ones leave it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
        needBlurScene = false;
        haveShowAnimation = false;
        isModal = false;
        bFadeBeforeActive = false;
    }

    public override void Active()
    {
        base.Active();
        this.dish2LearnByAdv = 0;
        // Clears the list through Instance, the list the wrapper also reads.
        Instance.clickedItems.Clear();
    }

    #region MsgFunctions
    #endregion

    #region MsgHandlers
    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseCafeUpgradeMsg"),
            new GUIMsgMgr.GUIMsgHandler(HandleBtnCloseMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("chooseDish2Learn"),
            new GUIMsgMgr.GUIMsgHandler(HandleChooseDish2Learn));
        mgr.RegisterHandler(SysUtil.StringToHash("advDish2Learn"),
            new GUIMsgMgr.GUIMsgHandler(HandleAdvDish2Learn));
        mgr.RegisterHandler(SysUtil.StringToHash("advDish2LearnOk"),
            new GUIMsgMgr.GUIMsgHandler(HandleAdvDish2LearnOk));
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);

        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseCafeUpgradeMsg"),
            new GUIMsgMgr.GUIMsgHandler(HandleBtnCloseMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("chooseDish2Learn"),
            new GUIMsgMgr.GUIMsgHandler(HandleChooseDish2Learn));
        mgr.UnRegisterHandler(SysUtil.StringToHash("advDish2Learn"),
            new GUIMsgMgr.GUIMsgHandler(HandleAdvDish2Learn));
        mgr.UnRegisterHandler(SysUtil.StringToHash("advDish2LearnOk"),
            new GUIMsgMgr.GUIMsgHandler(HandleAdvDish2LearnOk));
    }

    public List<int> clickedItems = new List<int>();
    private void HandleChooseDish2Learn(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        int dishId = (msg as QuickParamMsg)._int;
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (dataSys.viewUser.LearnDish(dishId))
        {
            dataSys.OnDishLearned(dishId);
        }
        clickedItems.Add(dishId);
        // Ad buttons appear only after the first direct choice and only when there is more than
        // one option to pick from.
        if (clickedItems.Count == 1 && unlockFunctions.Count > 1)
        {
            CallWapperFunction("showAdvButtons");

        }
        // Always true after the Add above, so every choice reveals the close button.
        if (clickedItems.Count > 0)
        {
            CallWapperFunction("ShowCloseBtn");
        }
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);



    }

    private void HandleAdvDish2Learn(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        QuickParamMsg pm = msg as QuickParamMsg;
        this.dish2LearnByAdv = pm._int;
        // The chosen dish is learned only when advDish2LearnOk arrives, which reads the id stored
        // here.
        AdsMgr.instance.TryShowRewardAd("instanceBuff");
    }

    private void HandleAdvDish2LearnOk(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int dishId = this.dish2LearnByAdv;
        // Cleared before learning, so a repeated OK message learns dish 0 rather than the same
        // dish again.
        this.dish2LearnByAdv = 0;
        if (dataSys.viewUser.LearnDish(dishId))
        {
            dataSys.OnDishLearned(dishId);
        }
        clickedItems.Add(dishId);
        CallWapperFunction("ShowLearnedMark", dishId);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }
    #endregion

    private void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // The fly animation starts before deactivation, while the wrapper's grid still exists.
        CallWapperFunction("PlayNewRecipeItemsFly");
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CafeUpgradeFrame);

        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
        ShopLevelConfig lvCfg = App.Game.GDHolder.GetShopLevelConfig(bs.currentShop.type, bs.currentShop.level);
        // A positive dialogueId is queued as a world event carrying that dialogue.
        if (lvCfg.dialogueId > 0)
        {
            WorldEventConfig ev = new WorldEventConfig();
            ev.effectType = 11;
            ev.effectParam1 = lvCfg.dialogueId;
            App.Game.World.currentWorldEvents.Add(ev);
        }
        
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		bool bShowTutorial = false;
		// Example: a player with one shop that just reached level 2 gets tutorial 1. A second
		// shop, or level 3 and above, opens the main UI instead.
		if(dataSys.viewUser.myCompany.allShops.Count == 1 && bs.currentShop.level <= 2)
		{
			bShowTutorial = true;
		}
		if(bShowTutorial)
		{
			TutorialFrame.instance.tutorialID = 1;
			App.Game.GUIFrameMgr.Active(GUIFrameID.TutorialFrame);
		}
		else
		{
			App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
		}
    }
}
