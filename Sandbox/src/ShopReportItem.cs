/*
 * Fills a monthly report row for one shop. On click, it builds a fifteen-day income chart for the
 * last recorded month in the shared statistics frame, then opens that frame. The chart list lives
 * on the frame instance, so it is cleared first and then refilled from the shop's income records.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopReportItem : MonoBehaviour 
{
    public UILabel shopNameLabel;
    public UILabel shopBlockLabel;
    public UILabel totalIncomeLabel;
    public UILabel totalDebtLabel;
    public UILabel rentLabel;
    public UILabel pointLabel;
    public UILabel reputationLabel;
    public UILabel profitLabel;

    private PBViewShop shop;
    public void Init(PBViewShop shop)
    {
        shopNameLabel.text = shop.name;
        shopBlockLabel.text = "LV " + shop.level;
        totalIncomeLabel.text = App.StringResCtrl.GetMutiText("mr_income") + shop.thisMonthIncome;
        totalDebtLabel.text = App.StringResCtrl.GetMutiText("mr_bill") + shop.thisMonthDebt; ;
        rentLabel.text = App.StringResCtrl.GetMutiText("mr_rent") + shop.rent;
        // Profit is income minus spending: 1200 income and 800 spent shows 400, and the result can
        // go negative.
        int margin = shop.thisMonthIncome - shop.thisMonthDebt;
        profitLabel.text = App.StringResCtrl.GetMutiText("mr_margain") + margin;//收入-支出=净收入
        pointLabel.text = App.StringResCtrl.GetMutiText("mr_point") + shop.pointsCurMonth;
        reputationLabel.text = App.StringResCtrl.GetMutiText("mr_reputation") + shop.reputation;

        this.shop = shop;
    }

    void OnClick()
    {
        //show income detail

        CommonStaticsFrame.instance.caption = App.StringResCtrl.GetMutiText("mr_incomeTrend");
        CommonStaticsFrame.instance.datas.Clear();
        List<PBShopStatics> incomes = shop.incomeStatics;
        // Sorts the shop's own list in place, so the new order is also seen by every other reader
        // of incomeStatics.
        incomes.Sort(PBShopStatics.CompareDay);

        foreach (PBShopStatics income in incomes)
        {
            // parm1 and parm2 are compared with the world's last year and month; parm3 is used as
            // the day number.
            if (income.parm1 == App.Game.World.lastDate_year && income.parm2 == App.Game.World.lastDate_month)
            {
                CommonStaticsGroup.ItemInfo csg_info = new CommonStaticsGroup.ItemInfo();
                csg_info.data = income.data;
                csg_info.nameIdx = income.parm3;
                csg_info.name = "D" + income.parm3;
                CommonStaticsFrame.instance.datas.Add(csg_info);
            }
        }

        //check if any day with no data 
        for (int i = 0; i < 15; i++)
        {
            bool bExisting = false;
            foreach (CommonStaticsGroup.ItemInfo info in CommonStaticsFrame.instance.datas)
            {
                if (info.nameIdx == i + 1)
                {
                    bExisting = true;
                    break;
                }
            }

            if (!bExisting)
            {
                CommonStaticsGroup.ItemInfo csg_info = new CommonStaticsGroup.ItemInfo();
                csg_info.data = 0;
                csg_info.nameIdx = i + 1;
                csg_info.name = "D" + csg_info.nameIdx;
                // Each of days 1 to 15 with no record gets a zero entry inserted at index i. With
                // D1 and D3 present, the day 2 entry goes in at index 1, between them.
                CommonStaticsFrame.instance.datas.Insert(i, csg_info);
            }
        }

        App.Game.GUIFrameMgr.Active(GUIFrameID.CommonStaticsFrame);
    }
}
