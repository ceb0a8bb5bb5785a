/*
 * Drives the shop detail dialog by holding the selected shop and a pending new name, answering
 * button messages, and asking its view wrapper to redraw through CallWapperFunction. A rename goes
 * from a confirm dialog to a mana check, then to a mana spend whose dataChanged callback applies
 * the name and saves. A closure goes from a confirm dialog to a money check, then CloseShop, then
 * a final dialog that shuts the frame and refreshes the company view.
 */
using Sandbox;

public class CheckShopFrame : GUIFrame
{
	/// <summary>
	/// Set only by the first instance constructed; later instances leave it unchanged.
	/// </summary>
	public static CheckShopFrame Instance;
	
	private PBViewShop currentSelectedShop;
	public string newShopName;

	public PBViewShop SelectedShop
	{
		get 
		{
			return currentSelectedShop;	
		}
		set
		{
			currentSelectedShop = value;
			// Assigning a shop resets the pending name to that shop's current name, so an unsaved
			// edit never carries over; null clears it too.
			newShopName = value != null ? value.name : null;
		}
	}
	
	public CheckShopFrame(int id)
		: base(id)
	{
		this.needBlurScene = false;
		this.haveShowAnimation = true;
		this.isModal = false;
		this.bFadeBeforeActive = false;

        if (Instance == null)
        {
            Instance = this;
        }
	}
	
	public override void Active()
	{
	    base.Active();
	    
	    CallWapperFunction("RefreshShopDetail");
	}

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseCheckShopMsg"), HandleBtnCloseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseShopMsg"), HandleBtnCloseShopMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnRunBySelfMsg"), HandleBtnRunBySelfMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnChangeShopNameMsg"), HandleBtnChangeShopNameMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnConfirmShopNameMsg"), HandleBtnConfirmShopNameMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnCancelShopNameMsg"), BtnCancelShopNameMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseCheckShopMsg"), HandleBtnCloseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseShopMsg"), HandleBtnCloseShopMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnRunBySelfMsg"), HandleBtnRunBySelfMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnChangeShopNameMsg"), HandleBtnChangeShopNameMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnConfirmShopNameMsg"), HandleBtnConfirmShopNameMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCancelShopNameMsg"), BtnCancelShopNameMsg);
    }

    private void HandleBtnCloseMsg(GUIMsg msg)
    {
        // As in every handler here, messages are ignored while the frame is inactive.
        if (!IsActive) return;
		
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.CheckShopFrame);
    }

	private void HandleBtnChangeShopNameMsg(GUIMsg msg)
	{
		if (!IsActive) return;

		// Change and cancel both call ShowModifyName, which toggles the rename panel, so the same
		// call opens and closes it.
		CallWapperFunction("ShowModifyName");
	}

	private void BtnCancelShopNameMsg(GUIMsg msg)
	{
		if (!IsActive) return;
		
		CallWapperFunction("ShowModifyName");
	}

	private void HandleBtnConfirmShopNameMsg(GUIMsg msg)
	{
		if (!IsActive) return;

		// An unchanged name only shows a notice and costs nothing.
		if (newShopName == SelectedShop.name)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_changeNameNoChange"));
			return;
		}

		string dlgTitle = App.StringResCtrl.GetMutiText("sys_hint_costOfChangeName");
		
		// IAP builds use a separate mana price; OnConfirmModifyName recomputes the same value
		// rather than carrying it over.
		int cost = App.Game.IsIAPEnabled ? GameConfig.manaCostForModifyNameIAP : GameConfig.manaCostForModifyName;
		
		UIUtil.ShowCommonDialog(string.Format (dlgTitle, cost), OnConfirmModifyName);
	}
	
	private void OnConfirmModifyName()
	{
		DataSysUser du = App.Game.DataMgr.GetDataSys (DataSys.User) as DataSysUser;
		
		int cost = App.Game.IsIAPEnabled ? GameConfig.manaCostForModifyNameIAP : GameConfig.manaCostForModifyName;
		
		if (!du.CheckEnoughMana(cost))
			return;
		
		// The handler is attached before TryUseMana so it is already in place when the spend
		// changes user data and raises dataChanged.
		du.dataChanged += OnUseManaDone4ModifyName; 
		du.TryUseMana(cost);
	}

	private void OnUseManaDone4ModifyName()
	{
		SelectedShop.name = newShopName;
		// ShowModifyName toggles, so here it closes the panel that was open during editing.
		CallWapperFunction("ShowModifyName");
		CallWapperFunction("UpdateShopName");

        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("banner_modified"));

		SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
	}

	void HandleBtnRunBySelfMsg (GUIMsg msg)
    {
        if (!IsActive) return;

	    // A shop under decoration cannot be switched to player-run; the request ends with a
	    // notice.
	    if (DataSysShop.IsShopInDecorating(currentSelectedShop))
	    {
	        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cafeInDecoration"));
	        return;
	    }

		DataSysUser du = App.Game.DataMgr.GetDataSys (DataSys.User) as DataSysUser;
        du.SetShopRunByPlayer(currentSelectedShop.id);

		string showMsg = App.StringResCtrl.GetMutiText("sys_hint_runBySelfDone");
        UIUtil.ShowToast(string.Format(showMsg, currentSelectedShop.name));
	}

	void HandleBtnCloseShopMsg (GUIMsg msg)
	{
		if (!IsActive)
			return;

        // The shop with id 0 cannot be closed; the player only gets an NPC message.
        if (SelectedShop.id == 0)
        {
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("sys_hint_wontEndCafe"));
            return;
        }

		int rent = SelectedShop.rent;
		int debt = SelectedShop.thisMonthDebt;
		// The payoff shown is rent plus this month's debt; for example, rent 300 and debt 120 give
		// 420.
		int total = rent + debt;
		
		string dlgTitle = "永久关闭此店铺需要先结算欠款 $" + total + "，并将无法恢复，确定么？";
		
		UIUtil.ShowCommonDialog(dlgTitle, OnConfirmCloseShop);
	}
	
	private void OnConfirmCloseShop()
	{
		DataSysUser du = App.Game.DataMgr.GetDataSys (DataSys.User) as DataSysUser;
		
		int rent = SelectedShop.rent;
		int debt = SelectedShop.thisMonthDebt;
		// Total is recomputed when the player confirms, so it uses the shop's values at that
		// moment.
		int total = rent + debt;
		
		if (!du.CheckEnoughMoney(total))
			return;
		
		// The name is read before CloseShop and before SelectedShop is cleared, because the
		// closing dialog still needs it.
		string shopName = SelectedShop.name;
		
		du.CloseShop(SelectedShop);
		
		SelectedShop = null;
		
		UIUtil.ShowCommonDialog(shopName + " 已经关闭，所属店员已经调回，所欠账单和房租已经付清", OnShopClosed);
	}
	
	private void OnShopClosed()
	{
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.CheckShopFrame);
		PlayerCharacterFrame.Instance.RefreshCompany();
	}
}
