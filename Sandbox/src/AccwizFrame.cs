/// <summary>
/// Shows a guide overlay that highlights one target transform with a hint text and moves the guide
/// on when its button is clicked. ShowUI stores the target and text. If the frame is inactive,
/// ShowUI activates it, and the Active override refreshes with the stored target. If the frame is
/// already active, ShowUI refreshes directly, and the refresh calls the wrapper's UpdateBgClip. The
/// constructor publishes the newest instance through the static Instance, which the wrapper reads
/// for the hint text.
/// </summary>
public class AccwizFrame : GUIFrame
{
    #region 单例实例
    public static AccwizFrame Instance = null;
    #endregion

    #region Member&functions
    public string hintText = null;

    private UnityEngine.Transform Target = null;

    public AccwizFrame(int id) : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = false;
        haveFXAfterShown = false;
        AccwizFrame.Instance = this;
    }

    public override void Active()
    {
        base.Active();

        RefreshUI(Target);
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        mgr.RegisterHandler(SysUtil.StringToHash("OnAccwizBtnClick"), HandleOnAccwizBtnMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);

        mgr.UnRegisterHandler(SysUtil.StringToHash("OnAccwizBtnClick"), HandleOnAccwizBtnMsg);
    }

    // 调用wapper内方法更新界面
    public void RefreshUI(UnityEngine.Transform target)
    {
        CallWapperFunction("UpdateBgClip", target);
    }

    // 显示提示
    public void ShowUI(UnityEngine.Transform curTarget, string text)
    {
        Target = curTarget;
        hintText = text;

        if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.AccwizFrame))
        {
            App.Game.GUIFrameMgr.Active(GUIFrameID.AccwizFrame);
        }
        else
        {
            RefreshUI(curTarget);
        }
    }

    public void HideUI()
    {
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.AccwizFrame, false);
    }
    #endregion

    #region 消息处理
    /// <summary>
    /// Clicks are ignored while the frame is inactive; otherwise they call AccwizMgr.NextStep to
    /// advance the guide.
    /// </summary>
    void HandleOnAccwizBtnMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        App.Game.GUIFrameMgr.AccwizMgr.NextStep();
    }
    #endregion
}
