/*
 * Fills a food detail panel from the config held by CheckFoodFrame.instance, and on Start swaps
 * each listed label's text for its localized string. RefreshUI must run after that frame's config
 * is set, because every field reads it directly.
 */
using UnityEngine;

public class CheckFoodWrapper : MonoBehaviour 
{
	public UILabel lb_caption;
    public UILabel lb_origin;
    public UILabel lb_effect;
    public UILabel lb_desc;
    public UILabel lb_category;
    public UISprite sp_icon;

    public UILabel[] lb_localizations;


    void InitLocalizationLabels()
    {
	    // Each label's design-time text is used as the lookup key, so this runs only once; a
	    // second pass would look up text that is already translated.
	    for (int i = 0; i < lb_localizations.Length; i ++)
		{
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
    }


    void Start()
    {
		InitLocalizationLabels();
    }

    public void RefreshUI()
    {
        lb_caption.text = CheckFoodFrame.instance.config.Name;
        lb_category .text = UIUtil.GetFoodItemCategoryName(CheckFoodFrame.instance.config.category) + "/" + UIUtil.GetFoodItemRegionName(CheckFoodFrame.instance.config.region);
        lb_origin.text = GameConfig.commonTextColorCode + CheckFoodFrame.instance.config.Name + GameConfig.commonTextColorCode +
                         "，源自" + GameConfig.highLightColorCode + CheckFoodFrame.instance.config.cityName + "[-]的美食[-]";

        lb_effect.text = GameConfig.commonTextColorCode + "营业前使用: \n当天营业时间增加" + GameConfig.highLightColorCode + CheckFoodFrame.instance.config.GetRegionalFoodEffectValue () + "秒[-][-]";
        lb_desc.text = GameConfig.commonTextColorCode + CheckFoodFrame.instance.config.Desc + "[-]";

        sp_icon.spriteName = CheckFoodFrame.instance.config.IconSpriteName;
    }
}
