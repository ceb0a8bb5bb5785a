/*
 * Drives one kitchen slot that holds either an ingredient or a piece of equipment, chosen by
 * bIngredientSlot. RefreshUI redraws the ingredient icon and count. ResetEquipToNotBought and
 * SetEquipLevel set the equipment label and its fade. A click sends a slot message and turns on a
 * pulsing brightness, which Update runs until UnSelect clears it. Awake caches the UIWidget before
 * the first RefreshUI; the equipment methods skip the fade when there is no widget.
 */
using UnityEngine;

public class KitchenSlotItem : MonoBehaviour
{
    public int slotId;
    public UISprite ingredientSprite;
    public UILabel idleLabel;
    public UILabel ingredientNameAndCount;

    public UILabel equipName;

    public bool bIngredientSlot;

    private bool bSelected;

    /// <summary>
    /// Pulse state: brightness changes by deltaTime × shinningSpeed each frame, shinningSign gives
    /// the direction, and minLum is the lower bound.
    /// </summary>
    private int shinningSpeed = 1;
    private int shinningSign = -1;
    private float minLum = 0.7f;


    public GameObject spriteGroupForLv1;
    public GameObject spriteGroupForLv2;
    public GameObject spriteGroupForLv3;
    public GameObject spriteGroupForLv4;
    public GameObject spriteGroupForLv5;

    private UIWidget widget;

    private int equipId;
    /// <summary>
    /// Starts at -1, so the first SetEquipLevel call with bStart false and any level of 0 or more
    /// counts as a rise.
    /// </summary>
    private int curLevel = -1;

    void Awake()
    {
        widget = GetComponent<UIWidget>();
        RefreshUI();
    }

    /// <summary>
    /// Only ingredient slots react. The sprite is named "Ingredient_" plus the id, and the atlas
    /// and size are swapped in only when the ingredient's atlas holds that sprite.
    /// </summary>
    public void RefreshUI(int ingredientID = 0, int ingredientCount = 0)
    {
        if (bIngredientSlot)
        {
            string iconStr = "Ingredient_" + ingredientID;
            ingredientSprite.spriteName = iconStr;
            ingredientNameAndCount.text = "X" + ingredientCount;

            ingredientSprite.spriteName = iconStr;

            NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(ingredientID);

            if (atlas != null)
            {
                UISpriteData spriteData = atlas.GetSprite(iconStr);
                if (spriteData != null)
                {
                    ingredientSprite.atlas = atlas;
                    ingredientSprite.width = spriteData.width;
                    ingredientSprite.height = spriteData.height;
                }

                ingredientSprite.spriteName = iconStr;

                // Id 0, the default, shows the idle label in place of the count. These toggles sit
                // inside the atlas check, so with no atlas both labels keep their previous state.
                idleLabel.enabled = ingredientID == 0 ? true : false;
                ingredientNameAndCount.enabled = !idleLabel.enabled;
            }

            // Only a real ingredient id gets the scale tween.
            if (ingredientID > 0)
            {
                UIUtil.DoTweenScale(ingredientSprite.gameObject, 1.2f, 1f, 0.3f, 0.5f, 1f);
            }
        }
    }

    public void ResetEquipToNotBought(string name, int equipmentId)
    {
        this.equipName.text = name;
        idleLabel.text = App.StringResCtrl.GetMutiText("canBuy");
        this.equipId = equipmentId;

        if (!bIngredientSlot && widget != null)
        {
            widget.alpha = 0.5f;
        }
    }

    public void SetEquipLevel(int level, bool bStart)
    {
        // The light effect plays only when the level rises outside the start-up pass.
        if (!bStart && curLevel < level && widget != null)
        {
            UIUtil.AttachLightVfx(widget.transform);
        }
        curLevel = level;

        bool canUpgrade = false;
        DataSysUser dataSystem = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;

        // Checks the next level, level + 1, against the current shop of the active build state.
        // The label reads the canUpgrade text if it passes, and the level string if not.
        if (dataSystem.CanUpgradeEquipment(equipId, level + 1, state.currentShop))
        {
            canUpgrade = true;
        }

        idleLabel.text = canUpgrade ? App.StringResCtrl.GetMutiText("canUpgrade") : UIUtil.GetLevelString(level);


        if (!bIngredientSlot && widget != null)
        {
            widget.alpha = 1f;
        }
    }

    void OnClick()
    {
        QuickParamMsg quickMsg = null;

        if (bIngredientSlot)
        {
            quickMsg = new QuickParamMsg("ClickKitchenIngredientItemMsg");
        }
        else
        {
            quickMsg = new QuickParamMsg("ClickKitchenEquipmentItemMsg");
        }

        // Both slot kinds send slotId. Setting bSelected afterwards starts the pulse in Update.
        quickMsg._int = slotId;

        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickMsg);

        bSelected = true;

        App.Game.NewbieGuideMgr.CheckNewBieGuide(this.gameObject.name);
    }

    void Update()
    {
        if (!bSelected)
        {
            return;
        }

        // The red channel is read back as the current brightness, because the sprite is always set
        // to an equal gray. It moves each frame, and the direction flips whenever the value
        // reaches 1 or drops to minLum.
        float luminance = ingredientSprite.color.r;

        luminance -= Time.deltaTime * shinningSpeed * shinningSign;

        if (luminance >= 1 || luminance <= minLum)
        {
            shinningSign *= -1;
        }

        Color c = new Color(luminance, luminance, luminance);

        ingredientSprite.color = c;
    }

    /// <summary>
    /// Stops the pulse and restores full white.
    /// </summary>
    public void UnSelect()
    {
        bSelected = false;
        ingredientSprite.color = Color.white;
    }
}
