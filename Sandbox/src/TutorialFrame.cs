/*
 * Tutorial popup that cannot be closed until TutorialWrapper marks it ready after a timer. Closing
 * returns to the main UI. When bShowDishGuide is set, closing can also point the player at a dish
 * the current shop could cook but has not put on its menu, through an NPC dialog followed by a
 * newbie guide. guideId and guideParam carry the chosen guide from the close handler to the dialog
 * callback.
 */
using System;
using UnityEngine;

public class TutorialFrame : GUIFrame
{
    public static TutorialFrame instance;
    /// <summary>
    /// Read by TutorialWrapper to choose how long the popup stays locked.
    /// </summary>
    public int tutorialID;

    /// <summary>
    /// Cleared on Active and set by TutorialWrapper.Update; close messages are ignored while it is
    /// false.
    /// </summary>
    public bool bReady2Close;

    public bool bShowDishGuide;

    public TutorialFrame(int id)
        : base(id)
    {
        if (instance == null) instance = this;
        needBlurScene = false;
        haveShowAnimation = true;
        isModal = false;
    }

    public override void Active()
    {
        base.Active();
        // Reset on each activation so a previous run cannot unlock the popup or trigger a guide.
        bReady2Close = false;
        guideId = 0;
    }

    public override void DeActive()
    {
        base.DeActive();
        bShowDishGuide = false;
    }

    public override void OnActivated()
    {
        base.OnActivated();
        // Starts the wrapper's timer once the frame is shown.
        CallWapperFunction("Show", null);
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        mgr.RegisterHandler(SysUtil.StringToHash("TutorialCloseMsg"), HandleCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("TutorialCloseMsg"), HandleCloseMsg);
    }

    private void HandleCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        if (!bReady2Close) return;

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.TutorialFrame, false);
        App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);

        if(bShowDishGuide)
        {
            int dishId = 0;
            BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
            DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            // A dish is looked for only with exactly one shop at level 3 or lower. The first
            // learned dish the shop can make by skill but lacks on its menu is chosen; otherwise
            // dishId stays 0.
            if (dataSysUser.viewUser.myCompany.allShops.Count == 1 && buildState.currentShop.level <= 3)
            {
                foreach (Sandbox.DishLearned dl in dataSysUser.viewUser.myRole.dishesLearned)
                {
                    if (buildState.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dl.dishId))
                    {
                        dishId = dl.dishId;
                        break; 
                    }
                }
            }
            DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(dishId);
            if(dishCfg != null)
            {
                int canUnlockNum = 0;
                // canUnlockNum picks both the dialog text and the guide: 1 gives guide 70001, and
                // more than 1 gives 70002.
                int ingredientId = dishCfg.GetNotOnMenuIngredient(buildState.currentShop, out canUnlockNum);
                if (ingredientId > 0 && canUnlockNum > 0)
                {
                    IngredientConfig ingredientCfg = App.Game.GDHolder.GetIngredientConfig(ingredientId);
                    //解锁菜品
                    string strKey = canUnlockNum == 1 ? "dlg_getDishOnMenu_1" : "dlg_getDishOnMenu_2";
                    string contentKey = App.StringResCtrl.GetMutiText(strKey);
                    guideId = canUnlockNum == 1 ? 70001 : 70002;
                    guideParam = ingredientId;
                    UIUtil.ShowNPCDialog(string.Format(contentKey, dishCfg.Name, ingredientCfg.Name), GameConfig.childhoodFriendPeopleType,
                        OnNPCDialogueDone, 0, true);
                }
            }
        }
    }

    /// <summary>
    /// Stays 0 unless the close handler chose a dish guide.
    /// </summary>
    int guideId = 0;
    int guideParam = 0;
    /// <summary>
    /// Runs after the NPC dialog. 70001 prepares the buy-ingredient guide and 70002 the
    /// set-ingredient guide, each with the ingredient id, and then the guide is activated.
    /// </summary>
    private void OnNPCDialogueDone()
    {
        if (guideId == 70001)
        {
            App.Game.NewbieGuideMgr.InitBuyIngredientlNBG(guideParam);
        }
        else if (guideId == 70002)
        {
            App.Game.NewbieGuideMgr.InitSetIngredientlNBG(guideParam);
        }
        App.Game.NewbieGuideMgr.ActiveGuides(guideId);
    }
}
