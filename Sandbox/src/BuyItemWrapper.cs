/*
 * Fills the purchase dialog's labels from BuyItemFrame.instance. The frame calls RefreshUI after
 * each count change; it reads item, countToBuy and curShop and writes totalCost back. Ingredient
 * configs and bag item configs take separate paths for name, icon and description. The bottom line
 * shows storage for ingredients, a regional effect for food and a description otherwise. An item
 * with neither config logs an error and leaves every label unchanged.
 */
using UnityEngine;

public class BuyItemWrapper : MonoBehaviour
{

  public UILabel lb_itemName;
  public UILabel lb_itemInfo;
  public UILabel lb_totalCost1;

  public UISprite sp_icon;
  public UILabel lb_availableCount;
  public UILabel lb_maxStorage;
  public UILabel lb_buyCount;

  //季节
  public UILabel lb_season;
  public GameObject seasonGroup;
  public UILabel[] lb_localizations;  //界面上的多语言直接在wrapper index

  /// <summary>
  /// Each label's text is used as a lookup key and replaced by the translated text, so this must
  /// run only once per label; a second pass would look up already translated text.
  /// </summary>
  void InitLocalizationLabels()
  {
    for (int i = 0; i < lb_localizations.Length; i++)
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

    if  (BuyItemFrame.instance.item == null)
    {
      return;
    }
    bool bIngredient = false; 
    // The presence of an ingredient config decides the name and icon branch, while IsIngredients
    // decides the count, icon scaling and storage branches below.
    var ingredientCfg = App.Game.GDHolder.GetIngredientConfig(BuyItemFrame.instance.item.type);
    bIngredient = BuyItemFrame.instance.item.IsIngredients();
    string desc = "";
    string regional = "";
    BagItemConfig bagItemCfg = null;
   
    if (ingredientCfg != null)
    {
      lb_buyCount.text = GameConfig.highLightColorCode + BuyItemFrame.instance.countToBuy + "[-]";
      lb_itemName.text = GameConfig.highLightColorCode + ingredientCfg.Name + "[-]";
      sp_icon.spriteName = "Ingredient_" + BuyItemFrame.instance.item.type;

      lb_itemInfo.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("buy_used4") + "[-]";
      lb_itemInfo.text += GameConfig.commonTextColorCode;
      var recipes = App.Game.GDHolder.GetIngredientPossibleDishes(BuyItemFrame.instance.item.type);
      // The check comes before appending, so indices 0 through 10 are listed. With 15 recipes, 11
      // names appear followed by the suffix.
      for (int i = 0; i < recipes.Count; i++)
      {
        if (i > 10)
        {
          lb_itemInfo.text += "等等";
          break;
        }
        var recipe = recipes[i];
        lb_itemInfo.text += recipe.Name + " ";
      }
      lb_itemInfo.text += "[-]";

      if (ingredientCfg.season > 0)
      {
        seasonGroup.SetActive(true);
        lb_season.text = GameConfig.highLightColorCode + UIUtil.GetSeasonString(ingredientCfg.season) + App.StringResCtrl.GetMutiText("buy_seasonLimited");
      }

      desc = ingredientCfg.desc;
    }
    else
    {
      bagItemCfg = App.Game.GDHolder.GetBagItemConfig(BuyItemFrame.instance.item.type);
      if (bagItemCfg != null)
      {
        lb_buyCount.text = GameConfig.highLightColorCode + BuyItemFrame.instance.countToBuy +"个";
        lb_itemName.text = GameConfig.highLightColorCode + bagItemCfg.Name + "[-]";
        sp_icon.spriteName = bagItemCfg.IconSpriteName;
        desc = bagItemCfg.Desc;
      }
      else
      {
        Logger.LogError("错误！无效的商品" + BuyItemFrame.instance.item.type);
        return;
      }
     
    }


    // For example, a real unit price of 12 and a count of 3 give a total of 36.
    BuyItemFrame.instance.totalCost = BuyItemFrame.instance.item.GetRealPrice() * BuyItemFrame.instance.countToBuy;
    lb_totalCost1.text = GameConfig.highLightColorCode + BuyItemFrame.instance.totalCost + "[-]";

    if (bIngredient)
    {
      var atlas = UIUtil.GetAtlasForIngredient(BuyItemFrame.instance.item.type);
      var spriteData = atlas.GetSprite(sp_icon.spriteName);
      if (spriteData != null)
      {
        sp_icon.atlas = atlas;
        // Scales the icon to a height of 100 while keeping the aspect ratio, so an 80x50 sprite
        // gets a ratio of 2 and becomes 160x100. The atlas is switched only when the sprite exists
        // in it.
        float ratio = 100.0f / spriteData.height;;
        sp_icon.width = Mathf.FloorToInt(spriteData.width * ratio);
        sp_icon.height = Mathf.FloorToInt(spriteData.height * ratio);
      }
    }
    else
    {
      // Bag item icons are looked up in the atlas loaded from Resources at Atlas/Custom.
      var atlas = Resources.Load("Atlas/Custom", typeof(NGUIAtlas)) as NGUIAtlas;;
      var spriteData = atlas.GetSprite(sp_icon.spriteName);
      if (spriteData != null)
      {
        sp_icon.atlas = atlas;
        float ratio = 100.0f / spriteData.height; ;
        sp_icon.width = Mathf.FloorToInt(spriteData.width * ratio);
        sp_icon.height = Mathf.FloorToInt(spriteData.height * ratio);
      }
    }

    // Remaining stock after this purchase, for example 10 in stock with 4 chosen leaves 6; it is
    // shown only for ingredients.
    int availableCount = BuyItemFrame.instance.item.count - BuyItemFrame.instance.countToBuy;
    lb_availableCount.text = bIngredient? (GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("buy_availableCount") + availableCount + "[-]"):"";

    int alreadyIngredientsCount = 0;
    //计算咖啡馆中已经有的
    if (bIngredient)
    {
      {
        //计算咖啡馆中已经有的
        App.Game.DataMgr.GetDataSys(DataSys.User);
        PBViewShop curShop = BuyItemFrame.instance.curShop;
        if (curShop != null)
        {
          foreach (var ingdient in curShop.ingredients)
          {
            if (ingdient.type == BuyItemFrame.instance.item.type)
            {
              alreadyIngredientsCount = ingdient.count;
              break;
            }
          }

          // Shows the amount the shop already holds against its capacity, for example 8/20.
          lb_maxStorage.text = bIngredient ? (GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("buy_storageCapacity") + GameConfig.highLightColorCode + alreadyIngredientsCount + "/" + curShop.storageCapacity + "[-][-]"):"";
        }
        else
        {
          Logger.LogError("BuyItemWrapper::RefreshUI, curShop IS null!");
        }
      }

    }
    else if(bagItemCfg!=null&&bagItemCfg.IsFood)
    {
      // Food items fill the localized template with the city name and the regional effect value.
      regional = App.StringResCtrl.GetMutiText("buy_foodDetail");
      regional = string.Format(regional, bagItemCfg.cityName, bagItemCfg.GetRegionalFoodEffectValue());
      lb_maxStorage.text = GameConfig.commonTextColorCode + regional + "[-]";
    }
    else
    {
      // Any other bag item shows its description after a localized prefix.
      lb_maxStorage.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("buy_goodsDesc") + desc + "[-]";
    }
   
  }
}
