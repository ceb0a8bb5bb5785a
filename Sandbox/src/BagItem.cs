/*
 * Fills one inventory or catalogue row from a BagItemConfig. The three-argument Initialize shows a
 * count and status banners, while Initialize(BagItemConfig) shows only name and icon. A click
 * sends a "BagClickItemMsg" carrying itemId to the GUI message manager, and the owning list calls
 * Refresh with the selected id to tint the background. Hovering builds a tooltip title and body
 * from the config's category and effect params, wrapping values in the game's colour codes. itemId
 * is the state that click, refresh and tooltip share, so they act on whatever the last successful
 * Initialize stored.
 */
using UnityEngine;

/// <summary>
/// Inventory row; itemId stays unset when the config lookup fails.
/// </summary>
public class BagItem : MonoBehaviour
{
	//category of market goods: 99 a worker for hire, 103 clothes
	public class ItemType { public const int labor = 99; public const int bodyPart = 103; }

	public UISprite icon;

	public UILabel itemName;

	public UILabel count;

	public UISprite selectedBg;

	public UISprite sp_banner;

	public UILabel lb_bannerText;

	private int itemId;

	/// <summary>
	/// bPlayerBag matters only for the category-102 can-study banner, so other callers can leave it
	/// false.
	/// </summary>
	public void Initialize(int itemId, int count, bool bPlayerBag = false)
	{
		BagItemConfig bagItemConfig = App.Game.GDHolder.GetBagItemConfig(itemId);
		DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
		if (bagItemConfig != null)
		{
			this.itemName.text = bagItemConfig.Name;
			// Count reads "X" then the number with no space, e.g. 3 gives "X3".
			this.count.text = "X" + count;
			this.itemId = itemId;
			this.icon.spriteName = bagItemConfig.IconSpriteName;
			// Categories 101, 102 and 105 never get the favourite banner; only 102 can show the
			// can-study banner, and only in the player's own bag.
			if (bagItemConfig.category == 101 || bagItemConfig.category == 102 || bagItemConfig.category == 105)
			{
				// The can-study banner needs the dish named by effectParam1 to be still unlearned
				// and CanStudyDishBook to accept this item id.
				if (bagItemConfig.category == 102 && bPlayerBag && !dataSysUser.IsDishLearned(bagItemConfig.effectParam1) && dataSysUser.CanStudyDishBook(itemId))
				{
					this.sp_banner.gameObject.SetActive(true);
					this.lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_canStudy");
				}
			}
			else if (bagItemConfig.IsFood && dataSysUser.viewUser.myRole.favoriteFood == itemId)
			{
				// Reached only for food items outside categories 101, 102 and 105 whose id equals
				// the role's favoriteFood.
				this.sp_banner.gameObject.SetActive(true);
				this.lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_favorite");
			}
		}
		else
		{
			Logger.LogError("BagItem::Initialized: Invalid item id " + itemId);
		}
	}

