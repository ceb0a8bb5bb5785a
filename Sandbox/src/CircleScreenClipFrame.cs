
/// <summary>
/// Full-screen frame that plays a circle clip transition. StartAnim stores the dark-screen choice
/// in a static field, because Active forwards to the wrapper's StartAnim without arguments.
/// </summary>
public class CircleScreenClipFrame : GUIFrame
{
    public static CircleScreenClipFrame Instance;

    public static bool bDarkScreen = false;

    public CircleScreenClipFrame(int id)
        : base(id)
    {
        this.needBlurScene = false;
        this.haveShowAnimation = false;
        this.haveFXAfterShown = false;
        CircleScreenClipFrame.Instance = this;
    }


    public override void Active()
    {
        base.Active();

        CallWapperFunction("StartAnim", null);
    }

    // 开始渐入渐出动画
    public void StartAnim(bool bDarkScreen)
    {
        CircleScreenClipFrame.bDarkScreen = bDarkScreen;

        // If the frame is already active, StartAnim calls the wrapper directly.
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.CirleScreenClipAnim) == false)
        {
            App.Game.GUIFrameMgr.Active(GUIFrameID.CirleScreenClipAnim);
        }
        else
        {
            CallWapperFunction("StartAnim", null);
        }

    }

}
