/*
 * Fills the monthly report panel once, at Start. It adds one row per company shop and sums each
 * shop's income net of ingredient debt, its debt and its rent. With the company salary, these sums
 * give the net profit and the bill total, which are written to localized labels. The shop grid is
 * then top-aligned and repositioned.
 */
using System;
using Sandbox;
using UnityEngine;

public class MonthReportWrapper : MonoBehaviour
{
	public UILabel titleLabel;

	public UILabel totalIncomeLabel;

	public UILabel totalSalaryLabel;

	public UILabel totalRent;

	public UILabel profitLabel;

	public UILabel billIngredientLabel;

	public UILabel billSalaryLabel;

	public UILabel billRentLabel;

	public UILabel billTotalLabel;

	public UIGrid shopGrid;

	public GameObject shopItemPrefab;

	public UILabel[] lb_localizations;

	/// <summary>
	/// Each label's text is read as a string key and overwritten with its localized text, so
	/// running this twice would look up the translated text as a key.
	/// </summary>
	private void InitLocalizationLabels()
	{
		for (int i = 0; i < this.lb_localizations.Length; i++)
		{
			this.lb_localizations[i].text = App.StringResCtrl.GetMutiText(this.lb_localizations[i].text);
		}
	}

	private void Start()
	{
		this.InitLocalizationLabels();
		string text = App.StringResCtrl.GetMutiText("mr_month");
		// The title is formatted with World.lastDate_year and lastDate_month, not with the current
		// date.
		text = string.Format(text, App.Game.World.lastDate_year, App.Game.World.lastDate_month);
		this.titleLabel.text = text;
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		int income = 0;
		int rent = 0;
		int debt = 0;
		foreach (PBViewShop shop in dataSysUser.viewUser.myCompany.allShops)
		{
			this.AddShopItem(shop);
			// Income is net of ingredient debt; for example, income 1200 with debt 200 adds 1000.
			income += shop.thisMonthIncome - shop.thisMonthDebt;
			debt += shop.thisMonthDebt;
			rent += shop.rent;
		}
		int companyTotalSalary = dataSysUser.GetCompanyTotalSalary();
		// Net profit subtracts salary and rent, the bills paid besides the ingredients. For example,
		// a net income of 1000, salary of 300 and rent of 100 give 600.
		int netProfit = income - companyTotalSalary - rent;
		this.totalSalaryLabel.text = App.StringResCtrl.GetMutiText("mr_totalSalary") + companyTotalSalary;
		this.totalIncomeLabel.text = App.StringResCtrl.GetMutiText("mr_totalMargain") + income;
		this.totalRent.text = App.StringResCtrl.GetMutiText("mr_totalRent") + rent;
		this.profitLabel.text = App.StringResCtrl.GetMutiText("mr_netProfit") + netProfit;
		this.billIngredientLabel.text = App.StringResCtrl.GetMutiText("mr_totalBill") + debt;
		this.billSalaryLabel.text = App.StringResCtrl.GetMutiText("mr_salary2Pay") + companyTotalSalary;
		this.billRentLabel.text = App.StringResCtrl.GetMutiText("mr_rent") + rent;
		// The bill total is debt plus salary plus rent. For example, 200 + 300 + 100 = 600.
		int billTotal = debt + companyTotalSalary + rent;
		this.billTotalLabel.text = App.StringResCtrl.GetMutiText("mr_allBills") + billTotal;
		Vector2 viewSize = NGUITools.FindInParents<UIPanel>(this.shopGrid.gameObject).GetViewSize();
		// As in the market's shop list, only a vertical, top-pivoted grid is moved, with its top
		// row 60 units below the top of the view.
		if (this.shopGrid.arrangement == UIGrid.Arrangement.Vertical && this.shopGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = this.shopGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - 60f;
			this.shopGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		this.shopGrid.Reposition();
	}

	/// <summary>
	/// The row is parented first, then its scale and position are reset, and then it is filled from
	/// the shop.
	/// </summary>
	private void AddShopItem(PBViewShop shop)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.shopItemPrefab);
		gameObject.transform.parent = this.shopGrid.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.GetComponent<ShopReportItem>().Init(shop);
	}
}
