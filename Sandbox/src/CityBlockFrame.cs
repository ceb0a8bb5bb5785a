/*
 * Drives the city-block screen by registering handlers for UI messages and routing them. Most
 * handlers forward work to the wrapper by function name through CallWapperFunction. The rest send
 * building actions to other frames or to a game-state switch. The static fields blockToShowDetail
 * and currentBuildingIdToShowDetail hold the block and building being viewed:
 * HandleGo2CityBlockMsg sets the block before the scene switch, selecting a building sets the id,
 * and closing or unselecting resets the id to -1. Opening a shop is a chain of dialog callbacks
 * that ends in shop creation once the user data reports a change. Switching scenes fades to dark
 * and finishes on a half-second timer.
 */
using Sandbox;
using UnityEngine;

public class CityBlockFrame : GUIFrame
{
	/// <summary>
	/// Shop type picked in the new-shop list, stored by HandleShopTypeSelectedMsg and read by the
	/// confirmation, rent and creation steps that follow.
	/// </summary>
	public static int newShopType;
	/// <summary>
	/// Read by HandleShoppingMsg for police and hospital buildings to choose between opening
	/// DatingAtBuildingFrame and showing a toast.
	/// </summary>
	public static bool bSpecialStatusPeopleHere;

	/// <summary>
	/// Item config whose id and Name HandleGetAdvBagItemMsg uses when granting the bag item.
	/// </summary>
	private BagItemConfig advBagItemCfg;

	/// <summary>
	/// Block whose buildings and residents are shown; it is static, so every reader shares the
	/// value set in HandleGo2CityBlockMsg.
	/// </summary>
	public static CityBlock blockToShowDetail = null;
	/// <summary>
	/// -1 means no building is selected; values of 0 or more are building ids passed to GetBuilding
	/// and to the wrapper. The block-list and options handlers do nothing while this is 0 or more.
	/// </summary>
	public static int currentBuildingIdToShowDetail = -1;

	/// <summary>
	/// Turns off scene blur and the show animation, and asks for the resource bar.
	/// </summary>
	public CityBlockFrame(int id) : base(id)
	{
		this.needBlurScene = false;
		this.haveShowAnimation = false;
		this.needResBarType = ENeedResBarType.eNeed;
	}

	/// <summary>
	/// Refills the NPC list when a building is still selected. Then it logs every resident of
	/// blockToShowDetail with the id of their home building and the names of their parents, spouse,
	/// children, siblings and lovers. Relatives held as id lists are resolved through
	/// World.GetCharacterByID.
	/// </summary>
	public override void Active()
	{
		base.Active();
		if (currentBuildingIdToShowDetail>=0)
		{
			CallWapperFunction("InitNPCInBuildingList", currentBuildingIdToShowDetail);
		}

		Logger.Log("================");
		for( int i = 0; i < blockToShowDetail.residentList.Count; i++)
		{
			Logger.Log("---------");
			int characterId = blockToShowDetail.residentList[i];
			Sandbox.Character character = App.Game.World.GetCharacterByID(characterId);
			Logger.Log(character.GetFullName() + " live at house " + character.homeLocation.buildingID);
			if(character.Mother != null)
			{
				Logger.Log("母亲： " + character.Mother.GetFullName());
			}
			if (character.Father != null)
			{
				Logger.Log("父亲： " + character.Father.GetFullName());
			}
			if (character.Spouse != null)
			{
				Logger.Log("配偶： " + character.Spouse.GetFullName());
			}
			if (character.children != null)
			{
				foreach (int it in character.children) {
					Sandbox.Character child = App.Game.World.GetCharacterByID (it);
					Logger.Log ("子女： " + child.GetFullName ());
				}
			}
			if (character.siblings != null)
			{
				foreach (int it in character.siblings) {
					Sandbox.Character sibling = App.Game.World.GetCharacterByID (it);
					Logger.Log ("手足： " + sibling.GetFullName ());
				}
			}
			if (character.lovers != null)
			{
				foreach (int it in character.lovers) {
					Sandbox.Character lover = App.Game.World.GetCharacterByID (it);
					Logger.Log ("情人： " + lover.GetFullName ());
				}
			}
		}
		Logger.Log("================");
	}

