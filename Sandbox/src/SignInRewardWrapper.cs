/*
 * Fills the sign-in panel. The caption shows the sign-in count, and each of the seven item slots
 * is given its day number, whether it was claimed and whether it has been reached. RefreshUI and
 * GetRewardVfx are invoked by name from SignInRewardFrame, and GetRewardVfx reads that frame's
 * reward table to choose the effect.
 */
using UnityEngine;

public class SignInRewardWrapper : MonoBehaviour {

    public SignInRewardItem[] items;

    public UILabel caption;
    public UILabel lb_btn;
    public UILabel lb_hint;
    /// <summary>
    /// Cached once in Start; RefreshUI compares slots against this value rather than a fresh read.
    /// </summary>
    private int signInDayz;

    // Use this for initialization
    void Start () {

        DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        signInDayz = dataSysUser.viewUser.signInDays;

        string strCaption = App.StringResCtrl.GetMutiText("signIn_caption");
        strCaption = string.Format(strCaption, signInDayz);
        caption.text = strCaption;

        lb_btn.text = App.StringResCtrl.GetMutiText("mf_signin");
        lb_hint.text = App.StringResCtrl.GetMutiText("mf_signin_hint");



        RefreshUI();

    }

	private void RefreshUI()
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;



        // setNum is the 1-based week containing signInDays, which is the ceiling of signInDays /
        // 7: 7 gives 1, 8 gives 2 and 14 gives 2.
        int setNum = 0;
        if (dataSysUser.viewUser.signInDays % 7 == 0)
        {
            setNum = dataSysUser.viewUser.signInDays / 7;
        }
        else {
            setNum = (dataSysUser.viewUser.signInDays / 7) + 1;
        }


        for (int i = 1; i <= 7; i++)
		{
            bool bGot = false;
            // Absolute sign-in count for slot i of that week: week 2, slot 3 gives 10.
            int _curIdx = (setNum - 1) * 7 + i;
            dataSysUser.viewUser.signinRewardGotStatus.TryGetValue(_curIdx,out bGot);

			bool bSigned = signInDayz >= _curIdx;

			items[i-1].Init(
				i , 
				bGot , 
				bSigned);
		}
	}

	private void GetRewardVfx(int day)
	{
		// Maps key_day to the slot array: 1 to 6 go to indices 0 to 5, and 0 (the seventh day)
		// goes to index 6.
		int idx = day - 1;
		if(day == 0)idx = 6;
		SignInRewardItem item = items[idx];
		SignInRewardFrame.Reward reward = null;
		int key_day = day % 7;
		foreach (SignInRewardFrame.Reward _reward in  SignInRewardFrame.instance.rewards)
		{
			if(_reward.day == key_day)
			{
				reward = _reward;
				break;
			}
		}
		if(reward != null)
		{
            // The effect starts at the slot icon's panel position; nothing plays when no table
            // entry matches.
            UIUtil.ShowGetRewardVfx(reward.type, reward.count, NGUITools.GetLocalPositionRelavtiveToPanel(item.sp_icon));
		}
	}
}
