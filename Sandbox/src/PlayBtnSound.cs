using UnityEngine;

public class PlayBtnSound : MonoBehaviour
{
	private void OnClick()
	{
        // An empty sndName falls back to the default click sound, and that default is then stored
        // for later clicks.
        if (sndName.Length < 1)
        {
            sndName = "snd_click";
        }

        App.SndMgr.Play(sndName, false, 1f, false);
	}

    public string sndName = "";
}
