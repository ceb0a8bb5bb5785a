/*
 * Shows one instance as a selectable list entry. Init sets the name and id; for one fixed id it
 * turns on the highlight and sends the selection message at once. A click sends the same message
 * with the stored id. Refresh then restyles the entry against whichever id ends up selected.
 */
using UnityEngine;

public class InstanceItem : MonoBehaviour
{
    public UISprite selectedBg;
    public UILabel instanceName;
    public UISprite outerFrame;

    private int instanceId;

    void Start()
    {

    }

    public void Init(string name, int id)
    {
        instanceId = id;
        instanceName.text = name;

        if (id == 910101)
        {
            selectedBg.enabled = true;
            OnClick();
        }
        else
        {
            selectedBg.enabled = false;
        }
    }

    void OnClick()
    {
        QuickParamMsg quickMsg = new QuickParamMsg("BtnSelectInstanceMsg");
        quickMsg._int = instanceId;

        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickMsg);
    }

    public void Refresh(int selectedId)
    {
        // Only the matching entry gets the background and the orange (1, 0.4, 0) tint; every other
        // entry falls back to white.
        if (instanceId == selectedId)
        {
            selectedBg.enabled = true;
            outerFrame.color = new Color(1, 0.4f, 0);
            instanceName.color = new Color(1, 0.4f, 0);
        }
        else
        {
            selectedBg.enabled = false;
            outerFrame.color = new Color(1, 1, 1);
            instanceName.color = new Color(1, 1, 1);
        }
    }
}
