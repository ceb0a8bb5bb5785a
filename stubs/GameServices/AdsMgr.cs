// Stand-in for the ad SDK behind AdsMgr (compiled into the game). No ad is ever loaded, so no
// reward ad is shown and no reward message is sent.
using System.Collections.Generic;

public class AdsMgr
{
    public static AdsMgr instance = new AdsMgr();

    /// <summary>The reward names the game asked to load or show, in order.</summary>
    public List<string> requests = new List<string>();

    public bool IsAdLoaded(string rewardName)
    {
        return false;
    }

    public void TryLoadRewardAd(string rewardName)
    {
        requests.Add("load " + rewardName);
    }

    public void TryShowRewardAd(string rewardName)
    {
        requests.Add("show " + rewardName);
    }

    public void ReloadAllAds()
    {
        requests.Add("reload");
    }
}
