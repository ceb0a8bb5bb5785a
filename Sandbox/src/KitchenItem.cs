/*
 * Lists a kitchen item with its level and an upgrade label. Init looks up the config for the next
 * level. A click then either sends an upgrade request or only logs that the item is at max level.
 */
using UnityEngine;

public class KitchenItem : MonoBehaviour
{
    public UILabel itemName;
    public UILabel level;
    public UILabel upgrade;

    private int itemId;
    private int itemLevel;
    private ObjectLevelConfig nextLevelConfig;


    public void Init(string name, int level, int type)
    {
        itemName.text = name;
        this.level.text = "LV." + level;

        this.itemLevel = level;
        this.itemId = type;

        // A null config for level + 1 means max level: it hides the upgrade label, and OnClick
        // then only logs.
        this.nextLevelConfig = App.Game.GDHolder.GetObjectLevelConfig(type, level + 1);

        if (nextLevelConfig == null)
        {
            this.upgrade.gameObject.SetActive(false);
        }
        else
        {
            this.upgrade.text = "升级";
        }
    }

    void OnClick()
    {
        if (nextLevelConfig != null)
        {
            QuickParamMsg quickMsg = new QuickParamMsg("BtnUpgradeKitchenItemMsg");
            quickMsg._int = this.itemId;
            // The current level goes in the float slot of the message and the displayed name in
            // the string slot.
            quickMsg._float = this.itemLevel;
            quickMsg._string = this.itemName.text;

            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickMsg);
        }
        else
        {
            Logger.LogYellow(this.itemName.text + " reaches max level");
        }
    }
}
