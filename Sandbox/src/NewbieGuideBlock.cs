/*
 * Holds one step of the newbie guide. SetParameters fills it; Start either moves to the next step
 * when the target tab is already open or shows the guide UI, and Update shows the UI again while
 * the game is in the step's state and the guide frame is closed. CheckToShowNBGuideUI finds the
 * target through GetTransform, locks input according to the pass type and hands the target to the
 * guide frame. Exit restores focus, hides the frame and re-enables colliders. In forced mode,
 * locking disables each collider under UI Root except the target's own and those whose parent
 * panel has depth 500.
 */
using UnityEngine;


public class NewbieGuideBlock
{
    Camera camera;		                // UICamera

    public ArrowStruct mArrow = new ArrowStruct();
	/// <summary>
	/// One of the NewbieGuidePassType codes; it selects how GetTransform finds the target and how
	/// input is locked.
	/// </summary>
	public int PassType;

	/// <summary>
	/// Game state this step belongs to; Update acts only while the active state has this ID.
	/// </summary>
	public int StateId;
	
	public int StoryGid;
	public string str_Comment;

	/// <summary>
	/// Name of the drag destination, looked up by FindDragObjects for exclusive drag steps.
	/// </summary>
	public string dragTargetName;
    GameObject dragStartObject;
    GameObject dragDestObject;

    public int dishTutorialTargetObjectId;
    public bool bDarkScreen;

	#region del
    public bool active4UI = false;
	public int frameID;	        // 活动区域的frame
	public int tabID;	        // tab索引
	#endregion del
	public int cafeLevel;

    public bool bOnlyOnce = false;

    /// <summary>
    /// Optional arguments default to no story, no message, no drag target, a dark screen and not
    /// once-only; the two bool parameters share the field names, so they are assigned through this.
    /// </summary>
    public void SetParameters(
			int _passType,
			bool _active4UI,
			int _frameId,
			int _tabId,
			string _comment,
			int _stateID,
			string _nameTarget,
			int _scenarioID = 0,
			string _msg = "",
			string _nameTarget2 = "",
            int _dishTutorialObjectId = 0,
			int _cafeLevel = 0,
            bool bDarkScreen = true,
            bool bOnlyOnce = false)
	{
        PassType = _passType;
		active4UI = _active4UI;
		frameID = _frameId;
		tabID = _tabId;
		str_Comment = _comment;
		StateId = _stateID;

		mArrow.mNameTarget = _nameTarget;
		mArrow.mGuiMsgName = _msg;

		StoryGid = _scenarioID;

		dragTargetName = _nameTarget2;
        dishTutorialTargetObjectId = _dishTutorialObjectId;

        this.bDarkScreen = bDarkScreen;

		this.cafeLevel = _cafeLevel;

        this.bOnlyOnce = bOnlyOnce;
	}

