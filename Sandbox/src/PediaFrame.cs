/*
 * Drives a GUI frame that maps hashed message names to handlers and acts on them only while the
 * frame is active. Every handler, and the public HideDishCategoryFilter, returns early when the
 * frame is inactive. Otherwise it does one of three things: it passes the int from a QuickParamMsg
 * to a wrapper function called by name, it switches frames through App.Game.GUIFrameMgr, or it
 * shows a dialog or toast. RegisterHandlers and UnRegisterHandlers must list the same name and
 * handler pairs so that no handler stays bound after teardown.
 */
using UnityEngine;


public class PediaFrame : GUIFrame
{
    /// <summary>
    /// The constructor sets this, so it refers to the most recently built frame. Nothing in this
    /// class clears it.
    /// </summary>
    public static PediaFrame Instance;

    public PediaFrame(int id)
        : base(id)
    {
        PediaFrame.Instance = this;

        needBlurScene = false;
        haveShowAnimation = false;
        needResBarType = ENeedResBarType.eNotNeed;
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnClosePediaMsg"), HandleBtnCloseMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("ShowFAQDetailMsg"), HandleShowFAQDetailMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("HideFAQDetailMsg"), HandleHideFAQDetailMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("ClickShopTypeMsg"), HandleClickShopTypeMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("ShowDishCategoryFilterMsg"), HandleShowDishCategoryFilterMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickDishCategoryFilterMsg"), HandleClickDishCategoryFilterMsg);

        // The skill-type click message is routed to the food-region handler. UnRegisterHandlers
        // must use the same pairing.
        mgr.RegisterHandler(SysUtil.StringToHash("ClickSkillTypeMsg"), HandleClickFoodRegionMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowHow2AddNewMsg"), HandleHow2GotNewFoodMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleClickFoodItemMsg);
    }
    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);

        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnClosePediaMsg"), HandleBtnCloseMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowFAQDetailMsg"), HandleShowFAQDetailMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("HideFAQDetailMsg"), HandleHideFAQDetailMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickShopTypeMsg"), HandleClickShopTypeMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowDishCategoryFilterMsg"), HandleShowDishCategoryFilterMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickDishCategoryFilterMsg"), HandleClickDishCategoryFilterMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickSkillTypeMsg"), HandleClickFoodRegionMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowHow2AddNewMsg"), HandleHow2GotNewFoodMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleClickFoodItemMsg);
    }

    private void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // Closing the frame hands control back to MainUIFrame by deactivating this frame and then
        // activating that one.
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.PediaFrame, false);
        App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
    }

    private void HandleShowFAQDetailMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // The int is read straight from the cast result, so senders of this message must send a
        // QuickParamMsg or the read fails. The same holds for the other handlers that read _int.
        QuickParamMsg paramMsg = msg as QuickParamMsg;
        CallWapperFunction("ShowFAQDetail", paramMsg._int);
    }

    private void HandleHideFAQDetailMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        CallWapperFunction("HideFAQDetail", null);
    }

    private void HandleClickFoodRegionMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        QuickParamMsg paramMsg = msg as QuickParamMsg;
        CallWapperFunction("OnSelectedFoodRegion", paramMsg._int);
    }

    private void HandleClickShopTypeMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        QuickParamMsg paramMsg = msg as QuickParamMsg;
        CallWapperFunction("OnSelectedShopType", paramMsg._int);

        // Selecting a shop type also closes the dish category filter after the selection is passed
        // on.
        CallWapperFunction("HideDishCategoryFilter", null);
    }

    /// <summary>
    /// Lets code outside the message system close the filter. It does nothing while the frame is
    /// inactive.
    /// </summary>
    public void HideDishCategoryFilter()
    {
        if (!IsActive)
        {
            return;
        }

        CallWapperFunction("HideDishCategoryFilter", null);
    }

    private void HandleShowDishCategoryFilterMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        CallWapperFunction("ShowDishCategoryFilter", null);
    }

    private void HandleClickDishCategoryFilterMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        QuickParamMsg paramMsg = msg as QuickParamMsg;
        CallWapperFunction("OnSelectedDishCategoryFilter", paramMsg._int);
    }

    private void HandleHow2GotNewFoodMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        //show message box
        UIUtil.ShowNPCDialog(8019, 0, null, 0, false);
    }

    private void HandleClickFoodItemMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        QuickParamMsg paramMsg = msg as QuickParamMsg;
        // The config is placed on the CheckFoodFrame instance before that frame is activated, so
        // it is there when the frame opens. It is written even when the item is not got and the
        // frame never opens.
        CheckFoodFrame.instance.config = App.Game.GDHolder.GetBagItemConfig(paramMsg._int);
        //also depend on whether got

        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The detail frame opens only for items the user has got. Any other item shows a localized
        // not-got-yet toast instead.
        if (userData.IsFoodGot(paramMsg._int))
            App.Game.GUIFrameMgr.Active(GUIFrameID.CheckFoodFrame);
        else
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notGotYet"));
    }
}
