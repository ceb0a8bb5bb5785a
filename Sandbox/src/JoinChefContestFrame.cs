/*
 * Runs the modal screen for choosing a chef-contest opponent. On activation it fills the public
 * others list with five people configs for either of two shop types, clears the selection, and has
 * the wrapper draw them. A select message stores the chosen id. A start message checks that id
 * against the player's contest record and shows an NPC dialog, whose callback opens a confirm
 * dialog; confirming passes the opponent to the contest frame and opens it. Closing returns to the
 * main UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class JoinChefContestFrame : GUIFrame
{
    /// <summary>
    /// Set only by the first frame constructed; the wrapper reads others and selectedPeopleId
    /// through it.
    /// </summary>
    public static JoinChefContestFrame instance;

    /// <summary>
    /// Zero means no opponent is chosen: Active resets it to zero and the start handler refuses to
    /// go on while it stays zero.
    /// </summary>
    public int selectedPeopleId;
    public List<PeopleConfig> others = new List<PeopleConfig>();

    public JoinChefContestFrame(int id)
        : base(id)
    {
        if (instance == null)
            instance = this;
        needBlurScene = false;
        haveShowAnimation = false;
        isModal = true;
    }

    public override void Active()
    {
        base.Active();
        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
        int shopType = bs.currentShop.type;

        // Cleared before filling so repeated activation adds no duplicates; any shop type other
        // than the two listed leaves it empty.
        others.Clear();
        if (shopType == 40003)
        {
            PeopleConfig pc = App.Game.GDHolder.GetPeopleConfig(18001);
            others.Add(pc);

            pc = App.Game.GDHolder.GetPeopleConfig(18002);
            others.Add(pc);

            pc = App.Game.GDHolder.GetPeopleConfig(18003);
            others.Add(pc);

            pc = App.Game.GDHolder.GetPeopleConfig(18004);
            others.Add(pc);

            pc = App.Game.GDHolder.GetPeopleConfig(18005);
            others.Add(pc);
        }
        else if(shopType == 40004)
        {
            PeopleConfig pc = App.Game.GDHolder.GetPeopleConfig(18011);
            others.Add(pc);

            pc = App.Game.GDHolder.GetPeopleConfig(18012);
            others.Add(pc);

            pc = App.Game.GDHolder.GetPeopleConfig(18013);
            others.Add(pc);

            pc = App.Game.GDHolder.GetPeopleConfig(18014);
            others.Add(pc);

            pc = App.Game.GDHolder.GetPeopleConfig(18015);
            others.Add(pc);
        }
        selectedPeopleId = 0;
        
    }

    public override void OnActivated()
    {
        base.OnActivated();
        // Runs after Active has filled the list, so the wrapper draws the current opponents.
        CallWapperFunction("InitPeoples");
    }

    override internal void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("TryStartContestMsg"), HandleTryStartMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("SelectOtherMsg"), HandleSelectOtherMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("CloseContestMsg"), HandleCloseMsg);
    }

    override internal void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("TryStartContestMsg"), HandleTryStartMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("SelectOtherMsg"), HandleSelectOtherMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("CloseContestMsg"), HandleCloseMsg);
    }

    void HandleSelectOtherMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        QuickParamMsg hintMsg = msg as QuickParamMsg;
        int value = hintMsg._int;
        selectedPeopleId = value;
        CallWapperFunction("OnSelectPeople");
    }

    void HandleTryStartMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        if(selectedPeopleId == 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_chooseOpponentFirst"));
            return;
        }
        PeopleConfig pc = App.Game.GDHolder.GetPeopleConfig(selectedPeopleId);
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // An opponent already beaten goes straight to the rematch dialog. Otherwise the opponent
        // is open only if the config with the id one lower has been beaten or the lookup returns
        // null.
        if (dataUser.IsChefContestWon(pc.id))
        {
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_chefContest_chooseOppoent1"),
                pc.id, AskIfContest1, 0, true);
        }

        else
        {
            // For example, choosing 18003 checks 18002: if 18002 was won the dialog leads to
            // AskIfContest2. If 18002 has a config and was not won, the dialog has no callback and
            // nothing follows.
            int preId = pc.id - 1;
            PeopleConfig ppc = App.Game.GDHolder.GetPeopleConfig(preId);
            bool bUnlocked = false;
            if (ppc != null)
            {
                if(dataUser.IsChefContestWon(ppc.id))
                {
                    bUnlocked = true;
                }
            }
            else
            {
                bUnlocked = true;
            }

            if (bUnlocked)
            {
                UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_chefContest_chooseOppoent2"),
                    pc.id, AskIfContest2, 0, true);
            }
            else
            {
                UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_chefContest_chooseOppoent3"),
                    pc.id, null, 0, true);
            }
        }
    }

    /// <summary>
    /// Reached from the unlocked-opponent dialog; it uses the first start hint text, while
    /// AskIfContest1 uses the second.
    /// </summary>
    private void AskIfContest2()
    {
        PeopleConfig pc = App.Game.GDHolder.GetPeopleConfig(selectedPeopleId);
        UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_chefContest_start_1"), pc.Name), OnConfirmStartContest);
    }

    private void AskIfContest1()
    {
        PeopleConfig pc = App.Game.GDHolder.GetPeopleConfig(selectedPeopleId);
        UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_chefContest_start_2"), pc.Name), OnConfirmStartContest);
    }

    void OnConfirmStartContest()
    {
        // The opponent is assigned before the contest frame is activated, so it is in place when
        // that frame opens.
        ChefContestFrame.Instance.other = App.Game.GDHolder.GetPeopleConfig(selectedPeopleId);
        App.Game.GUIFrameMgr.Active(GUIFrameID.ChefContestFrame);
    }

    //点击关闭界面时处理
    void HandleCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.JoinChefContestFrame);
        App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
    }

    /// <summary>
    /// Redraws the opponent list through the wrapper without resetting the selection or refilling
    /// the list.
    /// </summary>
    public void RefreshUI()
    {
        CallWapperFunction("InitPeoples");
    }
}
