/*
 * Builds the player-creation UI and moves it through its steps. StartShow puts the screen on the
 * looks step and draws the role, and ShowStep2 and ShowStep3 switch which group is visible.
 * ShowStep3 also begins scenario 4028, and StartShowNext advances its lines one call at a time.
 * When a scenario ends, the code either lays out a command list of goal choices or asks the frame
 * to start the game. Refreshes read and write CreatePlayerRoleFrame.instance (role parameters,
 * names, extras, goal and food ids), while the favorite-dish preview reads the user data system.
 * The favorite-food picker builds its region buttons once and rebuilds the dish grid whenever
 * another region is picked.
 */
using System;
using System.Collections.Generic;
using Sandbox;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Drives the character-creation screen in three steps: looks, virtues, then a life-goal dialogue
/// whose end asks to begin the game, as the decide button does. Player state lives on
/// CreatePlayerRoleFrame.instance, so that frame must exist before any method here runs.
/// </summary>
public class CreatePlayerRoleWrapper : MonoBehaviour
{
    public UILabel stepLabel;
    /// <summary>
    /// 第一步骤的形象
    /// </summary>
    public roleImageNGUINew role;
    /// <summary>
    /// 第二步骤的形象
    /// </summary>
    public roleImageNGUINew roleInStep2;
    public UILabel surNameLabelInStep2;
    public UILabel givenNameLabelInStep2;

    public UILabel pointEffectLabel;
    public UILabel pointLabel;

    public UILabel bodyPartBodyLabel;
    public UILabel bodyPartFaceLabel;
    public UILabel bodyPartHairLabel;
    public UILabel bodyPartEyeLabel;
    public UILabel bodyPartEyebowLabel;
    public UILabel bodyPartMouthLabel;
    public UILabel bodyPartNoseLabel;
    public UILabel bodyPartGlassLabel;
    public UILabel bodyPartHatLabel;
    public UILabel bodyPartEaringLabel;
    
    public UILabel genderLabel;
    public UILabel surNameLabel;
    public UILabel givenNameLabel;
    public UILabel lookingLabel;
    public UILabel charmLabel;
    public UILabel goodnessLabel;
    public UILabel skillLabel;

    public UILabel extraSkillLabel;
    public UILabel extraMoneyLabe;
    public UILabel extraCharmLabe;
    
    public GameObject playerRoleGroup;
    public GameObject dialogueGroup;
    public GameObject virtueGroup;
    public GameObject decideBtn;
    public UILabel emptyRoleListLabel;
    public UIGrid cmdListGrid;  //命令列表的UIGrid控件
    public GameObject cmdItemPrefab;    //命令项预制
    public UILabel dialogLabelOfRoleForPlayer2InteractWith;
    public UIPanel cmdScrollView;
    public UISprite cmdBg;
   
    /// <summary>
    /// Every command item created by AddCmdItem is recorded here so ClearChoice and ShowStep3 can
    /// destroy it; an item not listed here survives a clear.
    /// </summary>
    List<Transform> cmdTranstList = new List<Transform>();  //命令项实例
    /// <summary>
    /// 详细的目标描述
    /// </summary>
    public UILabel goalDetailLabel;
    public UILabel guideOptionLabel;

    #region ChooseFavoriteFood
    //选爱吃菜
    public GameObject chooseFavoriteGroup;
    public UIGrid dishRegion; // 所有菜系
    public UIGrid dishes; // 一个菜系的所有菜
    public BagItem currentFavoriteDish; // 显示当前选中的菜
    public GameObject foodRegionPrefab; // 菜系模板
    public GameObject foodPrefab; // 菜模板
    /// <summary>
    /// Set on the first ShowChooseFavorite so region buttons are instantiated only once for the
    /// lifetime of this component.
    /// </summary>
    bool dishesInitialized = false;
    /// <summary>
    /// 0 means no region chosen yet, which lets the first OnSelectedFoodRegion(1) pass its
    /// same-region guard and fill the dish grid.
    /// </summary>
    int selectedFoodRegion = 0;
    #endregion
    public UILabel chooseLookingLabel;
    public TweenScale chooseLookingDialogBg;
    #region 自定义名字
    //Edit name
    public GameObject editNameGroup;
    public UIInput editSurNameInput;
    public UIInput editLastNameInput;
    #endregion