    //创建引导块的时候调用
    public void Start()
	{
		if( frameID == GUIFrameID.MainUIFrame && tabID == MainUIFrame.Instance.CurrentTabIdx )
		{
			// 如果一教目标是tab按钮，并且
			if(mArrow.mNameTarget.Contains("mf_tab") && System.Convert.ToInt32(mArrow.mNameTarget[6].ToString()) - 1 == tabID )
			{
				// 说明已经指引到了，直接下一步
				App.Game.NewbieGuideMgr.NextStep();
				return;
			}
		}


        // Showing only while the guide frame is closed keeps Start and Update from opening it
        // twice.
        if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.NBGuideFrame))
            CheckToShowNBGuideUI();

	}

    public void Update()
    {
        if (StateId == App.Game.GameStateMgr.ActiveState.ID)
        {
            if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.NBGuideFrame))
            {
                CheckToShowNBGuideUI();
            }
        }
    }

	public void CheckToShowNBGuideUI()
	{
		// With no target found, nothing is shown, and Update tries again each frame while the
		// state matches.
		Transform tm = GetTransform();

		if(tm != null) 
		{
			switch (PassType)
			{
			// Exclusive click-anywhere and drag steps lock with mouse focus on; the other
			// exclusive types lock with it off.
			case NewbieGuidePassType.NBG_PassType_ClickAnywhere_Exclusive:
				DisableInstanceScene(tm,true);
				break;
			case NewbieGuidePassType.NBG_PassType_DragIntoObj_Exclusive:
				DisableInstanceScene(tm,true);
                FindDragObjects();
				break;
			case NewbieGuidePassType.NBG_PassType_ClickOnUI_Exclusive:
			case NewbieGuidePassType.NBG_PassType_ClickOnObj_Exclusive:
				DisableInstanceScene(tm);
				break;
			case NewbieGuidePassType.NBG_PassType_ClickOnBuilding_Exclusive:
				DisableInstanceScene(tm);
				break;
			// Waiting steps lock input without a target and return before ShowUI; RestoreGame does
			// nothing. Codes not listed, such as the non-exclusive ones, skip locking and go
			// straight to ShowUI.
			case NewbieGuidePassType.NBG_PassType_WaitingForComplete:
				DisableInstanceScene(null);
				return;
			case NewbieGuidePassType.NBG_PassType_RestoreGame:
				return;
			}

            NBGuideFrame.Instance.ShowUI(tm, this);
		}
	}

    void FindDragObjects()
    {
        // Looks the start object up again through GetTransform; dragDestObject stays null when no
        // object is named dragTargetName.
        dragStartObject = GetTransform().gameObject;

        dragDestObject = GameObject.Find(dragTargetName);
    }

	void DisableInstanceScene(Transform tm, bool bAcceptMouseFocus = false) 
	{
		if (App.Game.NewbieGuideMgr.ActiveNewbieGuide != null)
		{
			string targetName = App.Game.NewbieGuideMgr.ActiveNewbieGuide.mArrow.mNameTarget;
			if ( targetName != null && targetName.Contains("EmbattleUI(Clone)/begin") )
					{
						App.InputMgr.MouseFocus = bAcceptMouseFocus;
					}
		}
		// Mouse focus always ends as bAcceptMouseFocus, whatever the branch above did.
		App.InputMgr.MouseFocus = bAcceptMouseFocus;
        //Disable UI Root下面的所有按钮
        if (App.Game.NewbieGuideMgr.Force)
        {
            GameObject uiroot = GameObject.Find("UI Root");

            if (uiroot != null)
            {
                // The true argument includes inactive children, so colliders on hidden panels are
                // switched too.
                foreach (BoxCollider bc in uiroot.GetComponentsInChildren<BoxCollider>(true))
                {
                    UIPanel uipanel = bc.transform.parent.gameObject.GetComponent<UIPanel>();
                    if (uipanel != null && uipanel.depth == 500)
                        continue;

                    // Only a collider on the target's own transform stays enabled; one on a child
                    // of the target is disabled.
                    if (bc.transform != tm)
                        bc.enabled = false;
                    else
                        bc.enabled = true;
                }
            }
        }
    }

	public void Exit()
	{
        // Reverses DisableInstanceScene: focus back on, guide frame hidden, colliders enabled.
        App.InputMgr.MouseFocus = true;

        NBGuideFrame.Instance.HideUI();

        EnableColliders();
    }

    void EnableColliders()
	{
		EnableInstanceScene();
	}
	
	/// <summary>
	/// In forced mode, turns every collider and button under the frame's root on or off, except
	/// those on the root object itself.
	/// </summary>
	void EnableFrameColliders(int frameId, bool enable)
	{
		if (App.Game.NewbieGuideMgr.Force)
		{
			GUIFrame frame = App.Game.GUIFrameMgr.GetFrame(frameId);
			if (frame != null)
			{
				GameObject uiFrame = frame.Root;

				if (uiFrame != null)
				{
					foreach(BoxCollider bc in uiFrame.GetComponentsInChildren<BoxCollider>(true))
					{
						if (bc.gameObject != uiFrame)
							bc.enabled = enable;
					}

					foreach(UIButton bt in uiFrame.GetComponentsInChildren<UIButton>(true))
					{
						if (bt.gameObject != uiFrame)
							bt.enabled = enable;
					}
				}
			}
		}
	}

    //重新打开场景上所有东西
    void EnableInstanceScene()
	{
		// Enables every button and collider under UI Root, not only those the guide disabled,
		// since no earlier state is recorded.
		App.InputMgr.MouseFocus = true;
        if (App.Game.NewbieGuideMgr.Force)
        {
            GameObject uiroot = GameObject.Find("UI Root");
			if (uiroot != null) 
			{
				foreach(UIButton bt in uiroot.GetComponentsInChildren<UIButton>(true))
				{
					bt.isEnabled = true;
				}
                foreach (BoxCollider bc in uiroot.GetComponentsInChildren<BoxCollider>(true))
				{
					bc.enabled = true;
                }
            }
        }
    }


    //得到这个步骤中的目标物体
    public Transform GetTransform()
    {
        Transform objTm = null;
        GameObject tmpGo;


        // Only the non-exclusive click-anywhere code targets the scenario frame's collider; the
        // exclusive one falls to the last branch.
        if (PassType == NewbieGuidePassType.NBG_PassType_ClickAnywhere)
        {
            tmpGo = GameObject.Find("UI Root");
            if (tmpGo != null)
                return tmpGo.transform.Find("ScenarioFrame(Clone)/Container/collider");
        }
        else if (PassType == NewbieGuidePassType.NBG_PassType_ClickOnObj_Exclusive || PassType == NewbieGuidePassType.NBG_PassType_DragIntoObj_Exclusive)
        {
            tmpGo = GameObject.Find(mArrow.mNameTarget);
            if (tmpGo != null)
                return tmpGo.transform;
        }
        else if (PassType == NewbieGuidePassType.NBG_PassType_ClickOnBuilding_Exclusive)
        {
            // mArrow.mNameTarget是唯一的cityBuilding2D的name属性或者可攻打的玫瑰手册的name属性
            tmpGo = GameObject.Find("cityMap");
            if (tmpGo != null)
            {
                cityTileMap tileMap = tmpGo.GetComponent<cityTileMap>();
                // Looks buildings up by name first; if none matches and the target parses as an
                // integer, looks them up by element type.
                var building = tileMap.GetHouseByName(mArrow.mNameTarget);
                if (building != null)
                {
                    return building.transform;
                }

                // 传入elementId，const.js配置（老两口，等）
                int elementId;
                if (!int.TryParse(mArrow.mNameTarget, out elementId))
                    return null;
                building = tileMap.GetHouseByType(elementId);
                if (building != null)
                {
                    return building.transform;
                }
            }
        }
        else
        {
            tmpGo = GameObject.Find("UI Root");
            if (tmpGo != null)
            {
                // Transform.Find takes a path relative to UI Root; if it fails, GameObject.Find
                // below searches the whole scene by name.
                objTm = tmpGo.transform.Find(mArrow.mNameTarget);

                if (objTm != null)
                {
                    // Targets whose name contains Sprite2 get their BoxCollider enabled here.
                    if (mArrow.mNameTarget.Contains("Sprite2"))
                    {
                        objTm.GetComponent<BoxCollider>().enabled = true;
                    }
                }
   

                if (objTm != null)
                    return objTm;
            }

		    if (objTm == null)
		    {
			    GameObject obj = GameObject.Find(mArrow.mNameTarget);
			    if (obj != null)
				    return obj.transform;
		    }

        }
        return null;
    }

	public GameObject DragStartObject
	{
		get
		{
			return dragStartObject;
		}
	}

	
	public GameObject DragDestObject
	{
		get
		{
			return dragDestObject;
		}
	}


    public bool HasTarget
    {
        get
        {
            // Only an empty string counts as no target; a null mNameTarget throws.
            if (mArrow.mNameTarget.Equals(""))
                return false;
            return true;
        }
    }
}
