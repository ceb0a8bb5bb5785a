/*
 * Runs the detail screen shown before the current shop's daily round. On activation it loads the
 * saved InstanceConfig for the day or generates a new one, makes sure the shop's instance history
 * has an entry for the day, and asks the UI wrapper to refresh. Handlers registered with GUIMsgMgr
 * let the player confirm one food item and toggle five card slots, each in two steps: highlight
 * first, then confirm, with the highlighted choice held in the selectedNotConfirmed fields and
 * bagMode. The start message applies the chosen food and cards to the InstanceConfig, removes them
 * from the bag, copies the card choices into BattleState, and spends one stamina before a timer
 * switches to battle. A random advertising buff can also be offered, and once granted it is added
 * to the shop and folded into the instance.
 */
using System;
using Sandbox;
using UnityEngine;

public class InstanceDetailFrame : GUIFrame
{
	/// <summary>
	/// Static handle set by the constructor to the most recently constructed frame;
	/// GetCardItemTargetById reads the card arrays through it rather than through this.
	/// </summary>
	public static InstanceDetailFrame instance;

	/// <summary>
	/// The day's instance, assigned only by RefreshInstanceData and then changed in place by the
	/// food effect, the card effects and the advertising buff.
	/// </summary>
	public InstanceConfig instanceCfg;

	/// <summary>
	/// Food confirmed in bag mode 1; it is applied and removed from the bag when the round starts,
	/// and reset to null on each activation.
	/// </summary>
	public BagItemConfig selectedItem;

	/// <summary>
	/// Bag item highlighted but not yet confirmed; HandleChooseItemMsg turns it into selectedItem
	/// or selectedCard depending on bagMode. Zero means nothing is highlighted.
	/// </summary>
	public int selectedNotConfirmedItemId;

	public BagItemConfig selectedCard;

	/// <summary>
	/// Fixed card item ids. A slot index into this array is shared with useItemCard and
	/// itemCardsTarget, so all three arrays must keep the same length and order.
	/// </summary>
	public int[] itemCards = { 117007, 117001, 117005, 117004, 117006 };

	/// <summary>
	/// Per-slot toggle flipped by ChooseCardMsg; slots left true are consumed at start and copied
	/// into BattleState.currentCardItemId.
	/// </summary>
	public bool[] useItemCard = new bool[5];

	/// <summary>
	/// Per-slot confirmed target id, written by HandleChooseCardTargetMsg; zero when no target has
	/// been set since activation.
	/// </summary>
	public int[] itemCardsTarget = new int[5];

	/// <summary>
	/// Buff picked at random by OnAdv4MoreCustomerMsg and then described by OnCompleteDialog and
	/// applied by HandleGetAdvBuffMsg, so both of those need it set first.
	/// </summary>
	private OperationConfig advBuffCfg;

	/// <summary>
	/// Checked by OnActivated to reopen the bag when the frame comes back; OpenBag clears it every
	/// time it runs.
	/// </summary>
	public bool bShouldOpenBag = false;

	public int bagMode = 0; // 0-None 1-Food 2-Card

	/// <summary>
	/// Target highlighted in the card target view but not yet confirmed; HandleChooseCardTargetMsg
	/// refuses to confirm while it is zero.
	/// </summary>
	public int selectedNotConfirmedItemTargetId;

	/// <summary>
	/// Last confirmed card target, reused as the preselected target when the same card is confirmed
	/// again.
	/// </summary>
	public int cardTargetId; 

	/// <summary>
	/// Once the advertising button has been shown, this keeps it showing on later activations
	/// without a new dice roll; it is cleared when a round starts.
	/// </summary>
	bool bShowAdv4MoreCustomer = false;

	/// <summary>
	/// Registers this frame as the static instance and sets the base frame's display flags: no
	/// scene blur, no show animation, no fade before activation, and the resource bar shown.
	/// </summary>
	public InstanceDetailFrame(int id) : base(id)
	{
		instance = this;
		needBlurScene = false;
		haveShowAnimation = false;
		bFadeBeforeActive = false;
		needResBarType = ENeedResBarType.eNeed;
	}