    #region 菜品详情
    //菜品详情
    public GameObject foodDetailGroup;
    public UILabel lb_foodDetailName;
    public UILabel lb_foodDetailCaption;
    public UILabel lb_foodDetailCategory;
    public UILabel lb_foodDetailDesc;
    public UILabel lb_foodDetailEffect;
    #endregion
    
    ScenarioConfig scCfg;   // 背景图片对应的场景配置
    int scenarioId = 0;
    /// <summary>
    /// Index of the next scenario line StartShowNext will display; StartDialogue resets it to 1.
    /// </summary>
    int stepId;
    bool bCompletedDialog;
    public UILabel[] lb_localizations;
    /// <summary>
    /// 获取所有需要本地化的文本
    /// </summary>
    void InitLocalizationLabels()
    {
        // Each label's current text is used as the string key and replaced by the translated text,
        // so a second pass would look up the already translated text as a key.
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    // Use this for initialization
    void Start()
    {
        InitLocalizationLabels();
    }
    /// <summary>
    /// 发出 StartShow 消息，初始显示。
    /// </summary>
    /// <remarks>
    /// 要时序合理且性能较好，包装类需要在 Awake 里注册消息，在 OnEnable 里发送消息。
    /// 在 CreatePlayerAvatarFrame.Instance.Active 里发送消息会比较耗时。
    /// </remarks>
    void StartShow()
    {
        // ShowStep1 shows the looks group, then RefreshRole fills both role previews and every
        // label from the frame's current role parameters.
        ShowStep1();
        RefreshRole();
    }

    private void RefreshGuideOption()
    {
        // The checkmark mirrors the newbie guide manager's enable flag each time this runs.
        if(App.Game.NewbieGuideMgr.bEnable)
            guideOptionLabel.text = "√";
        else
            guideOptionLabel.text ="";
    }

    void ShowFoodDetail()
    {
        // The group is shown before the lookup, so with no config for the selected food id the
        // panel appears holding whatever text it had before.
        foodDetailGroup.SetActive(true);
        // 显示奖励菜品描述
        BagItemConfig bfc = App.Game.GDHolder.GetBagItemConfig(CreatePlayerRoleFrame.instance.selectedFoodId);

        if(bfc == null)
            return;

        lb_foodDetailCaption.text = bfc.Name + App.StringResCtrl.GetMutiText("dishDetail_detail");
        lb_foodDetailDesc.text = bfc.Desc;
        lb_foodDetailName.text = bfc.Name;
        lb_foodDetailCategory.text = GameConfig.commonTextColorCode + UIUtil.GetFoodItemCategoryName(bfc.category) + "/" + UIUtil.GetFoodItemRegionName(bfc.region) ;

        // Effect is used as a format string whose {0} placeholder, if any, receives the regional
        // effect value; for example an Effect of "+{0} charm" with a value of 5 gives "+5 charm".
        string s1 = string.Format(bfc.Effect, bfc.GetRegionalFoodEffectValue());
        // The trailing [-] closes the NGUI color opened by commonTextColorCode so later text is
        // not tinted.
        lb_foodDetailEffect.text = GameConfig.commonTextColorCode + s1 + "[-]";
    }
    void HideFoodDetail()
    {
        
        foodDetailGroup.SetActive(false);
    }
    void RefreshRole()
    {
        // Both previews get the same body parameters and gender, so the step 1 and step 2 images
        // stay identical after any change.
        role.SetBodyParts(CreatePlayerRoleFrame.instance.roleParam.bodyParam, CreatePlayerRoleFrame.instance.roleParam.gender, "", 0);
        roleInStep2.SetBodyParts(CreatePlayerRoleFrame.instance.roleParam.bodyParam, CreatePlayerRoleFrame.instance.roleParam.gender, "", 0);

        // Each part label shows its localized prefix followed by the part index taken from
        // bodyParam.
        bodyPartBodyLabel.text = App.StringResCtrl.GetMutiText("mf_p4_cloth") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.body;
        bodyPartFaceLabel.text = App.StringResCtrl.GetMutiText("mf_p4_face") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.face;
        bodyPartHairLabel.text = App.StringResCtrl.GetMutiText("mf_p4_hair") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.hair;

        bodyPartEyeLabel.text = App.StringResCtrl.GetMutiText("mf_p4_eye") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.eye;
        bodyPartEyebowLabel.text = App.StringResCtrl.GetMutiText("mf_p4_eyebow") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.eyeBow;
        bodyPartMouthLabel.text = App.StringResCtrl.GetMutiText("mf_p4_mouth") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.mouth;

        bodyPartNoseLabel.text = App.StringResCtrl.GetMutiText("mf_p4_nose") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.nose;
        bodyPartGlassLabel.text = App.StringResCtrl.GetMutiText("mf_p4_glasses") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.glass;
        bodyPartHatLabel.text = App.StringResCtrl.GetMutiText("mf_p4_hat") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.hat;

        bodyPartEaringLabel.text = App.StringResCtrl.GetMutiText("mf_p4_earing") + CreatePlayerRoleFrame.instance.roleParam.bodyParam.earing;

        // Gender 0 shows 男; any other value shows 女.
        genderLabel.text = App.StringResCtrl.GetMutiText("mf_gender")+ ": " +  (CreatePlayerRoleFrame.instance.roleParam.gender == 0 ? "男" : "女");
        givenNameLabel.text = CreatePlayerRoleFrame.instance.roleParam.name == null ? "" : CreatePlayerRoleFrame.instance.roleParam.name;
        // The effects line is rebuilt from scratch each time: it starts from the fixed prefix and
        // appends one phrase per selected extra, so skill and money selected gives the prefix plus
        // the skill and money phrases, and 无 is added only when none of the three is set.
        pointEffectLabel.text = "额外获得";
        // RefreshFavoriateFood also sets chooseLookingLabel and plays the tween, but the lines
        // below overwrite that label and restart the tween, so after RefreshRole the bubble shows
        // one of the image lines.
        RefreshFavoriateFood();
        if(CreatePlayerRoleFrame.instance.bExtraSkillSelected)
            pointEffectLabel.text += " 一个烹饪技能 ";
        if(CreatePlayerRoleFrame.instance.bExtraMoneySelected)
            pointEffectLabel.text += " 资金：1000 ";
        if(CreatePlayerRoleFrame.instance.bExtraCharmSelected)
            pointEffectLabel.text += " 魅力：10 ";
        if(!CreatePlayerRoleFrame.instance.bExtraSkillSelected && !CreatePlayerRoleFrame.instance.bExtraMoneySelected&& !CreatePlayerRoleFrame.instance.bExtraCharmSelected)
            pointEffectLabel.text += " 无 ";

        // Each extra's button label gets a √ appended while its flag is set.
        extraCharmLabe.text = CreatePlayerRoleFrame.instance.bExtraCharmSelected ? "额外魅力√" : "额外魅力";
        extraMoneyLabe.text = CreatePlayerRoleFrame.instance.bExtraMoneySelected ? "额外资金√" : "额外资金";
        extraSkillLabel.text = CreatePlayerRoleFrame.instance.bExtraSkillSelected ? "额外技能√" : "额外技能";
        // The bubble text is one of two image lines, chosen by the result of World.Dice(50).
        if (World.Dice(50))
        {
            chooseLookingLabel.text = App.StringResCtrl.GetMutiText("cp_image_dlg_1");
        }
        else
        {
            chooseLookingLabel.text = App.StringResCtrl.GetMutiText("cp_image_dlg_2");
        }
        // Resetting the tween, zeroing its delay and playing forward replays the bubble's scale-in
        // on every refresh, even if an earlier play had finished.
        chooseLookingDialogBg.ResetToBeginning();
        chooseLookingDialogBg.delay = 0f;
        chooseLookingDialogBg.PlayForward();
    }

    void RefreshFavoriateFood()
    {
        // The dish preview reads the favorite food stored on the user data's role, not
        // selectedFoodId on the creation frame.
        DataSysUser ud = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        BagItemConfig cfg = App.Game.GDHolder.GetBagItemConfig(ud.viewUser.myRole.favoriteFood);
        currentFavoriteDish.Initialize(cfg);

        if (World.Dice(50))
        {
            chooseLookingLabel.text = App.StringResCtrl.GetMutiText("cp_food_dlg_1");
        }
        else
        {
            chooseLookingLabel.text = App.StringResCtrl.GetMutiText("cp_food_dlg_2");
        }
        chooseLookingDialogBg.ResetToBeginning();
        chooseLookingDialogBg.delay = 0f;
        chooseLookingDialogBg.PlayForward();
    }
    void ShowStep1()
    {
        stepLabel.text = App.StringResCtrl.GetMutiText("cp_step1");
        virtueGroup.SetActive(false);
        playerRoleGroup.SetActive(true);
        dialogueGroup.SetActive(false);
    }
    void ShowStep2()
    {
        stepLabel.text = App.StringResCtrl.GetMutiText("cp_step2");
        virtueGroup.SetActive(true);
        playerRoleGroup.SetActive(false);
        dialogueGroup.SetActive(false);
    }
    void ShowStep3()
    {
        // The decide button stays hidden through the dialogue until ShowDecideBtn(true) is called.
        decideBtn.SetActive(false);
        stepLabel.text = App.StringResCtrl.GetMutiText("cp_step3");
        virtueGroup.SetActive(false);
        playerRoleGroup.SetActive(false);
        dialogueGroup.SetActive(true);
        goalDetailLabel.text = "";

        // Same clearing as ClearChoice; then scenario 4028 starts, and at its end StartShowNext
        // builds the first choice list.
        cmdListGrid.transform.DetachChildren();
        foreach (Transform child in cmdTranstList)
        {
            Destroy(child.gameObject);
        }
        cmdTranstList.Clear();
        StartDialogue(4028);
    }
    /// <summary>
    /// 显示下一步对话
    /// </summary>
    void StartShowNext()
    {
        // With no scenario config loaded, for example when QueryConfig found none, the call does
        // nothing and the dialogue label keeps its last line.
        if (scCfg == null)
        {
            return;
        }
        // 对话已经播放完
        if (stepId > scCfg.ScenarioLines.Count)
        {
            // bCompletedDialog is set for every finished scenario, before the ID-specific branch.
            bCompletedDialog = true;

            // Scenario 4028 leads to the career/food choice and 4031 to the
            // family/friendship/romance choice; 4042 only logs and then, like any other ID, falls
            // through to the message below.
            if (scCfg.ScenarioID == 4028)
            {
                ShowFirstChoice();
                return;
            }
            else if (scCfg.ScenarioID == 4031)
            {
                ShowSecondChoice();
                return;
            }
            else if (scCfg.ScenarioID == 4042)
            {
                Logger.Log("start game");
            }

            //创建角色完成后，保存存档，并跳转到主UI
            // The frame begins the game as its decide button does (the role's starting data, the
            // guide option, the save).
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(new QuickParamMsg("BtnDecidePlayerRoleMsg"));
            return;
        }
        // 对话尚未播放完
        ScenarioLineConfig slc = scCfg.ScenarioLines[stepId];

        dialogLabelOfRoleForPlayer2InteractWith.text = slc.DialogID;
        stepId++;
    }

    /// <summary>
    /// 开始剧情
    /// </summary>
    void StartDialogue(int id)
    {
         // Replaces the current scenario and restarts at step 1, showing the first line at once.
         scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(id);
        stepId = 1;
        StartShowNext();
    }

    void ShowDecideBtn(bool bShow)
    {
        decideBtn.SetActive(bShow);
        // The goal text is hidden and shown together with the button.
        goalDetailLabel.enabled = bShow;
        if (bShow)
        {
            // Only goal ids 1, 2, 4, 5 and 6 have text; ids 3 and 7, the non-committal options,
            // leave goalDetailLabel unchanged.
            if (CreatePlayerRoleFrame.instance.selectedGoalId == 1)
                goalDetailLabel.text = "人生目标: 赚取[ff0000]1千万[-]资金";
            else if (CreatePlayerRoleFrame.instance.selectedGoalId == 2)
                goalDetailLabel.text = "人生目标: 习得[ff0000]200种[-]菜品";
            else if (CreatePlayerRoleFrame.instance.selectedGoalId == 4)
                goalDetailLabel.text = "人生目标: [ff0000]求婚成功[-]";
            else if (CreatePlayerRoleFrame.instance.selectedGoalId == 5)
                goalDetailLabel.text = "人生目标: 获得[ff0000]20位[-]好友";
            else if (CreatePlayerRoleFrame.instance.selectedGoalId == 6)
                goalDetailLabel.text = "人生目标: 获得[ff0000]10位[-]红颜知己";
        }
    }

    void ClearChoice()
    {
        // Children are detached first because Unity's Destroy takes effect at the end of the
        // frame; without detaching, the old items would still be grid children when the caller
        // repositions the grid.
        cmdListGrid.transform.DetachChildren();
        foreach (Transform child in cmdTranstList)
        {
            Destroy(child.gameObject);
        }
        cmdTranstList.Clear();
    }
    void ShowFirstChoice()
    {
        ClearChoice();
        // Each id becomes cmdID on the item's InteractCmdItem; 1 and 2 are among the goal ids
        // ShowDecideBtn describes.
        AddCmdItem("事业", 1);
        AddCmdItem("美食", 2);
        AddCmdItem("都不感兴趣...", 3);

        // The scroll view is placed three cell heights above the background; a background at y =
        // -200 with 60-unit cells puts it at y = -20.
        float posY = cmdBg.gameObject.transform.localPosition.y + 3 * cmdListGrid.cellHeight;

        var viewPosOriginal = cmdScrollView.transform.localPosition;

        cmdScrollView.transform.localPosition = new Vector3(viewPosOriginal.x, posY, viewPosOriginal.z);
        
        // 上下居中对齐
        Vector2 size = NGUITools.FindInParents<UIPanel>(cmdListGrid.gameObject).GetViewSize();
        // Centering is applied only to a vertical, top-pivoted grid: with a 400-unit view and
        // 60-unit cells the grid moves to y = 400*0.5 - 60*0.5 = 170.
        if (cmdListGrid.arrangement == UIGrid.Arrangement.Vertical && cmdListGrid.pivot == UIWidget.Pivot.Top)
        {
            var pos = cmdListGrid.transform.localPosition;
            float posCenterY = size.y * 0.5f - cmdListGrid.cellHeight * 0.5f;
            cmdListGrid.transform.localPosition = new Vector3(pos.x, posCenterY, pos.z);
        }
        // Reposition runs after the move so the new items are laid out from the adjusted origin.
        cmdListGrid.Reposition();
    }

    void ShowSecondChoice()
    {
        ClearChoice();
        AddCmdItem("家庭", 4);
        AddCmdItem("友谊", 5);
        AddCmdItem("浪漫", 6);
        AddCmdItem("再想想...", 7);

        // This list has four items but uses the same three-cell offset as the first choice list.
        float posY = cmdBg.gameObject.transform.localPosition.y + 3 * cmdListGrid.cellHeight;

        var viewPosOriginal = cmdScrollView.transform.localPosition;

        cmdScrollView.transform.localPosition = new Vector3(viewPosOriginal.x, posY, viewPosOriginal.z);

        // 上下居中对齐
        Vector2 size = NGUITools.FindInParents<UIPanel>(cmdListGrid.gameObject).GetViewSize();
        if (cmdListGrid.arrangement == UIGrid.Arrangement.Vertical && cmdListGrid.pivot == UIWidget.Pivot.Top)
        {
            var pos = cmdListGrid.transform.localPosition;
            float posCenterY = size.y * 0.5f - cmdListGrid.cellHeight * 0.5f;
            cmdListGrid.transform.localPosition = new Vector3(pos.x, posCenterY, pos.z);
        }
        cmdListGrid.Reposition();

        // The guide checkmark is refreshed each time this list appears.
        RefreshGuideOption();
    }
    /// <summary>
    /// 添加命令项
    /// </summary>
    void AddCmdItem(string name, int id)
    {
        GameObject cmdItem = (GameObject)Instantiate(cmdItemPrefab);
        InteractCmdItem cmdProperty = cmdItem.GetComponent<InteractCmdItem>();
        cmdProperty.cmdName.text = name;
        cmdProperty.cmdID = id;
        // Assigning transform.parent keeps the world transform, so the local scale is reset to 1
        // right after to undo the parent's scale; Reposition is left to the caller.
        cmdItem.transform.parent = cmdListGrid.transform;
        cmdItem.transform.localScale = new Vector3(1, 1, 1);
        cmdTranstList.Add(cmdItem.transform);
    }

    void ShowEditName()
    {
        // Acts as a toggle: a visible name editor is hidden, and a hidden one is shown and filled
        // from the frame's stored surname and given name.
        if (editNameGroup.activeSelf)
        {
            editNameGroup.SetActive(false);
            return;
        }

        editNameGroup.SetActive(true);

        editSurNameInput.value = CreatePlayerRoleFrame.instance.surName;
        editLastNameInput.value = CreatePlayerRoleFrame.instance.givenName;
    }

    public void ValidateSurName()
    {
        // Both names are capped at two characters: typing "ABC" shows the too-many-letters toast
        // and keeps "AB".
        if (editSurNameInput.value.Length > 2)
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_tooManyLetters"), 2));
            editSurNameInput.value = editSurNameInput.value.Substring(0, 2);
        }
    }

