/// <summary>
/// Checks downloaded asset bundles; the game ships no bundles, so there is nothing to check.
/// </summary>
public class BundleChecksumMgr
{
    public void Start()
    {
    }

    public void Shutdown()
    {
    }
}
