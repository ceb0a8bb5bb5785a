/*
 * Handles the diamond shop at the frame level. The constructor sets display flags and the static
 * instance, and Active prepares either the purchase store or a reward ad, depending on
 * startPageIndex. Close and buy messages arrive through handlers registered by hashed name. A buy
 * request maps an item index to a store product and remembers its diamond count, which
 * OnConfirmBuyMana later credits; index 11 instead offers a reward ad after a confirm dialog.
 */
using UnityEngine;
using Sandbox;

public class IAPShopFrame : GUIFrame
{
    /// <summary>
    /// Set only by the first instance constructed; later instances do not replace it.
    /// </summary>
    public static IAPShopFrame instance;

    private int buyCost;
    private int buyCount;
    private int buyType;

    /// <summary>
    /// The tab chosen before opening: 1 is the ad tab, and any other value means the store. The
    /// wrapper reads it when it is built, and DeActive resets it to 0.
    /// </summary>
    public static int startPageIndex = 0;

    public IAPShopFrame(int id) : base(id)
    {
        if (instance == null)
        {
            instance = this;
        }

        needBlurScene = false;

        haveShowAnimation = true;
        //固定动画不需要设参数，非固定动画根据每个界面的特定需求设
        bFadeBeforeActive = false;

        needResBarType = ENeedResBarType.eNotNeed;
    }

    //激活界面后
    public override void Active()
    {
        base.Active();
        System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
        dictionary.Add("次数", "1");
        // The analytics event name includes the app version.
        TalkingDataGA.OnEvent("打开兑换钻石 " + Application.version, dictionary);
        if (startPageIndex == 1)
        {
            AdsMgr.instance.TryLoadRewardAd("getDiamond");
        }
        else
        {
            App.Game.PurchaseMgr.Initialize();
        }
    }
	
    //反激活后
    public override void DeActive()
    {
        base.DeActive();
        startPageIndex = 0;
    }

    //Wrapper调用
    public void RefreshUI()
    {
        // The string has to match the wrapper's RefreshIAP method name.
        CallWapperFunction("RefreshIAP");
    }

    //Register and  Unregister
    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseIAPShopMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBtnCloseMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("BuyItemMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemMsgMsg));
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseIAPShopMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBtnCloseMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("BuyItemMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemMsgMsg));
    }

    #region MsgHandlers

    void HandleBtnCloseMsg(GUIMsg msg)
    {
        // Both handlers return early while the frame is inactive, so messages sent while it is
        // closed change nothing.
        if (!this.IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.IAPShopFrame);
    }

    void HandleBuyItemMsgMsg(GUIMsg msg)
    {
        if (!this.IsActive)
        {
            return;
        }
        
        DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        // Indexes 1 to 6 are diamond packs and 11 is the ad offer; any other index leaves buyType
        // 0, and nothing happens.
        int itemIdx = ((QuickParamMsg)msg)._int;

        string itemId = "";
        buyType = 0;
        if (itemIdx == 1)
        {
            buyType = 1;
            buyCount = 60;
            buyCost = 6;
            itemId = "diamond_01";
        }
        else if (itemIdx == 2)
        {
            buyType = 1;
            buyCount = 180;
            buyCost = 18;
            itemId = "diamond_02";
        }
        else if (itemIdx == 3)
        {
            buyType = 1;
            buyCount = 680;
            buyCost = 68;
            itemId = "diamond_03";
        }
        else if (itemIdx == 4)
        {
            buyType = 1;
            buyCount = 1280;
            buyCost = 128;
            itemId = "diamond_04";
        }
        else if (itemIdx == 5)
        {
            buyType = 1;
            buyCount = 2580;
            buyCost = 258;
            itemId = "diamond_05";
        }
        else if (itemIdx == 6)
        {
            buyType = 1;
            buyCount = 6480;
            buyCost = 6480;
            itemId = "diamond_06";
        }
        else if (itemIdx == 11)
        {
            buyType = 2;
        }

        if (buyType == 1)
        {
            // buyCount stays in the field, so OnConfirmBuyMana credits the count of the most
            // recently requested pack.
            App.Game.PurchaseMgr.Buy(itemId);
        }
        else if (buyType == 2)
        {
            // With no ad views left, only a toast appears; otherwise confirming the dialog plays
            // the ad.
            if (ds.viewUser.timesLeftForAdv2Mana <= 0)
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noMoreAds2Diamond"));
                return;
            }
            UIUtil.ShowCommonDialog(
                string.Format(App.StringResCtrl.GetMutiText("sys_hint_ads2Diamond"), GameConfig.manaGotFromAdv),
                OnConfirmPlayAdv, null);
        }
    }

    public void OnConfirmBuyMana()
    {
        DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Mana is credited before the IsIAPEnabled check, which gates only the toast and the
        // reward effect.
        ds.SetManaDelta(buyCount);
        if (App.Game.IsIAPEnabled)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_buyDone"));
            UIUtil.ShowGetRewardVfx(2, buyCount, Vector3.zero);
        }
    }

    private void OnConfirmPlayAdv()
    {
        AdsMgr.instance.TryShowRewardAd("getDiamond");
    }
    #endregion
}
