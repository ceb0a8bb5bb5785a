/*
 * Shows one localized tip at a time from the keys tip_1 to tip_N, where N is
 * GameConfig.tips.Length. Paging wraps around at both ends and replays a fade tween on each
 * change.
 */
using UnityEngine;

public class TipsWrapper : MonoBehaviour {
	public UILabel lb_tips;
	public TweenAlpha ta_tips;
	public UILabel[] lb_localizations;

	private void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            // Each label's design-time text is used as the lookup key and replaced by its
            // translation, so this must run only once per label.
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

	// Use this for initialization
	void Start () 
	{
		InitLocalizationLabels();

		// Keys are 1-based, so index 0 reads tip_1.
		int idx = TipsFrame.tipIdx + 1;
		lb_tips.text = App.StringResCtrl.GetMutiText(string.Concat("tip_",idx));
	}

	void ShowPrevTip()
	{
		TipsFrame.tipIdx --;
		// Stepping back from 0 wraps to the last tip: with 10 tips, the index becomes 9 and the
		// key is tip_10.
		if(TipsFrame.tipIdx < 0)TipsFrame.tipIdx = GameConfig.tips.Length -1;
		
		int idx = TipsFrame.tipIdx + 1;
		lb_tips.text = App.StringResCtrl.GetMutiText(string.Concat("tip_",idx));
		// Resetting before playing restarts the fade even when it is mid-tween.
		ta_tips.ResetToBeginning();
		ta_tips.PlayForward();
	}

	void ShowNextTip()
	{
		TipsFrame.tipIdx ++;
		if(TipsFrame.tipIdx >= GameConfig.tips.Length)TipsFrame.tipIdx = 0;
		
		int idx = TipsFrame.tipIdx + 1;
		lb_tips.text = App.StringResCtrl.GetMutiText(string.Concat("tip_",idx));
		ta_tips.ResetToBeginning();
		ta_tips.PlayForward();
	}
}
