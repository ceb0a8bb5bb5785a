/*
 * Shows a tooltip for the current shop's running state, read from the active BuildState. It lists
 * one line per shop effect with its configured name and effect text, or a fixed status text when
 * there are none. The whole text is wrapped in the highlight color code and closed with [-].
 */
using UnityEngine;

public class ShopStatusItem : MonoBehaviour 
{
    void OnTooltip(bool show)
    {
        if (!show)
        {
            UITooltip.Hide();
            return;
        }
        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;

        string title = "经营状态";
        string desc = "";
        desc += GameConfig.highLightColorCode;

        if (bs.currentShop.effects.Count > 0)
        {
            foreach (PBShopEffect effect in bs.currentShop.effects)
            {
                OperationConfig cfg = App.Game.GDHolder.GetShopOperationConfig(effect.effectId);
                desc += cfg.Name + ":" + UIUtil.GetOperaionEffectString(cfg) + "\n";
            }

            desc += "[-]";
        }
        else
        {
            desc += "正常[-]";
        }

        UITooltip.Show(title, desc);
    }
}