	/// <summary>
	/// Catalogue overload with no count. A null cfg outside the avatar-creation frame leaves the
	/// row and itemId untouched.
	/// </summary>
	public void Initialize(BagItemConfig cfg)
	{
		if (cfg != null)
		{
			DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
			// In the pedia frame, foods not yet obtained show "???" instead of their name.
			if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.PediaFrame))
			{
				bool bFoodGot = dataSysUser.IsFoodGot(cfg.id);
				this.itemName.text = ((!bFoodGot) ? "???" : cfg.Name);
			}
			else
			{
				this.itemName.text = cfg.Name;
			}
			this.count.text = string.Empty;
			this.itemId = cfg.id;
			this.icon.spriteName = cfg.IconSpriteName;
		}
		else if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.CreatePlayerAvatarFrame))
		{
			// During avatar creation a null cfg gives a placeholder row with the generic dish
			// icon, and itemId keeps its earlier value.
			this.itemName.text = App.StringResCtrl.GetMutiText("ui_click2Choose");
			this.count.text = string.Empty;
			this.icon.spriteName = "icon_item_dish";
		}
	}

	private void OnClick()
	{
		// The guide check runs only while a guide is in progress, and it runs before the message
		// is sent.
		if (App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			App.Game.NewbieGuideMgr.CheckNewBieGuide(base.gameObject.name);
		}
		QuickParamMsg quickParamMsg = new QuickParamMsg("BagClickItemMsg");
		// Receivers get 0 when no config has loaded yet.
		quickParamMsg._int = this.itemId;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
	}

	public void Refresh(int selectedIdx)
	{
		if (this.itemId == selectedIdx)
		{
			// Highlight when this row's item id equals the selected id.
			this.selectedBg.color = new Color(1f, 0.85f, 0.65f);
		}
		else
		{
			this.selectedBg.color = new Color(1f, 1f, 1f);
		}
	}

	private void OnTooltip(bool show)
	{
		// NGUI calls OnTooltip with true on hover and false on leave, and false only hides the
		// tooltip.
		if (!show)
		{
			UITooltip.Hide();
			return;
		}
		// Unset or zero ids show no tooltip.
		if (this.itemId > 0)
		{
			BagItemConfig bagItemConfig = App.Game.GDHolder.GetBagItemConfig(this.itemId);
			if (bagItemConfig != null)
			{
				// Title and text start empty, so categories with no branch, or a missing skill or
				// dish config, still call Show with empty strings.
				string title = string.Empty;
				string text = string.Empty;
				// Food is checked before the category branches, so a food item never reaches them.
				if (bagItemConfig.IsFood)
				{
					title = "营业前使用";
					// The regional food effect value is wrapped in the highlight colour and
					// followed by the seconds unit, then the region and category names are
					// appended.
					text = string.Concat(new object[]
					{
						GameConfig.commonTextColorCode,
						"当天营业时间增加",
						GameConfig.highLightColorCode,
						bagItemConfig.GetRegionalFoodEffectValue(),
						"[-]秒\n\n"
					});
					string foodItemCategoryName = UIUtil.GetFoodItemCategoryName(bagItemConfig.category);
					string foodItemRegionName = UIUtil.GetFoodItemRegionName(bagItemConfig.region);
					text = string.Concat(new string[]
					{
						text,
						foodItemRegionName,
						"风味 / 类型: ",
						foodItemCategoryName,
						"[-]"
					});
				}
				else if (bagItemConfig.category == 101)
				{
					// For category 101 effectParam1 holds a skill id, and for 102 it holds a dish
					// id.
					SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(bagItemConfig.effectParam1);
					if (skillConfig != null)
					{
						title = "通读此书可掌握";
						text = string.Concat(new object[]
						{
							GameConfig.commonTextColorCode,
							"烹饪技能：",
							GameConfig.highLightColorCode,
							skillConfig.name,
							"[-][-]"
						});
					}
				}
				else if (bagItemConfig.category == 102)
				{
					DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(bagItemConfig.effectParam1);
					if (dishConfig != null)
					{
						title = "通读此书可掌握";
						text = string.Concat(new object[]
						{
							GameConfig.commonTextColorCode,
							"菜品：",
							GameConfig.highLightColorCode,
							dishConfig.Name,
							"[-][-]"
						});
					}
				}
				else if (bagItemConfig.category == 103)
				{
					// Category 103 gets a title only when effectParam1 is 0; effectParam3 of 0
					// picks the men-only text.
					if (bagItemConfig.effectParam1 == 0)
					{
						title = "服装";
					}
					App.Game.GDHolder.bodyPartsDB.GetResInfo(bagItemConfig.effectParam1, bagItemConfig.effectParam2, bagItemConfig.effectParam3 == 0);
					if (bagItemConfig.effectParam3 == 0)
					{
						text = GameConfig.commonTextColorCode + " 男士限定，请在衣橱中更换[-]";
					}
					else
					{
						text = GameConfig.commonTextColorCode + " 女士限定，请在衣橱中更换[-]";
					}
				}
				else if (bagItemConfig.category == 104)
				{
					title = bagItemConfig.Name;
					text = GameConfig.commonTextColorCode + bagItemConfig.Desc + "[-]";
				}
				else if (bagItemConfig.category == 105)
				{
					title = bagItemConfig.Name;
					text = GameConfig.commonTextColorCode + bagItemConfig.Desc + "[-]";
				}
				else if (bagItemConfig.category == 106)
				{
					title = bagItemConfig.Name;
					// Category 106 fills Desc's {0} with effectParam2, e.g. effectParam2 of 5 puts
					// "5" there.
					string arg = string.Format(bagItemConfig.Desc, bagItemConfig.effectParam2);
					text = GameConfig.commonTextColorCode + arg + "[-]";
				}
				UITooltip.Show(title, text);
			}
		}
	}
}
