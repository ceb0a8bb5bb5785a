/// <summary>
/// Ids of the GUI frames, passed wherever an int frame id is expected (GUIFrameMgr, the newbie
/// guide tables' frameID). GUIFrameMgr maps each id to its frame class and prefab.
/// </summary>
public static class GUIFrameID
{
    /// <summary>
    /// Values run from 1 to 70 with no gaps or repeats, and no frame has id 0. GUIFrameMgr keys its
    /// dictionary by these values, so two names with one value would leave only the later frame
    /// registered.
    /// </summary>
    public const int AccwizFrame = 1;
    public const int AchievementFrame = 2;
    public const int BagFrame = 3;
    public const int BagItemDetailFrame = 4;
    public const int BargainFrame = 5;
    public const int BattleResultFrame = 6;
    /// <summary>
    /// This id loads the prefab EmbattleUI. BattleState.Exit closes it together with
    /// BattleResultFrame.
    /// </summary>
    public const int BattleUIFrame = 7;
    public const int BuyItemFrame = 8;
    public const int CafeStarResultFrame = 9;
    public const int CafeUpgradeFrame = 10;
    public const int ChallengeFrame = 11;
    public const int CheckEmployeeFrame = 12;
    public const int CheckFoodFrame = 13;
    public const int CheckShopFrame = 14;
    public const int ChefContestFrame = 15;
    /// <summary>
    /// The name keeps this spelling. GUIFrameMgr maps it to the class CircleScreenClipFrame and to
    /// a prefab of the same name.
    /// </summary>
    public const int CirleScreenClipAnim = 16;
    public const int CityBlockFrame = 17;
    public const int CityBlockNPCDetailFrame = 18;
    public const int CityMapsFrame = 19;
    public const int CommonStaticsFrame = 20;
    public const int CookMatchFrame = 21;
    public const int CreatePlayerAvatarFrame = 22;
    public const int DailyTaskFrame = 23;
    public const int DatingAtBuildingFrame = 24;
    public const int DebugTool = 25;
    public const int EventEntranceFrame = 26;
    public const int IAPShopFrame = 27;
    public const int InstanceBrowserFrame = 28;
    public const int InstanceDetail = 29;
    public const int InstanceEntranceFrame = 30;
    public const int InstanceKitchenFrame = 31;
    public const int JoinChefContestFrame = 32;
    public const int KitchenItemUpgradeFrame = 33;
    public const int LaborMarketFrame = 34;
    public const int LearnedDishesFrame = 35;
    public const int LoadingFrame = 36;
    /// <summary>
    /// This id loads the prefab HomePage_new. BuildState opens it on Enter and closes it on Exit.
    /// </summary>
    public const int MainUIFrame = 37;
    public const int MarketFrame = 38;
    public const int MonthReportFrame = 39;
    public const int MsgBoxFrame = 40;
    public const int NBGuideFrame = 41;
    /// <summary>
    /// This id loads the prefab ScenarioFrame.
    /// </summary>
    public const int NPCDialogFrame = 42;
    public const int NPCLogFrame = 43;
    public const int PediaFrame = 44;
    /// <summary>
    /// GUIFrameMgr.Start registers no frame under this id. Active with it only logs an error,
    /// GetFrame returns null, and IsActive stays false.
    /// </summary>
    public const int PhoneFrame = 45;
    public const int PlayerCharacterFrame = 46;
    public const int PreviewBeforeBuyFrame = 47;
    public const int QueryFrame = 48;
    public const int QuizContestFrame = 49;
    public const int RankFrame = 50;
    public const int SearchResultFrame = 51;
    public const int SettingsUIFrame = 52;
    public const int ShopBrowserFrame = 53;
    public const int ShopCheckDishDetail = 54;
    public const int ShopCheckSkillDetail = 55;
    public const int ShopCreateItemFrame = 56;
    public const int ShopHistoryFrame = 57;
    public const int ShopInstanceDetailFrame = 58;
    /// <summary>
    /// The two kitchen ids use different classes, ShopKitchenFrame and ShopKitchen40004Frame, and
    /// each uses the prefab named like its id.
    /// </summary>
    public const int ShopKitchenFrame40003 = 59;
    public const int ShopKitchenFrame40004 = 60;
    public const int ShopMenuFrame = 61;
    public const int SignInRewardFrame = 62;
    public const int TestListFrame = 63;
    public const int TigerMachineFrame = 64;
    public const int TipsFrame = 65;
    public const int TutorialFrame = 66;
    public const int UnlockNotification = 67;
    public const int UpragdeObjFrame = 68;
    public const int WorldEventFrame = 69;
    /// <summary>
    /// The one lower-case name sits last, out of alphabetical order, and its prefab has the same
    /// name.
    /// </summary>
    public const int loginFrame = 70;
}
