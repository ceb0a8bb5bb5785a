/*
 * A newbie-guide overlay frame reached through the static Instance. ShowUI stores the guide block,
 * target transform and story config, then activates the frame. Active calls RefreshUI, which
 * resolves the target if it is missing, may call PauseGame on the battle state depending on the
 * guide's PassType and StateId, and has the wrapper clip the background around the target.
 * Dialogue clicks either advance the guide step directly or go to the wrapper's NextTalk.
 */
using UnityEngine;

public class NBGuideFrame : GUIFrame
{
	public NBGuideFrame(int id) : base(id)
	{
		isModal = false;
		// The constructor sets Instance, so the most recently constructed frame is the one used.
		NBGuideFrame.Instance = this;
		needBlurScene = false;
		haveShowAnimation = false;
		haveFXAfterShown = false;
	}

	public UnityEngine.Transform TargetTrans
	{
		get
		{
			return this.Target;
		}
	}

	public override void Active()
	{
		base.Active();
		this.RefreshUI();
	}

	public override void DeActive()
	{
		base.DeActive();
		// On hide, PauseGame is called when the battle state reports IsPause. The main buttons
		// return only when the main UI is active and the shop browser is not.
		BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
		if (battleState != null && battleState.IsPause())
		{
			battleState.PauseGame();
		}
		if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame) && !App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
		{
			MainUIFrame.Instance.ShowButtons(true);
		}
	}

	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		mgr.RegisterHandler(SysUtil.StringToHash("OnNBGDialogueClick"), new GUIMsgMgr.GUIMsgHandler(this.HandleOnNBGDialogueClick));
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("OnNBGDialogueClick"), new GUIMsgMgr.GUIMsgHandler(this.HandleOnNBGDialogueClick));
	}

	/// <summary>
	/// The target is re-resolved only when it is null or bForce is set. If the guide has no target,
	/// the old one is kept, and a failed lookup leaves it null.
	/// </summary>
	public void RefreshTarget(bool bForce = false)
	{
		if (this.Target == null || bForce)
		{
			if (!this.nbGuide.HasTarget)
			{
				return;
			}
			this.Target = nbGuide.GetTransform();
			if (this.Target == null)
			{
				Logger.LogError("Error! nbg target cannot be found! ");
				return;
			}
		}
	}

	public void RefreshUI()
	{
		this.RefreshTarget(false);
		// For PassType 10 at StateId 6, PauseGame is called only if the battle reports IsPause.
		// For other pass types at StateId 6, it is called only if it does not.
		if (Instance.nbGuide.PassType == 10)
		{
			if (Instance.nbGuide.StateId == 6)
			{
				BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
				if (battleState != null && battleState.IsPause())
				{
					battleState.PauseGame();
				}
			}
		}
		else if (Instance.nbGuide.StateId == 6)
		{
			BattleState battleState2 = App.Game.GameStateMgr.ActiveState as BattleState;
			if (battleState2 != null && !battleState2.IsPause())
			{
				battleState2.PauseGame();
			}
		}
		CallWapperFunction("UpdateBgClip", Target);
	}

	/// <summary>
	/// This must run before activation, because Active calls RefreshUI, which reads nbGuide.
	/// </summary>
	public void ShowUI(Transform curTarget, NewbieGuideBlock ng)
	{
		this.nbGuide = ng;
		this.Target = curTarget;
		this.storyID = nbGuide.StoryGid;
		this.StoryConfig = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(this.storyID);
		App.Game.GUIFrameMgr.Active(GUIFrameID.NBGuideFrame);
	}

	public void HideUI()
	{
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.NBGuideFrame, false);
	}

	private void HandleOnNBGDialogueClick(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// A guide started from UI help with story ID 0 has no dialogue, so a click moves straight
		// to the next guide step.
		if (App.Game.NewbieGuideMgr.bGuideFromUIHelp && this.storyID == 0)
		{
			App.Game.NewbieGuideMgr.NextStep();
			return;
		}
		CallWapperFunction("NextTalk", null);
	}

	public static NBGuideFrame Instance;
	public ScenarioConfig StoryConfig;
	public int storyID;
	public NewbieGuideBlock nbGuide;
	private Transform Target;
}
