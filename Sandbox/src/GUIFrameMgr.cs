/*
 * Owns one object for every registered frame and opens or closes frames by id. Start builds all
 * the frames from the table and registers their message handlers with the shared GUIMsgMgr once,
 * so the handlers stay registered while a frame is closed. Active loads the prefab, instantiates
 * it under "UI Root", adds a resource bar when the frame asks for one, sets IsActive, calls the
 * frame's Active, and queues the frame so that the next Update calls OnActivated. DeActive clears
 * the flag, removes the frame from the queue and lets the frame destroy its Root. Shutdown closes
 * every frame, then unregisters the handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every frame once at Start from the id table below and registers its handlers, then
/// shows and hides frames by id. Active instantiates the frame's prefab ("UI/" + prefab name) under
/// "UI Root", adds the resource bar under its "TopArea" when the frame asks for one, and calls the
/// frame's Active, then its OnActivated on the next update.
/// </summary>
public class GUIFrameMgr
{
    /// <summary>
    /// Pairs the single frame object with the name of its prefab under Resources/UI. The frame
    /// object outlives every Root that is instantiated from the prefab.
    /// </summary>
    class FrameEntry
    {
        public GUIFrame frame;
        public string prefab;
    }

    Dictionary<int, FrameEntry> frames = new Dictionary<int, FrameEntry>();
    /// <summary>
    /// Frames opened since the last Update and still waiting for OnActivated. DeActive removes a
    /// frame from here, so a frame closed before the next Update never gets OnActivated.
    /// </summary>
    List<GUIFrame> waitingForActivated = new List<GUIFrame>();
    /// <summary>
    /// Holds the ids that were open at the last StoreFrame call. It is cleared and refilled only
    /// there.
    /// </summary>
    List<int> storedFrames = new List<int>();
    GUIMsgMgr guiMsgMgr = new GUIMsgMgr();
    AccwizMgr accwizMgr = new AccwizMgr();

    public GUIMsgMgr GUIMsgMgr
    {
        get { return guiMsgMgr; }
    }

    public AccwizMgr AccwizMgr
    {
        get { return accwizMgr; }
    }

    /// <summary>
    /// The height of the screen in the UI's virtual pixels.
    /// </summary>
    public int AdjuestedScreenHeight
    {
        get
        {
            GameObject uiRoot = GameObject.Find("UI Root");
            UIRoot root = uiRoot == null ? null : uiRoot.GetComponent<UIRoot>();
            // With a UIRoot, the result is its manualHeight whatever the device: a manualHeight of
            // 720 on a 1080-pixel display gives 720. Without "UI Root" or its UIRoot, the real
            // pixel height is returned.
            return root == null ? Screen.height : (int)root.manualHeight;
        }
    }

    /// <summary>
    /// The frame is created at once, and its id is passed in so that frame.ID matches its key. A
    /// second Add for the same id replaces the first entry, and the replaced frame's handlers are
    /// never registered.
    /// </summary>
    void Add(int id, Func<int, GUIFrame> create, string prefab)
    {
        FrameEntry entry = new FrameEntry();
        entry.frame = create(id);
        entry.prefab = prefab;
        frames[id] = entry;
    }

    /// <summary>
    /// Every frame constructor runs here, before any prefab exists, so Root is null until the
    /// frame's first Active.
    /// </summary>
    public void Start()
    {
        Add(GUIFrameID.AccwizFrame, id => new AccwizFrame(id), "AccwizFrame");
        Add(GUIFrameID.AchievementFrame, id => new AchievementFrame(id), "AchievementFrame");
        Add(GUIFrameID.BagFrame, id => new BagFrame(id), "BagFrame");
        Add(GUIFrameID.BagItemDetailFrame, id => new BagItemDetailFrame(id), "BagItemDetailFrame");
        Add(GUIFrameID.BargainFrame, id => new BargainFrame(id), "BargainFrame");
        Add(GUIFrameID.BattleResultFrame, id => new BattleResultFrame(id), "BattleResultFrame");
        Add(GUIFrameID.BattleUIFrame, id => new BattleUIFrame(id), "EmbattleUI");
        Add(GUIFrameID.BuyItemFrame, id => new BuyItemFrame(id), "BuyItemFrame");
        Add(GUIFrameID.CafeStarResultFrame, id => new CafeStarResultFrame(id), "CafeStarResultFrame");
        Add(GUIFrameID.CafeUpgradeFrame, id => new CafeUpgradeFrame(id), "CafeUpgradeFrame");
        Add(GUIFrameID.ChallengeFrame, id => new ChallengeFrame(id), "ChallengeFrame");
        Add(GUIFrameID.CheckEmployeeFrame, id => new CheckEmployeeFrame(id), "CheckEmployeeFrame");
        Add(GUIFrameID.CheckFoodFrame, id => new CheckFoodFrame(id), "CheckFoodFrame");
        Add(GUIFrameID.CheckShopFrame, id => new CheckShopFrame(id), "CheckShopFrame");
        Add(GUIFrameID.ChefContestFrame, id => new ChefContestFrame(id), "ChefContestFrame");
        Add(GUIFrameID.CirleScreenClipAnim, id => new CircleScreenClipFrame(id), "CirleScreenClipAnim");
        Add(GUIFrameID.CityBlockFrame, id => new CityBlockFrame(id), "CityBlockFrame");
        Add(GUIFrameID.CityBlockNPCDetailFrame, id => new CityBlockNPCDetailFrame(id), "CityBlockNPCDetailFrame");
        Add(GUIFrameID.CityMapsFrame, id => new CityMapsFrame(id), "CityMapsFrame");
        Add(GUIFrameID.CommonStaticsFrame, id => new CommonStaticsFrame(id), "CommonStaticsFrame");
        Add(GUIFrameID.CookMatchFrame, id => new CookMatchFrame(id), "CookMatchFrame");
        Add(GUIFrameID.CreatePlayerAvatarFrame, id => new CreatePlayerRoleFrame(id), "CreatePlayerAvatarFrame");
        Add(GUIFrameID.DailyTaskFrame, id => new DailyTaskFrame(id), "DailyTaskFrame");
        Add(GUIFrameID.DatingAtBuildingFrame, id => new DatingAtBuildingFrame(id), "DatingAtBuildingFrame");
        Add(GUIFrameID.DebugTool, id => new DebugToolFrame(id), "DebugTool");
        Add(GUIFrameID.EventEntranceFrame, id => new EventEntranceFrame(id), "EventEntranceFrame");
        Add(GUIFrameID.IAPShopFrame, id => new IAPShopFrame(id), "IAPShopFrame");
        Add(GUIFrameID.InstanceBrowserFrame, id => new InstancesBrowserFrame(id), "InstanceBrowserFrame");
        Add(GUIFrameID.InstanceDetail, id => new InstanceDetailFrame(id), "InstanceDetail");
        Add(GUIFrameID.InstanceEntranceFrame, id => new InstanceEntranceFrame(id), "InstanceEntranceFrame");
        Add(GUIFrameID.InstanceKitchenFrame, id => new InstanceKitchenFrame(id), "InstanceKitchenFrame");
        Add(GUIFrameID.JoinChefContestFrame, id => new JoinChefContestFrame(id), "JoinChefContestFrame");
        Add(GUIFrameID.KitchenItemUpgradeFrame, id => new KitchenItemUpgradeFrame(id), "KitchenItemUpgradeFrame");
        Add(GUIFrameID.LaborMarketFrame, id => new LaborMarketFrame(id), "LaborMarketFrame");
        Add(GUIFrameID.LearnedDishesFrame, id => new LearnedDishesFrame(id), "LearnedDishesFrame");
        Add(GUIFrameID.LoadingFrame, id => new LoadingFrame(id), "LoadingFrame");
        Add(GUIFrameID.loginFrame, id => new LoginFrame(id), "loginFrame");
        Add(GUIFrameID.MainUIFrame, id => new MainUIFrame(id), "HomePage_new");
        Add(GUIFrameID.MarketFrame, id => new MarketFrame(id), "MarketFrame");
        Add(GUIFrameID.MonthReportFrame, id => new MonthReportFrame(id), "MonthReportFrame");
        Add(GUIFrameID.MsgBoxFrame, id => new MsgBoxFrame(id), "MsgBoxFrame");
        Add(GUIFrameID.NBGuideFrame, id => new NBGuideFrame(id), "NBGuideFrame");
        Add(GUIFrameID.NPCDialogFrame, id => new NPCDialogFrame(id), "ScenarioFrame");
        Add(GUIFrameID.NPCLogFrame, id => new NPCLogFrame(id), "NPCLogFrame");
        Add(GUIFrameID.PediaFrame, id => new PediaFrame(id), "PediaFrame");
        Add(GUIFrameID.PlayerCharacterFrame, id => new PlayerCharacterFrame(id), "PlayerCharacterFrame");
        Add(GUIFrameID.PreviewBeforeBuyFrame, id => new PreviewBeforeBuyFrame(id), "PreviewBeforeBuyFrame");
        Add(GUIFrameID.QueryFrame, id => new QueryFrame(id), "QueryFrame");
        Add(GUIFrameID.QuizContestFrame, id => new QuizContestFrame(id), "QuizContestFrame");
        Add(GUIFrameID.RankFrame, id => new RankFrame(id), "RankFrame");
        Add(GUIFrameID.SearchResultFrame, id => new SearchResultFrame(id), "SearchResultFrame");
        Add(GUIFrameID.SettingsUIFrame, id => new SettingFrame(id), "SettingsUIFrame");
        Add(GUIFrameID.ShopBrowserFrame, id => new ShopBrowserFrame(id), "ShopBrowserFrame");
        Add(GUIFrameID.ShopCheckDishDetail, id => new CheckDishDetailFrame(id), "ShopCheckDishDetail");
        Add(GUIFrameID.ShopCheckSkillDetail, id => new CheckSkillDetailFrame(id), "ShopCheckSkillDetail");
        Add(GUIFrameID.ShopCreateItemFrame, id => new ShopCreateItemFrame(id), "ShopCreateItemFrame");
        Add(GUIFrameID.ShopHistoryFrame, id => new ShopHistoryFrame(id), "ShopHistoryFrame");
        Add(GUIFrameID.ShopInstanceDetailFrame, id => new ShopInstanceDetailFrame(id), "ShopInstanceDetailFrame");
        Add(GUIFrameID.ShopKitchenFrame40003, id => new ShopKitchenFrame(id), "ShopKitchenFrame40003");
        Add(GUIFrameID.ShopKitchenFrame40004, id => new ShopKitchen40004Frame(id), "ShopKitchenFrame40004");
        Add(GUIFrameID.ShopMenuFrame, id => new ShopMenuFrame(id), "ShopMenuFrame");
        Add(GUIFrameID.SignInRewardFrame, id => new SignInRewardFrame(id), "SignInRewardFrame");
        Add(GUIFrameID.TestListFrame, id => new TestListFrame(id), "TestListFrame");
        Add(GUIFrameID.TigerMachineFrame, id => new TigerMachineFrame(id), "TigerMachineFrame");
        Add(GUIFrameID.TipsFrame, id => new TipsFrame(id), "TipsFrame");
        Add(GUIFrameID.TutorialFrame, id => new TutorialFrame(id), "TutorialFrame");
        Add(GUIFrameID.UnlockNotification, id => new UnlockNotificationFrame(id), "UnlockNotification");
        Add(GUIFrameID.UpragdeObjFrame, id => new UpgradeObjFrame(id), "UpragdeObjFrame");
        Add(GUIFrameID.WorldEventFrame, id => new WorldEventFrame(id), "WorldEventFrame");

        // Handlers are registered once after the whole table is built, not on Active, so messages
        // reach closed frames too. This is why DatingAtBuildingFrame's handlers return early when
        // IsActive is false.
        foreach (FrameEntry entry in frames.Values)
        {
            entry.frame.RegisterHandlers(guiMsgMgr);
        }
    }

    public void Update()
    {
        if (waitingForActivated.Count == 0)
        {
            return;
        }
        // The queue is copied and cleared before any call, so an OnActivated that opens another
        // frame queues that frame for the next Update instead of changing the list being walked.
        GUIFrame[] ready = waitingForActivated.ToArray();
        waitingForActivated.Clear();
        foreach (GUIFrame frame in ready)
        {
            if (frame.IsActive)
            {
                frame.OnActivated();
            }
        }
    }

    public void Shutdown()
    {
        // Frames are closed first, while their handlers are still registered, and unregistered
        // afterwards. After Shutdown, GetFrame returns null for every id until Start runs again.
        DeActiveAll();
        foreach (FrameEntry entry in frames.Values)
        {
            entry.frame.UnRegisterHandlers(guiMsgMgr);
        }
        frames.Clear();
    }

    public GUIFrame GetFrame(int id)
    {
        FrameEntry entry;
        // An unregistered id gives null rather than an error, so IsActive returns false for it.
        return frames.TryGetValue(id, out entry) ? entry.frame : null;
    }

    public bool IsActive(int id)
    {
        GUIFrame frame = GetFrame(id);
        return frame != null && frame.IsActive;
    }

    public void Active(int id)
    {
        FrameEntry entry;
        if (!frames.TryGetValue(id, out entry))
        {
            Logger.LogError("GUIFrameMgr: no frame for id " + id);
            return;
        }
        GUIFrame frame = entry.frame;
        // Opening a frame that is already open does nothing: there is no second Root and no second
        // Active call.
        if (frame.IsActive)
        {
            return;
        }
        // If no prefab of that name exists, Load returns null and Instantiate throws, which leaves
        // the frame inactive with no Root.
        GameObject prefab = Resources.Load("UI/" + entry.prefab) as GameObject;
        GameObject uiRoot = GameObject.Find("UI Root");
        // Passing false keeps the prefab's local position, rotation and scale under the UI root.
        // With no "UI Root", the frame is created at the top level of the scene.
        frame.Root = (GameObject)UnityEngine.Object.Instantiate(prefab, uiRoot == null ? null : uiRoot.transform, false);
        // eNeed and eWithoutClander get the same bar here. The bar goes under the first "TopArea"
        // found depth-first, or straight under Root when the prefab has none.
        if (frame.needResBarType == ENeedResBarType.eNeed || frame.needResBarType == ENeedResBarType.eWithoutClander)
        {
            Transform topArea = FindChild(frame.Root.transform, "TopArea");
            NGUITools.AddChild((topArea == null ? frame.Root.transform : topArea).gameObject, Resources.Load("UI/ResBar") as GameObject);
        }
        // IsActive is set before the frame's Active runs, so handlers triggered during Active
        // already see the frame as open. Root exists by then, so Active may call
        // CallWapperFunction, as DatingAtBuildingFrame does.
        frame.IsActive = true;
        frame.Active();
        waitingForActivated.Add(frame);
    }

    /// <summary>
    /// Searches depth-first by exact name below parent, excluding parent itself. Each child is
    /// checked, then its whole subtree, before the next sibling, so the first match in that order
    /// wins.
    /// </summary>
    static Transform FindChild(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public void DeActive(int id, bool bImmediately = false)
    {
        // Closing a frame that is closed or unknown does nothing.
        GUIFrame frame = GetFrame(id);
        if (frame == null || !frame.IsActive)
        {
            return;
        }
        // The flag is cleared and the frame unqueued before the frame's own DeActive runs, so code
        // reached from that teardown already sees the frame as closed.
        frame.IsActive = false;
        waitingForActivated.Remove(frame);
        frame.DeActive();
    }

    public void DeActiveAll()
    {
        // Every registered id is visited, and DeActive skips the frames already closed, so the
        // call does nothing when no frame is open.
        foreach (int id in new List<int>(frames.Keys))
        {
            DeActive(id);
        }
    }

    /// <summary>
    /// Remembers which frames are open, before a frame that covers them is opened.
    /// </summary>
    public void StoreFrame()
    {
        // Clearing first keeps only the latest call's set. The ids follow the dictionary's
        // enumeration order, not the order in which the frames were opened.
        storedFrames.Clear();
        foreach (KeyValuePair<int, FrameEntry> kv in frames)
        {
            if (kv.Value.frame.IsActive)
            {
                storedFrames.Add(kv.Key);
            }
        }
    }

    /// <summary>
    /// Covers the screen with a black layer that fades in, before a timed scene switch; the layer
    /// is removed after two seconds.
    /// </summary>
    public void FadeInDarkScreen()
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject dark = new GameObject("DarkScreen");
        dark.transform.parent = uiRoot == null ? null : uiRoot.transform;
        UIWidget widget = dark.AddComponent<UIWidget>();
        widget.color = Color.black;
        widget.depth = 1000;
        // The tween takes alpha from 0 to 1 in half a second. The object is destroyed two seconds
        // after the call, whatever the tween's state, so the layer stays fully dark for about one
        // and a half seconds.
        TweenAlpha tween = dark.AddComponent<TweenAlpha>();
        tween.from = 0f;
        tween.to = 1f;
        tween.duration = 0.5f;
        UnityEngine.Object.Destroy(dark, 2f);
    }
}
