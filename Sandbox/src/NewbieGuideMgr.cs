/*
 * Runs the game's step-by-step tutorials. Each guide id in NgDic maps to an ordered list of
 * NewbieGuideBlock steps, built from table rows by InitNBG or generated at run time for buying
 * ingredients, stocking ingredients and dish recipes. ActiveGuides makes a guide current, or
 * queues it behind the running one, and NextStep starts its steps one at a time; the click checks
 * call NextStep when the player touches the active step's target, and a step advances only while
 * the game's active state matches its StateId. After the last step, FinishWholeGuides records the
 * guide in the user's NBGStatusDic, saves and starts any queued guide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OdinSerializer;

public class NewbieGuideMgr
{
    /// <summary>
    /// Zero-based index of the running step in CurrentNewbieGuideList. -1 means no step has
    /// started, so the next NextStep begins at step 0; FinishWholeGuides is where it goes back to
    /// -1.
    /// </summary>
    public int ActiveIndex = -1;

    /// <summary>
    /// Id of the running guide, or 0 when none; Check2ActivateGuide looks for a new guide only
    /// while this is 0.
    /// </summary>
    public int CurrentNewbieGuideGid;
    public bool IsCurrentNewbieGuideDone;
    public bool Force;

    /// <summary>
    /// One-slot queue: a guide asked for while another runs is kept here and started by
    /// FinishWholeGuides, and a second request before then replaces the first.
    /// </summary>
    public int NextNewbieGuideGid;

    /// <summary>
    /// Guide id to its steps in order. The first step's fields (bOnlyOnce, active4UI, frameID,
    /// tabID, cafeLevel) stand for the whole guide in IsGuideDone and Check2ActivateGuide.
    /// </summary>
    public Dictionary<int, List<NewbieGuideBlock>> NgDic = new Dictionary<int, List<NewbieGuideBlock>>();

    public NewbieGuideBlock ActiveNewbieGuide;


    /// <summary>
    /// Steps of the running guide, taken by reference from NgDic; null means no guide is current,
    /// which is what HasNewGuide tests.
    /// </summary>
    public List<NewbieGuideBlock> CurrentNewbieGuideList;
    /// <summary>
    /// When false, Update and ActiveGuides do nothing; FinishWholeGuides resets it from the user's
    /// bGuideEnabled setting when bGuideFromUIHelp is set.
    /// </summary>
    public bool bEnable = true;



    public bool bGuideFromUIHelp = false;


    public bool bTakeOutNBPlayed = false;
    public bool bComboNBPlayed = false;
    public bool bDailyTaskPlayed = false;
    public bool bSkillIntroPlayed = false;

    public bool bPhonePlayed = false;

    public bool bBarginPlayed = false;
    public bool bCustomerQueuePlayed = false;
    public bool bNewShopPlayed = false;
    public bool bAssignShopEmployee = false;
    public bool bPopularPlayed = false;
    public bool bTempEmployeePlayed = false;
    public bool bTigerMachinePlayed = false;
    public bool bBakeryPlayed = false;
    public bool bDishFailedPlayed = false;
    public bool bSkillbookPlayed = false;
    public bool bMoreQueuePlayed = false;
    public bool bFifthDayPlayed = false;
    public bool bEatBeforeInstancePlayed = false;
    public bool bBookStorePlayed = false;
    public bool bUseTeaBookPlayed = false;
    public bool bSwitchShopPlayed = false;
    public bool bChangeShopQueuePlayed = false;
    public bool bMonthReportPlayed = false;
    public bool bUpgradeTeaPotPlayed = false;
    public bool bBuyMilkPlayed = false;
    public bool bBookStorePart2Played = false;
    public bool bAchievePlayed = false;
    public bool bCheckStoragePlayed = false;
    public bool bUseDishBookPlayed = false;
    public bool bSetBlackTeaFirstDayPlayed = false;
    public bool bHelpMoneyPlayed = false;

    public int currentTutorialObjectId = 0;

    /// <summary>
    /// Ticks only the active step, and only while guides are enabled and the current guide has not
    /// finished.
    /// </summary>
    public void Update()
    {
        if (!bEnable)
            return;
        if (!IsCurrentNewbieGuideDone)
        {
            if(ActiveNewbieGuide!=null)
                ActiveNewbieGuide.Update();
        }
    }

    //执行某个新手引导
    public void ActiveGuides(int gid)
    {
        if (!bEnable)
            return;
        // An unknown id is only logged, so a guide must be registered through InitNBG or one of
        // the Init...NBG builders before it is activated.
        if (NgDic.ContainsKey(gid))
        {
            if (CurrentNewbieGuideList == null)
            {
                SetCurrentGuides(gid);
            }
            else if (gid == CurrentNewbieGuideGid)
            {
                SetCurrentGuides(gid);
            }
            else
            {
                // A different guide waits here until the running one finishes.
                NextNewbieGuideGid = gid;
            }
            if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
            {
                MainUIFrame.Instance.RefreshResBarBuyBtn();

            }


        }
        else
        {
            Logger.LogError("错误！试图执行一个不存在的引导项：" + gid);
        }
    }
    private void SetCurrentGuides(int gid)
    {
        CurrentNewbieGuideGid = gid;
        CurrentNewbieGuideList = NgDic[gid];
        IsCurrentNewbieGuideDone = false;
        Force = true;
        // Step 0 starts here only if ActiveIndex is still -1; otherwise NextStep continues from
        // the kept index.
        TryStartStep();

        //for debug
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add(gid.ToString(), "1");
        TalkingDataGA.OnEvent("开始引导 " + Application.version, dic);

        //app log
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, (int)UserLogMgr.LogType.forced_guide_start, gid);
    }

    public void TryStartStep()
    {
        if (HasNewGuide)
            NextStep();
    }

    public void NextStep()
    {
        // Nothing happens once the guide is done or when no guide is current, so a late click
        // after FinishWholeGuides cannot restart steps.
        if (IsCurrentNewbieGuideDone || CurrentNewbieGuideList == null || CurrentNewbieGuideList.Count == 0)
            return;
        if (ActiveIndex == -1)
        {
            ActivateGuide(0);
        }
        else if (ActiveIndex == CurrentNewbieGuideList.Count - 1)
        {
            if (ActiveNewbieGuide.StateId == App.Game.GameStateMgr.ActiveState.ID)
            {
                FinishWholeGuides();
            }
        }
        else
        {
            // Advancing likewise waits for the active game state to match the step's StateId, so a
            // click in another state does not skip ahead.
            if (ActiveNewbieGuide.StateId == App.Game.GameStateMgr.ActiveState.ID)
            {
                ActivateGuide(ActiveIndex + 1);
            }
        }
        // For guides 53201 and 53202, from the third step (ActiveIndex 2) on, the main UI's tabs
        // are limited with DisableTabs(3); FinishWholeGuides restores them with RecoverTabs.
        if (CurrentNewbieGuideGid == 53201 || CurrentNewbieGuideGid == 53202)
        {
            if (ActiveIndex > 1)
            {
                MainUIFrame.Instance.DisableTabs(3);//引导时只显示菜单
            }
        }


    }
    private void ActivateGuide(int activeIndex)
    {
        Logger.LogYellow(activeIndex.ToString() + "############################################");
        // The previous step is exited before the new one starts, so at most one block is running
        // at a time.
        FinishCurrentGuide();
        ActiveIndex = activeIndex;
        ActiveNewbieGuide = CurrentNewbieGuideList[ActiveIndex];
        ActiveNewbieGuide.Start();

        //for debug
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // The analytics key joins the guide id and the zero-based step, e.g. guide 52050 at its
        // fourth step gives "52050, step:3".
        string det = CurrentNewbieGuideGid + ", step:" + activeIndex;
        dic.Add(det, "1");
        TalkingDataGA.OnEvent("引导步骤 " + Application.version, dic);

        //app log
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, (int)UserLogMgr.LogType.forced_guide_detail, activeIndex);
        Logger.LogNewbieGuide("active guide " + ActiveIndex + ", " + ActiveNewbieGuide.str_Comment);
    }
    //有新的引导
    public bool HasNewGuide
    {
        get
        {
            return CurrentNewbieGuideList != null;
        }
    }
    //正在引导
    public bool IsDoingGuide
    {
        get
        {
            return CurrentNewbieGuideList != null && ActiveNewbieGuide != null;
        }
    }

    /// <summary>
    /// True while the running guide's active step has pass type 5.
    /// </summary>
    public bool IsDongGuideOfExclusiveClick
    {
        get
        {
            return CurrentNewbieGuideList != null && ActiveNewbieGuide != null && ActiveNewbieGuide.PassType == 5;
        }
    }
    /// <summary>
    /// Same test for pass type 8, the type the click checks treat as a drag onto dragTargetName.
    /// </summary>
    public bool IsDongGuideOfExclusiveDrag
    {
        get
        {
            return CurrentNewbieGuideList != null && ActiveNewbieGuide != null && ActiveNewbieGuide.PassType == 8;
        }
    }

    /// <summary>
    /// Only the scenario id is copied into the block; a null config leaves the block unchanged.
    /// </summary>
    public void SetTextAndModel(NewbieGuideBlock Ng, GuideDetailConf Conf)
    {
        if (Conf == null)
            return;
        Ng.StoryGid = Conf.scenarioId;
    }

    private void FinishCurrentGuide()
    {
        // Exit runs once and the reference is cleared, so a second call does nothing.
        if (ActiveNewbieGuide != null)
        {
            ActiveNewbieGuide.Exit();
            ActiveNewbieGuide = null;
        }
    }

    //引导结束
    public void FinishWholeGuides()
    {
        // Marks the guide finished in the user's NBGStatusDic, adding the entry or overwriting it;
        // IsGuideDone reads this for once-only guides.
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!dataUser.viewUser.NBGStatusDic.ContainsKey(CurrentNewbieGuideGid))
        {
            dataUser.viewUser.NBGStatusDic.Add(CurrentNewbieGuideGid, true);
        }
        else
        {
            dataUser.viewUser.NBGStatusDic[CurrentNewbieGuideGid] = true;
        }
        // 53201 and 53202 count as one guide: finishing either marks both done.
        if (CurrentNewbieGuideGid == 53201)
        {
            if (!dataUser.viewUser.NBGStatusDic.ContainsKey(53202))
            {
                dataUser.viewUser.NBGStatusDic.Add(53202, true);
            }
            else
            {
                dataUser.viewUser.NBGStatusDic[53202] = true;
            }
        }
        else if (CurrentNewbieGuideGid == 53202)
        {
            if (!dataUser.viewUser.NBGStatusDic.ContainsKey(53201))
            {
                dataUser.viewUser.NBGStatusDic.Add(53201, true);
            }
            else
            {
                dataUser.viewUser.NBGStatusDic[53201] = true;
            }
        }
        // Guide 52046 saves, then grants 5000 coins through TryAddMoney and shows a dialog with
        // the amount formatted into the sys_hint_getMoney text; the save that follows this block
        // stores the new balance as well.
        if (CurrentNewbieGuideGid == 52046)
        {
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

            int help = 5000;

            dataUser.TryAddMoney(help, GameConfig.CoinWay.cw_newbieGuideHelp);

            UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_getMoney"), help), null);
        }
        //temporary patch 20170914 save after guide

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
		// When bGuideFromUIHelp is set, bEnable goes back to the user's bGuideEnabled setting.
		if(bGuideFromUIHelp)
			App.Game.NewbieGuideMgr.bEnable = dataUser.viewUser.bGuideEnabled;

        //for debug
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add(CurrentNewbieGuideGid.ToString(), "1");
        TalkingDataGA.OnEvent("結束引导 " + Application.version, dic);

        // Exits the last step and marks the guide done so Update stops ticking it; ActiveIndex -1
        // lets the next guide start at step 0.
        FinishCurrentGuide();
        IsCurrentNewbieGuideDone = true;
        ActiveIndex = -1;
        Logger.LogNewbieGuide("@guideProgress"+ CurrentNewbieGuideGid);
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            MainUIFrame.Instance.RefreshResBarBuyBtn();
            if(CurrentNewbieGuideGid == 53201 || CurrentNewbieGuideGid == 53202)
            {
                MainUIFrame.Instance.RecoverTabs();
            }
        }
        // The list and id are cleared before the queued guide is activated, so ActiveGuides takes
        // the SetCurrentGuides branch instead of queueing it again; the slot is emptied only after
        // that call.
        CurrentNewbieGuideList = null;
        CurrentNewbieGuideGid = 0;
        if (NextNewbieGuideGid != 0)
        {
            ActiveGuides(NextNewbieGuideGid);
            NextNewbieGuideGid = 0;
        }
    }

    /// <summary>
    /// Drops the running guide without marking it done. ActiveIndex steps back by one and
    /// ActiveNewbieGuide is kept, so when the guide is activated again NextStep moves forward onto
    /// the hidden step: hiding at step 3 leaves ActiveIndex 2, and the restart exits and starts
    /// step 3 again.
    /// </summary>
    public void HideCurrentGuides()
    {
        CurrentNewbieGuideList = null;
        CurrentNewbieGuideGid = 0;
        if (ActiveIndex > 0)
        {
            ActiveIndex--;
        }

    }
    /// <summary>
    /// With pType 0 the step passes when its target name contains the clicked name as a substring
    /// (target "btn_max_bg" matches a click on "btn_max"), or, for a pass-type-8 step, when
    /// dragTargetName contains it. With a nonzero pType only a step of exactly that type can pass:
    /// type 10 passes on any name, a step without a target passes on any click, and otherwise the
    /// same substring test applies. Returns true whenever NextStep was called, even if NextStep did
    /// not advance.
    /// </summary>
    public static bool CheckNewbieGuide(string name, int pType =0)
    {
        bool isSpecificType = (pType == 0 ? false : true);
        if (App.Game.NewbieGuideMgr.ActiveNewbieGuide != null)//当前有引导进行中
        {
            string nameTarget = App.Game.NewbieGuideMgr.ActiveNewbieGuide.mArrow.mNameTarget;
            if (!isSpecificType)
            {
                if (nameTarget != null && (nameTarget.Contains(name)))//判断被点击物体是否与引导目标一致
                {
                    App.Game.NewbieGuideMgr.NextStep();
                    return true;
                }
                else if (App.Game.NewbieGuideMgr.ActiveNewbieGuide.PassType == 8 && App.Game.NewbieGuideMgr.ActiveNewbieGuide.dragTargetName.Contains(name))//检测是否为拖拽引导
                {
                    App.Game.NewbieGuideMgr.NextStep();
                    return true;
                }
            }
            else
            {
                int type = App.Game.NewbieGuideMgr.ActiveNewbieGuide.PassType;
                if (type == pType)
                {
                    if(type == 10)//npc
                    {
                        App.Game.NewbieGuideMgr.NextStep();
                        return true;
                    }
                    //变换类型
                    if (nameTarget == null)
                    {//直接点击
                        App.Game.NewbieGuideMgr.NextStep();
                        return true;
                    }
                    else if (nameTarget!=null && (nameTarget.Contains(name)))//判断被点击物体是否与引导目标一致
                    {
                        App.Game.NewbieGuideMgr.NextStep();
                        return true;
                    }
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Instance variant that needs an exact, case-sensitive match instead of a substring, and does
    /// nothing unless IsDoingGuide holds.
    /// </summary>
    public bool CheckNewBieGuide(string name)
    {
        if (!IsDoingGuide)
            return false;
        if (App.Game.NewbieGuideMgr.ActiveNewbieGuide != null)//当前有引导进行中
        {
			string nameTarget = App.Game.NewbieGuideMgr.ActiveNewbieGuide.mArrow.mNameTarget;
            if (nameTarget != null)
            {
                Logger.LogYellow("target is " + nameTarget + ", click at " + name);
            }
            if (nameTarget!=null && nameTarget.Equals(name))//判断被点击物体是否与引导目标一致
            {
                App.Game.NewbieGuideMgr.NextStep();
                return true;
            }
            else if (App.Game.NewbieGuideMgr.ActiveNewbieGuide.PassType == 8 && App.Game.NewbieGuideMgr.ActiveNewbieGuide.dragTargetName.Equals(name))//检测是否为拖拽引导
            {
                App.Game.NewbieGuideMgr.NextStep();
                return true;
            }
        }
        return false;
    }
    
    #region 动态NBG
    /// <summary>
    /// Registers a guide from table rows, one block per row in row order. An id already present is
    /// logged and left as it was; the run-time builders below replace their ids instead.
    /// </summary>
    public void InitNBG(int Gid, List<GuideDetailConf> detailConfs)
    {
        if (NgDic.ContainsKey(Gid))
        {
            Logger.LogError("Error! Try to init newbie guide with id " + Gid + " which already exist");
            return;
        }
        //从表中读取数据
        List<NewbieGuideBlock> detailList = new List<NewbieGuideBlock>();
        foreach (var item in detailConfs)
        {
            NewbieGuideBlock ng = new NewbieGuideBlock();
            // Unlike the generated guides, table rows supply the frame, tab, cafe level,
            // dark-screen and once-only values.
            ng.SetParameters(item.passType, item.active4UI, item.frameID, item.tabID, item.comment, item.gameStateId, item.nameTarget1, item.scenarioId, "", item.nameTarget2,0,item.cafeLevel,item.bDarkScreen,item.bOnlyOnce);
            detailList.Add(ng);            
        }

        NgDic.Add(Gid, detailList);
    }

    /// <summary>
    /// True only for a registered guide whose first step is once-only and whose id is recorded true
    /// in NBGStatusDic; guides that may repeat always report false, so Check2ActivateGuide can
    /// start them again.
    /// </summary>
    public bool IsGuideDone(int gid)
    {
        bool ret = false;

        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!NgDic.ContainsKey(gid))
            return false;
        if (!NgDic[gid][0].bOnlyOnce)
            return false;
        if (!dataUser.viewUser.NBGStatusDic.ContainsKey(gid))
        {
            ret = false;
        }
        else
        {
            ret = dataUser.viewUser.NBGStatusDic[gid];
        }

        return ret;
    }
    /// <summary>
    /// With no guide running, starts the first guide in NgDic's enumeration order whose first step
    /// is active4UI for this frameId and tabId, whose cafeLevel is 0 (any level) or equals the
    /// player's, and that is not done, returning true if one started. With a guide running, returns
    /// true when its current step belongs to this frame and tab. A frameId of 0 or less returns
    /// false.
    /// </summary>
    public bool Check2ActivateGuide(int frameId,int tabId =-1)
    {
        bool isActived = false;
        
        if (frameId <= 0)
            return false;
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int cafeLevel = dataUser.GetPlayerCafeLevelForGuide();
        if (CurrentNewbieGuideGid == 0)
        {
            foreach (int item in NgDic.Keys)
            {

                if (NgDic[item][0].active4UI && NgDic[item][0].frameID == frameId && NgDic[item][0].tabID == tabId)
                {
                    if (NgDic[item][0].cafeLevel == 0 || NgDic[item][0].cafeLevel == cafeLevel)
                    {
                        if (!IsGuideDone(item))
                        {
                            // Guide 53103 is passed over unless UIPosterMgr's currentPosterIdx is
                            // 0, and the scan goes on to later guides.
                            if(item == 53103)
                            {
                                if(UIPosterMgr.Instance.currentPosterIdx != 0)
                                {
                                    continue;
                                }
                            }
                            // Before guide 52112 starts, one of bag item 117007 is added if the
                            // player has none, so the item is in the bag when the guide begins.
                            if(item == 52112)//顶一下年终赞助商相关的海报强制出现
                            {
                                if(!dataUser.HasBagItem(117007))
                                {
                                    dataUser.AddBagItem(117007, 1);
                                }
                            }
                            ActiveGuides(item);
                            isActived = true;
                            // At most one guide is started per call.
                            break;
                        }
                    }                   
                }
            }
        }
        else if (frameId > 0 && CurrentNewbieGuideGid > 0)
        {
            // ActiveIndex picks the step being shown, so the check follows the guide as it moves
            // between frames; active4UI is still read from the first step.
            if (NgDic[CurrentNewbieGuideGid][0].active4UI && NgDic[CurrentNewbieGuideGid][ActiveIndex].frameID == frameId && NgDic[CurrentNewbieGuideGid][ActiveIndex].tabID == tabId)
            {
                return true;
            }
        }
            
        return isActived;
    }
    #endregion

    #region 生成食材引导内容
    /// <summary>
    /// Rebuilds guide 70001 for one ingredient on each call, replacing any earlier version. With no
    /// config for the ingredient the method returns after the removal, leaving no 70001 guide. A
    /// guide already running keeps its old list, which CurrentNewbieGuideList still references.
    /// </summary>
    public void InitBuyIngredientlNBG(int ingedientId)
    {
        int gid = 70001;
        if (NgDic.ContainsKey(gid))
        {
            NgDic.Remove(gid);
        }
        //从表中读取数据
        List<NewbieGuideBlock> detailList = new List<NewbieGuideBlock>();
        IngredientConfig _config = App.Game.GDHolder.GetIngredientConfig(ingedientId);
        if (_config == null)
        {
            return;
        }
        // index numbers the step comments from 1, so "step1" is the step at ActiveIndex 0.
        int index = 1;

        NewbieGuideBlock ng = new NewbieGuideBlock();
        // In InitNBG's argument order these are pass type 2, no UI trigger, frame 0, tab -1 and
        // game state 5; the five steps differ only in target: "mf_tab1", the ingredient's name,
        // "btn_max_bg", "btn_add2cart_bg", then "btn_confirmBuy_bg".
        ng.SetParameters(2, false, 0, -1, "step" + index, 5, "mf_tab1", 0, "", "");
        index++;
        detailList.Add(ng);

        ng = new NewbieGuideBlock();
        ng.SetParameters(2, false, 0, -1, "step" + index, 5, _config.name, 0, "", "");
        index++;
        detailList.Add(ng);

        ng = new NewbieGuideBlock();
        ng.SetParameters(2, false, 0, -1, "step" + index, 5, "btn_max_bg", 0, "", "");
        index++;
        detailList.Add(ng);

        ng = new NewbieGuideBlock();
        ng.SetParameters(2, false, 0, -1, "step" + index, 5, "btn_add2cart_bg", 0, "", "");
        index++;
        detailList.Add(ng);


        ng = new NewbieGuideBlock();
        ng.SetParameters(2, false, 0, -1, "step" + index, 5, "btn_confirmBuy_bg", 0, "", "");
        index++;
        detailList.Add(ng);

        NgDic.Add(gid, detailList);
    }
    #endregion

    #region 生成食材(过库)引导内容
    /// <summary>
    /// Rebuilds guide 70002 the same way in three steps: "btn_kitchen", the first idle slot for the
    /// ingredient's kind, then the ingredient's name; as with 70001, a missing config leaves the id
    /// unregistered.
    /// </summary>
    public void InitSetIngredientlNBG(int ingedientId)
    {
        int gid = 70002;
         if (NgDic.ContainsKey(gid))
        {
            NgDic.Remove(gid);
        }
        //从表中读取数据
        List<NewbieGuideBlock> detailList = new List<NewbieGuideBlock>();
        IngredientConfig _config = App.Game.GDHolder.GetIngredientConfig(ingedientId);
        if (_config == null)
        {
            return;
        }
        int index = 1;

        NewbieGuideBlock ng = new NewbieGuideBlock();
        ng.SetParameters(2, false, 0, -1, "step" + index, 5, "btn_kitchen", 0, "", "");
        index++;
        detailList.Add(ng);
        ng = new NewbieGuideBlock();
        // Kinds 1, 2 and 3 pick the tea, fruit or misc slot; any other kind keeps target as it was
        // set here.
        string target = "";
        if(_config.kind==1)
            target = "teaSlot1Idle";
        else if (_config.kind == 2)
            target = "fruitSlot1Idle";
        else if (_config.kind == 3)
            target = "miscSlot1Idle";
        ng.SetParameters(2, false, 0, -1, "step" + index, 5, target, 0, "", "");
        index++;
        detailList.Add(ng);

        ng = new NewbieGuideBlock();
        ng.SetParameters(2, false, 0, -1, "step" + index, 5, _config.name, 0, "", "");
        index++;
        detailList.Add(ng);

        NgDic.Add(gid, detailList);
    }
    #endregion

    #region 生成做法配方引导序列图
    /// <summary>
    /// 生成做法配方引导序列图
    /// </summary>
    public void InitDishTutorialNBG(int dishId)
    {
        // Rebuilds guide 52050 from a dish's recipe, replacing any earlier version; a missing dish
        // config leaves it unregistered. Its steps use game state 6 and true for the dark-screen
        // argument, and the eleventh argument carries the dish, ingredient or equipment id of the
        // step.
        int gid = 52050;

        if (NgDic.ContainsKey(gid))
        {
            NgDic.Remove(gid);
        }
        //从表中读取数据
        List<NewbieGuideBlock> detailList = new List<NewbieGuideBlock>();
        DishConfig config = App.Game.GDHolder.GetDishConfig(dishId);
        if (config == null)
        {
            return;
        }

        int index = 1;
        // The guide opens with a pass-type-5 step that has no target, plays scenario 1998 and
        // carries the dish id.
        NewbieGuideBlock ng = new NewbieGuideBlock();

        //npc step头step
        ng.SetParameters(5, false, 0, -1, "step" + index, 6, "", 1998, "", "", dishId, 0, true);
        index++;
        detailList.Add(ng);

        // Recipe steps with neither an ingredient nor equipment add nothing. Example: one
        // ingredient of kind below 4, then an ordinary time-limited equipment, yields six steps:
        // the opening type 5, the ingredient's type 7, the equipment's type 7, a type 9, the
        // closing type 5 and the final type 8, commented "step1" to "step6".
        foreach (var _step in config.steps)
        {
            if (_step.ingredientID != 0 || _step.equipmentID != 0)
            {
                if (_step.ingredientID > 0)
                {
                    IngredientConfig _subIng = App.Game.GDHolder.GetIngredientConfig(_step.ingredientID);
                    // Ingredients of kind 4 and up have their own dish recipe expanded inline:
                    // each of its ingredients or equipment gives a type 7 step followed by a type
                    // 9 step, then one type 7 step targets the semi-finished item's name and
                    // carries the outer ingredient's id.
                    if (_subIng.kind < 4)
                    {
                        ng = new NewbieGuideBlock();
                        ng.SetParameters(7, false, 0, -1, "step" + index, 6, _subIng.name, 1997, "", "", _subIng.id, 0, true);
                        index++;
                        detailList.Add(ng);
                    }
                    else
                    {
                        //从数据库中拿到半成品
                        int seimDish = App.Game.GDHolder.GetSeimDishForIngredient(_step.ingredientID);
                        DishConfig _seimConfig = App.Game.GDHolder.GetDishConfig(seimDish);
                        if (_seimConfig != null)
                        {
                            foreach (var _seimStep in _seimConfig.steps)
                            {
                                if (_seimStep.ingredientID != 0 || _seimStep.equipmentID != 0)
                                {
                                    if (_seimStep.ingredientID > 0)
                                    {
                                        IngredientConfig _subSubIng = App.Game.GDHolder.GetIngredientConfig(_seimStep.ingredientID);
                                        if (_subSubIng != null)
                                        {
                                            ng = new NewbieGuideBlock();
                                            ng.SetParameters(7, false, 0, -1, "step" + index, 6, _subSubIng.name, 1997, "", "", _subSubIng.id, 0, true);
                                            index++;
                                            detailList.Add(ng);
                                            ng = new NewbieGuideBlock();
                                            ng.SetParameters(9, false, 0, -1, "step" + index, 6, "", 0, "", "", 0, 0, true);
                                            index++;
                                            detailList.Add(ng);
                                        }
                                    }
                                    else if (_seimStep.equipmentID > 0)
                                    {
                                        EquipmentConfig _seimEquip = App.Game.GDHolder.GetEquipConfig(_seimStep.equipmentID);
                                        if (_seimEquip != null)
                                        {
                                            ng = new NewbieGuideBlock();
                                            // Equipment targets are the equipment name with "1"
                                            // appended, here and for top-level equipment.
                                            ng.SetParameters(7, false, 0, -1, "step" + index, 6, _seimEquip.name + "1", 1997, "", "", _seimEquip.id, 0, true);
                                            index++;
                                            detailList.Add(ng);
                                            ng = new NewbieGuideBlock();
                                            ng.SetParameters(9, false, 0, -1, "step" + index, 6, "", 0, "", "", 0, 0, true);
                                            index++;
                                            detailList.Add(ng);
                                        }
                                    }
                                }
                            }
                            //半成品自身
                            ng = new NewbieGuideBlock();
                            ng.SetParameters(7, false, 0, -1, "step" + index, 6, _seimConfig.name, 1997, "", "", _subIng.id, 0, true);
                            index++;
                            detailList.Add(ng);
                        }
                    }
                }
                else if (_step.equipmentID > 0)
                {
                    EquipmentConfig _equip = App.Game.GDHolder.GetEquipConfig(_step.equipmentID);
                    // Equipment 22011 is handled apart: a step for equipment 22013 comes first
                    // with scenario 0, and 22011 itself gets a type 9 and a type 7 step only when
                    // the recipe step is time-limited, so without a time limit it adds no step of
                    // its own.
                    if (_step.equipmentID == 22011)
                    {
                        EquipmentConfig _extraEquip = App.Game.GDHolder.GetEquipConfig(22013);
                        if (_extraEquip != null)
                        {
                            ng = new NewbieGuideBlock();
                            ng.SetParameters(7, false, 0, -1, "step" + index, 6, _extraEquip.name + "1", 0, "", "", _extraEquip.id, 0, true);
                            index++;
                            detailList.Add(ng);
                        }
                        if (_step.bTimeLimit)
                        {
                            ng = new NewbieGuideBlock();
                            ng.SetParameters(9, false, 0, -1, "step" + index, 6, "", 0, "", "", 0, 0, true);
                            index++;
                            detailList.Add(ng);
                            ng = new NewbieGuideBlock();
                            ng.SetParameters(7, false, 0, -1, "step" + index, 6, _equip.name + "1", 0, "", "", _equip.id, 0, true);
                            index++;
                            detailList.Add(ng);
                        }
                    }
                    else if (_equip != null)
                    {
                        ng = new NewbieGuideBlock();
                        ng.SetParameters(7, false, 0, -1, "step" + index, 6, _equip.name + "1", 1997, "", "", _equip.id, 0, true);
                        index++;
                        detailList.Add(ng);
                        // A time limit adds a type 9 step after the equipment's step.
                        if (_step.bTimeLimit)
                        {
                            ng = new NewbieGuideBlock();
                            ng.SetParameters(9, false, 0, -1, "step" + index, 6, "", 0, "", "", 0, 0, true);
                            index++;
                            detailList.Add(ng);
                        }
                    }
                }
            }
        }

        //npc step尾step
        ng = new NewbieGuideBlock();
        // Closing pass-type-5 step without a target, playing scenario 1999.
        ng.SetParameters(5, false, 0, -1, "step" + index, 6, "", 1999, "", "", 0, 0, true);
        index++;
        detailList.Add(ng);

        //最终产物
        ng = new NewbieGuideBlock();
        // The last step is pass type 8, the type the click checks treat as a drag: it targets the
        // final product's name, with "BarArea" as the second target.
        ng.SetParameters(8, false, 0, -1, "step" + index, 6, config.GetFinalSemiName(), 0, "", "BarArea", 0, 0, true);
        index++;
        detailList.Add(ng);

        // Logs each generated step's comment, pass type and target so the built sequence can be
        // checked.
        foreach (var i in detailList)
        {
            Logger.Log(i.str_Comment + "  passType:" + i.PassType + " target:" + i.mArrow.mNameTarget);
        }
        NgDic.Add(gid, detailList);

    }
    #endregion

}