    public void ValidateLastName()
    {
        if (editLastNameInput.value.Length > 2)
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_tooManyLetters"), 2));
            editLastNameInput.value = editLastNameInput.value.Substring(0, 2);
        }
    }

    void UpdateNewName()
    {
        // The full name is the surname and given name joined with no separator, so "AB" and "CD"
        // give "ABCD".
        CreatePlayerRoleFrame.instance.roleParam.name = editSurNameInput.value + editLastNameInput.value;
        CreatePlayerRoleFrame.instance.surName = editSurNameInput.value;
        CreatePlayerRoleFrame.instance.givenName = editLastNameInput.value;

        // ShowEditName is called to close the editor, which relies on the editor being open here;
        // if it were closed, this call would open it instead.
        ShowEditName();
        RefreshRole();
    }

    void HideChooseFavorite()
    {
        chooseFavoriteGroup.SetActive(false);
    }

    void ShowChooseFavorite()
    {
        chooseFavoriteGroup.SetActive(true);
        // Region buttons are built once, one per key of the regional food dictionary; later calls
        // only show the group and keep the last selected region.
        if (!dishesInitialized)
        {
            dishesInitialized = true;
            foreach (int key in App.Game.GDHolder.GetRegionalFoodDic().Keys)
            {
                string name = UIUtil.GetFoodItemRegionName(key);

                GameObject newDish = (GameObject)Instantiate(foodRegionPrefab) as GameObject;
                newDish.transform.parent = dishRegion.transform;
                newDish.transform.localScale = new Vector3(1, 1, 1);
                newDish.transform.localPosition = new Vector3(0, 0, 0);
                newDish.GetComponent<DishSkillTypeItem>().Init(name, key, 0);
            }

            var view = NGUITools.FindInParents<UIPanel>(dishRegion.gameObject);
            Vector2 size = view.GetViewSize();
            var clipRegion = view.baseClipRegion;

            if (dishRegion.pivot == UIWidget.Pivot.Top)
            {
                var pos = dishRegion.transform.localPosition;
                // The region grid is centered like the command lists, then shifted by the panel
                // clip region's y and a further 5 units down.
                float posCenterY = size.y * 0.5f - dishRegion.cellHeight * 0.5f + clipRegion.y - 5;
                dishRegion.transform.localPosition = new Vector3(pos.x, posCenterY, pos.z);
            }

            // Region 1 is selected before Reposition, which fills the dish grid for that region;
            // if the dictionary has no key 1, the dish grid ends up empty.
            OnSelectedFoodRegion(1);

            dishRegion.Reposition();
        }
    }

    void OnSelectedFoodRegion(int regionType)
    {
        // Re-selecting the current region does nothing, so its dish grid is not rebuilt.
        if (selectedFoodRegion == regionType)
        {
            return;
        }

        selectedFoodRegion = regionType;
        for (int i = 0; i < dishRegion.transform.childCount; i++)
        {
            // Every region button receives the newly selected type so it can update its own look.
            dishRegion.transform.GetChild(i).GetComponent<DishSkillTypeItem>().Refresh(regionType, 0);
        }

        // The dish grid is disabled while its children are replaced and enabled again at the end.
        dishes.enabled = false;

        for (int i = 0; i < dishes.transform.childCount; i++)
        {
            Destroy(dishes.transform.GetChild(i).gameObject);
        }
        // As in ClearChoice, detaching removes the destroyed dishes from the grid at once, since
        // Destroy only completes at the end of the frame.
        dishes.transform.DetachChildren();
        Dictionary<int, List<BagItemConfig>> regionalFoods = App.Game.GDHolder.GetRegionalFoodDic();
        foreach (int key in regionalFoods.Keys)
        {
            // Only the entry whose key equals regionType is used, and each of its configs becomes
            // one dish item.
            if (key == regionType)
            {
                List<BagItemConfig> cfgs = new List<BagItemConfig>();
                regionalFoods.TryGetValue(key, out cfgs);
                foreach (var cfg in cfgs)
                {
                    GameObject newDish = (GameObject)Instantiate(foodPrefab) as GameObject;
                    newDish.transform.parent = dishes.transform;
                    newDish.transform.localScale = new Vector3(1, 1, 1);
                    newDish.transform.localPosition = new Vector3(0, 0, 0);
                    newDish.GetComponent<BagItem>().Initialize(cfg);
                }
            }
        }

        var view = NGUITools.FindInParents<UIPanel>(dishes.gameObject);
        Vector2 size = view.GetViewSize();
        var clipRegion = view.baseClipRegion;//Clipped rectangle of the panel in local coordinates.

        // Dish centering applies only to a horizontal, top-pivoted grid and is offset by the clip
        // region's y.
        if (dishes.arrangement == UIGrid.Arrangement.Horizontal && dishes.pivot == UIWidget.Pivot.Top)
        {
            var pos = dishes.transform.localPosition;
            float posCenterY = size.y * 0.5f - dishes.cellHeight * 0.5f + clipRegion.y;
            dishes.transform.localPosition = new Vector3(pos.x, posCenterY, pos.z);
        }

        // Scrolls the panel back to its start so a newly chosen region is not shown at the
        // previous scroll offset.
        view.ResetClipOffset();
        dishes.enabled = true;
    }
}
