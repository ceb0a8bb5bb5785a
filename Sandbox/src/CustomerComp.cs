/*
 * Drives the on-screen side of a Customer. Init builds speech bubbles under this GameObject: one
 * dish-board bubble for take-out orders, or a dish bubble plus a dialog bubble otherwise.
 * OnStatusChange reacts to the owner's state by walking the character along the slot's in or out
 * iTween path. The arrival callbacks named in those tweens show the wanted dishes and start the
 * owner's wait, or set the owner deactive. Update passes the owner's remaining wait ratio to the
 * bubble each frame, and the MySlot setter keeps the slot's bTaken flag in step with assignment.
 * Owner must be set before Init, since Init reads owner.IsTakeOutOrder first.
 */
using System;
using UnityEngine;

public class CustomerComp : MonoBehaviour
{
    public string name;

    /// <summary>
    /// Calling Init again reuses the bubbles already built. On the take-out path a repeat call only
    /// replays the dish-board slide-in and shows the hint.
    /// </summary>
    public void Init()
    {
        // Height over width. For example, a 1080x2340 screen gives about 2.17 and a 1080x1920
        // screen about 1.78.
        float ratio = 1.0f * Screen.height / Screen.width;

        if (owner.IsTakeOutOrder)
        {
            // 外卖特殊处理
            GameObject bubblePrefab = App.ResourceMgr.LoadRes("UI/BubbleTakeOut") as GameObject;
            // The take-out bubble is built only once. Later calls take the else branch and replay
            // the slide animation instead.
            if (dialog_bubble_wrapper == null)
            {
                GameObject go = (GameObject)Instantiate(bubblePrefab);
                dialog_bubble_wrapper = go.GetComponent<BubbleFrameWrapper>();
                dialog_bubble_wrapper.owner = this;
                // 把气泡的父节点设为该player
                go.transform.parent = this.gameObject.transform;
                go.transform.localPosition = new Vector3(0.9f, -3, 0f);

                dishBoardTrans = go.transform.Find("dishBoard");
                takeOutDishBoardPos = Vector3.zero;
                // The ratio picks the board's rest y. Ratios 2.17 and 1.95 give 900, while 1.78
                // and 1.3 give 750; x is always -50.
                if (ratio >= 2.0f)
                {
                    if (ratio < 2.01f)
                    {
                        takeOutDishBoardPos = new Vector3(-50f, 900f, 0);
                    }
                    else
                    {
                        takeOutDishBoardPos = new Vector3(-50f, 900, 0);
                    }
                }
                else if (ratio > 1.9f)
                {
                    takeOutDishBoardPos = new Vector3(-50f, 900, 0);
                }
                else if (ratio < 1.4f)
                {
                    takeOutDishBoardPos = new Vector3(-50f, 750, 0);
                }
                else
                {
                    takeOutDishBoardPos = new Vector3(-50f, 750, 0);
                }

                dishBoardTrans.localPosition = takeOutDishBoardPos;

                TweenPosition tp = dishBoardTrans.GetComponent<TweenPosition>();
                // The tween slides the board 550 units along x to its rest spot. With rest (-50,
                // 900) it runs from (-600, 900) to (-50, 900), and CloseTakeOutBox plays it
                // backwards.
                tp.from = new Vector3(takeOutDishBoardPos.x - 550f, takeOutDishBoardPos.y, takeOutDishBoardPos.z);
                tp.to =  new Vector3(takeOutDishBoardPos.x, takeOutDishBoardPos.y, takeOutDishBoardPos.z);
                // 让对话框的正面永远朝向摄像机
                go.transform.forward = Camera.main.gameObject.transform.forward;
                // The bubble starts hidden and is activated when dishes are shown.
                dialog_bubble_wrapper.gameObject.SetActive(false);

                // This is read after parenting and placement, so the stored world position matches
                // the board's final layout.
                BattleUIFrame.Instance.takeOutBarPos = dishBoardTrans.transform.position;
            }else{
                // For a reused bubble, the tween is rewound and played again so the board slides
                // in once more.
                TweenPosition tp = dishBoardTrans.GetComponent<TweenPosition>();
                tp.ResetToBeginning();
                tp.PlayForward();
                dialog_bubble_wrapper.gameObject.SetActive(false);
            }

            BattleUIFrame.Instance.ShowTakeoutHint();
            // Take-out customers return here, before charAnim and roleImage are fetched and before
            // AddEventListener runs.
            return;
        }
        charAnim = gameObject.GetComponent<Char2D>();

        roleImage = gameObject.GetComponent<roleImageNew>();

        // A missing Char2D is only logged, and Init carries on.
        if (charAnim == null)
        {
            Logger.LogError("there is NO character on " + gameObject.name);
        }

        // The prefabs are static, so the first customer loads them and every later instance reuses
        // them.
        if (dialog_bubble_prefab == null)
        {
            dialog_bubble_prefab = App.ResourceMgr.LoadRes("UI/BubbleTea") as GameObject;
        }

        if (dialog_bubbleDlg_prefab == null)
        {
            dialog_bubbleDlg_prefab = App.ResourceMgr.LoadRes("UI/BubbleTeaDialog") as GameObject;
        }

        // Both bubbles are built together, once per customer. A second Init keeps the existing
        // ones.
        if (dialog_bubble_wrapper == null)
        {
            GameObject go = (GameObject)Instantiate(dialog_bubble_prefab);
            dialog_bubble_wrapper = go.GetComponent<BubbleFrameWrapper>();
            dialog_bubble_wrapper.owner = this;
            // 把气泡的父节点设为该player
            go.transform.parent = this.gameObject.transform;

            Vector3 bubble_pos = Vector3.zero;

            // A ratio of 2.0 or more puts the bubbles at local y -6.5; every other ratio gives
            // -7.4.
            if (ratio >= 2.0f)
            {
                bubble_pos = new Vector3(0, -6.5f, 0f);
            }
            else if (ratio < 1.4f)
            {
                bubble_pos = new Vector3(0, -7.4f, 0f);
            }
            else
            {
                bubble_pos = new Vector3(0, -7.4f, 0f);
            }

            go.transform.localPosition = bubble_pos;
            // 让对话框的正面永远朝向摄像机
            go.transform.forward = Camera.main.gameObject.transform.forward;
            dialog_bubble_wrapper.gameObject.SetActive(false);

            // The dialog bubble takes the same local position and camera facing as the dish
            // bubble.
            go = (GameObject)Instantiate(dialog_bubbleDlg_prefab);
            bubbleDlgWrapper = go.GetComponent<BubbleDialogWrapper>();
            go.transform.parent = this.gameObject.transform;
            go.transform.localPosition = bubble_pos;
            // 让对话框的正面永远朝向摄像机
            go.transform.forward = Camera.main.gameObject.transform.forward;
            bubbleDlgWrapper.owner = this;

            go.SetActive(false);
        }

        AddEventListener();
    }

