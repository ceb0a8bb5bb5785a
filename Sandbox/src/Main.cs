/*
 * Boots and drives the App from Unity: Start sets the frame rate, disables screen sleep and
 * logging, keeps this object across scene loads, creates and starts the App once and starts
 * analytics. Update and LateUpdate forward to the App and quit the application on any exception.
 * FixedUpdate watches network reachability and reloads ads when the connection comes back. When
 * the window regains focus during build or battle state, the user data system records the last
 * gaming date.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;

public class Main : MonoBehaviour
{
	public int lastCollectDay = 0;
	public int lastCollectHour = 0;
	public int lastCollectMin = 0;
	public int nowDay = 0;
	public int nowHour = 0;
	public int nowMin = 0;

	public LayerMask mask;

	void Start()
	{
        Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        networkStatus = Application.internetReachability;
        // Turns off every log that goes through Unity's default logger for the rest of the run.
        Debug.unityLogger.logEnabled = false;

        DontDestroyOnLoad(gameObject);

		try
		{
			// Creating only when no instance exists stops a second Main from replacing an App that
			// is already running.
			if (App.Instance == null)
			{
				App.Create();
				App.Instance.Start();
			}

            TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "TapTap_New");
        }
		catch (Exception e)
		{
			Logger.LogError("App Start Exception: " + e.Message + " " + e.StackTrace);
			// Errors during Start are shown in a dialog and the game keeps running, whereas errors
			// in Update and LateUpdate quit.
			UIUtil.ShowCommonDialog("App Start Exception: " + e.Message + " " + e.StackTrace, null);
		}
	}

	void Update()
	{
		try
		{
			if (App.Instance != null)
			{
				App.Instance.Update();
			}
		}
		catch (Exception e)
		{
			Logger.LogError("App Start Exception: " + e.Message + " " + e.StackTrace);
			Application.Quit();
		}
	}

	void LateUpdate()
	{
		try
		{
			if (App.Instance != null)
			{
				App.Instance.LateUpdate();
			}
		}
		catch (Exception e)
		{
			Debug.LogError("App Update Exception: " + e.Message + " " + e.StackTrace);
			Application.Quit();
		}
	}

    [NonSerialized]
    NetworkReachability networkStatus;

    void FixedUpdate() {
        var status = Application.internetReachability;
        // Ads reload only on the change from NotReachable to a reachable state, not on every tick
        // while online.
        if (networkStatus == NetworkReachability.NotReachable && status != NetworkReachability.NotReachable) {
            if (AdsMgr.instance != null) {
                AdsMgr.instance.ReloadAllAds();
            }
        }
        networkStatus = status;

    }

    void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			if (App.Instance == null)
				return;

			if (App.Game == null)
				return;

			if (App.Game.GameStateMgr == null)
				return;

			if (App.Game.GameStateMgr.IsBuildState() || App.Game.GameStateMgr.IsBattleState())
			{
			    DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

			    userSys.UpdateLastGamingDate();
			}
		}
	}
}
