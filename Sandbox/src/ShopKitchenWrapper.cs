/*
 * Draws the kitchen layout of the shop picked in ShopBrowserFrame and handles the selections that
 * ShopKitchenFrame forwards to it by method name. Ingredient slots sit in three arrays by
 * ingredient kind (1 tea, 2 fruit, 3 misc), each addressed by a 1-based position, while equipment
 * slots are single fields paired with fixed equipment ids. The bottom bar shows one of three
 * panels at a time: the brief view, the list of ingredients to choose from, or equipment info with
 * a buy or upgrade button. Selecting a slot records it in currentSelectedSlot and writes the
 * equipment choice back into ShopKitchenFrame.Instance, where the upgrade handler later reads it.
 * Placing an ingredient edits the shop's ingredient entries in place through their slotID.
 */
using Sandbox;
using System.Collections.Generic;
using UnityEngine;

public class ShopKitchenWrapper : MonoBehaviour
{
    /// <summary>
    /// Indexed by slot position - 1: a kind 1 ingredient with slotID 3 is drawn in teaSlots[2].
    /// </summary>
    public KitchenSlotItem[] teaSlots;
    public KitchenSlotItem[] miscSlots;
    public KitchenSlotItem[] fruitSlots;

    public KitchenSlotItem teapotSlot;
    public KitchenSlotItem iceMakerSlot;
    public KitchenSlotItem blenderSlot;
    public KitchenSlotItem juiceMakerSlot;
    public KitchenSlotItem ovenSlot;
    public KitchenSlotItem icecreamMakerSlot;
    public KitchenSlotItem glassesSlot;


    public Transform bottomBriefTrans;
    public Transform bottomAvailableIngredientList;
    public Transform bottomEquipInfoTrans;

    public UILabel bottonEquipTitle;
    public UILabel bottonEquipUpgradeInfo;
    public GameObject bottomEquipUpgradeBtn;

    public GameObject ingredient2ChoosePrefab;
    public UIGrid ingredient2ChooseGrid;

    public UILabel lb_equipmentUpgrade;

    /// <summary>
    /// Slot currently highlighted; UnSelect is called on it before another slot takes its place.
    /// </summary>
    private KitchenSlotItem currentSelectedSlot;
    /// <summary>
    /// Items created for the choose grid, destroyed on the next ingredient slot click.
    /// </summary>
    private List<Transform> ingredientList = new List<Transform>();
    /// <summary>
    /// Kind decoded from the last ingredient slot click; OnSelectNewIngredient uses it to pick the
    /// slot array of the ingredient's old position.
    /// </summary>
    private int currentSelectedSlotType;
     
    void Start()
    {
        // Starts on the brief panel; InitIngredients then fills all slots and resets the
        // selection.
        bottomBriefTrans.gameObject.SetActive(true);
        bottomAvailableIngredientList.gameObject.SetActive(false);
        bottomEquipInfoTrans.gameObject.SetActive(false);

        InitIngredients();
    }

