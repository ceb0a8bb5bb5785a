/*
 * Converts real time since startup into whole elapsed seconds each frame and passes any nonzero
 * count to the user data system's per-second update, when the App, game and data manager all
 * exist.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
	private float preTime;

	private void OnTimer(int elapsedSeconds)
	{
		if (App.Instance != null && App.Game != null && App.Game.DataMgr != null)
		{
			DataSysUser userSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
			if (userSys != null)
			{
				userSys.UpdataPerSec(elapsedSeconds);
			}
		}
	}

	private void Start()
	{
	}

	private int Sync()
	{
		int elapsedSeconds = 0;
		// A zero preTime marks the first call, which only records the start time and reports
		// nothing.
		if (preTime == 0f)
		{
			preTime = Time.realtimeSinceStartup;
			return elapsedSeconds;
		}

		elapsedSeconds = (int)(Time.realtimeSinceStartup - preTime);
		if (elapsedSeconds > 0)
		{
			// Advancing by whole seconds keeps the fraction: after 2.7 s it reports 2 and carries
			// 0.7 into the next frame.
			preTime += elapsedSeconds;
		}
		return elapsedSeconds;
	}

	private void Update()
	{
		int elapsedSeconds = Sync();
		if (elapsedSeconds > 0)
		{
			OnTimer(elapsedSeconds);
		}
	}
}
