/// <summary>
/// The loading screen shown while the loading state loads a scene.
/// </summary>
public class LoadingFrame : GUIFrame
{
    public LoadingFrame(int id) : base(id)
    {
        isModal = true;
    }
}
