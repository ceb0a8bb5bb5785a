/*
 * Fills one row of the cafe star result table. The player's shop gets a highlighted row, status
 * text, an animated points count and a star change label. Other shops get stars and points from
 * their ShopConfig. After the player's points animation ends, the star label switches from
 * prevStar to realStar and the wrapper is notified.
 */
using UnityEngine;

public class CafeInfoItem : MonoBehaviour
{
	public UISprite bg;

	public UILabel lb_name;

	public UILabel lb_block;

	public UILabel lb_points;

	public UILabel lb_point_number;

	public UILabel lb_stars;

	public UILabel lb_delta;

	private CafeStarResultWrapper uiWrapper;

	/// <summary>
	/// The star count shown after the animation: the shop's current stars for the player, or the
	/// config's newShopCost for others.
	/// </summary>
	public int realStar;

	/// <summary>
	/// Set only for the player's row: the star value shown while the points count animates.
	/// </summary>
	public int prevStar;

	public void Init(PBViewShop vs, CafeStarResultWrapper ui, bool bPlayer = false)
	{
		this.uiWrapper = ui;
		this.bg.color = ((!bPlayer) ? Color.white : GameConfig.cookSkillColorCode);
		this.lb_name.text = vs.name;
		base.gameObject.name = vs.name;
		if (bPlayer)
		{
			// Raises the player's background one depth step so it draws above the other rows.
			this.bg.depth++;
			this.lb_name.text = this.lb_name.text + " " + App.StringResCtrl.GetMutiText("cafeStar_yours");
			if (vs.bPlayerOperatingNow)
			{
				this.lb_name.text = this.lb_name.text + " " + App.StringResCtrl.GetMutiText("shopRunByPlayer");
			}
			else if (vs.bPlayerOperatedCurMonth)
			{
				this.lb_name.text = this.lb_name.text + " " + App.StringResCtrl.GetMutiText("shopRunByPlayerOnceLastMonth");
			}
			else
			{
				this.lb_name.text = this.lb_name.text + " " + App.StringResCtrl.GetMutiText("shopRunByNPC");
			}
			this.lb_points.text = App.StringResCtrl.GetMutiText("cafeStar_point");
			// Counts from 0 up to last month's points; OnPointAnimDone runs when the count ends.
			this.lb_point_number.gameObject.AddComponent<EffectForNumberChange>().Init(0, vs.pointsLastMonth, new UIEffect.ProcessComplete(this.OnPointAnimDone));
			this.prevStar = vs.GetStarForResult();
			this.lb_stars.text = string.Concat(new object[]
			{
				this.prevStar,
				App.StringResCtrl.GetMutiText("cafeStar_star")
			});
			this.realStar = (int)vs.stars;
			int starChange = 0;
			// Compares current stars with the last starHistory entry, so the list must not be
			// empty.
			starChange = vs.stars - vs.starHistory[vs.starHistory.Count - 1];
			if (starChange > 0)
			{
				this.lb_delta.text = App.StringResCtrl.GetMutiText("cafeStar_up");
			}
			else if (starChange < 0)
			{
				this.lb_delta.text = App.StringResCtrl.GetMutiText("cafeStar_down");
			}
			else
			{
				this.lb_delta.text = App.StringResCtrl.GetMutiText("cafeStar_maintain");
			}
		}
		else
		{
			ShopConfig shopConfig = App.Game.GDHolder.GetShopConfig(vs.type);
			if (shopConfig != null)
			{
				this.realStar = shopConfig.newShopCost;
				this.lb_stars.text = this.realStar + App.StringResCtrl.GetMutiText("cafeStar_star");
				int newShopCost = shopConfig.newShopCost;
				// Points depend on the star level: 0 gives 0, 1 gives 6, 2 gives 11, and any other
				// value gives 15. If the config is missing, the stars and points labels are left
				// unchanged.
				int points = 0;
				if (newShopCost == 1)
				{
					points = 6;
				}
				else if (newShopCost == 2)
				{
					points = 11;
				}
				else if (newShopCost == 0)
				{
					points = 0;
				}
				else
				{
					points = 15;
				}
				this.lb_points.text = App.StringResCtrl.GetMutiText("cafeStar_point");
				this.lb_point_number.text = string.Empty + points;
			}
			this.lb_delta.text = App.StringResCtrl.GetMutiText("cafeStar_maintain");
		}
		this.lb_block.enabled = false;
	}

	/// <summary>
	/// Calls back into the wrapper passed to Init.
	/// </summary>
	private void OnPointAnimDone()
	{
		this.lb_stars.text = this.realStar + App.StringResCtrl.GetMutiText("cafeStar_star");
		this.uiWrapper.OnPlayerCafePointAnimDone();
	}
}
