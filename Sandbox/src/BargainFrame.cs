/*
 * Runs a modal bargain frame; on activation its wrapper is initialized with goalId and the battle
 * track starts, and on deactivation the normal track returns. result is set to -1 on each
 * activation and to 0 when the close message arrives. The start message is forwarded to the
 * wrapper's CheckButtonClick. OnActivated starts one of two newbie guides, chosen by roleId, if
 * that guide is not done yet.
 */
using UnityEngine;

// 本质是一个普通的UI界面位于3DScene根GameObject之下
// 当命中玩家时激活此界面同时移除当前的所有物体

public class BargainFrame : GUIFrame
{
	/// <summary>
	/// Holds the first frame constructed; later constructions do not replace it.
	/// </summary>
	public static BargainFrame instance;
	
	/// <summary>
	/// Must be set before activation; OnActivated passes it to the wrapper's Init.
	/// </summary>
	public int goalId = 0;
    public int result = 0;
    /// <summary>
    /// Read in OnActivated through the shared instance to choose the guide.
    /// </summary>
    public int roleId = 0;
    public BargainFrame(int id)
        : base(id)
    {
		if (instance == null)
			instance = this;
        needBlurScene = false;
        haveShowAnimation = false;
        isModal = true;
    }

    public override void Active()
    {
        base.Active();
        result = -1; // -1 代表战斗进行中

        App.SndMgr.PlayBkMusic("snd_bgm_battle1");
    }

    public override void DeActive()
    {
        base.DeActive();

        // season is read but not used by the music call that follows.
        int season = App.Game.World.GetCurrentSeason();
        App.SndMgr.PlayBkMusic("snd_bgm_1");
    }

    public override void OnActivated()
    {
        base.OnActivated();
        CallWapperFunction("Init", goalId);

        // 新手引导专用
        if (instance.roleId == GameConfig.tigerMachineBossType)
        {
            if (!App.Game.NewbieGuideMgr.IsGuideDone(52019))
                App.Game.NewbieGuideMgr.ActiveGuides(52019);
        }
        else
        {
            if (!App.Game.NewbieGuideMgr.IsGuideDone(52018))
                App.Game.NewbieGuideMgr.ActiveGuides(52018);
        }
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BarginStartMsg"), HandleStartMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BarginCloseMsg"), HandleCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BarginStartMsg"), HandleStartMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BarginCloseMsg"), HandleCloseMsg);
    }

    private void HandleStartMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        CallWapperFunction("CheckButtonClick", null);
    }
    
    private void HandleCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // 辅助防止出错
        instance.result = 0;
    }
}