    /// <summary>
    /// Once both the bubble and the owner exist, the mood display follows the owner's wait ratio
    /// every frame.
    /// </summary>
    private void Update()
    {
        if (dialog_bubble_wrapper != null && owner != null)
        {
            dialog_bubble_wrapper.SetMood(owner.WaitTimeLeftRatio);
        }
    }

    /// <summary>
    /// Unsubscribing stops the animation event from calling back into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        RemoveEventListener();
    }

    /// <summary>
    /// Without a slot this does nothing. Otherwise it starts the in-path tween and the walk
    /// animation, and OnArriveWaitPos later switches to the stop animation.
    /// </summary>
    private void MoveToWaitPos()
    {
        if (MySlot != null)
        {
            MoveAlongPath(true);
            charAnim.PlayAnimation(CharAnim2D.AnimType.AnimType_Walk);
        }
    }

    /// <summary>
    /// This acts only when the slot raises bCustomerShouldMoveAside and has a moveAsidePath. It
    /// reuses in_duration and OnArriveWaitPos, so arriving shows the dishes and calls StartWait
    /// again. Clearing the flag makes the move happen once.
    /// </summary>
    public void Move2Side()
    {
        if (MySlot.bCustomerShouldMoveAside == true)
        {
            if (MySlot.moveAsidePath != null)
            {
                iTweenPath path = MySlot.moveAsidePath;

                // The path nodes are copied into an array because the iTween "path" hash entry
                // takes a Vector3[].
                Vector3[] pathV3 = new Vector3[path.nodes.Count];
                for (int i = 0; i < path.nodes.Count; i++)
                {
                    pathV3[i] = path.nodes[i];
                }

                iTween.MoveTo(this.gameObject
                              , iTween.Hash("path", pathV3
                                            , "orienttopath", false, "time", MySlot.in_duration
                                            , "easeType", iTween.EaseType.linear, "looptype", iTween.LoopType.none
                                            , "oncomplete", "OnArriveWaitPos"));

                MySlot.bCustomerShouldMoveAside = false;
            }
        }
    }

    /// <summary>
    /// Moving in uses in_path, in_duration and OnArriveWaitPos; moving out uses out_path,
    /// out_duration and OnArriveExit. A null path starts no tween, so the matching arrival callback
    /// never fires.
    /// </summary>
    private void MoveAlongPath(bool bMoveIn = true)
    {
        iTweenPath path = bMoveIn ? MySlot.in_path : MySlot.out_path;

        Logger.LogBattle("move along " + MySlot.name);

        if (path != null)
        {
            Vector3[] pathV3 = new Vector3[path.nodes.Count];
            for (int i = 0; i < path.nodes.Count; i++)
            {
                pathV3[i] = path.nodes[i];
            }

            if (bMoveIn == true)
            {
                // iTween finds the oncomplete callback by name on this GameObject, so renaming
                // OnArriveWaitPos or OnArriveExit stops arrivals from being handled.
                iTween.MoveTo(this.gameObject
                              , iTween.Hash("path", pathV3
                                            , "orienttopath", false, "time", MySlot.in_duration
                                            , "easeType", iTween.EaseType.linear, "looptype", iTween.LoopType.none
                                            , "oncomplete", "OnArriveWaitPos"));
            }else{
                iTween.MoveTo(this.gameObject
                              , iTween.Hash("path", pathV3
                                            , "orienttopath", false, "time", MySlot.out_duration
                                            , "easeType", iTween.EaseType.linear, "looptype", iTween.LoopType.none
                                            , "oncomplete", "OnArriveExit"));
            }
        }
    }

    /// <summary>
    /// The bubble is shown only when the owner already has wanted dishes. owner.StartWait is called
    /// in every case.
    /// </summary>
    void OnArriveWaitPos()
    {
        charAnim.PlayAnimation(CharAnim2D.AnimType.AnimType_Stop);

        // 已经预先 拿好 菜品， 可以放心了
        if (owner.dishesWanted.Count > 0)
        {
            ShowDishesWanted();
        }

        owner.StartWait();
    }

    /// <summary>
    /// The subscription happens only when a Char2D with an Anim exists, so take-out customers get
    /// no motion-finished callback.
    /// </summary>
    private void AddEventListener()
    {
        if (charAnim != null && charAnim.Anim != null)
        {
            charAnim.Anim.onMotionFinished += OnFeedbackAnimEnd;
        }
    }

    private void RemoveEventListener()
    {
        if (charAnim != null && charAnim.Anim != null)
        {
            charAnim.Anim.onMotionFinished -= OnFeedbackAnimEnd;
        }
    }

    /// <summary>
    /// Only a motion that ends while the owner is in prepareToLeave sets bAnimBeforeLeavePlayed;
    /// motions in any other state are ignored.
    /// </summary>
    void OnFeedbackAnimEnd()
    {
        if (owner.CurState == Customer.Status.prepareToLeave)
        {
            owner.bAnimBeforeLeavePlayed = true;
        }
    }

    /// <summary>
    /// The three state checks are independent and each matches one state, so at most one of them
    /// acts per call. Take-out customers skip the parting talk.
    /// </summary>
    public void OnStatusChange()
    {
        if (owner == null)
            return;
        // 客人创建出来后，就进入移动的状态了
        if (owner.CurState == Customer.Status.moving)
        {
            MoveToWaitPos();
        }

        if (owner.CurState == Customer.Status.leaving)
        {
            Leave();
        }

        if (owner.CurState == Customer.Status.prepareToLeave)
        {
            // 外卖魔式，不需要显示离开前的对话，直接消失了
            if (!owner.IsTakeOutOrder)
            {
                ShowTalkBeforeLeave();
            }
        }
    }

    /// <summary>
    /// The MySlot guard makes a second call a no-op once the slot is cleared. The walk-out starts
    /// before MySlot is nulled because MoveAlongPath reads the slot's out_path. Nulling the slot
    /// then frees its bTaken flag through the setter.
    /// </summary>
    public void Leave()
    {
        if (MySlot != null)
        {
            MoveAlongPath(false);
            charAnim.PlayAnimation(CharAnim2D.AnimType.AnimType_Walk);
            charAnim.OnLeave();

            HideBubble();
            MySlot = null;
        }
    }

    /// <summary>
    /// Fired by the out-path tween when the walk-out finishes.
    /// </summary>
    void OnArriveExit()
    {
        charAnim.PlayAnimation(CharAnim2D.AnimType.AnimType_Stop);

        Owner.SetState(Customer.Status.deactive);
    }

    /// <summary>
    /// An empty list leaves the bubble as it is.
    /// </summary>
    public void RefreshDishesWanted()
    {
        if (owner.dishesWanted.Count > 0)
        {
            ShowDishesWanted();
        }
    }

    /// <summary>
    /// Like RefreshDishesWanted, an empty additional list leaves the bubble untouched.
    /// </summary>
    public void RefreshAdditionalDishes()
    {
        if (owner.additionalDishesWanted.Count > 0)
        {
            ShowAdditionalDishes();
        }
    }

    public void SetMoodTex(int mood)
    {
        if (charAnim != null)
        {
            charAnim.SetFace(mood);
        }
    }

    public void PlayFeedbackAnim(int feedback)
    {
        if (charAnim != null)
        {
            charAnim.PlayFeedbackAnim(feedback);
        }
    }


    /// <summary>
    /// Scans dishesGot in order, comparing each dish's Type (its config id) with id, and stops at
    /// the first match. An empty list returns false.
    /// </summary>
    private bool HasGotDish(int id)
    {
        bool ret = false;
        for (int i = 0; i < owner.dishesGot.Count; i++)
        {
            if (Owner.dishesGot[i].Type == id)
            {
                ret = true;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Activates the bubble and fills it with dishesWanted. When the owner has a Config, it also
    /// passes on the spicy and ripe preferences.
    /// </summary>
    private void ShowDishesWanted()
    {
        dialog_bubble_wrapper.ShowDishBoard();

        if (dialog_bubble_wrapper != null)
        {
            dialog_bubble_wrapper.gameObject.SetActive(true);
            dialog_bubble_wrapper.ShowDishes(owner.dishesWanted);

            if (Owner.Config != null)
            {
                dialog_bubble_wrapper.SetSpicy(Owner.Config.spicy);
                dialog_bubble_wrapper.SetRipe(Owner.Config.ripe);
            }
        }
    }

    /// <summary>
    /// Works like ShowDishesWanted but lists additionalDishesWanted. It also enables the gift label
    /// and calls DoDishBoardTS on the board.
    /// </summary>
    private void ShowAdditionalDishes()
    {
        dialog_bubble_wrapper.ShowDishBoard();
        if (dialog_bubble_wrapper != null)
        {
            dialog_bubble_wrapper.gameObject.SetActive(true);
            dialog_bubble_wrapper.giftLabel.enabled = true;
            dialog_bubble_wrapper.ShowDishes(owner.additionalDishesWanted);
            dialog_bubble_wrapper.DoDishBoardTS();

            if (Owner.Config != null)
            {
                dialog_bubble_wrapper.SetSpicy(Owner.Config.spicy);
                dialog_bubble_wrapper.SetRipe(Owner.Config.ripe);
            }
        }
    }

    public void HideBubble()
    {
        if (dialog_bubble_wrapper != null)
        {
            dialog_bubble_wrapper.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns one flying-coin effect per unit of price under the UI Root. Each coin starts near the
    /// customer and ends at the battle UI's coin icon. It returns early without the battle UI, its
    /// Root or its BattleUIFrameWrapper, and a price of 0 or less spawns nothing.
    /// </summary>
    public void ShowPayVfx(int price)
    {
        if (BattleUIFrame.Instance == null || BattleUIFrame.Instance.Root == null)
        {
            return;
        }

        Vector3 pos = Camera.main.WorldToScreenPoint(this.transform.position);
        BattleUIFrameWrapper wrapper = BattleUIFrame.Instance.Root.GetComponent<BattleUIFrameWrapper>();
        if (wrapper == null)
        {
            return;
        }

        // Converts the screen point to UI Root units centred on the screen. With manualHeight 1280
        // on a 1080x1920 screen, the width is 720, and screen point (540, 960) scales to (360,
        // 640), then centres to (0, 0).
        GameObject camera = GameObject.Find("UI Root");
        float oringinHeight = camera.GetComponent<UIRoot>().manualHeight;
        float oringinWidth = oringinHeight * Screen.width / Screen.height;
        pos.y = pos.y / Screen.height * oringinHeight;
        pos.x = pos.x / Screen.width * oringinWidth;
        Vector2 startPos = new Vector2(pos.x - oringinWidth / 2, pos.y - oringinHeight / 2);

        // Shifts the start point 150 units right and 150 units down from the customer.
        startPos.x += 150;
        startPos.y -= 150;

        GameObject vfxPrefab = Resources.Load("VFX/UI/fx_fly_coin") as GameObject;

        Vector3 finalPos = NGUITools.GetLocalPositionRelavtiveToPanel(wrapper.moneyIcon.GetComponent<UIWidget>());

        // The coin effects end at BattleUIFrame's stored coinIconPos.
        finalPos = BattleUIFrame.Instance.coinIconPos;


        int coinCount = price;
		// 每打赏一金币，飞一个
        for (int i = 0; i < coinCount; i++)
        {
            int t = 0;
            GameObject go = Instantiate(vfxPrefab) as GameObject;
            go.transform.parent = camera.transform;
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            BezierVFX2D vfx = go.AddComponent<BezierVFX2D>();
            vfx.startPosition = startPos;
            NGUITools.SetLayer(go, LayerMask.NameToLayer("Dialog"));

            vfx.anchorPoint = vfx.startPosition;
            // The curve's anchor is moved left and down by random whole amounts, so the coins fan
            // out instead of overlapping.
            vfx.anchorPoint.x += UnityEngine.Random.Range(-50, -150);
            vfx.anchorPoint.y += UnityEngine.Random.Range(-100, -50);

            vfx.m_Duration = 2.0f;
            vfx.bStartAtOnce = false;
            // Each coin flies for 2 seconds after a random delay of up to 0.5 seconds, which
            // staggers the stream.
            vfx.m_delay = UnityEngine.Random.Range(0, 0.5f);
            vfx.endPosition = new Vector2(finalPos.x, finalPos.y);

            // 飞币完成后，立即自动加钱一个项目了
            if (t == 0)
            {
                vfx.OnFlyComplete += OnFlyEffectComplete;
            }
        }
    }

    /// <summary>
    /// The popup text is "+" followed by money, or empty when money is 0 or less. Dishes are hidden
    /// whenever the bubble exists, and the red heart appears only for a positive reputation change.
    /// </summary>
    public void ShowLeaveEffect(int reputationDelta, int money)
    {
        GameObject prefab = Resources.Load("UI/CustomerLeaveEffect") as GameObject;
        if (prefab != null)
        {
            GameObject go = (GameObject) Instantiate(prefab);
            go.transform.position = (gameObject.transform.position);

            CustomerLeaveItem item = go.GetComponent<CustomerLeaveItem>();
            item.payMoney.text = money <= 0 ? "" : "+" + money.ToString();
        }

        if (dialog_bubble_wrapper != null)
        {
            dialog_bubble_wrapper.HideDishes();

            if (reputationDelta > 0)
            {
                dialog_bubble_wrapper.ShowRedHeart();
            }
        }
    }

    /// <summary>
    /// Each completed coin posts a BattleEarnMoneyMsg carrying the value the effect passes back.
    /// </summary>
    void OnFlyEffectComplete(int price)
    {
        QuickParamMsg earnMoneyMsg = new QuickParamMsg("BattleEarnMoneyMsg");
        earnMoneyMsg._int = price;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(earnMoneyMsg);
    }

    /// <summary>
    /// Later checks override earlier ones when choosing the line. Feedback picks a random great or
    /// angry line (default leaves it empty), then an empty order overrides it, then
    /// dish-not-on-menu, and finally being beaten. For example, a beaten customer with Great
    /// feedback still says the beaten line.
    /// </summary>
    private void ShowTalkBeforeLeave()
    {
        if (dialog_bubble_wrapper != null)
        {
            string dialog_txt = "";

            switch (Owner.CurFeedBack)
            {
                case Customer.Feedback.FAnim_Great:
                {
                    // Integer Random.Range excludes the maximum, so rnd is 1 to 4 and selects one
                    // of four text keys.
                    int rnd = UnityEngine.Random.Range(1, 5);
                    dialog_txt = App.StringResCtrl.GetMutiText("customerText_bye_great" + rnd);
                }
                    break;
                case Customer.Feedback.FAnim_Sayno:
                {
                    int rnd = UnityEngine.Random.Range(1, 5);
                    dialog_txt = App.StringResCtrl.GetMutiText("customerText_bye_angry" + rnd);
                }
                    break;

                default:
                {
                }
                    break;
            }

            // This case covers a customer who neither wanted nor received any dish.
            if (owner.dishesWanted.Count == 0 && owner.dishesGot.Count == 0)
            {
                // A dishWishType of 11 gets a different line from every other type.
                if (owner.dishWishType == 11)
                {
                    dialog_txt = App.StringResCtrl.GetMutiText("customerText_bye_angry5");
                }
                else
                {
                    dialog_txt = App.StringResCtrl.GetMutiText("customerText_bye_angry6");
                }
            }

            if (owner.bShouldLeaveSinceDishNotOnMenu == true)
            {
                dialog_txt = App.StringResCtrl.GetMutiText("customerText_bye_notOnMenu");
            }

            // 被殴打后，说氪军话
            if (owner.bBeaten == true)
            {
                dialog_txt = App.StringResCtrl.GetMutiText("customerText_bye_beaten");
            }

            // The dish board is hidden first, then the same text goes to both bubbles.
            dialog_bubble_wrapper.HideDishBoard();
            dialog_bubble_wrapper.ShowDialog(dialog_txt);
            bubbleDlgWrapper.ShowDialog(dialog_txt);
        }
    }

    /// <summary>
    /// Requires dishBoardTrans, which only Init's take-out path sets.
    /// </summary>
    public void CloseTakeOutBox()
    {
        TweenPosition tp = dishBoardTrans.GetComponent<TweenPosition>();
        tp.PlayReverse();
    }

    /// <summary>
    /// Shows the text on both bubbles and, one second later, calls OnTalkVisible by name through
    /// Invoke. Nothing happens if the dish bubble was never built.
    /// </summary>
    public void ShowTalk(string s, bool bAutoHide = true)
    {
        if (dialog_bubble_wrapper != null)
        {
            dialog_bubble_wrapper.ShowDialog(s, bAutoHide);
            bubbleDlgWrapper.ShowDialog(s, bAutoHide);
            Invoke("OnTalkVisible", 1.0f);
        }
    }

    /// <summary>
    /// The guard checks the dish bubble, but only the dialog bubble shows the text, for duration
    /// seconds (2 by default).
    /// </summary>
    public void ShowTempTalk(string s, float duration = 2.0f)
    {
        if (dialog_bubble_wrapper != null)
        {
            bubbleDlgWrapper.ShowTempDialog(s, duration);
        }
    }

    private void OnTalkVisible()
    {
        owner.OnTalkVisible();
    }

    /// <summary>
    /// Compares the owner's preferred spicy level with the dish's. With a preference of 3, a dish
    /// at 2 gives the first line, 3 the second and 4 the third. Config must be set, since it is
    /// read without a check.
    /// </summary>
    public void ShowDishSpicyTalk(Dish dish)
    {
        string content = "";
        if (Owner.Config.spicy > dish.Spicy)
        {
            content = "还行吧，不够辣";
        }
        else if (Owner.Config.spicy == dish.Spicy)
        {
            content = "恰到好处";
        }
        else
        {
            content = "我感觉要喷火了";
        }

        dialog_bubble_wrapper.ShowDialog(content);
        bubbleDlgWrapper.ShowDialog(content);
    }

    /// <summary>
    /// Pausing or resuming every iTween on this GameObject freezes or continues a walk along a slot
    /// path.
    /// </summary>
    public void Pause(bool bPause)
    {
        if (bPause == true)
        {
            iTween.Pause(gameObject);
        }else
        {
            iTween.Resume(gameObject);
        }
    }

    public bool IsAnyTalkVisible()
    {
        return bubbleDlgWrapper.IsAnyTalkVisible();
    }

    /// <summary>
    /// Unity calls this on mouse release over the same collider that got the press. Any hovered UI
    /// object other than the UI Root, an exclusive guide click, no battle in progress or a take-out
    /// order ends it early. Clicks count only in beat mode before the customer is beaten: each one
    /// adds to beatTimes and shows a toast such as 2/5. Reaching maxBeatTimes calls GotBeaten.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        //如果有UI对象，说明拖动结束有可能是放在了UI上，那就不应该继续执行了
        if(UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIRoot>() == null
        )
        {
            return;
        }

        if(App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick)
        {
            return;
        }

        if (BattleMgr.Instance.IsFighting() == false)
        {
            return;
        }

        if (owner.IsTakeOutOrder == true)
        {
            return;
        }

        //殴打假象分支
        if (BattleMgr.Instance.bBeatCustomerMode == true
            && owner.bBeaten == false
            )
        {
            owner.beatTimes++;

            if (GameConfig.bVibrate)
                Vibration.VibratePop();

            App.SndMgr.Play("snd_open_bottle");

            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_beatCustomer") + owner.beatTimes + "/" + owner.maxBeatTimes);
            if (owner.beatTimes >= owner.maxBeatTimes)
            {
                owner.GotBeaten();
            }
        }
    }

    public void ShowCombo(int comboCount)
    {
        dialog_bubble_wrapper.ShowComboInfo(comboCount);
    }


    /// <summary>
    /// Must be assigned through Owner before Init, which reads it first.
    /// </summary>
    Customer owner;


    public Customer Owner
    {
        get { return owner; }

        set { owner = value; }
    }

    SceneSlot mySlot;

    /// <summary>
    /// Assigning a slot marks it bTaken, and assigning null frees the previous one. Assigning a new
    /// slot directly over an old one leaves the old slot's bTaken unchanged.
    /// </summary>
    public SceneSlot MySlot
    {
        // 设置SceneSlot时，还要处理占用标志
        set
        {
            SceneSlot oldSlot = mySlot;

            mySlot = value;

            if (value != null)
            {
                mySlot.bTaken = true;
            }
            else
            {
                if (oldSlot != null)
                {
                    oldSlot.bTaken = false;
                }
            }
        }
        get { return mySlot; }
    }

    public UnityEngine.Texture2D[] moods;
    private MeshRenderer faceRender;

    public Vector3 waitPos;

    /// <summary>
    /// For take-out orders this is the transform's position. Otherwise it is the body layer of
    /// roleImage, which only the non-take-out path of Init fetches.
    /// </summary>
    public Vector3 Pos
    {
        get
        {
            if (owner.IsTakeOutOrder)
            {
                return gameObject.transform.position;
            }

            return roleImage.bodyLayer.transform.position;
        }
    }

    /// <summary>
    /// Take-out orders return the level's TakeOutBox. Otherwise it is charAnim's body part, or null
    /// when there is no Char2D.
    /// </summary>
    public GameObject Body
    {
        get
        {
            if (owner.IsTakeOutOrder)
            {
                return BattleMgr.Instance.CurLevelInfo.TakeOutBox;
            }

            if (charAnim != null)
            {
                return charAnim.GetBodyPart();
            }

            return null;
        }
    }

    /// <summary>
    /// Static fields shared by all customers and loaded on the first Init that finds them null.
    /// </summary>
    static GameObject dialog_bubble_prefab;
    static GameObject dialog_bubbleDlg_prefab;
    BubbleFrameWrapper dialog_bubble_wrapper;
    BubbleDialogWrapper bubbleDlgWrapper;

    Char2D charAnim;

    /// <summary>
    /// Set only on the take-out path of Init; CloseTakeOutBox and the reused-bubble branch rely on
    /// it.
    /// </summary>
    Transform dishBoardTrans;
    Vector3 takeOutDishBoardPos;

    roleImageNew roleImage;
}