	/// <summary>
	/// The as-cast yields null for any state other than ViewOtherState, so the weather is refreshed
	/// only while viewing another user. During the newbie guide it asks the wrapper to run the
	/// pending guide step.
	/// </summary>
	public override void OnActivated()
	{
		base.OnActivated();
		ViewOtherState viewOtherState = App.Game.GameStateMgr.ActiveState as ViewOtherState;
		if (viewOtherState != null)
		{
			viewOtherState.RefreshWeather();
		}
		if (App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			CallWapperFunction("PendingDoNextNBStep", null);
		}
	}

	private void OnCancelAdv()
	{
	}

	/// <summary>
	/// Sets dayLeft4NextBagItemAdv to 5, adds one advBagItemCfg item to the bag and shows a toast
	/// with the item's name.
	/// </summary>
	private void HandleGetAdvBagItemMsg(GUIMsg msg)
	{
		if (!IsActive)
			return;
		
		DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		userSys.viewUser.dayLeft4NextBagItemAdv = 5;
		userSys.viewUser.AddItemInBag(advBagItemCfg.id, 1);
		UIUtil.ShowToast("获得了 " + advBagItemCfg.Name);
	}

	/// <summary>
	/// Each key is the SysUtil.StringToHash of the message name. UnRegisterHandlers must pass the
	/// same names and methods so that each handler is removed.
	/// </summary>
	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		mgr.RegisterHandler(SysUtil.StringToHash("CloseUIMsg"), HandleBtnCloseCityMapMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("SelectBuildingMsg"), HandleSelectBuildingMsgMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("UnselectBuildingMsg"), HandleUnselectBuildingMsgMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnGotoBuildingMsg"), HandleGotoBuildingMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnOpenNewShopMsg"), HandleOpenNewShopMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnRefreshMapTileMsg"), HandleRefreshMapTileMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnShowBlocks"), HandleBtnShowBlocksMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("Go2CityBlock"), HandleGo2CityBlockMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnShoppingMsg"), HandleShoppingMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnShowOptions"), HandleBtnShowOptionsMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("ShowBuildingNameMsg"), HandleShowBuildingNameMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnSwitchBar"), HandleBtnSwitchBarMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("ConfirmShopTypeMsg"), HandleConfirmShopTypeMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("ShopTypeSelectedMsg"), HandleShopTypeSelectedMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("GetAdvBagItemMsg"), HandleGetAdvBagItemMsg);
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CloseUIMsg"), HandleBtnCloseCityMapMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("SelectBuildingMsg"), HandleSelectBuildingMsgMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("UnselectBuildingMsg"), HandleUnselectBuildingMsgMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnGotoBuildingMsg"), HandleGotoBuildingMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnOpenNewShopMsg"), HandleOpenNewShopMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnRefreshMapTileMsg"), HandleRefreshMapTileMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnShowBlocks"), HandleBtnShowBlocksMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("Go2CityBlock"), HandleGo2CityBlockMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnShoppingMsg"), HandleShoppingMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnShowOptions"), HandleBtnShowOptionsMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("ShowBuildingNameMsg"), HandleShowBuildingNameMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnSwitchBar"), HandleBtnSwitchBarMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("ConfirmShopTypeMsg"), HandleConfirmShopTypeMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("ShopTypeSelectedMsg"), HandleShopTypeSelectedMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("GetAdvBagItemMsg"), HandleGetAdvBagItemMsg);
	}

	/// <summary>
	/// Gets the selected building from blockToShowDetail and acts on its type, tested in this
	/// order: mall, library, police, hospital, giantShop, villa or apartment. Only after those does
	/// shopType above 0 open MarketFrame, so a mall with a shopType above 0 still opens the
	/// slot-machine frame.
	/// </summary>
	private void HandleShoppingMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		CityBuilding building = blockToShowDetail.GetBuilding(currentBuildingIdToShowDetail);
		DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 86, 0);
		if (building.buildingType == CityBuildingType.mall)
		{
			this.DoTigerMachine();
		}
		else if (building.buildingType == CityBuildingType.library)
		{
			MarketFrame.Instance.shopBuilding=building;
			App.Game.GUIFrameMgr.Active(GUIFrameID.MarketFrame);
		}
		else if (building.buildingType == CityBuildingType.police)
		{
			// When the flag is unset, a toast is shown and this frame stays open.
			if (bSpecialStatusPeopleHere)
			{
				App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityBlockFrame, false);
				App.Game.GUIFrameMgr.Active(GUIFrameID.DatingAtBuildingFrame);
			}
			else
			{
				UIUtil.ShowToast("目前没有人被羁押");
			}
		}
		else if (building.buildingType == CityBuildingType.hospital)
		{
			if (bSpecialStatusPeopleHere)
			{
				App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityBlockFrame, false);
				App.Game.GUIFrameMgr.Active(GUIFrameID.DatingAtBuildingFrame);
			}
			else
			{
				UIUtil.ShowToast("目前没有人在住院治疗");
			}
		}
		else if (building.buildingType == CityBuildingType.giantShop)
		{
			// LaborMarketFrame gets the building before it is activated, and this frame is closed
			// afterwards.
			LaborMarketFrame.Instance.shopBuilding=building;
			App.Game.GUIFrameMgr.Active(GUIFrameID.LaborMarketFrame);
			App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityBlockFrame, false);
		}
		else if (building.buildingType == CityBuildingType.villa || building.buildingType == CityBuildingType.apartment)
		{
			// For example, 9000 cash shows the player's own line, 20000 shows dialog 8016, and
			// 500000 or more matches neither branch, so nothing is shown.
			if (userSys.viewUser.myCompany.cash < 10000.0)
			{
				UIUtil.ShowNPCDialog("算了，我现在肯定买不起", userSys.viewUser.myRole.id, (CommonDlg.ProcessConfirm)null, 0,true);
			}
			else if (userSys.viewUser.myCompany.cash < 500000.0)
			{
				if (building.buildingType == CityBuildingType.villa)
				{
					UIUtil.ShowNPCDialog(8016, 0, (CommonDlg.ProcessConfirm)null, 0, false);
				}
				else
				{
					UIUtil.ShowNPCDialog(8016, 0, (CommonDlg.ProcessConfirm)null, 0, false);
				}
			}
		}
		else if (building.shopType > 0)
		{
			MarketFrame.Instance.shopBuilding=building;
			App.Game.GUIFrameMgr.Active(GUIFrameID.MarketFrame);
		}
	}

	/// <summary>
	/// Only opens TigerMachineFrame; the mall branch is its one caller.
	/// </summary>
	private void DoTigerMachine()
	{
		App.Game.GUIFrameMgr.Active(GUIFrameID.TigerMachineFrame);
	}

	/// <summary>
	/// Forwards to the wrapper without the IsActive check that the other handlers make.
	/// </summary>
	private void HandleRefreshMapTileMsg(GUIMsg msg)
	{
		CallWapperFunction("RefreshMapTiles", null);
	}

	private void HandleBtnCloseCityMapMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		CallWapperFunction("HideAllList", null);
		// Clearing the id before leaving means a later Active call skips InitNPCInBuildingList.
		CityBlockFrame.currentBuildingIdToShowDetail = -1;
		this.SwitchToMainMode();
		if (App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 83, 0);
	}

	/// <summary>
	/// Fades to dark, then after 0.5 seconds SwithToMainAfterTime pushes waiting state 5 and
	/// switches to state 2, loading "main".
	/// </summary>
	public void SwitchToMainMode()
	{
		App.Game.GUIFrameMgr.FadeInDarkScreen();
		App.TimeClock.SetTimer(0.5f, new Clock.TimeOverHandle(SwithToMainAfterTime));
	}

	private void SwithToMainAfterTime()
	{
		App.Game.GameStateMgr.PushWaitingState(5, new BuildStateParam());
		App.Game.GameStateMgr.SwitchTo(2, new LoadingStateParam("main", 5, true));
	}

	private void HandleOpenNewShopMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		Logger.Log("open new shop");
		this.OnPressRent();
	}

	/// <summary>
	/// Shows dialog 8004 from the building's owner with the rent from GetNewShopRent as its number.
	/// Confirming calls OnConsiderRent, which opens the shop-type list.
	/// </summary>
	private void OnPressRent()
	{
		DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		int rent = userSys.GetNewShopRent();
		CityBuilding building = blockToShowDetail.GetBuilding(currentBuildingIdToShowDetail);
		UIUtil.ShowNPCDialog(8004, building.owner, new CommonDlg.ProcessConfirm(OnConsiderRent),rent,true);
	}

	/// <summary>
	/// Hides the type list, then asks for confirmation with a message giving the shop name, monthly
	/// rent and newShopCost. Each number is wrapped in highLightColorCode and closed by "[-]".
	/// Confirming runs OnConfirmRent, and cancelling has no callback.
	/// </summary>
	private void HandleConfirmShopTypeMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		CallWapperFunction("ShowNewShopTypes", false);
		DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		int rent = userSys.GetNewShopRent();
		ShopConfig shopCfg = App.Game.GDHolder.GetShopConfig(CityBlockFrame.newShopType);
		UIUtil.ShowCommonDialog(string.Concat(new object[]
		{
		    "开设新的",
		    shopCfg.name,
		    "，除了每月缴纳房租",
		    GameConfig.highLightColorCode,
		    rent,
		    "[-]，还需要投入装修资金 ",
		    GameConfig.highLightColorCode,
		    shopCfg.newShopCost,
		    "[-]， 想好了么？"
		}), new CommonDlg.ProcessConfirm(OnConfirmRent), (CommonDlg.ProcessCancel)null);
	}

	private void HandleShopTypeSelectedMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// The message must be a QuickParamMsg carrying the type in _int. The wrapper gets the same
		// value to refresh the list.
		int shoptype = (msg as QuickParamMsg)._int;
		newShopType = shoptype;
		CallWapperFunction("RefreshNewShopTypes", shoptype);
	}

	private void OnConsiderRent()
	{
		CallWapperFunction("ShowNewShopTypes", true);
	}

	/// <summary>
	/// Returns early when CheckEnoughMoney fails for newShopCost. Otherwise it shows owner dialog
	/// 8005, whose confirm calls OpenNewShop; no money is spent at this step.
	/// </summary>
	private void OnConfirmRent()
	{
		ShopConfig shopCfg = App.Game.GDHolder.GetShopConfig(CityBlockFrame.newShopType);
		DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		if (!userSys.CheckEnoughMoney(shopCfg.newShopCost))
		{
			return;
		}
		CityBuilding building = blockToShowDetail.GetBuilding(currentBuildingIdToShowDetail);
		UIUtil.ShowNPCDialog(8005, building.owner, new CommonDlg.ProcessConfirm(OpenNewShop), 0,true);
	}

	/// <summary>
	/// The cost spent is looked up from newShopType again at this point, not taken from the
	/// confirmation text.
	/// </summary>
	private void OpenNewShop()
	{
		ShopConfig shopCfg = App.Game.GDHolder.GetShopConfig(CityBlockFrame.newShopType);
		DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The shop is created only in the dataChanged callback, once the server has taken the cost.
		userSys.dataChanged += OnUseMoneyDone4NewShop;
		userSys.TryUseMoney(shopCfg.newShopCost);
	}

	/// <summary>
	/// Creates the shop for newShopType under the config name and copies the created shop's name
	/// and type onto the selected building. It then marks the building as a player shop that is no
	/// longer idle for player use, and refreshes the NPC list and building label in the wrapper.
	/// </summary>
	private void OnUseMoneyDone4NewShop()
	{
		ShopConfig shopCfg = App.Game.GDHolder.GetShopConfig(CityBlockFrame.newShopType);
		DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		userSys.Check2ShowNewAchievementNotification(6, 1, 0);
		PBViewShop viewShop = userSys.CreateNewShop(CityBlockFrame.newShopType, false, shopCfg.name);
		CityBuilding building = blockToShowDetail.GetBuilding(currentBuildingIdToShowDetail);
		building.name = viewShop.name;
		building.shopType = viewShop.type;
		building.bIdleForPlayerUse = false;
		building.bPlayerShop = true;
		CallWapperFunction("InitNPCInBuildingList", currentBuildingIdToShowDetail);
		CallWapperFunction("RefreshBuildingName", building);
		UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_newShop"), (CommonDlg.ProcessConfirm)null);
	}

	/// <summary>
	/// Advances the guide if one is running, closes this frame, opens DatingAtBuildingFrame and
	/// writes log entry 85.
	/// </summary>
	private void HandleGotoBuildingMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		if (App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
		DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityBlockFrame, false);
		App.Game.GUIFrameMgr.Active(GUIFrameID.DatingAtBuildingFrame);
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 85, 0);
	}

	/// <summary>
	/// HideAllList runs first in both cases. A negative id hides the building info. Otherwise it
	/// fills the NPC list for that id, plays snd_cityEvent and writes log entry 84.
	/// </summary>
	private void HandleSelectBuildingMsgMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		QuickParamMsg qmsg=msg as QuickParamMsg;
		currentBuildingIdToShowDetail = qmsg._int;
		CallWapperFunction("HideAllList", null);
		if (currentBuildingIdToShowDetail < 0)
		{
			CallWapperFunction("HideBuildingInfo", null);
		}
		else
		{
			CallWapperFunction("InitNPCInBuildingList",qmsg._int);
			App.SndMgr.Play("snd_cityEvent", false, 1f, false);
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 84, 0);
		}
	}

	/// <summary>
	/// Resetting the id to -1 lets the block-list and options buttons work again.
	/// </summary>
	private void HandleUnselectBuildingMsgMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		CallWapperFunction("HideBuildingInfo", null);
		currentBuildingIdToShowDetail = -1;
	}

	/// <summary>
	/// The guide advances only when the list is actually shown, that is, when no building is
	/// selected.
	/// </summary>
	private void HandleBtnShowBlocksMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		if (currentBuildingIdToShowDetail >= 0)
		{
			return;
		}
		if (App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
		CallWapperFunction("ShowBlockList", null);
	}
	
	/// <summary>
	/// Looks up the block by the id in _int within city 0 and stores it, then fades and switches to
	/// the city-block scene. If no block is found, an error is logged and null is stored.
	/// </summary>
	private void HandleGo2CityBlockMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		CallWapperFunction("ShowBlockList", null);
		QuickParamMsg qmsg = (msg as QuickParamMsg);
		CityBlock cb = App.Game.World.GetCityByID(0).GetBlockByID(qmsg._int);
		if(cb == null)
		{
			Logger.LogError("无法找到city block, id: " + qmsg._int);
			
		}
		blockToShowDetail = cb;
		if (App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 821, 0);
		this.SwitchToCityMode();
	}

	private void HandleBtnShowOptionsMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		if (currentBuildingIdToShowDetail >= 0)
		{
			return;
		}
		CallWapperFunction("ShowOptions", null);
	}

	/// <summary>
	/// Passes the building index from _int to the wrapper's ShowBuildingName.
	/// </summary>
	private void HandleShowBuildingNameMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		int index = (msg as QuickParamMsg)._int;
		CallWapperFunction("ShowBuildingName", index);
	}

	/// <summary>
	/// Asks the wrapper's SwithBottomBarVisible to change the bottom bar's visibility.
	/// </summary>
	private void HandleBtnSwitchBarMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		CallWapperFunction("SwithBottomBarVisible", null);
	}

	/// <summary>
	/// Same fade-and-timer pattern as SwitchToMainMode. After 0.5 seconds SwithToCityAfterTime
	/// closes CityMapsFrame, pushes waiting state 7 and switches to state 2, loading "cityBlock".
	/// </summary>
	public void SwitchToCityMode()
	{
		App.Game.GUIFrameMgr.FadeInDarkScreen();
		App.TimeClock.SetTimer(0.5f, new Clock.TimeOverHandle(SwithToCityAfterTime));
	}

	private void SwithToCityAfterTime()
	{
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityMapsFrame, false);
		App.Game.GameStateMgr.PushWaitingState(7, new BuildStateParam());
		App.Game.GameStateMgr.SwitchTo(2, new LoadingStateParam("cityBlock", 7, true));
	}
}