    public void InitIngredients()
    {
        foreach (var v in ShopBrowserFrame.Instance.SelectedShop.ingredients)
        {
            // slotID 0 means the ingredient is owned but not placed, so it is skipped.
            if (v.slotID > 0)
            {
                IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(v.type);
                if (ic != null)
                {
                    if (ic.kind == 1)
                    {
                        teaSlots[v.slotID - 1].RefreshUI(v.type, v.count);
                    }
                    else if (ic.kind == 2)
                    {
                        fruitSlots[v.slotID - 1].RefreshUI(v.type, v.count);
                    }
                    if (ic.kind == 3)
                    {
                        miscSlots[v.slotID - 1].RefreshUI(v.type, v.count);
                    }
                }
            }
        }

        // The four equipment slots are first shown as not bought, and the loop below then
        // overwrites the labels of equipment the shop owns. Other equipment ids get no reset here.
        EquipmentConfig ec = App.Game.GDHolder.GetEquipConfig(22001);
        teapotSlot.ResetEquipToNotBought(ec.Name, ec.id);
        ec = App.Game.GDHolder.GetEquipConfig(22002);
        juiceMakerSlot.ResetEquipToNotBought(ec.Name, ec.id);
        ec = App.Game.GDHolder.GetEquipConfig(22003);
        blenderSlot.ResetEquipToNotBought(ec.Name, ec.id);
        ec = App.Game.GDHolder.GetEquipConfig(22004);
        iceMakerSlot.ResetEquipToNotBought(ec.Name, ec.id);
        foreach (var v in ShopBrowserFrame.Instance.SelectedShop.equipments)
        {
            // Only the teapot and juice maker swap sprite groups by level (1 to 3), and any other
            // level leaves the groups as they were; the remaining equipment only updates its
            // label.
            if (v.type == 22001)
            {
                teapotSlot.idleLabel.text = UIUtil.GetLevelString(v.level);
                if (v.level == 1)
                {
                    teapotSlot.spriteGroupForLv1.SetActive(true);
                    teapotSlot.spriteGroupForLv2.SetActive(false);
                    teapotSlot.spriteGroupForLv3.SetActive(false);
                }
                else if (v.level == 2)
                {
                    teapotSlot.spriteGroupForLv1.SetActive(false);
                    teapotSlot.spriteGroupForLv2.SetActive(true);
                    teapotSlot.spriteGroupForLv3.SetActive(false);
                }
                else if (v.level == 3)
                {
                    teapotSlot.spriteGroupForLv1.SetActive(false);
                    teapotSlot.spriteGroupForLv2.SetActive(false);
                    teapotSlot.spriteGroupForLv3.SetActive(true);
                }
            }
            else if (v.type == 22002)
            {
                juiceMakerSlot.idleLabel.text = UIUtil.GetLevelString(v.level);
                if (v.level == 1)
                {
                    juiceMakerSlot.spriteGroupForLv1.SetActive(true);
                    juiceMakerSlot.spriteGroupForLv2.SetActive(false);
                    juiceMakerSlot.spriteGroupForLv3.SetActive(false);
                }
                else if (v.level == 2)
                {
                    juiceMakerSlot.spriteGroupForLv1.SetActive(false);
                    juiceMakerSlot.spriteGroupForLv2.SetActive(true);
                    juiceMakerSlot.spriteGroupForLv3.SetActive(false);
                }
                else if (v.level == 3)
                {
                    juiceMakerSlot.spriteGroupForLv1.SetActive(false);
                    juiceMakerSlot.spriteGroupForLv2.SetActive(false);
                    juiceMakerSlot.spriteGroupForLv3.SetActive(true);
                }
            }
            if (v.type == 22003)
            {
                blenderSlot.idleLabel.text = UIUtil.GetLevelString(v.level);
            }
            if (v.type == 22004)
            {
                iceMakerSlot.idleLabel.text = UIUtil.GetLevelString(v.level);
            }

            if (v.type == 22005)
            {
                glassesSlot.idleLabel.text = UIUtil.GetLevelString(v.level);
            }
        }

        // Ends with the same reset as a click on empty space, so a refresh also clears any
        // selection.
        OnClickAtISpace();

    }

