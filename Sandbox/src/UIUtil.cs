/*
 * Static helpers for an NGUI-based Unity interface, falling into three groups: scene-wide popups,
 * display text, and small visual effects. The popups are the common and cost dialogs, the
 * countdown dialog, the networking overlay, toasts and NPC dialogs. Each popup is loaded from
 * Resources, placed under the "UI Root" object, and tracked in a static field so that only one of
 * its kind exists at a time. When the active game state is a BattleState, showing a dialog pauses
 * the battle and the matching Close method resumes it, so each Show call should be paired with its
 * Close call. Most text helpers turn numeric codes into localized or fixed strings through
 * App.StringResCtrl and return an empty or default string for unknown codes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UIUtil
{
    /// <summary>
    /// Current plain toast. ShowToast replaces it, and KillToast and HideToast destroy its
    /// GameObject.
    /// </summary>
    private static ToastView toastWrapper;
    /// <summary>
    /// Shared by every common and cost dialog overload, so at most one of those dialogs can be open
    /// at a time. It is non-null from Show until CloseCommonDialog clears it.
    /// </summary>
    private static CommonDialogWrapper cmnDlgWrapper;
    /// <summary>
    /// The countdown dialog uses its own field, separate from cmnDlgWrapper, so it can be open
    /// alongside a common dialog.
    /// </summary>
    private static countDownDlgWrapper cdDlgWrapper;
    /// <summary>
    /// Instance of the networking overlay. Non-null means the overlay is showing, and
    /// CloseNetWorking is the only code that sets it back to null.
    /// </summary>
    private static GameObject networkingGo;

	/// <summary>
	/// FIFO queue of completion toasts. Index 0 is the message currently on screen, and the entries
	/// after it are waiting to be shown.
	/// </summary>
	public static List<string> completeToastMsgList = new List<string>();
    

    public static int deviceId;

    /// <summary>
    /// 启用和关闭UI背景
    /// </summary>
    /// <param name="bEnable"></param>
    public static void EnableUIBg(bool bEnable)
    {
        //让场景上的背景生效
        GameObject uiBg = GameObject.Find("UI Root/Label");
        // Each lookup is null-checked, so a scene without these objects is skipped silently. Only
        // the components are toggled; the GameObjects stay active.
        if (uiBg != null)
        {
            UILabel label_comp = uiBg.GetComponent<UILabel>();
            if (label_comp != null)
            {
                label_comp.enabled = bEnable;
            }
        }

        // The same toggle is applied to a second path, this time to its UITexture component.
        uiBg = GameObject.Find("UI Root/Texture");
        if (uiBg != null)
        {
            UITexture texture_comp = uiBg.GetComponent<UITexture>();
            if (texture_comp != null)
            {
                texture_comp.enabled = bEnable;
            }
        }
    }

    /// <summary>
    /// 将时间转换为字符串
    /// </summary>
    /// <returns></returns>
    public static string SecToStr(float sec)
    {
        // Any negative input returns the placeholder "NA" before any arithmetic is done.
        if(sec < 0)
        {
            return "NA";
        }

        // Fractions of a second are truncated. For example, 3725.9 gives total_sec 3725, hour 1,
        // minute 2 (125/60) and second 5.
        int total_sec = (int)sec;
        int hour = total_sec/3600;
        int minute = (total_sec%3600)/60;
        int second = (total_sec%3600)%60;

        string sHour = hour.ToString() + ":";
        // Each part is zero-padded to two digits. Hours of 100 or more keep all their digits.
        if(hour < 10)
        {
            sHour = "0" + hour.ToString() + ":";
        }
        string sMin = minute.ToString() + ":";
        if(minute < 10)
        {
            sMin = "0" + minute.ToString() + ":";
        }
        string sSec = second.ToString();
        if(second < 10)
        {
            sSec = "0" + second.ToString();
        }
        string retStr = sHour + sMin + sSec;
        // The sections shown depend on the original float value. 42.7 returns "42", 75 returns
        // "01:15" and 3725.9 returns "01:02:05". Seconds are never followed by a colon.
        if(sec < 60)
        {
            retStr = sSec;
        }
        else if(sec < 3600)
        {
            retStr = sMin + sSec;
        }
        else
        {
            retStr = sHour + sMin + sSec;
        }
        return retStr;
    }

	/// <summary>
	/// Starts a scenario-driven NPC dialog. All fields are written on the NPCDialogFrame singleton
	/// before it is activated, so the frame reads the new values when it starts. If the frame is
	/// already open, StartDialog restarts it with these values instead of opening it a second time.
	/// messageStr is cleared so that the scenario id is used in place of any earlier free-text
	/// message.
	/// </summary>
	public static void ShowNPCDialog(int scenarioID,int npcRoleID, CommonDlg.ProcessConfirm onConfirm, int param1 = 0, bool bShowMainUIWhenDone = true)
	{
		NPCDialogFrame.Instance.scenarioId = scenarioID;
		NPCDialogFrame.Instance.roleId2Replace = npcRoleID;
		NPCDialogFrame.Instance.messageStr = string.Empty;
		NPCDialogFrame.Instance.proccessConfirm = onConfirm;
		NPCDialogFrame.Instance.param1 = param1;
		NPCDialogFrame.Instance.bShowMainUIWhenDone = bShowMainUIWhenDone;
		if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.NPCDialogFrame)) {
			App.Game.GUIFrameMgr.Active(GUIFrameID.NPCDialogFrame);
		}
		else {
			NPCDialogFrame.Instance.StartDialog();
		}
	}

	/// <summary>
	/// Free-text variant of the method above. scenarioId is set to 0 and msg becomes the dialog
	/// text. The same pattern applies: if the frame is inactive it is activated, otherwise the open
	/// dialog is restarted with the new values.
	/// </summary>
	public static void ShowNPCDialog(string msg, int npcRoleID = 0, CommonDlg.ProcessConfirm onConfirm = null, int param1 = 0, bool bShowMainUIWhenDone = true)
	{
		NPCDialogFrame.Instance.scenarioId = 0;
		NPCDialogFrame.Instance.roleId2Replace = npcRoleID;
		NPCDialogFrame.Instance.messageStr = msg;
		NPCDialogFrame.Instance.proccessConfirm = onConfirm;
		NPCDialogFrame.Instance.param1 = param1;
		NPCDialogFrame.Instance.bShowMainUIWhenDone = bShowMainUIWhenDone;
		if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.NPCDialogFrame)) {
			App.Game.GUIFrameMgr.Active(GUIFrameID.NPCDialogFrame);
		}
		else {
			NPCDialogFrame.Instance.StartDialog();
		}

	}

    /// <summary>
    /// text is a localization key, not literal text; it is resolved through GetMutiText before it
    /// is displayed.
    /// </summary>
    public static void ShowNetWorking(string text="sys_networking")
    {
        // A second call while the overlay exists only logs and returns. The pause step below is
        // skipped too, so the battle is paused once per overlay.
        if (networkingGo != null)
        {
            UnityEngine.Debug.Log("同时只能有一个对话框显示");
            return;
        }
        // The as-cast gives null outside battle, so in any other state the pause step is skipped.
        BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if (battleState != null)
        {
            battleState.PauseGame(true);
        }
        GameObject clone = (GameObject)GameObject.Instantiate(Resources.Load("UI/networking"));
        // Every popup in this class is parented under "UI Root", then scale and local position are
        // reset so the prefab appears centred at its authored size.
        clone.transform.parent = GameObject.Find("UI Root").transform;
        clone.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        clone.transform.localPosition = UnityEngine.Vector3.zero;
        networkingGo = clone;
        // The label is looked up by its path inside the prefab. If that child or its UILabel is
        // missing, the overlay still shows, just without text.
        Transform tmsg = clone.transform.Find("bg/msg");
        if (tmsg != null)
        {
            UILabel label = tmsg.gameObject.GetComponent<UILabel>();
            if (label != null)
            {
                label.text = App.StringResCtrl.GetMutiText(text);
            }
        }
    }

    /// <summary>
    /// Unpauses the battle even when no overlay exists, then destroys the overlay and clears the
    /// field so ShowNetWorking can be used again.
    /// </summary>
    public static void CloseNetWorking()
    {
        BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if (battleState != null)
        {
            battleState.PauseGame(false);
        }
        if (networkingGo != null)
        {
            GameObject.Destroy(networkingGo);
            networkingGo = null;
        }
    }

    /// <summary>
    /// Single-button form: only a confirm callback is passed, and it may be null. This overload
    /// pauses with PauseGame(true). The two-callback overloads use TryPauseGame instead.
    /// </summary>
    public static void ShowCommonDialog(string message, CommonDlg.ProcessConfirm onConfirm = null)
    {
        // The guard returns before the pause step, so a rejected call leaves the battle state
        // unchanged.
        if(cmnDlgWrapper != null)
        {
            UnityEngine.Debug.Log("同时只能有一个对话框显示");
            return; 
        }
        BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if(battleState != null)
        {
            battleState.PauseGame(true);
        }
        GameObject clone = (GameObject) GameObject.Instantiate(Resources.Load("UI/commonDlg"));
        clone.transform.parent = GameObject.Find("UI Root").transform;
        clone.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        clone.transform.localPosition = UnityEngine.Vector3.zero;
        cmnDlgWrapper = clone.GetComponent<CommonDialogWrapper>();
        // The [333333]…[-] wrapper is an NGUI colour tag around the message. The title always
        // comes from the "sys_hint" localization key.
        cmnDlgWrapper.Initialized("[333333]"+message+"[-]", App.StringResCtrl.GetMutiText("sys_hint"), onConfirm);
    }

    /// <summary>
    /// Confirm/cancel form that uses the default button labels. The dialog is closed with
    /// CloseCommonDialog, which calls TryResumeGame.
    /// </summary>
    public static void ShowCommonDialog(string message, CommonDlg.ProcessConfirm onConfirm, CommonDlg.ProcessCancel onCancel)
    {
        if(cmnDlgWrapper != null)
        {
            UnityEngine.Debug.Log("同时只能有一个对话框显示");
            return; 
        }
        BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if(battleState != null)
        {
            battleState.TryPauseGame();
        }
        GameObject clone = (GameObject) GameObject.Instantiate(Resources.Load("UI/commonDlg"));
        clone.transform.parent = GameObject.Find("UI Root").transform;
        clone.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        clone.transform.localPosition = UnityEngine.Vector3.zero;
        cmnDlgWrapper = clone.GetComponent<CommonDialogWrapper>();
        cmnDlgWrapper.Initialized("[333333]"+message+"[-]", App.StringResCtrl.GetMutiText("sys_hint"), onConfirm, onCancel);
    }
    
    
    /// <summary>
    /// Like the previous overload, but the caller supplies the button labels strConfirm and
    /// strCancel. The title parameter is not passed on to the dialog; the title still comes from
    /// "sys_hint".
    /// </summary>
    public static void ShowCommonDialog(string message, string title, string strConfirm, string strCancel, CommonDlg.ProcessConfirm onConfirm, CommonDlg.ProcessCancel onCancel)
    {
        if(cmnDlgWrapper != null)
        {
            UnityEngine.Debug.Log("同时只能有一个对话框显示");
            return; 
        }
        BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if(battleState != null)
        {
            battleState.TryPauseGame();
        }
        GameObject clone = (GameObject) GameObject.Instantiate(Resources.Load("UI/commonDlg"));
        clone.transform.parent = GameObject.Find("UI Root").transform;
        clone.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        clone.transform.localPosition = UnityEngine.Vector3.zero;
        cmnDlgWrapper = clone.GetComponent<CommonDialogWrapper>();
        cmnDlgWrapper.Initialized("[333333]"+message+"[-]", App.StringResCtrl.GetMutiText("sys_hint"), strConfirm, strCancel, onConfirm, onCancel);
    }
    
    /// <summary>
    /// Loads the separate "UI/commonCostDlg" prefab but stores it in the shared cmnDlgWrapper
    /// field. It therefore blocks, and is blocked by, the common dialogs, and CloseCommonDialog
    /// also closes it. The caption, coin and mana values go straight to the wrapper.
    /// </summary>
    public static void ShowCostDialog(string message,string caption, int coin, int mana, string strConfirm, string strCancel, CommonDlg.ProcessConfirm onConfirm, CommonDlg.ProcessCancel onCancel = null)
    {
        if(cmnDlgWrapper != null)
        {
            UnityEngine.Debug.Log("同时只能有一个对话框显示");
            return; 
        }
        BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if(battleState != null)
        {
            battleState.TryPauseGame();
        }
        GameObject clone = (GameObject) GameObject.Instantiate(Resources.Load("UI/commonCostDlg"));
        clone.transform.parent = GameObject.Find("UI Root").transform;
        clone.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        clone.transform.localPosition = UnityEngine.Vector3.zero;
        cmnDlgWrapper = clone.GetComponent<CommonDialogWrapper>();
        cmnDlgWrapper.Initialized("[333333]"+message+"[-]", caption, coin, mana, strConfirm, strCancel, onConfirm, onCancel);
    }

	/// <summary>
	/// Countdown dialog from the "UI/coutingDownDlg" prefab. It is guarded by cdDlgWrapper, so only
	/// one can exist at a time, and it must be closed with CloseCountDownDialog.
	/// </summary>
	public static void ShowCountDownAdvDialog(string caption, CommonDlg.ProcessConfirm onConfirm,CommonDlg.ProcessCancel onCancel)
	{
		if(cdDlgWrapper != null)
		{
			UnityEngine.Debug.Log("同时只能有一个对话框显示");
			return; 
		}
		BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
		if(battleState != null)
		{
			battleState.TryPauseGame();
		}
		GameObject clone = (GameObject) GameObject.Instantiate(Resources.Load("UI/coutingDownDlg"));
		clone.transform.parent = GameObject.Find("UI Root").transform;
		clone.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		clone.transform.localPosition = UnityEngine.Vector3.zero;
		cdDlgWrapper = clone.GetComponent<countDownDlgWrapper>();
		cdDlgWrapper.Initialized(caption, onConfirm, onCancel);
	}


    /// <summary>
    /// Calls TryResumeGame before checking whether a dialog exists, then destroys the dialog's
    /// GameObject and clears the field so the next Show call is accepted.
    /// </summary>
    public static void CloseCommonDialog()
    {
        BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if(battleState != null)
        {
            battleState.TryResumeGame();
        }

        if(cmnDlgWrapper != null)
        {
            GameObject.Destroy(cmnDlgWrapper.gameObject);
            cmnDlgWrapper = null;
        }
    }

    /// <summary>
    /// Counterpart of ShowCountDownAdvDialog. It resumes the battle, destroys the countdown dialog
    /// and clears cdDlgWrapper.
    /// </summary>
    public static void CloseCountDownDialog()
    {
        BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if (battleState != null)
        {
            battleState.TryResumeGame();
        }

        if (cdDlgWrapper != null)
        {
            GameObject.Destroy(cdDlgWrapper.gameObject);
            cdDlgWrapper = null;
        }
    }


    /// <summary>
    /// Unlike the dialogs, a new toast does not wait for the current one. Any existing toast is
    /// destroyed and replaced with one showing the new message.
    /// </summary>
    public static void ShowToast(string message)
    {
        if(toastWrapper != null)
        {
            GameObject.Destroy(toastWrapper.gameObject);
        }
        GameObject clone = (GameObject) GameObject.Instantiate(Resources.Load("UI/ToastUI"));
        clone.transform.parent = GameObject.Find("UI Root").transform;
        clone.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        clone.transform.localPosition = UnityEngine.Vector3.zero;
        toastWrapper = clone.GetComponent<ToastView>();
        toastWrapper.ShowMessage(message);
    }

    /// <summary>
    /// Destroys the current toast without clearing the field. ShowToast relies on Unity's
    /// overloaded null comparison, under which a destroyed object compares equal to null.
    /// </summary>
    public static void KillToast()
    {
        if(toastWrapper != null)
        {
            GameObject.Destroy(toastWrapper.gameObject);
        }
    }

    /// <summary>
    /// Has the same body as KillToast.
    /// </summary>
    public static void HideToast()
    {
        if(toastWrapper != null)
        {
            GameObject.Destroy(toastWrapper.gameObject);
        }
    }

	/// <summary>
	/// The toast is shown only when the queue is empty, and the message is appended in both cases.
	/// Example: A on an empty queue shows A and leaves [A]. B arriving next is only queued, giving
	/// [A, B].
	/// </summary>
	public static void ShowCompeleteToast(string message)
	{

		if(completeToastMsgList.Count == 0)
		{
			DoShowCompeleteToast(message);
		}
		completeToastMsgList.Add(message);
	}

	/// <summary>
	/// Must be called once for each completion toast that has been displayed. It drops the head,
	/// which is the toast just hidden, and shows the next one. Continuing the example: [A, B]
	/// becomes [B] and B is shown; the next call empties the queue. On an empty queue, RemoveAt(0)
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public static void OnCompeleteToastHide()
	{
		completeToastMsgList.RemoveAt(0);
		if(completeToastMsgList.Count > 0)
		{
			DoShowCompeleteToast(completeToastMsgList[0]);
		}
	}

	/// <summary>
	/// Spawns the toast directly and plays the completion sound. It neither reads nor changes the
	/// queue, so calling it directly skips the queue.
	/// </summary>
	public static void DoShowCompeleteToast(string message)
	{
		GameObject clone = (GameObject) GameObject.Instantiate(Resources.Load("UI/CompleteToastUI"));
		clone.transform.parent = GameObject.Find("UI Root").transform;
		clone.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		clone.transform.localPosition = UnityEngine.Vector3.zero;
		var view = clone.GetComponent<ToastView>();
		view.ShowMessage(message);
		App.SndMgr.Play("snd_goal_completed");
	}

    /// <summary>
    /// Only 1 maps to the "female" key. Every other value, including 0 and unknown codes, maps to
    /// "male".
    /// </summary>
    public static string GetGenderString(int gender)
    {
        string ret = string.Empty;
        if(gender == 1)
        {
            ret = App.StringResCtrl.GetMutiText("female");
        }
        else
        {
            ret = App.StringResCtrl.GetMutiText("male");
        }
        return ret;
    }

    /// <summary>
    /// The element is reparented to "UI Root" before its panel-relative position is read, so the
    /// flight starts from its position in root space. BezierVFX2D is added to the element itself,
    /// which means the element is the object that moves.
    /// </summary>
    public static void FlyUIElement2Pos(UIWidget element, Vector3 destPos)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        element.transform.parent = uiRoot.transform;
        Vector2 fromPos = NGUITools.GetLocalPositionRelavtiveToPanel(element);
        NGUITools.SetLayer(element.gameObject, 25);
        BezierVFX2D vfx = element.gameObject.AddComponent<BezierVFX2D>();
        vfx.startPosition = fromPos;
        vfx.anchorPoint = vfx.startPosition;
        // The curve's control point is offset from the start by a random amount. The int overload
        // of Random.Range excludes its upper bound, so the x offset is 50..149 and the y offset is
        // -100..-51.
        vfx.anchorPoint.x += UnityEngine.Random.Range(50, 150);
        vfx.anchorPoint.y += UnityEngine.Random.Range(-100, -50);
        vfx.m_Duration = 1.0f;
        vfx.bStartAtOnce = false;
        // The random start delay of 0 to 0.5 s staggers the start times when several elements are
        // flown at once.
        vfx.m_delay = UnityEngine.Random.Range(0.0f, 0.5f);
        vfx.endPosition = new Vector2(destPos.x, destPos.y);
    }

    /// <summary>
    /// Holds a single reward-effect request to be played later. A second request made before it
    /// plays overwrites the first.
    /// </summary>
    static bool bPendingPlayRewardVfx = false;
    static int rewardVfxType = 0;
    static int rewardVfxCount = 0;
    static Vector3 rewardVfxSrcPos;
    /// <summary>
    /// Only stores the request; nothing is spawned until PlayPendingRewardVfx runs.
    /// </summary>
    public static void PendingPlayRewardVfx(int type, int count, Vector3 pos)
    {
        bPendingPlayRewardVfx = true;
        rewardVfxType = type;
        rewardVfxCount = count;
        rewardVfxSrcPos = pos;
    }

    /// <summary>
    /// Plays the stored request at most once, then clears the flag, so repeated calls do nothing
    /// until a new request is stored.
    /// </summary>
    public static void PlayPendingRewardVfx()
    {
        if(bPendingPlayRewardVfx)
        {
            ShowGetRewardVfx(rewardVfxType, rewardVfxCount, rewardVfxSrcPos);
            bPendingPlayRewardVfx = false;
        }
    }

    /// <summary>
    /// The effect is parented to t, with local z set to 1 and its layer set to 25.
    /// </summary>
    public static void ShowAttributeChangeVfx(Transform t)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("VFX/UI/vfx_exlode") as GameObject);
        go.transform.parent = t;
        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        go.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
        go.layer = 25;
    }

    /// <summary>
    /// The active state must be a BuildState. Otherwise the as-cast yields null and reading
    /// cam4Cafe throws. The flight start uses fromPos's x and y directly as UI coordinates.
    /// </summary>
    public static void ShowGetRewardVfx(int type, int count, Vector3 fromPos)
    {
        Vector3 startPos = (App.Game.GameStateMgr.ActiveState as BuildState).cam4Cafe.WorldToScreenPoint(fromPos);

        GameObject uiRoot = GameObject.Find("UI Root");
        Vector2 uiPos = (Vector2)fromPos;
        GameObject VFXClone = Resources.Load("VFX/UI/fx_fly_coin 1") as GameObject;
        Transform destTran = null;
        // The type selects both the particle prefab and the target icon in the resource bar: 1 for
        // coin, 2 for mana and 3 for power.
        if(type == 1)
        {
            VFXClone = Resources.Load("VFX/UI/fx_fly_coin 1") as GameObject;
            destTran = uiRoot.transform.Find("HomePage_new(Clone)/TopArea/ResBar(Clone)/bar_bg/bg/coinGroup/icon");
        }
        else if(type == 2)
        {
            VFXClone = Resources.Load("VFX/UI/fx_fly_mana 1") as GameObject;
            destTran = uiRoot.transform.Find("HomePage_new(Clone)/TopArea/ResBar(Clone)/bar_bg/bg/manaGroup/icon");
        }
        else if(type == 3)
        {
            VFXClone = Resources.Load("VFX/UI/fx_fly_power 1") as GameObject;
            destTran = uiRoot.transform.Find("HomePage_new(Clone)/TopArea/ResBar(Clone)/bar_bg/bg/powerGroup/icon");
        }

        // Unknown types, or a home page or resource bar that is not currently instantiated, leave
        // destTran null. The method then returns without spawning anything.
        if(destTran == null)
        {
            return;
        }
        
        Vector3 destPos = NGUITools.GetLocalPositionRelavtiveToPanel(destTran.GetComponent<UISprite>());

        // Caps the number of particles at 20, so a reward of 500 coins still spawns 20. A count of
        // zero or less spawns none.
        if(count > 20)
        {
            count = 20;
        }
        for(int i = 0; i < count; i++)
        {
            GameObject go = GameObject.Instantiate(VFXClone);
            go.transform.parent = uiRoot.transform;
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            BezierVFX2D vfx = go.AddComponent<BezierVFX2D>();
            vfx.startPosition = uiPos;
            vfx.anchorPoint = vfx.startPosition;
            // Gives each particle its own random control point and delay so the particles fan out
            // instead of overlapping. Each flight lasts 2 s.
            vfx.anchorPoint.x += UnityEngine.Random.Range(50, 150);
            vfx.anchorPoint.y += UnityEngine.Random.Range(-100, -50);
            vfx.m_Duration = 2.0f;
            vfx.bStartAtOnce = false;
            vfx.m_delay = UnityEngine.Random.Range(0.0f, 0.5f);
            vfx.endPosition = new Vector2(destPos.x, destPos.y);
        }
    }

    /// <summary>
    /// Returns the raw text "staff", "chef" or "manager" for titles 0 to 2, with no localization.
    /// Any other value gives an empty string.
    /// </summary>
    public static string GetTitleString(int title)
    {
        string title_str = string.Empty;
        switch(title)
        {
        case 0:
            title_str = "staff";
            break;
        case 1:
            title_str = "chef";
            break;
        case 2:
            title_str = "manager";
            break;
        default:
            break;
        }
        return title_str;
    }

    /// <summary>
    /// Appends AM when the hour is below 12 and PM otherwise, without converting to 12-hour form.
    /// (9, 18) gives "9 AM ~ 18 PM".
    /// </summary>
    public static string GetServiceTimeString(int start, int end)
    {
        string ret = string.Empty;
		ret = start + string.Empty;
		if(start < 12)
		{
			ret += " " + "AM";
		}
		else
		{
			ret += " " + "PM";
		}
		ret = ret + " ~ " + end;
		if(end < 12)
		{
			ret += " " + "AM";
		}
		else
		{
			ret += " " +"PM";
		}
        return ret;
    }

    public static void DarkScreenByScreenAnim()
    {
        CircleScreenClipFrame.Instance.StartAnim(true);
    }

    public static void LightenScreenByScreenAnim()
    {
        CircleScreenClipFrame.Instance.StartAnim(false);
    }

	public static string GetLevelString(int level)
	{
		return App.StringResCtrl.GetMutiText("level") + level;
	}

    /// <summary>
    /// Returns a sprite name for the condition's icon. Dish and ingredient conditions append value1
    /// to the name, so a dish condition with value1 42 gives "Dish_42". Several condition types
    /// return an empty string.
    /// </summary>
    public static string GetLevelConditionIcon(InstanceConfig.InstancePerformanceCheck checker)
    {
        string retStr = "";
        // Parses the enum from the text form of standard. Enum.Parse accepts either a member name
        // or a numeric string, and throws ArgumentException when the text matches neither.
        InstanceConfig.InstancePerformanceType type = (InstanceConfig.InstancePerformanceType)Enum.Parse(typeof(InstanceConfig.InstancePerformanceType),checker.standard.ToString());
        switch(type)
        {
        case InstanceConfig.InstancePerformanceType.IPT_CoinsMade:
            retStr = "coin";
            break;
        case InstanceConfig.InstancePerformanceType.IPT_CustomersServed:
            retStr = "ui_people";
            break;
        case InstanceConfig.InstancePerformanceType.IPT_DishCompleted:
            retStr = "Dish_" + checker.value1;
            break;
        case InstanceConfig.InstancePerformanceType.IPT_AngryCustomers:
            retStr = "";
            break;
        case InstanceConfig.InstancePerformanceType.IPT_DishesBurned:
            retStr = "";
            break;
        case InstanceConfig.InstancePerformanceType.IPT_DishDiscard:
            retStr = "";
            break;
        case InstanceConfig.InstancePerformanceType.IPT_IngedientUsed:
            retStr = "Ingredient_" + checker.value1;
            break;
        case InstanceConfig.InstancePerformanceType.IPT_EquipUsed:
            retStr = "";
            break;
        case InstanceConfig.InstancePerformanceType.IPT_MaxCombo:
            retStr = "ui_icon_combo";
            break;
        case InstanceConfig.InstancePerformanceType.IPT_TotalCombo:
            retStr = "";
            break;
        case InstanceConfig.InstancePerformanceType.IPT_SpecialCustomerServed:
            retStr = "";
            break;
        default:
            break;
        }
        return retStr;
    }

    /// <summary>
    /// Builds the readable goal text. The comparison text (localized comparator plus value2) and an
    /// optional colour code are placed into a per-type localized template. For dish, ingredient and
    /// equipment goals, the config name of value1 is also inserted.
    /// </summary>
    public static string ConvertLevelCondition(InstanceConfig.InstancePerformanceCheck checker, bool bHighlighted = true)
    {
        Condition.Comparator comparator = (Condition.Comparator)Enum.Parse(typeof(Condition.Comparator),checker.comparator.ToString());
        string comp_str = "";
        switch(comparator)
        {
        case Condition.Comparator.equal:
            comp_str = App.StringResCtrl.GetMutiText("sys_equal");
            break;
        case Condition.Comparator.notEqual:
            comp_str = App.StringResCtrl.GetMutiText("sys_notEqual");
            break;
        case Condition.Comparator.bigger:
            comp_str = App.StringResCtrl.GetMutiText("sys_bigger");
            break;
        case Condition.Comparator.smaller:
            comp_str = App.StringResCtrl.GetMutiText("sys_smaller");
            break;
        case Condition.Comparator.biggerEqual:
            comp_str = App.StringResCtrl.GetMutiText("sys_biggerEqual");
            break;
        case Condition.Comparator.smallerEqual:
            comp_str = App.StringResCtrl.GetMutiText("sys_smallEqual");
            break;
        default:
            break;
        }
        // The target number is appended directly after the localized comparator. With biggerEqual
        // and value2 30, the result is the "sys_biggerEqual" text followed by "30".
        comp_str += checker.value2.ToString();
        string retStr = "";

        // When bHighlighted is false an empty string goes into {0}, so the template renders
        // without the highlight colour.
        string highLightColor = bHighlighted ? GameConfig.highLightColorCode : "";

        InstanceConfig.InstancePerformanceType type = (InstanceConfig.InstancePerformanceType)Enum.Parse(typeof(InstanceConfig.InstancePerformanceType),checker.standard.ToString());
        switch(type)
        {
        case InstanceConfig.InstancePerformanceType.IPT_CoinsMade:
            retStr = App.StringResCtrl.GetMutiText("sys_condition_coins");
            retStr = string.Format(retStr, highLightColor, comp_str);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_CustomersServed:
            retStr = App.StringResCtrl.GetMutiText("sys_condition_customerServed");
            retStr = string.Format(retStr, highLightColor, comp_str);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_DishCompleted:
            DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(checker.value1);
            // A missing config for value1 shows a common dialog naming the id. Because only one
            // common dialog can be open, a second error while one is showing is only logged.
            if(dishCfg == null)
            {
                UIUtil.ShowCommonDialog("初始化关卡条件出错, 菜品id" + checker.value1, null);
            }
            retStr = App.StringResCtrl.GetMutiText("sys_condition_dishCompleted");
            retStr = string.Format(retStr, highLightColor, comp_str, dishCfg.Name);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_AngryCustomers:
            retStr = App.StringResCtrl.GetMutiText("sys_condition_angryCustomers");
            retStr = string.Format(retStr, highLightColor, comp_str);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_DishesBurned:
            retStr = App.StringResCtrl.GetMutiText("sys_condition_dishBurned");
            retStr = string.Format(retStr, highLightColor, comp_str);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_DishDiscard:
            retStr = App.StringResCtrl.GetMutiText("sys_condition_dishDiscard");
            retStr = string.Format(retStr, highLightColor, comp_str);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_IngedientUsed:
            IngredientConfig igdCfg = App.Game.GDHolder.GetIngredientConfig(checker.value1);
            if(igdCfg == null)
            {
                UIUtil.ShowCommonDialog("初始化关卡条件出错, 原料id" + checker.value1, null);
            }
            retStr = App.StringResCtrl.GetMutiText("sys_condition_ingredientUsed");
            retStr = string.Format(retStr, highLightColor, comp_str, igdCfg.name);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_EquipUsed:
            EquipmentConfig eqCfg = App.Game.GDHolder.GetEquipConfig(checker.value1);
            if(eqCfg == null)
            {
                UIUtil.ShowCommonDialog("初始化关卡条件出错, 设备id" + checker.value1, null);
            }
            retStr = App.StringResCtrl.GetMutiText("sys_condition_equipUsed");
            retStr = string.Format(retStr, highLightColor, comp_str, eqCfg.name);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_MaxCombo:
            retStr = App.StringResCtrl.GetMutiText("sys_condition_maxCombo");
            retStr = string.Format(retStr, highLightColor, comp_str);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_TotalCombo:
            retStr = App.StringResCtrl.GetMutiText("sys_condition_totalCombo");
            retStr = string.Format(retStr, highLightColor, comp_str);
            break;
        case InstanceConfig.InstancePerformanceType.IPT_SpecialCustomerServed:
            CustomerSpecialBehaviorConfig scCfg = App.Game.GDHolder.GetCustomerSpecialBehavior(checker.value1);
            if(scCfg == null)
            {
                UIUtil.ShowCommonDialog("初始化关卡条件出错, 原料id" + checker.value1, null);
            }
            retStr = App.StringResCtrl.GetMutiText("sys_condition_specialCustomerServed");
            // In this template the arguments are ordered colour, name, comparison, whereas the
            // other named types put the comparison before the name.
            retStr = string.Format(retStr, highLightColor, scCfg.name, comp_str);
            break;
        default:
            break;
        }
        // Any type without a case, or a template that resolves to empty, logs the type as an error
        // and returns the empty string.
        if(retStr.Length == 0)
        {
            Logger.LogError("没有找到条件对应的文字：" + type);
        }
        return retStr;
    }

    /// <summary>
    /// Returns the same text as ConvertLevelCondition and also evaluates the goal. The Condition is
    /// built from the type's value getter, value1, value2 and the comparator, and Pass() sets the
    /// out flag.
    /// </summary>
    public static string ConvertLevelCondition(InstanceConfig.InstancePerformanceCheck checker, out bool pass, bool bHighlighted = true )
    {
        string convertedText = UIUtil.ConvertLevelCondition(checker,bHighlighted);
        Logger.LogBattle(convertedText); 
        InstanceConfig.InstancePerformanceType type = (InstanceConfig.InstancePerformanceType)Enum.Parse(typeof(InstanceConfig.InstancePerformanceType),checker.standard.ToString());
        Condition.Comparator comparator = (Condition.Comparator)Enum.Parse(typeof(Condition.Comparator),checker.comparator.ToString());
        Condition condition = new Condition(Condition.LoadParamGetter(type), checker.value1, checker.value2, comparator);
        pass = condition.Pass();
        return convertedText;
    }

    /// <summary>
    /// Always highlighted. The current and target values, truncated to int, are appended to the
    /// text, giving for example "…  15/20".
    /// </summary>
    public static string ConvertLevelConditionWithCurrentValue(InstanceConfig.InstancePerformanceCheck checker, out bool pass)
    {
        string convertedText = UIUtil.ConvertLevelCondition(checker,true);
        Logger.LogBattle(convertedText); 
        InstanceConfig.InstancePerformanceType type = (InstanceConfig.InstancePerformanceType)Enum.Parse(typeof(InstanceConfig.InstancePerformanceType),checker.standard.ToString());
        Condition.Comparator comparator = (Condition.Comparator)Enum.Parse(typeof(Condition.Comparator),checker.comparator.ToString());
        Condition condition = new Condition(Condition.LoadParamGetter(type), checker.value1, checker.value2, comparator);
        pass = condition.Pass();
        
        // valueLeft and valueRight are read after Pass() has been called on the same Condition.
        int left = (int)condition.valueLeft;
        int right = (int)condition.valueRight;
        return convertedText+ "  "+ left + "/" + right;
    }

    /// <summary>
    /// Returns only "current/target", without the condition text. ratio is current divided by
    /// target, so 15 and 20 give 0.75. A target of 0 or less gives 1. The ratio is not clamped, so
    /// it can exceed 1.
    /// </summary>
    public static string ConvertLevelConditionWithCurrentValue(InstanceConfig.InstancePerformanceCheck checker, out float ratio)
    {
        string convertedText = UIUtil.ConvertLevelCondition(checker,true);
        Logger.LogBattle(convertedText); 
        InstanceConfig.InstancePerformanceType type = (InstanceConfig.InstancePerformanceType)Enum.Parse(typeof(InstanceConfig.InstancePerformanceType),checker.standard.ToString());
        Condition.Comparator comparator = (Condition.Comparator)Enum.Parse(typeof(Condition.Comparator),checker.comparator.ToString());
        Condition condition = new Condition(Condition.LoadParamGetter(type), checker.value1, checker.value2, comparator);
        condition.Pass();
        
        int left = (int)condition.valueLeft;
        int right = (int)condition.valueRight;
        if (condition.valueRight > 0)
        {
            ratio = (float)((double)((double)condition.valueLeft / condition.valueRight));

        }
        else
        {
            ratio = 1.0f;
        }
        return left + "/" + right;
    }

    /// <summary>
    /// Values up to 9999, including negatives, are printed as they are. Larger values are divided
    /// by 10000 and shown with one decimal plus the localized "cn_10000" unit: 125000 gives "12.5"
    /// plus the unit, and 12345 gives "1.2" plus the unit.
    /// </summary>
    public static string GetCashString(int cash)
    {
        if(cash < 10000)
        {
            return cash.ToString();
        }
        else
        {
            return (cash/10000.0f).ToString("f1") + App.StringResCtrl.GetMutiText("cn_10000");
        }
    }
    
    /// <summary>
    /// sc.DialogID is used as the format template. Parameter types 1 and 3 insert c2's full name,
    /// and type 2 inserts a fixed form of address chosen by c2's gender. Those types require c2. A
    /// paramType1 of 0 or an unlisted value returns the template unchanged.
    /// </summary>
    public static string GetFullDialogText(ScenarioLineConfig sc, Sandbox.Character c1 = null, Sandbox.Character c2 = null)
    {
        string fullDialog = "";
        fullDialog = sc.DialogID;
        if(sc.paramType1 > 0)
        {
            if(sc.paramType1 == 1)
            {
                fullDialog = string.Format(sc.DialogID, c2.GetFullName());
            }
            else if(sc.paramType1 == 2)
            {
                if(c2.gender == 1)
                {
                    fullDialog = string.Format(sc.DialogID, "美女");
                }
                else
                {
                    fullDialog = string.Format(sc.DialogID, "帅哥");
                }
            }
            else if(sc.paramType1 == 3)
            {
                fullDialog = string.Format(sc.DialogID, c2.GetFullName());
            }
        }

        return fullDialog;
    }

    /// <summary>
    /// Defaults to the fixed normal-status text. Codes 1, 2, 3, 4 and 6 each select a fixed Chinese
    /// status label. With bShowDays set, the label is followed by specialStatusDaysLeft and a day
    /// unit. Other codes keep the default.
    /// </summary>
    public static string GetCharacterStatusString(Sandbox.Character c, bool bShowDays = true)
    {
        string status_str = "正常";
        if(c.specialStatus > 0)
        {
            if(c.specialStatus == 1)
            {
                status_str = bShowDays?"旅行中, 剩余" + c.specialStatusDaysLeft + "天":"旅行中";
            }
            else if(c.specialStatus == 4)
            {
                status_str = bShowDays?"坐牢中, 剩余" + c.specialStatusDaysLeft + "天":"坐牢中";
            }
            else if(c.specialStatus == 3)
            {
                status_str = bShowDays?"住院中, 剩余" + c.specialStatusDaysLeft + "天":"住院中";
            }
            else if(c.specialStatus == 2)
            {
                status_str = bShowDays?"生病中, 剩余" + c.specialStatusDaysLeft + "天":"生病中";
            }
			else if(c.specialStatus == 6)
			{
				status_str = bShowDays?"培训中, 剩余" + c.specialStatusDaysLeft + "天":"培训中";
			}
        }
        return status_str;
    }

    /// <summary>
    /// Returns a fixed Chinese verse line for months 1 to 12 and an empty string for any other
    /// value.
    /// </summary>
    public static string GetMonthPoem(int month)
    {
        string month_qichengju = "";
        switch(month)
        {
        case 1:
            {
                month_qichengju = "正月晴和风气新，纷纷已有醉游人";
            }
            break;
        case 2:
            {
                month_qichengju = "草长莺飞二月天，拂堤杨柳醉春烟";
            }
            break;
        case 3:
            {
                month_qichengju = "故人西辞黄鹤楼，烟花三月下扬州";
            }
            break;
        case 4:
            {
                month_qichengju = "人间四月芳菲尽，山寺桃花始盛开";
            }
            break;
        case 5:
            {
                month_qichengju = "五月榴花照眼明，枝间时见子初成";
            }
            break;
        case 6:
            {
                month_qichengju = "六月荷花香满湖，红衣绿扇映清波";
            }
            break;
        case 7:
            {
                month_qichengju = "七月六日苦炎热，对食暂餐还不能";
            }
            break;
        case 8:
            {
                month_qichengju = "八月湖水平，涵虚混太清";
            }
            break;
        case 9:
            {
                month_qichengju = "待到秋来九月八，我花开后百花杀";
            }
            break;
        case 10:
            {
                month_qichengju = "十月江边芦叶飞，灌阳滩冷上舟迟";
            }
            break;
        case 11:
            {
                month_qichengju = "十一月中长至夜，三千里外远行人";
            }
            break;
        case 12:
            {
                month_qichengju = "寒楚十二月，苍鹰八九毛";
            }
            break;
        default:
            break;
        }
        return month_qichengju;
    }

    public static string GetBagItemCategoryName(int category)
    {
        // Every category below 100 collapses onto key 1, so 5 gives "bagItemCategory_1" and 120
        // gives "bagItemCategory_120".
        int categoryTarget = category >= 100 ? category: 1;
        return App.StringResCtrl.GetMutiText("bagItemCategory_" + categoryTarget);
    }

    /// <summary>
    /// One level per 10 points, capped at 5: 37 gives 3 and 80 gives 5. Integer division truncates
    /// toward zero and the level has no lower clamp, so -15 gives -1.
    /// </summary>
    public static int GetCharmLevel(int charm)
    {
        int level = charm/10;
        if ( level > 5 )
        {
            level = 5;
        }
        return level;
    }

    /// <summary>
    /// Returns an NGUI colour tag for levels 0 to 5. Any other level falls back to the same tag as
    /// level 0.
    /// </summary>
    public static string GetAttributeLevelColor(int level)
    {
        string colorStr = "[3a3a3a]";
        switch(level)
        {
            case 0:
            colorStr = "[3a3a3a]";
            break;
            case 1:
            colorStr = "[369820]";
            break;
            case 2:
            colorStr = "[25949e]";
            break;
            case 3:
            colorStr = "[8e259e]";
            break;
            case 4:
            colorStr = "[c54b25]";
            break;
            case 5:
            colorStr = "[C52534]";
            break;
            
        }
        return colorStr;
    }

	/// <summary>
	/// Levels 0 to 3 have fixed colours, and any other level returns Color.gray.
	/// </summary>
	public static Color GetMoodColor(int level)
	{
		Color co = Color.gray;
		switch(level)
		{
		case 0:
			co = new Color(0.227f, 0.227f, 0.227f);
			break;
		case 1:
			co = new Color(0.212f, 0.596f, 0.124f);
			break;
		case 2:
			co = new Color(0.154f, 0.58f, 0.619f);
			break;
		case 3:
			co = new Color(0.557f, 0.145f, 0.619f);
			break;
		}
		return co;
	}
	
	/// <summary>
	/// Maps mood levels 0 to 3 to expression sprite names, from cry up to satisfied. Other levels
	/// return an empty string.
	/// </summary>
	public static string GetMoodIconName(int level)
	{
		string colorName = "";
		switch(level)
		{
		case 0:
			colorName = "ui_exp_cry";
			break;
		case 1:
			colorName = "ui_exp_angry";
			break;
		case 2:
			colorName = "ui_exp_normal";
			break;
		case 3:
			colorName = "ui_exp_satisfied";
			break;
		}
		return colorName;
	}
	
	public static string GetMoodString(int moodLevel)
	{
		return App.StringResCtrl.GetMutiText("mood_" + moodLevel);
	}

    public static string GetCharmString(int charm)
    {
        int level = UIUtil.GetCharmLevel(charm);
        return App.StringResCtrl.GetMutiText("charm_level_" + level);
    }

    /// <summary>
    /// Same banding as GetCharmLevel: strength / 10, capped at 5.
    /// </summary>
    public static int GetStrengthLevel(int strength)
    {
        int level = strength/10;
        if ( level > 5 )
        {
            level = 5;
        }
        return level;
    }

    public static string GetStrengthString(int strength)
    {
        int level = UIUtil.GetStrengthLevel(strength);
        return App.StringResCtrl.GetMutiText("strength_level_" + level);
    }

    /// <summary>
    /// Maps relation codes 0 to 7 to fixed Chinese labels, from enemy up to blood relative. Other
    /// codes return an empty string.
    /// </summary>
    public static string GetRelationTypeString(int type)
    {
        string retStr = "";
        switch(type)
        {
        case 0:
            retStr = "仇敌";
            break;
        case 1:
            retStr = "厌恶";
            break;
        case 2:
            retStr = "陌生人";
            break;
        case 3:
            retStr = "熟人";
            break;
        case 4:
            retStr = "朋友";
            break;
        case 5:
            retStr = "情侣";
            break;
        case 6:
            retStr = "夫妻";
            break;
        case 7:
            retStr = "血亲";
            break;
        default:
            break;
        }
        return retStr;
    }

    /// <summary>
    /// Weather 0 is re-rolled with Sandbox.World.Dice on every call, so the same input can give
    /// cloudy, overcast or sunny text on different calls. Codes 1 and 2 are rain and snow. Code 3
    /// and any unknown code give sunny.
    /// </summary>
    public static string GetWeatherString(int weather)
    {
        string retStr = "晴";
        switch(weather)
        {
        case 0:
            {
                if(Sandbox.World.Dice(30))
                {
                    if(Sandbox.World.Dice(50))
                    {
                        retStr = "多云";
                    }
                    else
                    {
                        retStr = "阴";
                    }
                }
                else
                {
                    retStr = "晴";
                }
            }
            break;
        case 1:
            {
                retStr = "雨";
            }
            break;
        case 2:
            {
                retStr = "雪";
            }
            break;
        case 3:
            {
                retStr = "晴";
            }
            break;
        default:
            break;
        }
        return retStr;
    }

    public static string GetSeasonString(int season)
    {
		return App.StringResCtrl.GetMutiText("season_" + season);
    }

    public static string GetRelationShipString(int relationShip)
    {
        string relation_str = "不渝";
        // Buckets of 50 points: 0–49 is bucket 0, 100–149 is bucket 2, and so on up to 400–449 as
        // bucket 8. Values of 450 or more, and values of -50 or less (which give a negative
        // bucket), hit the default and keep the initial text, which is the same as bucket 8.
        switch(relationShip / 50)
        {
        case 0:
            {
                relation_str = "陌路";
            }
            break;
        case 1:
            {
                relation_str = "冷淡";
            }
            break;
        case 2:
            {
                relation_str = "疏离";
            }
            break;
        case 3:
            {
                relation_str = "和睦";
            }
            break;
        case 4:
            {
                relation_str = "融洽";
            }
            break;
        case 5:
            {
                relation_str = "友好";
            }
            break;
        case 6:
            {
                relation_str = "喜爱";
            }
            break;
        case 7:
            {
                relation_str = "亲密";
            }
            break;
        case 8:
            {
                relation_str = "不渝";
            }
            break;
        default:
            break;
        }
        return relation_str;
    }

    /// <summary>
    /// With bDash the localized name is wrapped in "---" on both sides. GetManageSkillEffect passes
    /// false to get the bare name.
    /// </summary>
    public static string GetDishCategoryName(int category, bool bDash = true)
    {
        string dishCategoryStr = "";

		dishCategoryStr = App.StringResCtrl.GetMutiText("dishCategory_"+category);

        if(bDash)
        {
            dishCategoryStr = "---" + dishCategoryStr + "---"; 
        }
        return dishCategoryStr;
    }

    public static string GetFoodItemCategoryName(int category)
    {
		return App.StringResCtrl.GetMutiText("foodCategory_" + category);
    }

    public static string GetFoodItemRegionName(int category)
    {
		return App.StringResCtrl.GetMutiText("foodRegion_" + category);
    }

    /// <summary>
    /// The localized description is a format template. Type 1 shows the value as a whole percent
    /// (0.25 gives 25), and type 2 shows it truncated to int. Any other type returns the template
    /// unformatted.
    /// </summary>
    public static string GetOperaionEffectString(OperationConfig cfg)
    {
        string effectStr = App.StringResCtrl.GetMutiText(cfg.effectDesc);
        if(cfg.effectType == 1)
        {
            int eNum = (int)(cfg.effectValue * 100);
            effectStr = string.Format(effectStr, eNum);
        }
        else if(cfg.effectType == 2)
        {
            int eNum = (int)(cfg.effectValue);
            effectStr = string.Format(effectStr, eNum);
        }

        return effectStr;

    }

    /// <summary>
    /// Each of the three parameters is made positive. A magnitude below 1 is shown as a percent, so
    /// 0.5 gives "50%" and 0 gives "0%". A magnitude of 1 or more is shown as a plain number, so 3
    /// gives "3".
    /// </summary>
    public static string GetManageSkillEffect(SkillConfig cfg)
    {
        float param1Abs = Mathf.Abs(cfg.effectParam1);
        float param2Abs = Mathf.Abs(cfg.effectParam2);
        float param3Abs = Mathf.Abs(cfg.effectParam3);

        string p1 = param1Abs.ToString();
        string p2 = param2Abs.ToString();
        string p3 = param3Abs.ToString();

        if(param1Abs < 1)
        {
            p1 = (param1Abs * 100) + "%";
        }
        if(param2Abs < 1)
        {
            p2 = (param2Abs * 100) + "%";
        }
        if(param3Abs < 1)
        {
            p3 = (param3Abs * 100) + "%";
        }
        // For effect type 24, the first placeholder shows a dish category name taken from
        // effectParam1 instead of a number.
        if(cfg.effectType == 24)
        {
            p1 = GetDishCategoryName((int)cfg.effectParam1, false);
        }
        string effectStr = string.Format(cfg.EffectDesc, p1, p2, p3);
        // Skills whose effect is not enabled get a fixed "not open" suffix appended to the
        // formatted text.
        if(!cfg.effectOk)
        {
            effectStr += " 未开放";
        }
        return effectStr;
    }

    /// <summary>
    /// Produces the fixed Chinese "year N, month/day" layout, with no localization or zero padding.
    /// </summary>
    public static string GetDateTimeString(Sandbox.Date date)
    {
        return "第" + date.year + "年 " + date.month + "月" + date.day + "日";
    }

    public static string GetDateTimeString(int year, int month, int day)
    {
        return "第" + year + "年 " + month + "月" + day + "日";
    }

    /// <summary>
    /// Rareness 1 to 5 map to fixed colours. 0, negative and other values stay white.
    /// </summary>
    public static Color GetRarenessColor(int rareness)
    {
        Color color = new Color(255f/255f, 255f/255f, 255f/255f);

		if(rareness == 1)
		{
			color = new Color(178f/255f, 178f/255f, 178f/255f);
		}
		else if(rareness == 2)
		{
			color = new Color(88f/255f, 196f/255f, 146f/255f);
		}
		else if(rareness == 3)
		{
			color = new Color(75f/255f, 113f/255f, 209f/255f);
		}
		else if(rareness == 4)
		{
			color = new Color(204f/255f, 75f/255f, 209f/255f);
		}
		else if(rareness == 5)
		{
			color = new Color(209f/255f, 97f/255f, 75f/255f);
		}

        return color;
    }

	/// <summary>
	/// Reuses an existing TweenScale on uiGO if there is one, otherwise adds one. Old finish
	/// callbacks are cleared before the optional new callback is added. Each call adds another key
	/// to the same animation curve before the tween is reset and played.
	/// </summary>
	public static void DoTweenScale(GameObject uiGO, float to, float from, float duration = 0.5f, float keyTime = 0.1f, float keyValue = 1.5f, EventDelegate.Callback callBack = null)
	{
		TweenScale tw = uiGO.GetComponent<TweenScale>();
		if(tw == null)
		{
			tw = uiGO.AddComponent<TweenScale>();
		}
		tw.onFinished.Clear();
		// The value passed as to becomes the tween's start and from becomes its end, applied
		// uniformly on all three axes.
		tw.from = new Vector3(to, to, to);
		tw.to = new Vector3(from, from, from);
		tw.animationCurve.AddKey(new Keyframe(keyTime, keyValue));
		tw.ResetToBeginning();
		tw.PlayForward();
		if(callBack != null)
		{
			tw.AddOnFinished(callBack);
		}
		// duration is assigned after PlayForward has started the tween.
		tw.duration = duration;
	}

	/// <summary>
	/// Vector form of the uniform scale tween above, with the same reuse, callback and curve
	/// handling.
	/// </summary>
	public static void DoTweenScale(GameObject uiGO, Vector3 to, Vector3 from, float duration = 0.5f, float keyTime = 0.1f, float keyValue = 1.5f, EventDelegate.Callback callBack = null)
	{
		TweenScale tw = uiGO.GetComponent<TweenScale>();
		if(tw == null)
		{
			tw = uiGO.AddComponent<TweenScale>();
		}
		tw.onFinished.Clear();
		tw.from = to;
		tw.to = from;
		tw.animationCurve.AddKey(new Keyframe(keyTime, keyValue));
		tw.ResetToBeginning();
		tw.PlayForward();
		if(callBack != null)
		{
			tw.AddOnFinished(callBack);
		}
		tw.duration = duration;
	}

	/// <summary>
	/// Same pattern applied to TweenPosition, with the first vector as the start and the second as
	/// the end.
	/// </summary>
	public static void DoTweenPosition(GameObject uiGO, Vector3 to, Vector3 from, float duration = 0.5f, float keyTime = 0.1f, float keyValue = 1.5f, EventDelegate.Callback callBack = null)
	{
		TweenPosition tw = uiGO.GetComponent<TweenPosition>();
		if(tw == null)
		{
			tw = uiGO.AddComponent<TweenPosition>();
		}
		tw.onFinished.Clear();
		tw.from = to;
		tw.to = from;
		tw.animationCurve.AddKey(new Keyframe(keyTime, keyValue));
		tw.ResetToBeginning();
		tw.PlayForward();
		if(callBack != null)
		{
			tw.AddOnFinished(callBack);
		}
		tw.duration = duration;
	}

	/// <summary>
	/// Same pattern applied to TweenAlpha.
	/// </summary>
	public static void DoTweenAlpha(GameObject uiGO, float to, float from, float duration = 0.5f, float keyTime = 0.1f, float keyValue = 1.5f, EventDelegate.Callback callBack = null)
	{
		TweenAlpha tw = uiGO.GetComponent<TweenAlpha>();
		if(tw == null)
		{
			tw = uiGO.AddComponent<TweenAlpha>();
		}
		tw.onFinished.Clear();
		tw.from = to;
		tw.to = from;
		tw.animationCurve.AddKey(new Keyframe(keyTime, keyValue));
		tw.ResetToBeginning();
		tw.PlayForward();
		if(callBack != null)
		{
			tw.AddOnFinished(callBack);
		}
		tw.duration = duration;
	}

    /// <summary>
    /// Maps room indices 0 to 4 to localized room names. Any other index returns an empty string.
    /// </summary>
    public static string GetRoomName(int idx)
    {
        string name = "";
        if(idx == 0)
        {
            name = App.StringResCtrl.GetMutiText("mf_livingRoom");
        }
        else if(idx == 1)
        {
            name = App.StringResCtrl.GetMutiText("mf_kitchen");
        }
        else if(idx == 2)
        {
            name = App.StringResCtrl.GetMutiText("mf_bedRoom");
        }
        else if(idx == 3)
        {
            name = App.StringResCtrl.GetMutiText("mf_workRoom");
        }
        else if(idx == 4)
        {
            name = App.StringResCtrl.GetMutiText("mf_bathRoom");
        }

        return name;
    }

    /// <summary>
    /// Ingredient atlases are loaded from "Atlas/{shopID}/Ingredients". An unknown id falls back to
    /// "Atlas/Custom" instead of returning null. A load failure logs the path and returns null.
    /// </summary>
    public static NGUIAtlas GetAtlasForIngredient(int ingredientID)
    {
        string atlasPath = string.Empty;
        IngredientConfig cfg = App.Game.GDHolder.GetIngredientConfig(ingredientID);
        if(cfg == null)
        {
            atlasPath = "Atlas/Custom";
        }
        else
        {
            atlasPath = "Atlas/" + cfg.shopID + "/Ingredients";
        }
        NGUIAtlas atlas = Resources.Load(atlasPath, typeof(NGUIAtlas)) as NGUIAtlas;
        if (atlas == null)
        {
            Logger.LogError("无法找到图集: " + atlasPath);
            return null;
        }
        return atlas;
    }

    /// <summary>
    /// Same as the id overload, but takes a config that is already resolved; a null config uses the
    /// "Atlas/Custom" fallback.
    /// </summary>
    public static NGUIAtlas GetAtlasForIngredient(IngredientConfig config)
    {
        string atlasPath = string.Empty;

        if (config == null)
        {
            atlasPath = "Atlas/Custom";
        }
        else
        {
            atlasPath = "Atlas/" + config.shopID + "/Ingredients";
        }
        NGUIAtlas atlas = Resources.Load(atlasPath, typeof(NGUIAtlas)) as NGUIAtlas;
        if (atlas == null)
        {
            Logger.LogError("无法找到图集: " + atlasPath);
            return null;
        }
        return atlas;
    }

    /// <summary>
    /// Unlike the ingredient lookup, an unknown dish id returns null with no fallback atlas and no
    /// log entry.
    /// </summary>
    public static NGUIAtlas GetAtlasForDish(int dishID)
    {
        DishConfig cfg = App.Game.GDHolder.GetDishConfig(dishID);
        if(cfg == null)
        {
            return null;
        }
        string atlasPath = "Atlas/" + cfg.shopID + "/Dishes";
        NGUIAtlas atlas = Resources.Load(atlasPath, typeof(NGUIAtlas)) as NGUIAtlas;
        if (atlas == null)
        {
            Logger.LogError("无法找到图集: " + atlasPath);
            return null;
        }
        return atlas;
    }

    /// <summary>
    /// Config overload of the dish atlas lookup. A null config returns null.
    /// </summary>
    public static NGUIAtlas GetAtlasForDish(DishConfig config)
    {
        if (config == null)
        {
            return null;
        }
        string atlasPath = "Atlas/" + config.shopID + "/Dishes";
        NGUIAtlas atlas = Resources.Load(atlasPath, typeof(NGUIAtlas)) as NGUIAtlas;
        if (atlas == null)
        {
            Logger.LogError("无法找到图集: " + atlasPath);
            return null;
        }
        return atlas;
    }

    /// <summary>
    /// Equipment atlases come from "Atlas/{shopID}/Equipments". An unknown id returns null
    /// silently.
    /// </summary>
    public static NGUIAtlas GetAtlasForEquip(int equipID)
    {
        EquipmentConfig cfg = App.Game.GDHolder.GetEquipConfig(equipID);
        if(cfg == null)
        {
            return null;
        }
        string atlasPath = "Atlas/" + cfg.shopID + "/Equipments";
        NGUIAtlas atlas = Resources.Load(atlasPath, typeof(NGUIAtlas)) as NGUIAtlas;
        if (atlas == null)
        {
            Logger.LogError("无法找到图集: " + atlasPath);
            return null;
        }
        return atlas;
    }

    /// <summary>
    /// Config overload of the equipment atlas lookup. A null config returns null.
    /// </summary>
    public static NGUIAtlas GetAtlasForEquip(EquipmentConfig config)
    {
        if (config == null)
        {
            return null;
        }
        string atlasPath = "Atlas/" + config.shopID + "/Equipments";
        NGUIAtlas atlas = Resources.Load(atlasPath, typeof(NGUIAtlas)) as NGUIAtlas;
        if (atlas == null)
        {
            Logger.LogError("无法找到图集: " + atlasPath);
            return null;
        }
        return atlas;
    }

    /// <summary>
    /// Does nothing if the prefab fails to load or t is null. Otherwise the rotating light is
    /// centred on t.
    /// </summary>
    public static void AttachLightVfx(Transform t)
    {
        GameObject light_vfx_go = Resources.Load("UI/rotatingLight") as GameObject;
        if(light_vfx_go != null && t != null)
        {
            GameObject go = GameObject.Instantiate(light_vfx_go);
            go.transform.parent = t;
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            go.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Converts a world position to NGUI root coordinates with the origin at the screen centre.
    /// With a 1920x1080 screen and manualHeight 720, manualWidth is 1280. The screen point (960,
    /// 540) scales to (640, 360) and is returned as (0, 0). z is always 0.
    /// </summary>
    public static Vector3 GetUIPosition(Vector3 pos3D)
    {
        Vector3 uiPos = Camera.main.WorldToScreenPoint(pos3D);
        float manualHeight = GameObject.Find("UI Root").GetComponent<UIRoot>().manualHeight;
        float manualWidth = (manualHeight * Screen.width) / Screen.height;
        uiPos.y = (uiPos.y / Screen.height) * manualHeight;
        uiPos.x = (uiPos.x / Screen.width) * manualWidth;
        return new Vector3(uiPos.x - manualWidth / 2.0f, uiPos.y - manualHeight / 2.0f, 0.0f);
    }
    /// <summary>
    /// 判断是否是刘海屏
    /// </summary>
    /// <returns></returns>
    public static bool IsIOSBangScreen()
    {
        bool enableBang = false;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Substring match on the model identifier. The bare "iPhone13" entry matches any
            // identifier that starts with it.
            if (SystemInfo.deviceModel.Contains("iPhone10,3") || //iPhone X CDMA
            SystemInfo.deviceModel.Contains("iPhone10,6") || //iPhone X GSM
            SystemInfo.deviceModel.Contains("iPhone11,2") || //iPhone XS
            SystemInfo.deviceModel.Contains("iPhone11,4") || //iPhone XS Max
            SystemInfo.deviceModel.Contains("iPhone11,6") || //iPhone XS Max China version
            SystemInfo.deviceModel.Contains("iPhone11,8") || //iPhone XR
            SystemInfo.deviceModel.Contains("iPhone12,1") || //iPhone 11
            SystemInfo.deviceModel.Contains("iPhone12,3") || //iPhone 11 Pro
            SystemInfo.deviceModel.Contains("iPhone12,5") || //iPhone 11 Pro Max
            SystemInfo.deviceModel.Contains("iPhone13")
            )
            {
                enableBang = true;
            }
        }
        return enableBang;
    }


    /// <summary>
    /// 是否是有横线的IOS机器
    /// </summary>
    /// <returns></returns>
    public static bool  IsIOSHomeBar()
    {
        bool homeBar = false;
        // Requires the iPhone player and an iPhone model. The check passes if the OS version text
        // contains "11", "12", "13" or "14" anywhere in the string.
        if (Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel.Contains("iPhone"))
        {
            var osv = SystemInfo.operatingSystem;
            if (osv.Contains("11") || osv.Contains("12") || osv.Contains("13")|| osv.Contains("14"))
            {
                homeBar = true;
            }
        }
        return homeBar;
    }
}
