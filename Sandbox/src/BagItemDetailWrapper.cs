/*
 * Fills the item detail panel from the shared BagItemDetailFrame.instance: its itemCfg picks the
 * content and its bInfoOnly decides whether the use group is shown. The frame's Active sets
 * itemCfg and bInfoOnly and then calls CallWapperFunction("Refresh", null), so Refresh should only
 * run after both are set. The common part shows the icon, name, description and category. The use
 * part builds an effect line for each item category, wrapped in the common color code and a
 * closing "[-]".
 */
using UnityEngine;

/// <summary>
/// 背包物品信息界面包装类。挂载于界面根node。
/// </summary>
public class BagItemDetailWrapper : MonoBehaviour
{
	/// <summary>
	/// Background sprite; only the info-only path changes its height.
	/// </summary>
	public UISprite sp_bg;

	public UISprite icon;
    public UILabel lb_caption;
    public UILabel lb_desc;
    public UILabel lb_category;
    public UILabel lb_info; // 显示当前食物的品类、区域信息（可选）

	/// <summary>
	/// Refresh toggles this one object instead of hiding each label in it.
	/// </summary>
	public GameObject useGroup; // 作为一个整理，囊括下三个变量（用于开关整体）
    public UILabel lb_count; // 当前持有物品数量
    public UILabel lb_useEffect; // 使用物品的效果
    public UILabel lb_useBtn; // 使用按钮（去解锁）