	// Methods
	public override void Active()
	{
	
		base.Active();
		
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 1);
		
		// Selections from an earlier visit are cleared, so each visit starts with no food, no card
		// toggled and no card targets.
		selectedCard = null;
		selectedItem = null;
		selectedNotConfirmedItemId = 0;
		selectedNotConfirmedItemTargetId = 0;
		for (int i = 0; i < useItemCard.Length; i++)
		{
			useItemCard[i] = false;
			itemCardsTarget[i] = 0;
		}
		
		// Requests the reward ad early so that the IsAdLoaded check in OnActivated can pass on
		// this visit.
		AdsMgr.instance.TryLoadRewardAd("instanceBuff");
		
		// An exception thrown while loading or generating the instance is logged and shown in a
		// dialog instead of being thrown on, so activation itself still completes.
		try
		{
			if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
			{
				MainUIFrame.Instance.ShowButtons(false);
			}
			
			RefreshInstanceData();
		}
		catch (Exception e) 
		{
			Logger.LogError("App Start Exception: " + e.Message + " " + e.StackTrace);
			UIUtil.ShowCommonDialog("关卡UI激活异常: " + e.Message + " " + e.StackTrace);
		}
	}
	
	/// <summary>
	/// Loads the saved instance for this save slot, shop and date string. If none is saved, it
	/// creates the newbie-guide instance on year 1, month 1, day 1 when the guide is enabled, and a
	/// regular daily instance otherwise. Outside that first-day case, the force-regenerate flag
	/// replaces a loaded instance; the flag is cleared and user data saved, so the replacement
	/// happens once.
	/// </summary>
	private void RefreshInstanceData()
	{
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		
		this.instanceCfg = SaveLoadMgr.LoadShopInstance(App.Game.currentSaveSlotId, buildState.currentShop.id, App.Game.World.GetDateTimeString());
		
		if (App.Game.NewbieGuideMgr.bEnable && App.Game.World.Year == 1 && App.Game.World.Month == 1 && App.Game.World.Day == 1)
		{
			if (this.instanceCfg == null)
			{
				this.instanceCfg = InstanceConfig.CreateNBGFirstDailyInstance(buildState.currentShop);
			}
		}
		else
		{
			if (this.instanceCfg == null)
			{
				this.instanceCfg = InstanceConfig.CreateDailyInstance(buildState.currentShop, false);
			}
			else if (dataSys.viewUser.bForceRegenerateInstance)
			{
				dataSys.viewUser.bForceRegenerateInstance = false;
				this.instanceCfg = InstanceConfig.CreateDailyInstance(buildState.currentShop, false);
				SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
			}
		}
		
		// The history entry must exist before the UI refresh reads the day's status.
		CheckInstanceStatus();
		
		CallWapperFunction("RefreshUI", null);
	}

	public override void DeActive()
	{
		// Brings back the main UI buttons that Active hid.
		base.DeActive();
		
		if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
		{
			MainUIFrame.Instance.ShowButtons(true);
		}
	}
	
	override internal void RegisterHandlers(GUIMsgMgr mgr)
	{
		// Each message name is hashed to its id. UnRegisterHandlers removes the same name and
		// handler pairs, so any new pair has to be added to both methods.
		base.RegisterHandlers(mgr);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseInstanceMsg"), HandleBtnCloseMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnStartInstanceMsg"), HandleBtnStartMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnShowMenuMsg"), HandleBtnShowMenuMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnShowKitchenMsg"), HandleBtnShowKitchenMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnShowShoppingMsg"), HandleBtnShowShoppingMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("CheckKitchenMsg"), HandleCheckKitchenMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("RefreshStorageMsg"), HandleRefreshStorageMsg);
		
		mgr.RegisterHandler(SysUtil.StringToHash("ShowBagMsg"), HandleShowBagMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("HideBagMsg"), HandleHideBagMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("InstanceChooseItemMsg"), HandleChooseItemMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleClickItemMsg);
		
		mgr.RegisterHandler(SysUtil.StringToHash("ChooseCardMsg"), ChooseCardMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("ChooseCardTargetMsg"), HandleChooseCardTargetMsg);
		
		mgr.RegisterHandler(SysUtil.StringToHash("ClickCardItemMsg"), HandleClickCardItemMsg);
		
		mgr.RegisterHandler(SysUtil.StringToHash("GetAdvBuffMsg"), HandleGetAdvBuffMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("ShowShopOperationMsg"), HandleShowShopOperationMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("RefreshUIMsg"), HandleRefreshUIMsg);
		
		mgr.RegisterHandler(SysUtil.StringToHash("ShowStatusMsg"), HandleShowStatusMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("ShowHow2AddTimeMsg"), HandleShowHow2AddTimeMsg);
		
		mgr.RegisterHandler(SysUtil.StringToHash("ClickItemCardExplainMsg"), ClickItemCardExplainMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("Adv4MoreCustomerMsg"), OnAdv4MoreCustomerMsg);
	}

	override internal void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseInstanceMsg"), HandleBtnCloseMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnStartInstanceMsg"), HandleBtnStartMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnShowMenuMsg"), HandleBtnShowMenuMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnShowKitchenMsg"), HandleBtnShowKitchenMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnShowShoppingMsg"), HandleBtnShowShoppingMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CheckKitchenMsg"), HandleCheckKitchenMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("RefreshStorageMsg"), HandleRefreshStorageMsg);
		
		mgr.UnRegisterHandler(SysUtil.StringToHash("ShowBagMsg"), HandleShowBagMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("HideBagMsg"), HandleHideBagMsg);		
		mgr.UnRegisterHandler(SysUtil.StringToHash("InstanceChooseItemMsg"), HandleChooseItemMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleClickItemMsg);
		
		mgr.UnRegisterHandler(SysUtil.StringToHash("ChooseCardMsg"), ChooseCardMsg);	
		mgr.UnRegisterHandler(SysUtil.StringToHash("ChooseCardTargetMsg"), HandleChooseCardTargetMsg);		
		
		mgr.UnRegisterHandler(SysUtil.StringToHash("ClickCardItemMsg"), HandleClickCardItemMsg);
		
		mgr.UnRegisterHandler(SysUtil.StringToHash("GetAdvBuffMsg"), HandleGetAdvBuffMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("ShowShopOperationMsg"), HandleShowShopOperationMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("RefreshUIMsg"), HandleRefreshUIMsg);
		
		mgr.UnRegisterHandler(SysUtil.StringToHash("ShowStatusMsg"), HandleShowStatusMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("ShowHow2AddTimeMsg"), HandleShowHow2AddTimeMsg);
		
		mgr.UnRegisterHandler(SysUtil.StringToHash("ClickItemCardExplainMsg"), ClickItemCardExplainMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("Adv4MoreCustomerMsg"), OnAdv4MoreCustomerMsg);
	}
	
	private void HandleShowBagMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		// Shops at level 3 or below get a locked toast and no bag. Otherwise _int sets bagMode,
		// and the pending highlight is cleared before opening.
		if (instanceCfg.curShop.level <= 3)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_locked"));
			return;
		}
		
		QuickParamMsg quickParam = msg as QuickParamMsg;
		this.bagMode = quickParam._int;
		this.selectedNotConfirmedItemId = 0;
		OpenBag();
	}
	
	/// <summary>
	/// ShowBag is the same wrapper call used here and by the hide and confirm handlers. When a food
	/// or card is already confirmed, it is highlighted again so the bag opens with the current
	/// choice marked and the pending id matching it.
	/// </summary>
	private void OpenBag()
	{
		bShouldOpenBag = false;
		
		if (this.bagMode == 1)
		{
			CallWapperFunction("ShowBag", null);
			
			if (selectedItem != null)
			{
				this.selectedNotConfirmedItemId = selectedItem.id;
				CallWapperFunction("OnBagItemSelected", selectedItem.id);
				CallWapperFunction("ClickFood", null);
			}	
		}
		else if (this.bagMode == 2)
		{
			DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			// Card mode needs the card-use flag. Without it, a toast shows the level from unlock
			// config 20 and the bag is not shown.
			if (!dataSys.viewUser.bUseCardItem)
			{
				UnlockConfig uLock = App.Game.GDHolder.GetFunctionUnlock(20);
				UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_functionUnlock4Level"), uLock.level));
				return;
			}
			
			CallWapperFunction("ShowBag", null);
			
			if (selectedCard != null)
			{
				this.selectedNotConfirmedItemId = selectedCard.id;
				CallWapperFunction("OnBagItemSelected", selectedCard.id);
				CallWapperFunction("ClickCard", null);
			}		
		}
	}
	
	private void HandleHideBagMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		// While guide step 53109 is running, the bag cannot be hidden; the close button has the
		// same check.
		if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 53109)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_finishCurGuideFirst"));
			return;
		}
		
		CallWapperFunction("ShowBag", null);
	}
	
	private void HandleShowStatusMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		// Builds NPC text with each shop effect's name and effect string on its own line, inside
		// one highlight; the trailing [-] closes that highlight. When the dialog finishes,
		// ShowPopularInfo runs.
		string msgStr = "目前本店的经营状态为：";
		BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);
		
		msgStr += GameConfig.highLightColorCode;
		if (buildState.currentShop.effects.Count > 0)
		{
			foreach (PBShopEffect effect in buildState.currentShop.effects)
			{
				OperationConfig oConf = App.Game.GDHolder.GetShopOperationConfig(effect.effectId);
				msgStr += oConf.Name + ":" + UIUtil.GetOperaionEffectString(oConf) + "\n";
			}
			msgStr += "[-]";
		}
		else
		{
			msgStr += "正常[-]";
		}
		UIUtil.ShowNPCDialog(msgStr, GameConfig.childhoodFriendPeopleType, ShowPopularInfo);
	}
	
	private void HandleShowHow2AddTimeMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		// Shows NPC dialog 8015 with no callback.
		UIUtil.ShowNPCDialog(8015, 0, null, 0, false);
	}
	
	private void ShowPopularInfo()
	{
		// A first pass checks whether any popular element takes effect, and nothing is shown when
		// none does. A second pass appends names by category: 1 looks up a dish, 2 an ingredient,
		// 3 a dish category name. A missing dish or ingredient config is logged and left out, and
		// other category values add nothing.
		if (App.Game.World.currentWorldEffect.popularElements.Count > 0)
		{
			bool bHaveTakable = false;
			foreach (Sandbox.Popularity tPopular in App.Game.World.currentWorldEffect.popularElements)
			{
				if (tPopular.bTakeEffect)
				{
					bHaveTakable = true;
				}
			}
			
			if (!bHaveTakable)
			{
				return;
			}
			
			string popularStr = "另外，";
			foreach (Sandbox.Popularity tPopular in App.Game.World.currentWorldEffect.popularElements)
			{
				if (tPopular.bTakeEffect)
				{
					if (tPopular.category == 1)
					{
						DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(tPopular.id);
						if (dishConfig != null)
						{
							popularStr += GameConfig.highLightColorCode + dishConfig.Name + " [-]";
						}
						else
						{
							Logger.LogError("流行元素异常！");
						}
					}
					else if (tPopular.category == 2)
					{
						IngredientConfig iConfig = App.Game.GDHolder.GetIngredientConfig(tPopular.id);
						if (iConfig != null)
						{
							popularStr += GameConfig.highLightColorCode + iConfig.Name + " [-]";
						}
						else
						{
							Logger.LogError("流行元素异常！");
						}
					}
					else if (tPopular.category == 3)
					{
						string catStr = UIUtil.GetDishCategoryName(tPopular.id, false);
						popularStr += GameConfig.highLightColorCode + catStr + " [-]";
					}
				}
			}
			popularStr += " 正在流行哦，尽量想办法提供这些菜品吧";
			UIUtil.ShowNPCDialog(popularStr, GameConfig.childhoodFriendPeopleType);
		}
	}
	
	private void HandleChooseItemMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		// Confirms the highlighted item. HandleChooseCardTargetMsg also calls this with a null
		// msg, which skips the target step and closes the bag.
		BagItemConfig biConfig = App.Game.GDHolder.GetBagItemConfig(this.selectedNotConfirmedItemId);
		if (biConfig == null)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_chooseCardFirst"));
			return;
		}
		
		var isDiffItem = false;
		
		if (bagMode == 1)
		{
			// References are compared, so confirming the same config again keeps isDiffItem false
			// and the earlier card target stays preselected.
			if (selectedItem != biConfig)
			{
				selectedItem = biConfig;
				isDiffItem = true;
			}
		}
		else if (bagMode == 2)
		{
			if (selectedCard != biConfig)
			{
				selectedCard = biConfig;
				isDiffItem = true;
			}
		}
		
		if (bagMode == 1)
		{
			CallWapperFunction("ShowBag", null);
		}
		else if (bagMode == 2)
		{
			// 需要邮件卡片需要弹出指定目标的选项
			if (selectedCard.effectParam2 > 0 && msg != null)
			{
				// A new card starts with no target, so the player has to pick one; the same card
				// preselects the last confirmed target.
				this.selectedNotConfirmedItemTargetId = isDiffItem ? 0 : this.cardTargetId;
				CallWapperFunction("ShowCardTarget", null);
				CallWapperFunction("OnCardTargetSelected", null);
			}
			else
			{
				CallWapperFunction("ShowBag", null);
				
				// 延时卡片的特殊处理
				if (selectedCard.effectParam1 == 6)
				{
					// A card whose effectParam1 is 6 shows its effectParam3 as the wait-time
					// preview; every other card resets the preview to 0.
					CallWapperFunction("InitWaitTime", selectedCard.effectParam3);
				}
				else
				{
					CallWapperFunction("InitWaitTime", 0);
				}
			}
		}
	}
	
	private void HandleChooseCardTargetMsg(GUIMsg msg)
	{
		// Relies on selectedCard having been set by an earlier choose step, because its id picks
		// the slot below.
		if (!this.IsActive)
		{
			return;
		}
		
		// 卡片目标要确认
		if (this.selectedNotConfirmedItemTargetId == 0)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_chooseCardTarget"));
			return;
		}
		
		CallWapperFunction("ShowCardTarget", null);
		this.cardTargetId = this.selectedNotConfirmedItemTargetId;
		
		// The target is stored only in the slot whose id matches the card; a card not in itemCards
		// gets no slot.
		for (int i = 0; i < itemCards.Length; i++)
		{
			if (selectedCard.id == itemCards[i])
			{
				itemCardsTarget[i] = selectedNotConfirmedItemTargetId;
				break;
			}
		}
		
		// Passing null makes HandleChooseItemMsg close the bag instead of reopening the target
		// view.
		HandleChooseItemMsg(null);
		
		CallWapperFunction("RefreshChosenItemCardEffect", null);
	}
	
	private void HandleClickCardItemMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		QuickParamMsg quickParam = msg as QuickParamMsg;
		// Only highlights the clicked target; confirming it is left to HandleChooseCardTargetMsg.
		this.selectedNotConfirmedItemTargetId = quickParam._int;
		CallWapperFunction("OnCardTargetSelected", null);
	}

	private void HandleClickItemMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		QuickParamMsg quickParam = msg as QuickParamMsg;
		var itemId = quickParam._int;
		this.selectedNotConfirmedItemId = itemId;
		CallWapperFunction("OnBagItemSelected", itemId);
		if (bagMode == 1)
		{
			CallWapperFunction("ClickFood", null);
		}
		else if (bagMode == 2)
		{
			// Card 117005 outside shop type 40004 only gets a toast, and the card still stays
			// highlighted and can be confirmed.
			if (App.Game.GDHolder.GetBagItemConfig(this.selectedNotConfirmedItemId).id == 117005 && instanceCfg.curShop.type != 40004)
			{
				UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_nothing2Burn"));// 这不是厨房，试试其他卡片噢
			}
			
			CallWapperFunction("ClickCard", null);
		}
	}
	
	private void ChooseCardMsg(GUIMsg msg)
	{	
		if (!this.IsActive)
		{
			return;
		}

		// _int is a slot index into itemCards, for example 2 selects 117005, and the same index
		// toggles useItemCard.
		var quickParam = msg as QuickParamMsg;
		var index = quickParam._int;
		var itemId = this.itemCards[index];
		var biConfig = App.Game.GDHolder.GetBagItemConfig(itemId);
		
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// When the bag has none of this card, a dialog offers to go to the shop and the slot is
		// left unchanged.
		if (!dataSys.HasBagItem(itemId))
		{
			UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_itemUsedUp"), biConfig.Name), OnConfirmGo2Shop);
			return;
		}

		this.useItemCard[index] = !this.useItemCard[index];
		
		// 如果去除了选择卡片，则不需要显示需要目标的卡片效果了
		if (!this.useItemCard[index])
		{
			this.selectedCard = null;
			CallWapperFunction("UnchosenItemCard", null);
			return;
		}
		
		// A card with effectParam2 above zero needs a target: it becomes the pending item and,
		// when a message is present, the target view opens with no target chosen. Other cards
		// refresh the chosen-card display and effect at once.
		this.selectedCard = biConfig;
		this.selectedNotConfirmedItemId = 0;
		// 需要邮件卡片需要弹出指定目标的选项
		if (this.selectedCard.effectParam2 > 0)
		{
			this.selectedNotConfirmedItemId = this.selectedCard.id;
			
			if (msg != null) 
			{
				this.selectedNotConfirmedItemTargetId = 0;
				CallWapperFunction("ShowCardTarget", null);
				CallWapperFunction("OnCardTargetSelected", null);
				CallWapperFunction("RefreshChosenItemCard", null);
			}
		}
		else
		{
			CallWapperFunction("RefreshChosenItemCard", null);
			CallWapperFunction("RefreshChosenItemCardEffect", null);
		}
	}
	
	private void OnConfirmGo2Shop()
	{
		// Leaves this frame for the main UI, opened at page 0 on the grocery market.
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.InstanceDetail);
		MainUIFrame.Instance.startPageIndex = 0;
		MainUIFrame.Instance.startMarketIndex = Market.ShopType.grocery;
		App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
	}

	private void HandleBtnShowMenuMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		// The menu lists the shop that ShopBrowserFrame has selected: the shop of this day.
		ShopBrowserFrame.Instance.SelectedShop = (App.Game.GameStateMgr.ActiveState as BuildState).currentShop;
		App.Game.GUIFrameMgr.Active(GUIFrameID.ShopMenuFrame);
	}

	private void HandleRefreshStorageMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		CallWapperFunction("InitLowStorage", null);
	}

	private void HandleCheckKitchenMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		// Opens the shop browser on page 2; HandleShowShopOperationMsg opens page 3.
		ShopBrowserFrame.Instance.startPageIndex = 2;
		App.Game.GUIFrameMgr.Active(GUIFrameID.ShopBrowserFrame);
	}
	
	private void HandleShowShopOperationMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		ShopBrowserFrame.Instance.startPageIndex = 3;
		App.Game.GUIFrameMgr.Active(GUIFrameID.ShopBrowserFrame);
	}
	
	private void HandleRefreshUIMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		RefreshInstanceData();
	}

	/// <summary>
	/// Registered, but it does nothing beyond the active check; HandleBtnShowShoppingMsg is the
	/// same.
	/// </summary>
	private void HandleBtnShowKitchenMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
	}
	
	private void HandleBtnShowShoppingMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
	}

	private void HandleBtnCloseMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		// During guide step 53109 the frame cannot be closed.
		if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 53109)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_finishCurGuideFirst"));
			return;
		}
		
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.InstanceDetail);
		App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
	}
	
	private void HandleBtnStartMsg(GUIMsg msg)
	{
		if (!this.IsActive)
		{
			return;
		}
		
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		
		// A shop with no dishes on its menu cannot start.
		if (buildState.currentShop.dishesOnMenu.Count == 0)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cafeHasNoDish"));
			return;
		}
		
		// Without stamina for the day, no food or card is used up below.
		if (!dataSys.IsAnyStemina())
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notEnoughtEnergy"));
			return;
		}
		
		if (this.selectedItem != null)
		{
			// The food's regional value is doubled for the role's favorite food, so 10 becomes 20.
			// It is added to the instance time, and then the item is removed, recorded as eaten,
			// and daily task 15 is advanced by 1.
			var addedTime = selectedItem.GetRegionalFoodEffectValue();
			if (selectedItem.id == dataSys.viewUser.myRole.favoriteFood)
			{
				addedTime *= 2;
			}
			instanceCfg.ModifyDailyInstanceTime(buildState.currentShop, addedTime);
			dataSys.RemoveItemInBag(selectedItem.id);

			dataSys.RecordNewFoodEaten(selectedItem.id);
			
			dataSys.UpdateDailyTaskStatus(15, 1);
		}

		// effectParam1 2 or 3 changes the customer order at the slot's target index by
		// effectParam3, 6 changes the wait time by effectParam3, and 1 only advances daily task
		// 16. Each toggled card that has a config is removed from the bag whatever its effect.
		for (var i = 0; i < this.useItemCard.Length; ++i)
		{
			if (this.useItemCard[i])
			{
				var itemId = this.itemCards[i];
				var biConfig = App.Game.GDHolder.GetBagItemConfig(itemId);
				if (biConfig != null)
				{
					if (biConfig.effectParam1 == 2 || biConfig.effectParam1 == 3)
					{
						var selectIndex = itemCardsTarget[i];
						instanceCfg.ModifyDailyInstanceCustomerOrder(selectIndex, biConfig.effectParam3);
					}
					else if (biConfig.effectParam1 == 6)
					{
						instanceCfg.ModifyWaitTime(biConfig.effectParam3);
					}
					else if (biConfig.effectParam1 == 1)
					{
						dataSys.UpdateDailyTaskStatus(16, 1);
					}
					
					dataSys.RemoveItemInBag(biConfig.id);
				}
			}
		}
		
		// Card choices are copied into BattleState for the round the stamina check above allows.
		for (int i = 0; i < itemCards.Length; ++i )
		{
				BattleState.currentCardItemId[i] = useItemCard[i];
				BattleState.currentCardItemTarget[i] = itemCardsTarget[i];
		}

		// Everything above has already been applied and the items removed before this point; the
		// stamina for it was checked first.
		if (dataSys.CostStemina(1))
		{
			BattleState.currentBattleType = BattleState.BattleType.BattleType_Daily;
			BattleState.currentShop = buildState.currentShop;
			App.Game.GUIFrameMgr.DeActive(GUIFrameID.InstanceDetail);
			
			UIUtil.DarkScreenByScreenAnim();
			App.TimeClock.SetTimer(1, SwithToBattleAfterTime);
			
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 11, App.Game.World.GetDateTimeNumber());
			
			bShowAdv4MoreCustomer = false;

			TDGAMission.OnBegin(App.Game.World.GetDateTimeString());
		}
	}

	public int GetCardItemTargetById(int itemId)
	{
		// Returns the slot index of itemId in itemCards, not its target: 117007 gives 0 and 117005
		// gives 2. An id not in the array also gives 0, the same as the first slot.
		for (int i = 0; i < InstanceDetailFrame.instance.itemCards.Length; i++)
		{
			if (InstanceDetailFrame.instance.itemCards[i] == itemId)
			{
				return i;
			}
		}
		return 0;
	}

	private void SwithToBattleAfterTime()
	{
		// Runs from the timer set at start; switches to battle and ends any guide still in
		// progress.
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		buildState.SwitchToBattleState();
		if (App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			App.Game.NewbieGuideMgr.FinishWholeGuides();
		}
	}

	private void CheckInstanceStatus()
	{
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		
		var name = App.Game.World.GetDateTimeString();
		
		var foundExist = false;
		
		// Adds a zero-star history entry named by the date string unless one with that name
		// already exists, so each day is entered once.
		foreach (ShopInstanceStatus status in buildState.currentShop.instanceHistory)
		{
			if (status.instanceName == name)
			{
				foundExist = true;
				break;
			}
		}
		
		if (!foundExist)
		{
			ShopInstanceStatus status = new ShopInstanceStatus();
			status.instanceName = name;
			status.stars = 0;
			
			buildState.currentShop.instanceHistory.Add(status);
		}
	}

    public void OnAdv4MoreCustomerMsg(GUIMsg msg)
    {
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Picks and stores a random buff and builds the offer text. It also marks the day as
        // asked; when the dialog completes, OnCompleteDialog asks for confirmation to watch the
        // ad.
        this.advBuffCfg = App.Game.GDHolder.GetRandomAdvBuff();
        var suggestion = UIUtil.GetOperaionEffectString(this.advBuffCfg);
        string msgStr = "老板，请看看我司的市场推广活动 " + GameConfig.highLightColorCode;
        msgStr += this.advBuffCfg.Name + ": " + suggestion + "[-] ";
        msgStr = msgStr == null ? "" : msgStr;
        
        dataSys.viewUser.bTrainOrAdvAskedToday = true;
        
        UIUtil.ShowNPCDialog(msgStr, GameConfig.foodAssoPeopleType, OnCompleteDialog);
    }
    
    override public void OnActivated()
    {
        base.OnActivated();
        
        // Reopens the bag when a reopen was requested while the frame was away.
        if (bShouldOpenBag)
        {
            OpenBag();
        }
        
        App.Game.NewbieGuideMgr.Check2ActivateGuide(GUIFrameID.InstanceDetail);
        
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The ad button needs the recruit and daily-task flags and no days left before the next
        // buff ad. Then Dice(30) must succeed with the ad loaded, or the button must already have
        // been shown since the last round started.
        if (dataSys.viewUser.bRecruit && dataSys.viewUser.bDailyTasks && dataSys.viewUser.dayLeft4NextBuffAdv == 0)
        {
            if (((Sandbox.World.Dice(30) && AdsMgr.instance.IsAdLoaded("instanceBuff")) || bShowAdv4MoreCustomer))
            {
                bShowAdv4MoreCustomer = true;
                CallWapperFunction("ShowAdv4MoreCustomerBtn", null);
            }
        }
    }

    private void OnCompleteDialog()
    {
        var suggestion = UIUtil.GetOperaionEffectString(advBuffCfg);
        UIUtil.ShowCommonDialog("观看广告获得效果 " + GameConfig.highLightColorCode + suggestion + "[-]，继续么？", OnConfirmAdv, OnCancelAdv);
    }
    
    private void OnConfirmAdv()
    {
        // Only asks AdsMgr to show the reward ad; the buff itself is applied in
        // HandleGetAdvBuffMsg.
        AdsMgr.instance.TryShowRewardAd("instanceBuff");
    }

    private void OnCancelAdv()
    {
        
    }
    
    private void HandleGetAdvBuffMsg(GUIMsg msg)
    {
        if (!this.IsActive)
        {
            return;
        }
        
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_gotBuff") + UIUtil.GetOperaionEffectString(advBuffCfg));

        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Setting the days left to 1 stops OnActivated from offering the button while the value is
        // nonzero. The buff is added to the shop with 1 as its second argument, the instance is
        // rebuilt from the shop, and the UI is refreshed and user data saved.
        dataSys.viewUser.dayLeft4NextBuffAdv = 1;
        
        BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
        buildState.currentShop.AddEffect(this.advBuffCfg, 1);
        this.instanceCfg.ModifyDailyInstance(buildState.currentShop);
        
        CallWapperFunction("RefreshUI", null);
        
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }
    
    private void ClickItemCardExplainMsg(GUIMsg msg)
    {
        if (!this.IsActive)
        {
            return;
        }

        // Asks the wrapper to show the card explanation panel.
        CallWapperFunction("ShowItemCardExplain", null);
    }
}
