/*
 * Drives the scene behaviour of one piece of battle equipment. It loads the body sprite and the
 * working-animation frames, places a hidden semi-product object under the "production" child, and
 * creates a world-space progress bar offset by the owner's config. The owning Equipment's
 * production events toggle the bar, the steam and the looping animation, and Update feeds the bar
 * the current time ratio. Player clicks, or automatic clicks when an employee skill targets this
 * equipment, go through DoClick. DoClick discards a failed product, passes a finished one to
 * another equipment, or starts a new automatic production.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentComp : MonoBehaviour
{
    /// <summary>
    /// Supplies config, level and production state. Start reads it, so it must be assigned through
    /// Owner before Start runs.
    /// </summary>
    private Equipment owner;
    private Transform body;
    private Transform production; //默认产出点
    private Transform semi_production; //临时动态产出点

    //动态产出点脚本
    private SemiComp semiComp;

    //装备图片
    protected dishImage equipmentSprite;

    //半成品prefab
    private static GameObject semi_prefab;
    /// <summary>
    /// The local position the semi-product gets in Start. Hiding the semi-product restores this
    /// position, so a semi-product that was dragged away starts from its home spot next time.
    /// </summary>
    private Vector3 semi_pos;

    //进度条
    private static GameObject pbar_prefab;
    private static GameObject steam_prefab;
    private static GameObject smoke_prefab;

    /// <summary>
    /// Created once in CreatePBar and then used without a null check by Update, ShowPBar and
    /// HidePBar.
    /// </summary>
    private ProgressWrapper pbar_wrapper;
    private GameObject vfx_steam;
    private GameObject vfx_smoke;

    /// <summary>
    /// Set only by CheckAutoAdd during Start. When true, FixedUpdate clicks on its own and DoClick
    /// skips vibration.
    /// </summary>
    private bool bAutoClick;

    private List<Sprite> animSprites = new List<Sprite>();
    private float playingAnimTime;
    private bool bPlayingAnim;
    private int totalAnimFrame;
    /// <summary>
    /// The frame counter is 1-based: frame n is shown from animSprites[n - 1].
    /// </summary>
    private int currentAnimFrame = 1;


    public Equipment Owner
    {
        get { return owner; }
        set
        {
            owner = value;
        }
    }


    /// <summary>
    /// Finds the "body" child. If it is missing, equipmentSprite stays null, and Start then loads
    /// no sprites or animation frames.
    /// </summary>
    void Awake()
    {
        body = gameObject.transform.Find("body");
        if (body != null)
        {
            equipmentSprite = body.GetComponent<dishImage>();
        }
    }

    /// <summary>
    /// Loads the shared bar and steam prefabs the first time they are needed; ShowSteam later
    /// instantiates the steam prefab loaded here. The bar is not parented to the equipment. It sits
    /// at the equipment position plus the config offsets, e.g. position (2,3,0) with offsets
    /// (0.5,1) gives (2.5,4,0). It starts hidden.
    /// </summary>
    void CreatePBar()
    {
        if (pbar_prefab == null)
        {
            pbar_prefab = App.ResourceMgr.LoadRes("UI/Progress") as GameObject;
        }

        if (steam_prefab == null)
        {
            steam_prefab = App.ResourceMgr.LoadRes("VFX/vfx_steam") as GameObject;
        }

        if (pbar_wrapper == null)
        {
            GameObject pbar = Instantiate(pbar_prefab);
            pbar_wrapper = pbar.GetComponent<ProgressWrapper>();
            pbar.transform.position = this.gameObject.transform.position + new Vector3(Owner.Config.pbarOffsetX, Owner.Config.pbarOffsetY, 0);
            pbar.name = "pbar " + this.gameObject.name;
            pbar_wrapper.owner = this;

            pbar_wrapper.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Showing the bar also starts the looping working animation.
    /// </summary>
    public void ShowPBar()
    {
        pbar_wrapper.gameObject.SetActive(true);

        StartPlayAnim();
    }

    /// <summary>
    /// Hiding the bar also stops the animation and restores the static body sprite.
    /// </summary>
    public void HidePBar()
    {
        pbar_wrapper.gameObject.SetActive(false);

        StopPlayAnim();
    }

    /// <summary>
    /// Creates the steam effect once, as a child at the equipment's local origin. Later calls only
    /// reactivate it.
    /// </summary>
    public void ShowSteam()
    {
        if (vfx_steam == null)
        {
            vfx_steam = Instantiate(steam_prefab);
            vfx_steam.transform.parent = this.transform;
            vfx_steam.transform.localPosition = Vector3.zero;
        }

        vfx_steam.SetActive(true);
    }

    public void HideSteam()
    {
        // Expects ShowSteam to have created vfx_steam first.
        vfx_steam.SetActive(false);
    }

    public void OnFinishCurrentProduction()
    {
        // An empty ID hides the semi-product and moves it back to semi_pos.
        SetSemiProductionSprite("");

        if (Owner.Config.bAutoProductDish)
        {
            HidePBar();
        }
        if (Owner.Config.bHeater)
        {
            HidePBar();
            HideSteam();
        }

    }

    /// <summary>
    /// An equipment can have both flags set; each flag independently shows the bar, and heaters
    /// also show steam.
    /// </summary>
    public void OnStartProduction()
    {
        if (Owner.Config.bAutoProductDish)
        {
            ShowPBar();
        }
        if (Owner.Config.bHeater)
        {
            ShowPBar();
            ShowSteam();
        }
    }

    /// <summary>
    /// Loads frames Equipment_&lt;id&gt;_&lt;level&gt;_Anim_1 to _Anim_N from the current shop
    /// type's folder, where N is workingAnimFrames. A missing frame is logged and not added to the
    /// list.
    /// </summary>
    void CacheAnimSprites()
    {
        totalAnimFrame = owner.Config.workingAnimFrames;
        for (var i = 1; i <= totalAnimFrame; i++)
        {
            string type = "" + BattleMgr.Instance.CurrentShop.type;
            var sp = Resources.Load<Sprite>("Sprites/" + type + "/Equipments/Equipment_" + owner.Config.id + "_" + owner.Level + "_Anim_" + i);
            if (sp != null)
            {
                animSprites.Add(sp);
            }
            else
            {
                // 动画图片不存在。。。
                Logger.LogError("缓存动画出错！" + owner.Config.name + " lv " + owner.Level + " 帧：" + i);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Sprite paths use the shop type as their folder, e.g. shop type 40004 with id 22005 at
        // level 2 gives Sprites/40004/Equipments/Equipment_22005_2.
        if (equipmentSprite != null)
        {
            string type = "" + BattleMgr.Instance.CurrentShop.type;
            string spritePath = "Sprites/" + type + "/Equipments/Equipment_" + owner.Config.id + "_" + owner.Level;
            equipmentSprite.Init(spritePath);
            CacheAnimSprites();
        }

        var collider = gameObject.GetComponent<BoxCollider>();
        if (collider != null)
        {
            // Unity sends mouse events such as OnMouseUpAsButton and OnMouseDrag only to objects
            // with an enabled collider, so this config flag decides whether the equipment can be
            // clicked.
            collider.enabled = Owner.Config.bCollider;
        }


        // The shop type in this path is fixed by whichever instance runs Start first, because the
        // prefab is static.
        if (semi_prefab == null)
        {
            string path = "Prefab/Misc/semi_prefab2D_" + BattleMgr.Instance.CurrentShop.type;
            semi_prefab = App.ResourceMgr.LoadRes(path) as GameObject;
        }
        production = gameObject.transform.Find("production");
        if (production != null)
        {
            // The semi-product instance gets the prefab's BoxCollider center and size, then is
            // parented under the production point.
            GameObject go = Instantiate(semi_prefab);
            var collider2 = go.GetComponent<BoxCollider>();
            var collider1 = semi_prefab.GetComponent<BoxCollider>();
            collider2.center = collider1.center;
            collider2.size = collider1.size;
            semi_production = go.transform;
            semi_production.parent = production;
            var local_y = 0f;
            var local_x = 0f;
            // Two config ids get hand-set local offsets: 22005 gets (0.006, 0.08) and 22013 gets
            // (0, 0.01). All other ids sit at the production point's origin.
            if (owner.Config.id == 22005)
            {
                local_x = 0.006f;
                local_y = 0.08f;
            }
            else if (owner.Config.id == 22013)
            {
                local_y = 0.01f;
            }
            semi_production.localPosition = new Vector3(local_x, local_y, 0f);
            semi_pos = semi_production.localPosition;
            semi_production.localRotation = Quaternion.identity;
            semi_production.localScale = new Vector3(1f, 1f, 1f);
            semiComp = go.GetComponent<SemiComp>();
            semiComp.Owner = this;
            // The semi-product can be dragged only when this config says dragging it into a
            // container completes it.
            if (!Owner.Config.bDragIntoContainerToComplete)
            {
                semiComp.CanDrag = false;
            }

			// Stays hidden until SetSemiProductionSprite receives a non-empty ID.
			semiComp.gameObject.SetActive(false);
        }

        // The bar must exist before the first Update, which reads pbar_wrapper without checking
        // it.
        CreatePBar();

        CheckAutoAdd();
    }

    /// <summary>
    /// Turns auto-click on if any employee who can work and has mood level 1 or higher has an
    /// aidEffect skill whose effectParam1 equals this equipment's config id. Character id 0 uses
    /// the player's own role config instead of a lookup. Skill i is paired with skillLevel[i].
    /// Within this class it runs only from Start, so it reads the staff as they are at that moment.
    /// </summary>
    void CheckAutoAdd()
    {
        PeopleConfig pMainRole;

        DataSysUser sys_user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        bAutoClick = false;
        foreach (PBShopEmployeeSlot slot in BattleMgr.Instance.CurrentShop.employeeSlots)
        {
            if (slot.employee != null)
            {
                if (slot.employee.CanWork() && slot.employee.GetMoodLevel() >= 1)
                {
                    PeopleConfig pConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                    if (slot.employee.characterId == 0)
                    {

                        pMainRole = sys_user.viewUser.myRole;
                        pConfig = pMainRole;
                    }
                    if (pConfig == null)
                    {
                        Logger.LogError("错误！找不到雇员信息");
                        continue;
                    }
                    for (int i = 0; i < pConfig.skills.Count; i++)
                    {
                        int skillId = pConfig.skills[i];
                        int skillLevel = slot.employee.skillLevel[i];
                        SkillConfig sConfig = App.Game.GDHolder.GetSkillConfig(skillId, skillLevel);
                        if (sConfig != null && sConfig.effectType == GameConfig.ManageSkillEffectType.aidEffect && sConfig.effectParam1 == owner.Config.id)
                        {
                            bAutoClick = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing without a fighting, unpaused battle. Otherwise, while auto-click is on and the
    /// outputs held in the equipment are fewer than OutputCount, it clicks once every fixed step.
    /// For example, with 1 of 3 held it keeps calling DoClick.
    /// </summary>
    void FixedUpdate()
    {
        if (BattleMgr.Instance == null || !BattleMgr.Instance.IsFighting() || BattleMgr.Instance.CurBattleState.IsPause())
        {
            return;
        }


        if (bAutoClick && owner.CountOfOutputInSelf < owner.OutputCount)
        {
            DoClick();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (pbar_wrapper.gameObject.activeSelf)
        {
            pbar_wrapper.SetRatio(owner.CurProduction.TimeRatio);
        }

        UpdateAnimation();
    }

    /// <summary>
    /// Adds frame time until workingAnimInterval is reached, then advances one frame and resets the
    /// timer to zero, dropping any leftover time. With 4 frames the counter goes 4, then 5, then
    /// wraps to 1, which shows animSprites[0].
    /// </summary>
    void UpdateAnimation()
    {

        if (!bPlayingAnim)
        {
            return;
        }

        playingAnimTime += Time.deltaTime;
        if (playingAnimTime >= owner.Config.workingAnimInterval)
        {
            currentAnimFrame++;
            playingAnimTime = 0f;
            if (currentAnimFrame > totalAnimFrame)
            {
                currentAnimFrame = 1;
            }

            equipmentSprite.SetSprite(animSprites[currentAnimFrame - 1]);
        }
    }

    /// <summary>
    /// Does nothing when no frames were cached, so equipment without animation keeps its static
    /// sprite. totalAnimFrame is set only by CacheAnimSprites.
    /// </summary>
    void StartPlayAnim()
    {
        if (totalAnimFrame <= 0)
        {
            return;
        }

        currentAnimFrame = 1;
        playingAnimTime = 0f;
        bPlayingAnim = true;
    }

    /// <summary>
    /// Reloads the base sprite so the last animation frame does not stay on screen.
    /// </summary>
    void StopPlayAnim()
    {
        bPlayingAnim = false;

        string type = "" + BattleMgr.Instance.CurrentShop.type;
        string spritePath = "Sprites/" + type + "/Equipments/Equipment_" + owner.Config.id + "_" + owner.Level;
        equipmentSprite.Init(spritePath);
    }

    /// <summary>
    /// A non-empty ID shows the semi-product with sprite "semi_&lt;ID&gt;", or "failed_&lt;ID&gt;"
    /// when bFoodFailed is set, and gives the object that same name. For shops other than type
    /// 40004, a positive semiIngredientId is stored only at production step 2 and only for Mix or
    /// Stuffing ingredients. When the id is not positive or the step is not 2, the stored id is set
    /// to 0. When those two checks pass but the kind does not match, the earlier stored value is
    /// kept.
    /// </summary>
    public void SetSemiProductionSprite(string ID, bool bFoodFailed = false, int semiIngredientId = 0)
    {
        //此字符串值可能为空
        if (semiComp != null)
        {
            if (ID.Length > 0)
            {
                string semi_spriteName = "semi_" + ID;
                if (bFoodFailed)
                {
                    semi_spriteName = "failed_" + ID;
                }
                semiComp.InitSprite(semi_spriteName);
                semiComp.gameObject.SetActive(true);
                semiComp.gameObject.name = semi_spriteName;
                Logger.LogYellow(semi_spriteName);

                if (BattleMgr.Instance.CurrentShop.type != 40004)
                {
                    if (semiIngredientId > 0 && Owner.CurProduction.curStepIdx == 2)
                    {
                        var pConfig = App.Game.GDHolder.GetIngredientConfig(semiIngredientId);
                        if (pConfig != null && (pConfig.kind == (byte)GameConfig.IngredientKind.Mix || pConfig.kind == (byte)GameConfig.IngredientKind.Stuffing))
                        {
                            semiComp.SemiIngredientId = semiIngredientId;
                        }
                    }
                    else
                    {
                        semiComp.SemiIngredientId = 0;
                    }
                }

            }
            else
            {
                semiComp.gameObject.SetActive(false);
                semiComp.gameObject.transform.localPosition = semi_pos;

            }
        }
    }

    /// <summary>
    /// Loads and creates the smoke effect on first use, even when called with false, and then only
    /// toggles it.
    /// </summary>
    public void ShowFailedVfx(bool bShow)
    {
        if (smoke_prefab == null)
        {
            smoke_prefab = App.ResourceMgr.LoadRes("VFX/vfx_smoke") as GameObject;
        }

        if (vfx_smoke == null)
        {
            vfx_smoke = Instantiate(smoke_prefab);
            vfx_smoke.transform.parent = this.transform;
            vfx_smoke.transform.localPosition = Vector3.zero;
        }
        vfx_smoke.SetActive(bShow);
    }

    /// <summary>
    /// Ignores the click in these cases: a UI object other than a UIRoot is under the pointer; the
    /// active state is not a BattleState; the battle is paused and no guide is running; an
    /// exclusive-click guide is active; or the equipment does not produce automatically. During
    /// guide 52050, only the guide's target object may be clicked.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIRoot>() == null)
        {
            return;
        }
        var battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if (battleState == null)
        {
            return;
        }
        if (!App.Game.NewbieGuideMgr.IsDoingGuide && battleState.IsPause())
        {
            return;
        }

        if (App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick)
        {
            return;
        }

        if (owner.Config == null || !owner.Config.bAutoProductDish)
        {
            return;
        }

        if (App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52050)
        {
            // 实验新手引导
            if (owner.Config.id != App.Game.NewbieGuideMgr.ActiveNewbieGuide.dishTutorialTargetObjectId)
            {
                return;
            }
            bool bValid = NewbieGuideMgr.CheckNewbieGuide(gameObject.name);
            if (bValid)
            {
                Logger.LogNewbieGuide("ng step done!");
            }
        }

        if (!BattleMgr.Instance.IsFighting())
        {
            return;
        }

        DoClick();
    }

    /// <summary>
    /// Any exception is logged and shown in a dialog instead of being thrown. The early returns
    /// below skip the guide check at the end.
    /// </summary>
    private void DoClick()
    {
        try
        {
            // Scales up to 1.2 over 0.2 seconds. iTween then calls OnTweenComplete by name, which
            // scales back down.
            iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f), "easetype",
            iTween.EaseType.easeInOutCubic, "time", 0.2f, "oncomplete", "OnTweenComplete"));

            if (GameConfig.bVibrate && !bAutoClick)
            {
                Vibration.VibratePop();
            }

            BattleUIFrame.Instance.Check2HideGuideHint(this.transform);

            if (owner != null && BattleMgr.Instance.CurLevelInfo != null)
            {
                // Equipment that keeps its output on itself refuses the click while it has no free
                // output slot.
                if (owner.Config.bAutoProductDish && owner.Config.bOutputInSelf)
                {
                    SceneSlot output = BattleMgr.Instance.CurLevelInfo.FindEmptyOutputSlotByEquip(owner);
                    if (output == null)
                    {
                        Logger.LogYellow("没有空闲的产出点");
                        return;
                    }
                }
                if (owner.CurProduction != null)
                {
                    // A failed product is discarded, its smoke is hidden and the click ends.
                    if (owner.CurProduction.IsFailed())
                    {
                        // fail...
                        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_discardBurnt"));
                        this.ShowFailedVfx(false);
                        Owner.ClearProduct(true);
                        return;
                    }
                    // Walks the level's equipment in list order, skipping itself. The product goes
                    // to the first accepting equipment where the transfer succeeds, and only then
                    // are the finish visuals run.
                    if (owner.Config.bTransferProduct)
                    {
                        // 只会往第一个产生有效效果的Equip里面流转
                        bool bSuccessAdd = false;
                        foreach (Equipment e in BattleMgr.Instance.CurLevelInfo.Equipments)
                        {
                            if (e == owner)
                            {
                                continue;
                            }
                            if (e.Config.bAcceptProduct)
                            {
                                bSuccessAdd = Owner.TryTransferProduct2Other(e);
                                if (bSuccessAdd)
                                {
                                    Logger.LogYellow("成功添加至" + e.Name);
                                    break;
                                }
                            }
                        }
                        if (bSuccessAdd)
                        {
                            OnFinishCurrentProduction();
                        }
                    }
                }
                else
                {
                    // With nothing in production, a click starts a new automatic production.
                    owner.StartAutoProduct(0);
                }
            }

            var bValid = NewbieGuideMgr.CheckNewbieGuide(gameObject.name, 0);
            if (bValid)
            {
                Logger.Log("ng step done!");
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("App Start Exception: " + ex.Message + " " + ex.StackTrace);
            UIUtil.ShowCommonDialog("App Start Exception: " + ex.Message + " " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Called by name through iTween's oncomplete. It returns the scale to 1 over the same 0.2
    /// seconds.
    /// </summary>
    void OnTweenComplete()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "easetype",
            iTween.EaseType.easeInOutCubic, "time", 0.2f));
    }

    public int GetSortingLayer()
    {
        // Expects the body's dishImage to have been found in Awake.
        return equipmentSprite.bodyLayer.sortingOrder;
    }

    /// <summary>
    /// While the pointer drags over equipment that produces instantly, each drag frame creates a
    /// product, unless another object is already being dragged.
    /// </summary>
    void OnMouseDrag()
    {

        if (App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick)
        {
            return;
        }

        if (owner.Config.bAutoProductDish && owner.Config.bProductionTakeNoTime
            && (App.Game.LogicSceneMgr.OperationMgr as BattleOperationMgr).ObjDragging == null)
        {

            owner.CreateProductInNoTime();
        }
    }

    /// <summary>
    /// Loads the slot-specific variant Equipment_&lt;id&gt;_&lt;owner
    /// level&gt;_slot_&lt;slotID&gt;. If no such sprite exists, the current sprite stays.
    /// </summary>
    public void UpdateSpriteForContainer(int level, int slotID)
    {
        if (equipmentSprite != null)
        {
            string type = "" + BattleMgr.Instance.CurrentShop.type;
            Sprite closeSp = Resources.Load<Sprite>("Sprites/" + type + "/Equipments/Equipment_" + owner.Config.id + "_" + owner.Level + "_slot_" + slotID);
            if (closeSp != null)
            {
                equipmentSprite.SetSprite(closeSp);
            }
        }
    }

    /// <summary>
    /// Moves guide 52050 to its next step when the bar turns yellow and the guide's pass type is 9.
    /// </summary>
    public void OnPBarGotYellow()
    {
        if (App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52050
            && App.Game.NewbieGuideMgr.ActiveNewbieGuide.PassType == 9)
        {
            App.Game.NewbieGuideMgr.NextStep();
        }
    }
}
