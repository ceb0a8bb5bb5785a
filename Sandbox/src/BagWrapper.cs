/*
 * Builds and drives the bag screen: a side column of category buttons, a grid of owned items for
 * the selected category, and a detail area. Start translates the labels, then InitBag creates the
 * category buttons once and selects the current category. OnSelectedBagItemType rebuilds the item
 * grid from the user's bag, filtered by category, and lays it out again. selectedBagType and
 * bagItemTypeInitialized decide whether a rebuild is needed, and NeedResetBagItems forces the next
 * one. ShowBagItemInfo fills the detail labels and the use button according to the item's
 * category, and HideBagItemInfo clears them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 背包界面包装类
/// </summary>
public class BagWrapper : MonoBehaviour
{
    /// <summary>
    /// Its children are destroyed and recreated on each rebuild in OnSelectedBagItemType.
    /// </summary>
    public UIGrid bagItemsGrid;
    /// <summary>
    /// Holds one DishSkillTypeItem button per category; InitBag creates them once.
    /// </summary>
    public UIGrid bagItemTypeGrid;
    public GameObject bagItemTypePrefab;
    public GameObject bagItemsPrefab;

    public UILabel lb_emptyBag;

    #region 详情区相关成员
    public UILabel selectedItemName;
    public UILabel selectedItemDesc;
    public GameObject useSelectedItemBtnGo; // 物品无需使用(食材、道具)
    public UILabel useSelectedItemBtnLabel;
    #endregion

    /// <summary>
    /// Starts at 1, which lists every IsFood item; any other value is matched exactly against
    /// BagItemConfig.category.
    /// </summary>
    int selectedBagType = 1;
    /// <summary>
    /// Guards the one-time creation of the category buttons in InitBag.
    /// </summary>
    bool bagItemTypesInitialized = false;
    /// <summary>
    /// While this is false, OnSelectedBagItemType rebuilds the grid even for the category already
    /// selected. NeedResetBagItems clears it.
    /// </summary>
    bool bagItemTypeInitialized = false;

    public UILabel[] lb_localizations;

    #region 生成UI

    /// <summary>
    /// Each label's text holds a lookup key and is replaced by its translation, so this must run
    /// only once per label. Start is the only caller.
    /// </summary>
    private void InitLocalizationLabels()
    {
        for(int i = 0; i < lb_localizations.Length; i++)
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
    }

    private void Start()
    {
        InitLocalizationLabels();
        InitBag();
    }
    #endregion


    #region 方法
    /// <summary>
    /// Every entry in the item grid is refreshed with the selected id.
    /// </summary>
    void OnBagItemSelected(int itemId)
    {
        for (int i = 0; i < bagItemsGrid.transform.childCount; ++i)
        {
            BagItem item = bagItemsGrid.transform.GetChild(i).GetComponent<BagItem>();
            item.Refresh(itemId);
        }
    }

    /// <summary>
    /// The text uses NGUI color markup: each color code opens a color and each [-] closes the most
    /// recent one, so every opened color is paired with a [-].
    /// </summary>
    void ShowBagItemInfo(int itemId)
    {
        BagItemConfig itemCfg = App.Game.GDHolder.GetBagItemConfig(itemId);
        DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);

        selectedItemName.text = itemCfg.Name;

        string selectedItemDescTxt = "";
        // Categories below 100 are food: the text shows category, region and the effect value, and
        // the use button is hidden.
        if (itemCfg.category < 100) // 食材物品
        {
            selectedItemDescTxt = GameConfig.commonTextColorCode + 
                                    UIUtil.GetFoodItemCategoryName(itemCfg.category)
                                    + "/" + UIUtil.GetFoodItemRegionName(itemCfg.region)
                                    + "   营业前使用\n当天营业时间增加"
                                    + GameConfig.highLightColorCode + itemCfg.GetRegionalFoodEffectValue()
                                    + "[-]秒[-]";
            useSelectedItemBtnGo.SetActive(false);
        }
        else if (itemCfg.category == 102)
        {
            // effectParam2 is the required total cook score. A nonzero effectParam3 adds a
            // required score for the dish's category. Each requirement is shown as
            // current/required, in the negative color when below it. For example, total 80 against
            // 100 gives a negative line reading 80/100.
            DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(itemCfg.effectParam1);
            bool bDishLearned = dataSysUser.IsDishLearned(itemCfg.effectParam1);
            // With no dish config the description stays empty, but the use button still follows
            // bDishLearned.
            if (dishCfg != null)
            {
                string conditionMsg = "";
                if (bDishLearned)
                {
                    conditionMsg = "已经习得";
                }
                else
                {
                    int scoreTotal = dataSysUser.GetTotalCookScore();
                    int scoreCategory = dataSysUser.GetCategoryCookScore(dishCfg.category);

                    if (itemCfg.effectParam3 == 0)
                    {
                        if (scoreTotal < itemCfg.effectParam2)
                        {
                            conditionMsg += GameConfig.negativeTextColorCode + "要求厨艺总分："
                                            + dataSysUser.GetTotalCookScore() + "/" + itemCfg.effectParam2 + "[-]";
                        }
                        else
                        {
                            conditionMsg += GameConfig.positiveTextColorCode + "要求厨艺总分："
                                            + dataSysUser.GetTotalCookScore() + "/" + itemCfg.effectParam2 + "[-]";
                        }
                    }
                    else
                    {
                        
                        if (scoreTotal < itemCfg.effectParam2)
                        {
                            conditionMsg += GameConfig.negativeTextColorCode + "要求厨艺总分："
                                            + dataSysUser.GetTotalCookScore() + "/" + itemCfg.effectParam2 + "[-]";
                        }
                        else
                        {
                            conditionMsg += GameConfig.positiveTextColorCode + "要求厨艺总分："
                                            + dataSysUser.GetTotalCookScore() + "/" + itemCfg.effectParam2 + "[-]";
                        }

                        if (scoreCategory < itemCfg.effectParam3)
                        {
                            conditionMsg += GameConfig.negativeTextColorCode + "\n要求"
                                        + UIUtil.GetDishCategoryName(dishCfg.category, false) + "评分："
                                        + dataSysUser.GetCategoryCookScore(dishCfg.category) + "/" + itemCfg.effectParam3
                                        + "[-]";
                        }
                        else
                        {
                            conditionMsg += GameConfig.positiveTextColorCode + "\n要求"
                                        + UIUtil.GetDishCategoryName(dishCfg.category, false) + "评分："
                                        + dataSysUser.GetCategoryCookScore(dishCfg.category) + "/" + itemCfg.effectParam3 + "[-]";
                        }
                    }
                    // The button label is set only for unlearned books; for learned books the
                    // button is hidden below.
                    useSelectedItemBtnLabel.text = "学习\n菜谱";
                }
                selectedItemDescTxt = GameConfig.commonTextColorCode + "通读此书可掌握：" + GameConfig.highLightColorCode + dishCfg.Name + "[-]"
                    + "\n" + conditionMsg + "[-]";
            }
            useSelectedItemBtnGo.SetActive(!bDishLearned);
        }
        else if (itemCfg.category == 104)
        {
            // This category shows its own Desc and always shows the use button.
            selectedItemDescTxt = GameConfig.commonTextColorCode + itemCfg.Desc + "[-]";
            useSelectedItemBtnGo.SetActive(true);
        }
        else if (itemCfg.category == 105)
        {
            // This category shows Desc with a note, and the use button is hidden.
            selectedItemDescTxt = GameConfig.commonTextColorCode + itemCfg.Desc + "  在菜品UI使用[-]";
            useSelectedItemBtnGo.SetActive(false);
        }
        else if (itemCfg.category == 106)  // 食材进货券
        {
            // Desc is used as a format string, with effectParam2 as its only argument.
            string effectMessage = string.Format(itemCfg.Desc,
                                                itemCfg.effectParam2);
            selectedItemDescTxt = GameConfig.commonTextColorCode + effectMessage + "[-]";
            useSelectedItemBtnGo.SetActive(true);
        }
        // A category with no branch here, such as 103 or 107, gets an empty description.
        selectedItemDesc.text = selectedItemDescTxt;
    }

    /// <summary>
    /// Called at the start of every grid rebuild so the detail area never shows an item from the
    /// previous list.
    /// </summary>
    void HideBagItemInfo()
    {
        selectedItemName.text = "";
        selectedItemDesc.text = "";
        useSelectedItemBtnGo.SetActive(false);
    }

    void InitBag()
    {
        #region 生成侧边栏分类按钮
        if (!bagItemTypesInitialized)
        {
            // 背包物品分类列表
            Dictionary<int, string> categoryList = new Dictionary<int, string>();
            // The keys are the tab categories. Key 1 selects all IsFood items rather than one
            // category; the other keys are compared with BagItemConfig.category in
            // OnSelectedBagItemType.
            categoryList.Add(1, UIUtil.GetBagItemCategoryName(1));
            categoryList.Add(102, UIUtil.GetBagItemCategoryName(102));
            categoryList.Add(103, UIUtil.GetBagItemCategoryName(103));
            categoryList.Add(104, UIUtil.GetBagItemCategoryName(104));
            categoryList.Add(105, UIUtil.GetBagItemCategoryName(105));
            categoryList.Add(106, UIUtil.GetBagItemCategoryName(106));
            categoryList.Add(107, UIUtil.GetBagItemCategoryName(107));

            foreach (int category in categoryList.Keys)
            {
                string categoryName;
                // The key comes from this same dictionary, so the lookup always finds a name.
                categoryList.TryGetValue(category, out categoryName);
                GameObject itemObj = (GameObject)GameObject.Instantiate(bagItemTypePrefab);
				itemObj.transform.parent = bagItemTypeGrid.transform;
                itemObj.transform.localScale = new Vector3(1f, 1f, 1f);
                itemObj.transform.localPosition = new Vector3(0, 0, 0);
                itemObj.name = "bagCategory" + category;
                itemObj.GetComponent<DishSkillTypeItem>().Init(categoryName, category, 0);
            }

            UIPanel panel = NGUITools.FindInParents<UIPanel>(bagItemTypeGrid.gameObject);
            Vector2 panelSize = panel.GetViewSize();
            Vector4 panelOri = panel.baseClipRegion;

            // With a top pivot, the grid is placed so the first cell's center sits half a cell
            // below the top of the panel's view, plus the clip region's y offset, minus 5. For
            // example, view height 400, cell height 60 and clip y 0 give 200 - 30 + 0 - 5 = 165.
            if (bagItemTypeGrid.pivot == UIWidget.Pivot.Top)
            {
                Vector3 srcPos = bagItemTypeGrid.transform.localPosition;
                float calcedY = panelSize.y * 0.5f - bagItemTypeGrid.cellHeight * 0.5f + panelOri.y - 5f;
                bagItemTypeGrid.transform.localPosition = new Vector3(srcPos.x, calcedY, srcPos.z);
            }
            // Lays the new buttons out after the grid has been moved.
            bagItemTypeGrid.Reposition();

            bagItemTypesInitialized = true;
        }
        #endregion

        // Runs on every InitBag call, but the grid is rebuilt only if the category changed or a
        // reset was requested.
        OnSelectedBagItemType(selectedBagType);
    }

    void NeedResetBagItems()
    {
        bagItemTypeInitialized = false;
    }

    void OnSelectedBagItemType(int type)
    {
        try
        {
            DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
            // Reselecting the current category does nothing once it has been built. Both fields
            // are updated before the rebuild starts.
            if ((selectedBagType == type) && bagItemTypeInitialized)
                return;

            selectedBagType = type;
            bagItemTypeInitialized = true;

			HideBagItemInfo();

            // 修改侧边栏分类按钮标签状态
            for (int i = 0; i < bagItemTypeGrid.transform.childCount; ++i)
            {
                DishSkillTypeItem item = bagItemTypeGrid.transform.GetChild(i).GetComponent<DishSkillTypeItem>();
                item.Refresh(type, 0);
            }

            // The grid is disabled while its children are replaced and enabled again after layout.
            bagItemsGrid.enabled = false;
            // 清空网格UI控件列表
            for (int i = 0; i < bagItemsGrid.transform.childCount; ++i)
            {
                // GameObject.Destroy takes effect at the end of the frame, so childCount stays the
                // same during this loop. DetachChildren then removes the old entries from the
                // grid's transform right away, before the new ones are added.
                GameObject.Destroy(bagItemsGrid.transform.GetChild(i).gameObject);
            }
            bagItemsGrid.transform.DetachChildren();

            // 遍历玩家背包生成物品条目
			string itemInBagNames = "";
            // Entries without a config are skipped. Type 1 keeps only IsFood items; any other type
            // keeps items whose category equals it.
            foreach (int itemId in dataSysUser.viewUser.itemsInBag.Keys)
            {
                int count = dataSysUser.viewUser.itemsInBag[itemId];
                BagItemConfig itemCfg = App.Game.GDHolder.GetBagItemConfig(itemId);
                if (itemCfg != null)
                {
                    if (type == 1) // 食材类物品的显示判断
                    {
                        if (!itemCfg.IsFood) // 显示食材且为食材时
                            continue;
                    }
                    else
                    {
                        if (type != itemCfg.category) // 显示道具且道具的类型匹配时
                            continue;
                    }
                    itemInBagNames += itemCfg.Name + " X" + count + "  ";

                    AddBagItem(itemId, count);
                }

            }

            UIPanel panel = NGUITools.FindInParents<UIPanel>(bagItemsGrid.gameObject);
            Vector2 panelSize = panel.GetViewSize();
            Vector4 panelOri = panel.baseClipRegion;

            if ((bagItemsGrid.arrangement == UIGrid.Arrangement.Horizontal) && (bagItemsGrid.pivot == UIWidget.Pivot.Top))
            {
                Vector3 srcPos = bagItemsGrid.transform.localPosition;
                // Same top alignment as the category grid, without the extra 5-unit offset. It
                // applies only to a horizontal grid with a top pivot.
                float calcedY = panelSize.y * 0.5f - bagItemsGrid.cellHeight * 0.5f + panelOri.y;
                bagItemsGrid.transform.localPosition = new Vector3(srcPos.x, calcedY, srcPos.z);
            }

            panel.ResetClipOffset(55f);

            bagItemsGrid.enabled = true;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Creates an entry under the items grid at unit scale and initializes it with its id and
    /// count. The object is named after the id only when a config exists.
    /// </summary>
    void AddBagItem(int bagItemId, int count)
    {
        GameObject bagItemObj = (GameObject)GameObject.Instantiate(bagItemsPrefab);
		bagItemObj.transform.parent = bagItemsGrid.transform;
        bagItemObj.transform.localScale = new Vector3(1f, 1f, 1f);
        BagItemConfig itemCfg = App.Game.GDHolder.GetBagItemConfig(bagItemId);
        if (itemCfg != null)
        { 
            bagItemObj.name = "bagItem" + bagItemId; 
        }
        bagItemObj.GetComponent<BagItem>().Initialize(bagItemId, count, true);
    }
    #endregion
}