	/// <summary>
	/// Private and not called in this class; the frame reaches it by name through
	/// CallWapperFunction. Every value comes from the static instance, so it always shows the first
	/// frame constructed.
	/// </summary>
	private void Refresh()
	{
		// Info only mode shrinks the background to 300 high because the use group is hidden.
		if(!BagItemDetailFrame.instance.bInfoOnly)
		{
			useGroup.SetActive(true);
		}
		else
		{
			sp_bg.height = 300;

			useGroup.SetActive(false);
		}
		
        // 内容部分
        icon.spriteName = BagItemDetailFrame.instance.itemCfg.IconSpriteName;
        // Name and Desc come from the item config as they are, with no extra formatting.
        lb_caption.text = BagItemDetailFrame.instance.itemCfg.Name;
        lb_desc.text = BagItemDetailFrame.instance.itemCfg.Desc;
        // Uses the same category naming helper as the bag's tab buttons.
        lb_category.text = UIUtil.GetBagItemCategoryName(BagItemDetailFrame.instance.itemCfg.category);

        // 食品的补充信息
        if (BagItemDetailFrame.instance.itemCfg.IsFood)
        {
            // The info label is only filled for food; other items get an empty string so old text
            // does not linger.
            lb_info.text = GameConfig.commonTextColorCode + 
                         UIUtil.GetFoodItemCategoryName(BagItemDetailFrame.instance.itemCfg.category)
                         + "/" + UIUtil.GetFoodItemRegionName(BagItemDetailFrame.instance.itemCfg.region);
        }
        else
        {
            lb_info.text = "";
        }

        // 道具使用部分
    	if (!BagItemDetailFrame.instance.bInfoOnly)
        {
        	// Below this point runs only when the frame allows use, so the bag count is shown only
        	// for owned items.
        	DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
            
            // 显示持有数量
            lb_count.text = App.StringResCtrl.GetMutiText("count") + ": " + dataSysUser.viewUser.GetItemInBagCount(BagItemDetailFrame.instance.itemCfg.id);

            // 使用效果描述
            if (BagItemDetailFrame.instance.itemCfg.IsFood) 
            {
                // Food items use the same "go2Use" button text as categories 105 and 107.
                lb_useBtn.text = App.StringResCtrl.GetMutiText("go2Use");

                // 当使用道具功能，收藏菜单次数翻倍
                var effectMsg = "";
                // For the role's favorite food the value is shown with an X2 suffix, e.g. 30
                // becomes "30X2".
                if (BagItemDetailFrame.instance.itemCfg.id == dataSysUser.viewUser.myRole.favoriteFood)
                {
                    // Concatenation turns the value into a string before formatting, so the
                    // placeholder receives text such as "30X2" rather than a number.
                    var calcedValue = BagItemDetailFrame.instance.itemCfg.GetRegionalFoodEffectValue() + "X2";
                    effectMsg = string.Format(BagItemDetailFrame.instance.itemCfg.Effect, calcedValue);
                }
                else
                {
                    // The regional effect value goes into Effect's first placeholder unchanged.
                    effectMsg = string.Format(BagItemDetailFrame.instance.itemCfg.Effect,
                        BagItemDetailFrame.instance.itemCfg.GetRegionalFoodEffectValue());
                }

                // "[-]" ends the color opened by commonTextColorCode, so the effect text is tinted
                // and nothing after it is.
                lb_useEffect.text = GameConfig.commonTextColorCode + effectMsg + "[-]";
            }
            else if (BagItemDetailFrame.instance.itemCfg.category == 102) // 物品分类：菜谱
            {
                // Assumes effectParam1 names an existing dish; a missing config throws on
                // dishCfg.Name.
                DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(BagItemDetailFrame.instance.itemCfg.effectParam1);
                // Effect's first placeholder takes the dish name.
                string learnMsg = string.Format(BagItemDetailFrame.instance.itemCfg.Effect, dishCfg.Name);
                lb_useEffect.text = GameConfig.commonTextColorCode + learnMsg + "[-]";
            }
            else if (BagItemDetailFrame.instance.itemCfg.category == 103) // 物品分类：换装优惠券
            {
                // Effect is used without string.Format, so no arguments are put into it.
                lb_useEffect.text = GameConfig.commonTextColorCode + BagItemDetailFrame.instance.itemCfg.Effect + "[-]";
            }
            else if (BagItemDetailFrame.instance.itemCfg.category == 104) // 物品分类：属性增强道具
            {
                // Placeholder {0} takes effectParam2. If Effect were "+{0}" and effectParam2 were
                // 5, the label would read "+5".
                string effectMsg = string.Format(BagItemDetailFrame.instance.itemCfg.Effect, BagItemDetailFrame.instance.itemCfg.effectParam2);
                lb_useEffect.text = GameConfig.commonTextColorCode + effectMsg + "[-]";
            }
            else if (BagItemDetailFrame.instance.itemCfg.category == 105) // 菜谱解锁优惠券
            {
                lb_useBtn.text = App.StringResCtrl.GetMutiText("go2Use");
                // {0} takes effectParam2 and {1} the dish category name looked up from
                // effectParam1.
                string effectMsg = string.Format(BagItemDetailFrame.instance.itemCfg.Effect,
                                                BagItemDetailFrame.instance.itemCfg.effectParam2,
                                                UIUtil.GetDishCategoryName(BagItemDetailFrame.instance.itemCfg.effectParam1, false));
                lb_useEffect.text = GameConfig.commonTextColorCode + effectMsg + "[-]";
            }
            else if (BagItemDetailFrame.instance.itemCfg.category == 106) // 食材进货券
            {
                // The ingredient is looked up from effectParam1; a missing config would throw on
                // ingredientCfg.Name below.
                IngredientConfig ingredientCfg = App.Game.GDHolder.GetIngredientConfig(BagItemDetailFrame.instance.itemCfg.effectParam1);
                // {0} is the ticket quantity in effectParam2 and {1} the ingredient name.
                string effectMsg = string.Format(BagItemDetailFrame.instance.itemCfg.Effect,
                                                BagItemDetailFrame.instance.itemCfg.effectParam2,
                                                ingredientCfg.Name);
                lb_useEffect.text = GameConfig.commonTextColorCode + effectMsg + "[-]";
            }

            else if (BagItemDetailFrame.instance.itemCfg.category == 107) // 试营业相关道具
            {
                // effectParam2 picks the placeholder text: 1 a specified dish, 2 a specified
                // equip; any other value is shown without formatting.
                if (BagItemDetailFrame.instance.itemCfg.effectParam2 == 1)
                {
                    // The prefix, Effect and color tags are joined before formatting, so the whole
                    // string is used as the format string.
                    string effectMsg = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("useB4Instance") + 
                                        BagItemDetailFrame.instance.itemCfg.Effect + "[-]";
                    // The placeholder takes the localized "specified_dish" text.
                    effectMsg = string.Format(
                        effectMsg, 
                        App.StringResCtrl.GetMutiText("specified_dish")                        
                    );
                    lb_useEffect.text = effectMsg;
                }
                else if (BagItemDetailFrame.instance.itemCfg.effectParam2 == 2)
                {
                    string effectMsg = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("useB4Instance") + 
                                        BagItemDetailFrame.instance.itemCfg.Effect + "[-]";
                    // The same as the dish case, but the placeholder takes the localized
                    // "specified_equip" text.
                    effectMsg = string.Format(
                        effectMsg, 
                        App.StringResCtrl.GetMutiText("specified_equip")                        
                    );
                    lb_useEffect.text = effectMsg;
                }
                else
                {
                    // Here nothing is formatted, so the joined text is shown exactly as it is.
                    string effectMsg = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("useB4Instance") + 
                                        BagItemDetailFrame.instance.itemCfg.Effect + "[-]";
                    lb_useEffect.text = effectMsg;
                }
                
                // Categories 102, 103, 104 and 106 do not set the button text here and keep
                // whatever it last held.
                lb_useBtn.text = App.StringResCtrl.GetMutiText("go2Use");
            }
        }

    }
}
