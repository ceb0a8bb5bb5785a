/*
 * Turns battle touch input into drag and drop for kitchen objects. Press or drag events raycast
 * for a draggable object, drag events move it over the scene under the pointer, and release drops
 * it on a customer, speech bubble, equipment, container or trash bin. CaptureInputAction is the
 * single entry point; it filters events by playback, fight state, UI hover, camera state and the
 * newbie guide before dispatching. objDragging is the shared state: the ObjDragging setter fills
 * it and moves the object to layer 2, and ClearDishDragging empties it and restores layer 9. The
 * constructor registers the listener, and Release unregisters it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleOperationMgr : OperationMgr {
    /// <summary>
    /// Last pointer position from a press (unless it follows a drag) or from a moving drag. A
    /// release drops the object at this position.
    /// </summary>
    private Vector2 CurrentClickPos = Vector2.zero;
    /// <summary>
    /// Position of the previous drag event. Vector2.zero means no drag has been seen, so the first
    /// drag only records a position and moves nothing. Nothing in this class sets it back to zero,
    /// so after that first drag every later drag takes the moving branch.
    /// </summary>
    private Vector2 OldClickPos = Vector2.zero;

    /// <summary>
    /// Id of the previous event, stored at the end of CaptureInputAction. Press and drag read it so
    /// that a continuing drag sequence does not pick again. Events dropped by the early gates or
    /// returned from inside the switch do not update it.
    /// </summary>
    private int lastInputActionID;

    // 是否拖移结束了(时间/步骤 -> 第二步)
    private bool bDragFinished = true;
    // 当前自己正在拖着的东西
    private DraggableObj objDragging;

    /// <summary>
    /// The cast of the active state needs a BattleState to be active when this is built, or it
    /// throws. The listener is registered with INPUT_OP priority and stays registered until
    /// Release.
    /// </summary>
    public BattleOperationMgr() {
        BattleState battleState = (BattleState)App.Game.GameStateMgr.ActiveState;

        listener = new InputActionListener();
        listener.active = true;
        listener.callBack = CaptureInputAction;
        listener.prior = InputActionPrior.INPUT_OP;

        App.InputMgr.ActionMgr.RegisterListener(listener);
    }

    /// <summary>
    /// Gates run in this order: playback, not fighting, pointer over an NGUI object, camera view
    /// change, a surround state other than Follow or Pause, and a false PinchBackFlag. Only events
    /// that pass all of them reach the switch.
    /// </summary>
    protected override void CaptureInputAction(InputAction inputAction) {
        if (BattleState.IsPlayingPlayBack) {
            return;
        }
        
        if (!BattleMgr.Instance.IsFighting()) {
            return;
        }
        
        // A hovered object that carries a UIRoot counts as empty screen, so a touch over the bare
        // UI root still reaches the battle.
        if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIRoot>() == null) {
            return;
        }
        
        NormalCamAI cameraAI = (NormalCamAI)App.Game.LogicSceneMgr.Camera.CameraAI;

        if (cameraAI.ChangeViewBegin) {
            return;
        }

        if (cameraAI.CameraSurroundState != NormalCamAI.SurroundState.Follow && cameraAI.CameraSurroundState != NormalCamAI.SurroundState.Pause) {
            return;
        }
        
        if (!cameraAI.PinchBackFlag) {
            return;
        }

        // While the camera is paused, press, drag and release are all dropped, so no drag can
        // start. A click still passes and can end a drag already in progress.
        if (cameraAI.CameraSurroundState == NormalCamAI.SurroundState.Pause && inputAction.id != InputAction.IA_ONE_POINT_CLICK) {
            return;
        }
        
        switch (inputAction.id) {
            case InputAction.IA_ONE_POINT_CLICK:
                // During an exclusive-click guide step, a click only notifies the guide dialogue
                // and skips any drag handling.
                if (App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick) {
                    App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(new QuickParamMsg("OnNBGDialogueClick"));
                    return;
                }
                if (objDragging != null) {
                    // 拖拽中点击就强制结束了，不执行点击逻辑
                    SemiComp semi = ObjDragging.GetComponent<SemiComp>();
                    // A click resolves only a held SemiComp: it gets ClickAtSelf and is released
                    // without reset or hide. Any other held type stays held.
                    if (semi != null) {
                        semi.ClickAtSelf();
                        this.ClearDishDragging(false, false);   
                    }
                }
                break;
            case InputAction.IA_ONE_POINT_PRESS:
                if (App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick) {
                    return;
                }
                var t = ((IA_OnePointPress) inputAction).pos;
                // A press right after a drag keeps the current contact and does not pick again.
                // Otherwise the press position becomes CurrentClickPos and a pick is tried there.
                if (lastInputActionID != InputAction.IA_ONE_POINT_DRAG) {
                    CurrentClickPos = t;
                    this.FindObjectClickedAt(t);
                }
                break;
            case InputAction.IA_ONE_POINT_DRAG:
                if (App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick) {
                    return;
                }
                IA_OnePointDrag inputActionOnePointDrag = (IA_OnePointDrag)inputAction;
                // After the first drag, each drag picks an object if nothing is held and the
                // previous event was not a drag, then moves the held object. Example: a press at
                // (100,200) picks a dish, and a drag at (120,210) sets CurrentClickPos and
                // raycasts there to move the dish.
                if (OldClickPos != Vector2.zero) {
                    if (bDragFinished) {
                        bDragFinished = false;
                    }

                    if (objDragging == null && lastInputActionID != InputAction.IA_ONE_POINT_DRAG) {
                        FindObjectClickedAt(inputActionOnePointDrag.pos);
                    }
                    
                    CurrentClickPos = inputActionOnePointDrag.pos;
                    UpdateDraggingDishPos(CurrentClickPos);
                    OldClickPos = CurrentClickPos;
                }
                else {
                    OldClickPos = CurrentClickPos = inputActionOnePointDrag.pos;
                }

                break;
            case InputAction.IA_ONE_POINT_RELEASE:
                // Release marks the drag finished whether or not anything is held.
                bDragFinished = true;
                if (objDragging != null) {
                    // CurrentClickPos is the last position seen by a press or drag event, not the
                    // release position. A drop with no drag in between therefore uses the press
                    // position.
                    DropObjectOn(CurrentClickPos);
                }
                break;
        }

        // Reached only by events that passed every gate and did not return inside the switch.
        lastInputActionID = inputAction.id;
    }

    /// <summary>
    /// Removes the listener added in the constructor. A held object is not cleared here.
    /// </summary>
    public override void Release() {
        App.InputMgr.ActionMgr.UnRegisterListener(listener);
    }

    /// <summary>
    /// Raycasts layer 9 only, so the held object, which ObjDragging moved to layer 2, cannot be
    /// picked. Returns true on any hit, even when nothing was grabbed because the hit has no
    /// DraggableObj, CanDrag is false or the setter refused. Returns false when something is
    /// already held, nothing is hit, or a guide or serving rule rejects the object.
    /// </summary>
    private bool FindObjectClickedAt(Vector2 screenPos) {
        // 如果正抓着东西，就不允许再抓了
        if (objDragging != null) {
            return false;
        }

        int layerMask = 1 << 9;
        Vector3 worldPos = Vector3.zero;
        RaycastHit worldHit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out worldHit, float.PositiveInfinity,
            layerMask)) {
            // 物体的名字
            Logger.LogBattle("raycast find " + worldHit.transform.gameObject.name);
            // During an exclusive-drag guide step, an object that is neither the guide's start nor
            // its destination is accepted only if its grandparent is one of them. An object with
            // no parent is rejected.
            DraggableObj objDraggable = worldHit.transform.gameObject.GetComponent<DraggableObj>();

            // 必须是可抓取的物体
            if (objDraggable != null && App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveDrag &&
                App.Game.NewbieGuideMgr.ActiveNewbieGuide.DragDestObject != objDraggable.gameObject
                && App.Game.NewbieGuideMgr.ActiveNewbieGuide.DragStartObject != objDraggable.gameObject) {
                if (objDraggable.transform.parent == null) {
                    return false;
                }

                if (objDraggable.transform.parent.parent.gameObject !=
                    App.Game.NewbieGuideMgr.ActiveNewbieGuide.DragDestObject &&
                    objDraggable.transform.parent.parent.gameObject !=
                    App.Game.NewbieGuideMgr.ActiveNewbieGuide.DragStartObject) {
                    return false;
                }
            }


            // A DishComp is grabbed only if its dish can be served. Other draggable types are
            // grabbed whenever CanDrag is true. Grabbing goes through the ObjDragging setter,
            // which can still refuse.
            if (objDraggable != null && objDraggable.CanDrag) {
                DishComp semi = objDraggable as DishComp;
                if (semi != null) {
                    if (semi.Owner.CanBeServed) {
                        ObjDragging = objDraggable;
                    }
                    else
                        return false;
                } else {
                    ObjDragging = objDraggable;
                }
            }

            return true;
        }
        else {
            Logger.Log("click find nothing!!!");
        }
        return false;
    }

    /// <summary>
    /// The setter refuses and keeps the old value when an exclusive-drag guide step targets other
    /// objects, or when an exclusive-click step is active. On success it moves the object to layer
    /// 2, Unity's default Ignore Raycast layer. The drag and drop raycasts then hit what lies
    /// beneath the object, not the object itself.
    /// </summary>
    public DraggableObj ObjDragging {
        get {
            return objDragging;
        }
        set {
            if (App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveDrag &&
                App.Game.NewbieGuideMgr.ActiveNewbieGuide.DragDestObject != value.gameObject
                && App.Game.NewbieGuideMgr.ActiveNewbieGuide.DragStartObject != value.gameObject) {
                return;
            }

            if (App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick) {
                return;
            }
            
            objDragging = value;
            objDragging.gameObject.layer = 2;
            Logger.LogBattle("设置layer为2");
        }
    }
    
    /// <summary>
    /// Raycasts layers 0, 8, 9 and 10, moves the held object to the hit point and shows it if
    /// hidden. On a miss the object stays where it was.
    /// </summary>
    private void UpdateDraggingDishPos(Vector2 screenPos) {
        if (objDragging == null) {
            return;
        }

        int layerMask = 1 << 0 | 1 << 8 | 1 << 9 | 1 << 10;
        Vector3 worldPos = Vector3.zero;
        RaycastHit worldHit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out worldHit, float.PositiveInfinity, layerMask)) {
            objDragging.transform.position = worldHit.point;
            if (!objDragging.Show) {
                objDragging.Show = true;
            }
        }
    }

    /// <summary>
    /// Restores layer 9 so the object can be picked again, optionally hides it and resets its
    /// position, then drops the reference. Both flags default to true. The drop paths pass (true,
    /// false) to send it back visibly, or false for reset when it was consumed. objDragging must be
    /// non-null.
    /// </summary>
    private void ClearDishDragging(bool bResetPos = true, bool bHide = true) {
        objDragging.gameObject.layer = 9;
        Logger.LogBattle("设置layer为9");
        if (bHide) {
            objDragging.Show = false;
        }
        if (bResetPos) {
            objDragging.ResetPos();
        }
        objDragging = null;
    }

    /// <summary>
    /// Routes the drop by held type, each with its own mask. DishComp uses layers 0, 8 and 11,
    /// IngredientComp uses 0 and 10, and SemiComp uses 0, 8, 10 and 11. Any path that does not
    /// return after handling the object falls through to the final send-back.
    /// </summary>
    private void DropObjectOn(Vector2 screenPos) {
        try {
            if (objDragging == null) {
                return;
            }

            Vector3 worldPos = Vector3.zero;
            RaycastHit worldHit;
            int layerMask;

            if (ObjDragging is DishComp) {
                layerMask = 1 << 11 |
                            1 << 8 |
                            1 << 0;
                
                if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out worldHit, float.PositiveInfinity, layerMask)) {
                    if (worldHit.transform == null) {
                        return;
                    }
                    
                    Logger.LogBattle("hit " + worldHit.transform.gameObject.name);
                    // A bubble hit stands for the bubble owner's customer. On a successful feed
                    // the dish is hidden in place without reset. On a failed feed it goes back to
                    // its origin and stays visible.
                    BubbleFrameWrapper bubbleFrameWrapper = worldHit.transform.GetComponent<BubbleFrameWrapper>();
                    if (bubbleFrameWrapper != null && bubbleFrameWrapper.owner != null) {
                        Logger.LogBattle("give " + objDragging.gameObject.name + " to " +
                                         bubbleFrameWrapper.owner.Owner.Name);
                        DishComp dc = objDragging.GetComponent<DishComp>();
                        if (dc != null) {
                            if (bubbleFrameWrapper.owner.Owner.FeedWithDish(dc.Owner, true)) {
                                ClearDishDragging(false);
                            }
                            else {
                                ClearDishDragging(true, false);
                            }

                            return;
                        }
                    }

                    var ccomp = worldHit.transform.gameObject.GetComponent<CustomerComp>();
                    if (ccomp != null) {
                        Logger.LogBattle("give " + objDragging.gameObject.name + " to " + ccomp.Owner.Name);
                        DishComp dc = objDragging.GetComponent<DishComp>();
                        if (dc != null) {
                            if (ccomp.Owner.FeedWithDish(dc.Owner, true)) {
                                ClearDishDragging(false);
                            }
                            else {
                                ClearDishDragging(true, false);
                            }

                            return;
                        }
                    }
                    else {
                        // With no bubble or customer under the ray, the nearest waiting customer
                        // in the XY plane is found, measured from the dish's current position
                        // rather than from the screen point. Example: distances 3 and 5 give
                        // minDist 3, which feeds only if 3 is below
                        // foodGive2CustomerDistThreshold. The start value 9999 excludes anyone
                        // farther than that.
                        List<Customer> cs = new List<Customer>();
                        foreach (var customer in BattleMgr.Instance.Customers) {
                            if (customer.CurState == Customer.Status.waiting) {
                                cs.Add(customer);
                            }
                        }

                        if (cs.Count > 0) {
                            float minDist = 9999;
                            Customer minCustomer = null;
                            foreach (var customer in cs) {
                                Vector3 pos = new Vector3(customer.Position.x, customer.Position.y, 0);
                                Vector3 pos2 = new Vector3(ObjDragging.transform.position.x,
                                    ObjDragging.transform.position.y, 0);
                                float dist = Vector3.Distance(pos, pos2);
                                if (dist < minDist) {
                                    minDist = dist;
                                    minCustomer = customer;
                                }
                            }

                            Logger.LogYellow("dist " + minDist);

                            if (minDist < GameConfig.foodGive2CustomerDistThreshold) {
                                DishComp dc = objDragging.GetComponent<DishComp>();
                                if (minCustomer.FeedWithDish(dc.Owner, true)) {
                                    ClearDishDragging(false);
                                }
                                else {
                                    ClearDishDragging(true, false);
                                }

                                return;
                            }
                        }

                        // The trash bin discards the dish and drops the reference without
                        // ClearDishDragging, so its layer, visibility and position are not changed
                        // here.
                        var trashBinComp = worldHit.transform.gameObject.GetComponent<TrashBinComp>();
                        if (trashBinComp != null) {
                            Logger.LogBattle("put " + objDragging.gameObject.name + " to trash bin");
                            (ObjDragging as DishComp).Owner.Discard();
                            objDragging = null;
                            return;
                        }

                        // A dish dropped anywhere else is hidden and reset if its final
                        // equipment's config has bProductionTakeNoTime. Otherwise it is sent back
                        // visibly.
                        var dishComp = objDragging.GetComponent<DishComp>();
                        if (dishComp.Owner.finalEquipment != null && dishComp.Owner.finalEquipment.Config.bProductionTakeNoTime) {
                            ClearDishDragging();
                        }
                        else {
                            // 因为乱放，还是原路返回
                            ClearDishDragging(true, false);
                        }

                        return;
                    }
                }
            }
            else if (ObjDragging is IngredientComp) {
                // An ingredient goes only into equipment hit on layers 0 or 10. If
                // PutIngredientIntoSelf refuses, or anything else is hit, it falls through and is
                // sent back.
                layerMask = 1 << 10 | 1 << 0;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out worldHit, float.PositiveInfinity,
                    layerMask)) {
                    if (worldHit.transform == null) {
                        return;
                    }
                    
                    Logger.LogBattle("hit " + worldHit.transform.gameObject.name);
                    EquipmentComp ec = worldHit.transform.gameObject.GetComponent<EquipmentComp>();
                    if (ec != null) {
                        Logger.LogBattle("put " + objDragging.gameObject.name + " to " + ec.Owner.Name);
                        if (ec.Owner.PutIngredientIntoSelf(objDragging)) {
                            ClearDishDragging();
                            return;
                        }
                    }
                }
            }
            else if (ObjDragging is SemiComp) {
                layerMask = 1 << 11 |
                            1 << 10 |
                            1 << 8 |
                            1 << 0;

                if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out worldHit, float.PositiveInfinity, layerMask)) {
                    if (worldHit.transform == null) {
                        return;
                    }

                    Logger.LogBattle("hit " + worldHit.transform.gameObject.name);

                    // During a guide on the specific in-game day checked here, direct hand-over to
                    // bubbles and customers is turned off. The nearest-customer fallback below
                    // still runs.
                    bool canGiveToOtherSides = true;
                    if (App.Game.NewbieGuideMgr.IsDoingGuide && 
                        App.Game.World.Year == 1 && 
                        App.Game.World.Month == 1 && 
                        App.Game.World.Day == 2) {
                        canGiveToOtherSides = false;
                    }

                    if (canGiveToOtherSides) {
                        BubbleFrameWrapper bubbleFrameWrapper =
                            worldHit.transform.GetComponent<BubbleFrameWrapper>();
                        if (bubbleFrameWrapper != null && bubbleFrameWrapper.owner != null) {
                            SemiComp semiComp = ObjDragging as SemiComp;
                            // A half-finished item is handed over as the dish its production would
                            // yield. On success the guide hint is checked, the item returns
                            // visibly and the producer's product is cleared with false. An
                            // unwanted dish shows a toast naming it and sends the item back. If a
                            // wanted feed fails, or the config lookup returns null, control goes
                            // on to the next target.
                            int cookingDishID = semiComp.Owner.Owner.GetCurrentProductionPossibleDishType();
                            if (bubbleFrameWrapper.owner.Owner.IsDishWanted(cookingDishID)) {
                                if (bubbleFrameWrapper.owner.Owner.FeedWithDishDirectly(cookingDishID, null, true)) {
                                    BattleUIFrame.Instance.Check2HideGuideHint(semiComp.Owner.transform);
                                    ClearDishDragging(true, false);
                                    semiComp.Owner.Owner.ClearProduct(false);
                                    return;
                                }
                            }
                            else {
                                var dc = App.Game.GDHolder.GetDishConfig(cookingDishID);
                                if (dc != null) {
                                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("battle_notWanted") + dc.Name);
                                    ClearDishDragging(true, false);
                                    return;
                                }
                            }
                        }

                        var ccomp = worldHit.transform.gameObject.GetComponent<CustomerComp>();
                        if (ccomp != null) {
                            SemiComp semiComp = ObjDragging as SemiComp;
                            int cookingDishID = semiComp.Owner.Owner.GetCurrentProductionPossibleDishType();
                            if (ccomp.Owner.IsDishWanted(cookingDishID)) {
                                if (ccomp.Owner.FeedWithDishDirectly(cookingDishID, null, true)) {
                                    BattleUIFrame.Instance.Check2HideGuideHint(semiComp.Owner.transform);
                                    ClearDishDragging(true, false);
                                    semiComp.Owner.Owner.ClearProduct(false);
                                    return;
                                }
                            }
                            else {
                                var dc = App.Game.GDHolder.GetDishConfig(cookingDishID);
                                if (dc != null) {
                                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("battle_notWanted") + dc.Name);
                                    ClearDishDragging(true, false);
                                    return;
                                }
                            }
                        }
                    }

                    {
                        // Same nearest-waiting-customer rule as for dishes, except it feeds only a
                        // customer that wants the item's dish.
                        List<Customer> cs = new List<Customer>();
                        foreach (var customer in BattleMgr.Instance.Customers) {
                            if (customer.CurState == Customer.Status.waiting) {
                                cs.Add(customer);
                            }
                        }

                        if (cs.Count > 0) {
                            float minDist = 9999;
                            Customer minCustomer = null;
                            foreach (var customer in cs) {
                                Vector3 pos = new Vector3(customer.Position.x, customer.Position.y, 0);
                                Vector3 pos2 = new Vector3(ObjDragging.transform.position.x,
                                    ObjDragging.transform.position.y, 0);
                                float dist = Vector3.Distance(pos, pos2);
                                if (dist < minDist) {
                                    minDist = dist;
                                    minCustomer = customer;
                                }
                            }

                            Logger.LogYellow("dist " + minDist);

                            if (minDist < GameConfig.foodGive2CustomerDistThreshold) {
                                SemiComp semiComp = ObjDragging as SemiComp;
                                int cookingDishID = semiComp.Owner.Owner.GetCurrentProductionPossibleDishType();
                                if (minCustomer.IsDishWanted(cookingDishID) &&
                                    minCustomer.FeedWithDishDirectly(cookingDishID, null, true)) {
                                    BattleUIFrame.Instance.Check2HideGuideHint(semiComp.Owner.transform);
                                    ClearDishDragging(true, false);
                                    semiComp.Owner.Owner.ClearProduct(false);
                                    return;
                                }
                            }
                        }
                    }

                    {
                        ContainerComp containerComp = worldHit.transform.gameObject.GetComponent<ContainerComp>();

                        // During a guide on in-game day 6, a container hit is handled like no
                        // container and goes to the trash-bin check.
                        bool canGiveToContainer = true;
                        if (App.Game.NewbieGuideMgr.IsDoingGuide &&
                            App.Game.World.Day == 6) {
                            canGiveToContainer = false;
                        }

                        if (canGiveToContainer && containerComp != null) {
                            SemiComp semiComp = ObjDragging as SemiComp;

                            // If the hit slot is taken, production is finished into an idle
                            // main-queue output container instead. With none idle, a toast says so
                            // and the item goes back. If finishing into the idle container fails,
                            // the originally hit slot is tried next.
                            if (containerComp.MySlot != null && containerComp.MySlot.bTaken) {
                                var cc = BattleMgr.Instance.CurLevelInfo.FindIdleMainQueueOutputContainer();
                                if (cc != null) {
                                    if (semiComp.Owner.Owner.TryFinishCurrentProduction(cc.Comp.MySlot)) {
                                        ClearDishDragging(true, false);
                                        return;
                                    }
                                }
                                else {
                                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notMoreContainer"));
                                    ClearDishDragging(true, false);
                                    return;
                                }
                            }

                            Logger.LogBattle("put " + objDragging.gameObject.name + " to " +
                                             containerComp.name);
                            if (semiComp.Owner.Owner.TryFinishCurrentProduction(containerComp.MySlot)) {
                                ClearDishDragging(true, false);
                                return;
                            }
                        }
                        else {
                            // Trashing a half-finished item clears the producer's product with
                            // true and releases the drag without reset or hide.
                            var trashBinComp = worldHit.transform.gameObject.GetComponent<TrashBinComp>();
                            if (trashBinComp != null) {
                                Logger.LogBattle("put " + objDragging.gameObject.name + " to trash bin");
                                (ObjDragging as SemiComp).Owner.Owner.ClearProduct(true);
                                ClearDishDragging(false, false);
                                return;
                            }
                        }
                    }
                }
            }

            // Reached by every unhandled drop, including a raycast miss: the object returns to its
            // origin and stays visible.
            ClearDishDragging(true, false);
        }
        catch (Exception e) {
            // Any exception inside the routing is logged and shown in a dialog, and the drag is
            // still ended so nothing stays held.
            Logger.LogError("App Start Exception: " + e.Message + " " + e.StackTrace);

            UIUtil.ShowCommonDialog("App Start Exception: " + e.Message + " " + e.StackTrace, null);
            ClearDishDragging(true, false);
        }
    }
}
