/*
 * Runs a seven-slot daily sign-in reward panel. On each activation it rebuilds a reward table.
 * When the claim message arrives, it picks the entry for the player's current sign-in count, marks
 * that count as claimed, grants mana, money or a bag item, and saves. SignInRewardWrapper reads
 * the table through the static instance to place reward effects, and the frame reaches that
 * wrapper by method name through CallWapperFunction, for RefreshUI and GetRewardVfx. Claim state
 * lives in the user data's signinRewardGotStatus dictionary, keyed by the absolute sign-in count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SignInRewardFrame : GUIFrame
{
	/// <summary>
	/// Set only by the first frame constructed; the wrapper reads rewards through it.
	/// </summary>
	public static SignInRewardFrame instance;
	/// <summary>
	/// One entry per slot: days 1 to 6 for the first six slots and day 0 for the seventh, matching
	/// signInDays % 7.
	/// </summary>
	public List<Reward> rewards = new List<Reward>();
    public SignInRewardFrame(int id)
        : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = true;
		bFadeBeforeActive = false;
		needResBarType = ENeedResBarType.eNotNeed;
        if (instance == null) instance = this;
    }

    public override void Active()
    {
        base.Active();
		// Rebuilt on every activation, so the IAP flag and the role's favorite food are read fresh
		// each time.
		InitReward();		
    }

	/// <summary>
	/// Fills rewards with seven entries in the order day 1 to 6, then day 0. Only the first and
	/// last amounts differ between the branches: 10 and 20 with IAP enabled, 50 and 50 without.
	/// Type 2 is paid as mana by HandleGetRewardMsg, and the larger types are looked up as bag
	/// items.
	/// </summary>
	internal void InitReward()
	{
		// Cleared first so repeated activations do not append a second set of seven entries.
		rewards.Clear();			
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		Reward reward;
		if(App.Game.IsIAPEnabled)
		{
			reward = new Reward();
	        reward.day = 1;
	        reward.type = 2;
	        reward.count = 10;
			rewards.Add(reward);
			
			reward = new Reward();
	        reward.day = 2;
	        reward.type = 114003;
	        reward.count = 1;
	        rewards.Add(reward);
	
	        reward = new Reward();
	        reward.day = 3;
	        reward.type = 115001;
	        reward.count = 1;
	        rewards.Add(reward);
			
			reward = new Reward();
	        reward.day = 4;
	        reward.type = 117001;
	        reward.count = 1;
	        rewards.Add(reward);

	        reward = new Reward();
	        reward.day = 5;
	        reward.type = 115002;
	        reward.count = 1;
	        rewards.Add(reward);
			
			reward = new Reward();
	        reward.day = 6;
	        // This slot gives one unit of the player's role favoriteFood, so its item depends on
	        // save data.
	        reward.type = dataSysUser.viewUser.myRole.favoriteFood;
	        reward.count = 1;
	        rewards.Add(reward);
			
			reward = new Reward();
	        // Day 0 is the seventh slot: a sign-in count of 7, 14 or 21 gives key 0.
	        reward.day = 0;
	        reward.type = 2;
	        reward.count = 20;
	        rewards.Add(reward);

			return;
		}		

        // Without IAP, the first and last slots pay 50 instead of 10 and 20.
        reward = new Reward();
        reward.day = 1;
        reward.type = 2;
        reward.count = 50;
        rewards.Add(reward);

        reward = new Reward();
        reward.day = 2;
        reward.type = 114003;
        reward.count = 1;
        rewards.Add(reward);

        reward = new Reward();
        reward.day = 3;
        reward.type = 115001;
        reward.count = 1;
        rewards.Add(reward);

        reward = new Reward();
        reward.day = 4;
        reward.type = 117001;
        reward.count = 1;
		rewards.Add(reward);

        reward = new Reward();
        reward.day = 5;
        reward.type = 115002;
        reward.count = 1;
        rewards.Add(reward);

        reward = new Reward();
		reward.day = 6;
		reward.type = dataSysUser.viewUser.myRole.favoriteFood;
        reward.count = 1;
		rewards.Add(reward);

        reward = new Reward();
        reward.day = 0;
        reward.type = 2;
        reward.count = 50;
        rewards.Add(reward);
		
	}


    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        // Message names go through SysUtil.StringToHash, and UnRegisterHandlers must pass the same
        // names and handlers.
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseMsg"), HandleBtnCloseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("GetRewardMsg"), HandleGetRewardMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseMsg"), HandleBtnCloseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("GetRewardMsg"), HandleGetRewardMsg);
    }

	public void RefreshUI()
	{
		CallWapperFunction("RefreshUI",null);
	}

    private void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // The main UI's top area is refreshed before closing, and its red dots only when the main
        // UI frame is active.
        MainUIFrame.Instance.RefreshTopOfPage2();
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            MainUIFrame.Instance.RefreshRedDots();
        }
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.SignInRewardFrame, false);
    }

    private void HandleGetRewardMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// signInDays is both the claim key and, modulo 7, the slot selector: 9 gives key_day 2,
		// and 14 gives key_day 0.
		int idx = dataSysUser.viewUser.signInDays;
		try
		{
			//签到次数从1开始
	        bool bGot = false;
			// A missing key leaves bGot false, so an unclaimed count goes on to be granted.
			dataSysUser.viewUser.signinRewardGotStatus.TryGetValue(idx,out bGot);
	        if (bGot)
	        {
	            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_alreadyGot"));
	            // This return leaves before the saves at the end, so a repeated claim writes
	            // nothing.
	            return;
	        }

			// The server date, not the device clock, is stored as the sign-in date.
			dataSysUser.viewUser.signInYear = dataSysUser.serverDt.Year;
	        dataSysUser.viewUser.signInMonth = dataSysUser.serverDt.Month;
	        dataSysUser.viewUser.signInDay = dataSysUser.serverDt.Day;
			dataSysUser.viewUser.bNewSaveFirstDay = false;

			Reward reward = null;
			int key_day = idx % 7;
			string str = "";

			// Linear search in which the first entry whose day matches key_day wins.
			foreach (Reward _reward in rewards)
			{
				str+= "day:" + _reward.day + "\n";
				if(_reward.day == key_day)
				{
					reward = _reward;
					break;
				}
			}

	        // The count is marked claimed before the grant runs, so an exception during the grant
	        // still leaves it marked.
	        if (dataSysUser.viewUser.signinRewardGotStatus.ContainsKey(idx))
	        {
	            dataSysUser.viewUser.signinRewardGotStatus[idx] = true;
	        }
	        else {
	            dataSysUser.viewUser.signinRewardGotStatus.Add(idx, true);
	        }

	        //领取奖励
	        if (reward.type == 1)
	        {
	            // Type 1 pays money and type 2 pays mana, and both ask the wrapper to play its
	            // effect for key_day.
	            dataSysUser.MakeMoney(reward.count);
				CallWapperFunction("GetRewardVfx",key_day);
	        }
	        else if (reward.type == 2)
	        {
	            dataSysUser.MakeMana(reward.count);
				CallWapperFunction("GetRewardVfx",key_day);
	        }
	        else if (reward.type > 0)
	        {
	            // Any other positive type is treated as a bag item id. The unlock notification
	            // list is reset to hold just this item. The item is added to the bag only when
	            // GetBagItemConfig finds it, and without a config the notice still shows, with no
	            // name set.
	            UnlockNotificationFrame.Instance.unlockFunctions.Clear();
	            UnlockConfig unlockConfig = new UnlockConfig();
	            unlockConfig.type = 5;
	            BagItemConfig itemCfg = App.Game.GDHolder.GetBagItemConfig(reward.type);
	            if (itemCfg != null)
	            {
	                unlockConfig.name = itemCfg.Name;
	            }
	            unlockConfig.functionId = reward.type;
	            unlockConfig.level = 1;
	            UnlockNotificationFrame.Instance.unlockFunctions.Add(unlockConfig);
	            UnlockNotificationFrame.Instance.bPendingReturn = false;
	            App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);

	            if (itemCfg != null)
	            {
	                dataSysUser.AddBagItem(reward.type, reward.count);
	            }

	        }

			CallWapperFunction("RefreshUI",null);
		}
		catch(System.Exception e)
		{
			// Any exception in the claim is shown to the player, with the day number and stack
			// trace, instead of propagating.
			UIUtil.ShowCommonDialog("第" + idx + "天签到异常: " + e.Message + " " + e.StackTrace);
		}



        // These saves run after both a success and a caught failure, so the claimed flag and date
        // are persisted either way.
        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

    }

    /// <summary>
    /// Plain data for one slot: the day key, the reward type and the amount.
    /// </summary>
    public class Reward {
        public int day;
        public int type;
        public int count;
    }
}