    /// <summary>
    /// Maps the button's slotID 1..7 to an equipment id; 3 uses 22004 and 4 uses 22003, the reverse
    /// of the id order. Any other slotID leaves equipId at 0.
    /// </summary>
    public void OnClickAtEquipment(int slotID)
    {
        if (currentSelectedSlot != null)
        {
            currentSelectedSlot.UnSelect();
        }

        int equipId = 0;
        if (slotID == 1)
        {
            currentSelectedSlot = teapotSlot;
            equipId = 22001;
        }
        else if (slotID == 2)
        {
            currentSelectedSlot = juiceMakerSlot;
            equipId = 22002;
        }
        else if (slotID == 3)
        {
            currentSelectedSlot = iceMakerSlot;
            equipId = 22004;
        }
        else if (slotID == 4)
        {
            currentSelectedSlot = blenderSlot;
            equipId = 22003;
        }
        else if (slotID == 5)
        {
            currentSelectedSlot = ovenSlot;
            equipId = 22007;
        }
        else if (slotID == 6)
        {
            currentSelectedSlot = icecreamMakerSlot;
            equipId = 22006;
        }
        else if (slotID == 7)
        {
            equipId = 22005;
        }

        bottomBriefTrans.gameObject.SetActive(false);
        bottomAvailableIngredientList.gameObject.SetActive(false);
        bottomEquipInfoTrans.gameObject.SetActive(true);

        // Local that shadows the frame's field; it becomes the owned entry of this type, or stays
        // null when the shop does not own it yet.
        PBViewShopEquipment selectedViewEquipment = null;

        foreach (var v in ShopBrowserFrame.Instance.SelectedShop.equipments)
        {
            if (v.type == equipId)
            {
                selectedViewEquipment = v;
                break;
            }
        }

        // Written back so the frame's upgrade handler knows whether to upgrade this entry; null
        // sends it down the purchase path.
        ShopKitchenFrame.Instance.selectedViewEquipment = selectedViewEquipment;
        EquipmentConfig ec = App.Game.GDHolder.GetEquipConfig(equipId);
        // Next level to show: an entry owned at level 2 gives 3, and equipment not owned gives 1
        // (purchase).
        int levelToUp = 0;
        if (selectedViewEquipment != null)
        {
            bottonEquipTitle.text = ec.Name + UIUtil.GetLevelString(selectedViewEquipment.level);
            levelToUp = selectedViewEquipment.level + 1;
        }
        else
        {
            bottonEquipTitle.text = ec.Name;
            levelToUp = 1;
        }

        ObjectLevelConfig ilc = App.Game.GDHolder.GetObjectLevelConfig(equipId, levelToUp);
       
        // A missing level config means there is no next level, so the button is hidden.
        if (ilc != null)
        {

            if(selectedViewEquipment!=null)
            {
                ObjectLevelConfig currentIlc = App.Game.GDHolder.GetObjectLevelConfig(selectedViewEquipment.type, selectedViewEquipment.level);

                // NGUI colour markup: [333333] sets the text colour and each [-] closes the latest
                // colour; the cost comes from the next level's config.
                this.bottonEquipUpgradeInfo.text = "[333333]升级到等级" + levelToUp + " 需要花费 " + GameConfig.highLightColorCode + ilc.upgradeCost + "[-]\n";
                bottomEquipUpgradeBtn.SetActive(true);
                // Only stats that change between the current and the next level are appended, each
                // shown as old->new.
                if (currentIlc.objectCount != ilc.objectCount)
                {
                    this.bottonEquipUpgradeInfo.text += "数量 "+GameConfig.highLightColorCode + currentIlc.objectCount + "->" + ilc.objectCount + "[-]";
                }

                if(currentIlc.outputCount!=ilc.outputCount)
                {
                    this.bottonEquipUpgradeInfo.text += "制作份数" + GameConfig.highLightColorCode + currentIlc.outputCount + "->" + ilc.outputCount + "[-]";
                }

                if(currentIlc.productionStepTime!=ilc.productionStepTime)
                {
                    this.bottonEquipUpgradeInfo.text += "制作时间 " + GameConfig.highLightColorCode + currentIlc.productionStepTime + "->" + ilc.productionStepTime + "[-]";
                    
                }
                this.lb_equipmentUpgrade.text = "升级";
            }
            else
            {
                this.bottonEquipUpgradeInfo.text = "[333333]购买需要花费 " + GameConfig.highLightColorCode + ilc.upgradeCost + "[-]\n";
                // Purchase path: this is the only place the wrapper sets newEquipmentToBuy to an
                // equipment id, so the button buys this id.
                ShopKitchenFrame.Instance.newEquipmentToBuy = equipId;
                bottomEquipUpgradeBtn.SetActive(true);
                this.lb_equipmentUpgrade.text = "购买";
            }
            
        }
        else
        {
            this.bottonEquipUpgradeInfo.text = "[333333]已经达到最高等级";
            bottomEquipUpgradeBtn.SetActive(false);
        }

        // Closes the leading colour tag in all three branches.
        bottonEquipUpgradeInfo.text += "[-]";
    }

