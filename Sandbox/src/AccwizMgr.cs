/// <summary>
/// Steps of the spotlight tutorial that AccwizFrame shows; the frame's button moves to the next
/// step, and with no further step the spotlight closes.
/// </summary>
public class AccwizMgr
{
    public void NextStep()
    {
        AccwizFrame.Instance.HideUI();
    }
}
