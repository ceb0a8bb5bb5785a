/*
 * Shows a price breakdown tooltip for the dish held by CheckDishDetailFrame.instance: base price
 * plus proficiency level plus the current shop's stars.
 */
using UnityEngine;
using Sandbox;

public class DishDetailPriceItem : MonoBehaviour {
    
    private void OnTooltip(bool show)
    {
        if (!show)
        {
            UITooltip.Hide();
            return;
        }
        if(CheckDishDetailFrame.instance.learnStatus==null)
        {
            return;
        }
        int basePrice = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).GetDishBasePrice(CheckDishDetailFrame.instance.dishCfg);
        // The proficiency part is the level, not the raw proficiency value.
        int proficency = GameConfig.GetDishProficencyLevel(CheckDishDetailFrame.instance.learnStatus.proficiency);
        int addtional = 0;
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
        {
            addtional = ShopBrowserFrame.Instance.SelectedShop.stars;
        }else if(App.Game.GUIFrameMgr.IsActive(GUIFrameID.BattleUIFrame))
        {
            addtional = BattleMgr.Instance.CurrentShop.stars;
        }
        // For example, base 50, level 2 and a 3-star shop give a total of 55; with neither frame
        // open, the star part is 0.
        int total = basePrice + proficency + addtional;
        string caption = "总价：$" + total;
        string info = "";
        info = GameConfig.commonTextColorCode+"基础价格：$" + basePrice + "\n造诣加成：$" + proficency + "\n餐厅星级加成：$" + addtional+ "[-]";
        UITooltip.Show(caption, info);

    }
}
