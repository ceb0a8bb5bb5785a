/*
 * Keeps the tutorial popup locked for a short time after it is shown. Show starts a timer of 2
 * seconds, or 5 when tutorialID is 1, and Update sets the frame's bReady2Close once the timer
 * passes.
 */
using UnityEngine;

public class TutorialWrapper : MonoBehaviour {
    public UILabel lb_caption;
    private int showDuration;
    private float time;

    public UILabel[] lb_localizations;

    private void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            // The label text is the key and is replaced by its translation.
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

	// Use this for initialization
	void Start () {
        InitLocalizationLabels();
	}

	private void Show()
	{
		showDuration = 2;
		if(TutorialFrame.instance.tutorialID == 1)
		{
			showDuration = 5;
		}
        time = 0;
	}

    void ShowCaption()
    {
    }

    void Update()
    {
        if(!TutorialFrame.instance.bReady2Close)
        {
            time += Time.deltaTime;
			// The check is strictly greater than: with a 5-second duration, the frame unlocks on
			// the first Update after more than 5 seconds have accumulated.
			if(time > showDuration)
            {
                TutorialFrame.instance.bReady2Close = true;
            }
        }
    }
}