    public void OnClickAtIngredientSlot(int slotID)
    {
        // Detaches before destroying because Destroy takes effect at the end of the frame; without
        // this the old items would still be children when Reposition lays out the grid.
        ingredient2ChooseGrid.transform.DetachChildren();

        foreach (var v in ingredientList)
        {
            GameObject.Destroy(v.gameObject);
        }
        ingredientList.Clear();

        bottomBriefTrans.gameObject.SetActive(false);
        bottomAvailableIngredientList.gameObject.SetActive(true);
        bottomEquipInfoTrans.gameObject.SetActive(false);

        // slotID encodes kind * 10 + position: 23 gives kind 2 (fruit) and index 2. Any kind other
        // than 1 or 2 selects from miscSlots.
        int kind = slotID / 10;
        int index = slotID % 10 - 1;
        Logger.Log("slot kind " + kind + ", index " + index);

        if (currentSelectedSlot != null)
        {
            currentSelectedSlot.UnSelect();
        }

        if (kind == 1)
        {
            currentSelectedSlot = teaSlots[index];
        }
        else if (kind == 2)
        {
            currentSelectedSlot = fruitSlots[index];
        }
        else
        {
            currentSelectedSlot = miscSlots[index];
        }

        currentSelectedSlotType = kind;

        // Clearing both frame fields makes a later upgrade button press do nothing while an
        // ingredient slot is selected.
        ShopKitchenFrame.Instance.selectedViewEquipment = null;
        ShopKitchenFrame.Instance.newEquipmentToBuy = 0;

        // Offers every shop ingredient of the slot's kind, whether placed or not.
        foreach (var v in ShopBrowserFrame.Instance.SelectedShop.ingredients)
        {
            IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(v.type);
            if (ic.kind == kind)
            {
                GameObject go = GameObject.Instantiate(ingredient2ChoosePrefab);
                go.transform.parent = ingredient2ChooseGrid.transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = Vector3.zero;
                Ingredient2ChooseItem ic2Choose = go.GetComponent<Ingredient2ChooseItem>();
                ic2Choose.Init(ic, v);
                ingredientList.Add(ic2Choose.transform);
            }
        }

        ingredient2ChooseGrid.Reposition();
    }

    public void OnClickAtISpace()
    {
        bottomBriefTrans.gameObject.SetActive(true);
        bottomAvailableIngredientList.gameObject.SetActive(false);
        bottomEquipInfoTrans.gameObject.SetActive(false);

        // Clears the highlight and the frame's owned-equipment choice.
        if (currentSelectedSlot != null)
        {
            currentSelectedSlot.UnSelect();
            currentSelectedSlot = null;
            ShopKitchenFrame.Instance.selectedViewEquipment = null;
        }
    }

    public void OnSelectNewIngredient(int newIngredientTyp)
    {
        // Ignored unless a slot is selected, since the target position comes from it.
        if (currentSelectedSlot == null)
        {
            return;
        }
        // Frees the target position first: any ingredient of the same kind at the selected
        // position gets slotID 0. Its slot UI is not cleared here because the new ingredient is
        // drawn over it below.
        int kind = currentSelectedSlot.slotId / 10;
        //找找是不是已经被放到了某个槽，如果有则重置其位置
        foreach (var v in ShopBrowserFrame.Instance.SelectedShop.ingredients)
        {
            IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(v.type);
            if (ic.kind == kind)
            {
                int curSlotID = currentSelectedSlot.slotId % 10;
                if (v.slotID == curSlotID)
                {
                    v.slotID = 0;//重置
                }
            }
        }

        // Moves the chosen ingredient: if it was placed elsewhere its old slot is blanked, then
        // its slotID is set to the target position. With target slotId 12 and the ingredient at
        // tea position 3, teaSlots[2] is blanked and slotID becomes 2. If it already sat at the
        // target, the first loop reset it to 0, so only the reassignment runs.
        foreach (var v in ShopBrowserFrame.Instance.SelectedShop.ingredients)
        {
            if (v.type == newIngredientTyp)
            {
                if (v.slotID > 0)
                {
                    int indexOrg = v.slotID - 1;
                    if (currentSelectedSlotType == 1)
                    {
                        teaSlots[indexOrg].RefreshUI(0, 0);
                    }
                    else if (currentSelectedSlotType == 2)
                    {
                        fruitSlots[indexOrg].RefreshUI(0, 0);
                    }
                    else
                    {
                        miscSlots[indexOrg].RefreshUI(0, 0);
                    }
                }
                v.slotID = (sbyte)(currentSelectedSlot.slotId % 10);
                currentSelectedSlot.RefreshUI(newIngredientTyp, v.count);
            }


        }
    }

    private void PendingDoNextNBStep()
    {
    }

    /// <summary>
    /// Advances the newbie guide one step.
    /// </summary>
    private void DoNextNBStep()
    {
        App.Game.NewbieGuideMgr.NextStep();
    }
}
