/*
 * Drives the diamond shop screen with two tabs: store products and reward ads. Start localizes
 * labels, selects the tab from IAPShopFrame.startPageIndex and shows the user id. Toggle changes
 * come through changeType, which stores openType and calls RefreshPage to show and fill one page.
 * Update runs every frame, whichever tab is shown, and keeps the ad panel in step with ad
 * availability, load state and remaining views.
 */
using System.Collections.Generic;
using UnityEngine;
using Sandbox;

public class IAPShopWrapper : MonoBehaviour
{
    #region 界面部件
    public UISprite[] chooseSprite;
    public UILabel[] chooseLabel;
	
    //设置界面部件
    public UIWidget[] tagPages;//所有的选项页

    #region AdvPage
    public GameObject advGroup;
    public UILabel lb_advTimesLeft;
    public UILabel lb_advInavailabe;
    #endregion
	
    private int openType;
    /// <summary>
    /// Colors that ActiveToggle and DeactiveAllToggles give to the chosen tab and to the other
    /// tabs.
    /// </summary>
    Color togglenormal = new Color(124 / 255f, 159 / 255f, 244 / 255f, 255 / 255f);
    Color toggledark = new Color(128 / 255f, 128 / 255f, 128 / 255f, 255 / 255f);
    #endregion

    #region IAP区域
    public GameObject iapItemGroup;
    public UILabel[] lb_iapItemTitle;
    public UILabel[] lb_iapItemPrice;
    public UILabel[] lb_iapItemCount;

    #region 界面数据
    //for test
    public UILabel lb_charId;
    #endregion
    #endregion

    /// <summary>
    /// Label texts are localization keys until InitLocalizationLabels swaps them for translations,
    /// so that swap must run only once.
    /// </summary>
    public UILabel[] lb_localizations;
	
    #region 初始化
    public List<UIToggle> choosetoggles = new List<UIToggle>();

    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; ++i)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    void Start()
    {
        InitLocalizationLabels();
        InitFrame();

        DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        lb_charId.text = "user id: " + ds.charId;
    }

    void InitFrame()
    {
        // Only a startPageIndex of 0 or 1 turns a toggle on. Callbacks raised here are ignored
        // because initializingToggle is still true.
        choosetoggles[0].value = IAPShopFrame.startPageIndex == 0 ? true : false;
        choosetoggles[1].value = IAPShopFrame.startPageIndex == 1 ? true : false;

        initializingToggle = false;
    }
	
    //点击切换按钮
    private bool initializingToggle = true;

    /// <summary>
    /// Toggle callback: the changed toggle's position in choosetoggles is the tab index. Turning a
    /// toggle on gives its sprite the current look and rebuilds the page; turning it off restores
    /// the common look.
    /// </summary>
    public void changeType()
    {
        if (initializingToggle)
        {
            return;
        }

        if (UIToggle.current.value == true)
        {

            int index = choosetoggles.IndexOf(UIToggle.current);
            
            openType = index;

            chooseSprite[index].spriteName = "ui_tab_current";

            RefreshPage();
        }
        else
        {		
            int index = choosetoggles.IndexOf(UIToggle.current);
            chooseSprite[index].spriteName = "ui_tab_common";
        }
    }

    /// <summary>
    /// Selects a tab from code: clears both toggles, recolors the chosen one and rebuilds its page.
    /// </summary>
    void ActiveToggle(int idx)
    {
        DeactiveAllToggles();
        choosetoggles[idx].value = true;

        chooseSprite[idx].color = togglenormal;
        chooseLabel[idx].color = togglenormal;
        openType = idx;

        RefreshPage();
    }

    void DeactiveAllToggles()
    {
        // Loops over exactly two tabs, matching the two pages RefreshPage handles.
        for (int i = 0; i < 2; ++i)
        {
            choosetoggles[i].value = false;
                
            chooseSprite[i].color = toggledark;
            chooseLabel[i].color = toggledark;
        }
    }


    void RefreshPage()
    {
        switch (openType)
        {
            case 0://IAP
                tagPages[0].gameObject.SetActive(true);
                tagPages[1].gameObject.SetActive(false);
                RefreshIAP();
                break;
            case 1: //旧方式获取钻石
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(true);
                
                InitAdv();
                break;
        }
    }

    #endregion

    #region IAP相关
	
    void RefreshIAP ()
    {
        // With in-app purchase off (Game.bIAPEnabled) there is no store: the page stays empty.
        if (App.Game.PurchaseMgr == null || !App.Game.PurchaseMgr.Initialized)
        {
            // This also covers a manager that exists but is not yet initialized;
            // IAPShopFrame.RefreshUI can call this method again once it is.
            iapItemGroup.SetActive(false);
            return;
        }
        iapItemGroup.SetActive(true);

        List<string> priceList = App.Game.PurchaseMgr.GetProductItemPriceString();
        List<string> nameList = App.Game.PurchaseMgr.GetProductItemNames();

        // Prices are matched to slots by position, so the store must return exactly one price per
        // slot; otherwise a toast appears and the labels keep their old text.
        if (priceList.Count != lb_iapItemCount.Length)
        {
            UIUtil.ShowToast("获取商品出错");
            return;
        }
        
        for (int i = 0; i < lb_iapItemCount.Length; ++i)
        {
            // Titles use localization keys numbered from 1, so slot 0 reads iapItem_1.
            int index = i + 1; 
            string iapItemName = App.StringResCtrl.GetMutiText("iapItem_" + index);
            string price = priceList[i];
            
            lb_iapItemTitle[i].text = iapItemName;
            lb_iapItemPrice[i].text = price;
        }
    }
    #endregion

    #region 看广告
    void InitAdv()
    {
        // The ad panel appears only when the getDiamond ad is already loaded; otherwise the
        // unavailable label takes its place.
        if (AdsMgr.instance.IsAdLoaded("getDiamond"))
        {
            lb_advInavailabe.gameObject.SetActive(false);
            advGroup.SetActive(true);
            DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            lb_advTimesLeft.text = "" + ds.viewUser.timesLeftForAdv2Mana;
        }
        else
        {
            lb_advInavailabe.gameObject.SetActive(true);
            advGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Rewrites the remaining ad view count in the same form InitAdv uses.
    /// </summary>
    void RefreshAdvTimes()
    {
        DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        lb_advTimesLeft.text = "" + ds.viewUser.timesLeftForAdv2Mana;
    }
    #endregion
	
    // Update is called once per frame
    void Update()
    {
        // When an ad can't play now and views remain, the unavailable label shows a countdown from
        // GetNewRewardAdTimeLeft, and the switch into that state requests a new ad load. With no
        // views left, it shows the no-more-ads text instead.
        DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!ds.CanPlayRewardAd("getDiamond"))
        {
            if (ds.viewUser.timesLeftForAdv2Mana > 0)
            {
                if (!lb_advInavailabe.gameObject.activeSelf)
                {
                    lb_advInavailabe.gameObject.SetActive(true);
                    advGroup.SetActive(false);
                    AdsMgr.instance.TryLoadRewardAd("getDiamond");
                }
                string avaStr =  App.StringResCtrl.GetMutiText("sys_hint_availableAfterTime");
                avaStr = string.Format(avaStr, ds.GetNewRewardAdTimeLeft("getDiamond"));
                lb_advInavailabe.text = avaStr;
            }
            else
            {
                if (!lb_advInavailabe.gameObject.activeSelf)
                {
                    lb_advInavailabe.gameObject.SetActive(true);
                    advGroup.SetActive(false);
                }

                lb_advInavailabe.text = App.StringResCtrl.GetMutiText("sys_hint_noMoreAds2Diamond");
            }
        }
        else
        {
            // When play is allowed, the panel comes back only once the ad has loaded, and the view
            // count is refreshed on that switch; until then the label text changes to a loading
            // message.
            if (AdsMgr.instance.IsAdLoaded("getDiamond"))
            {
                if (lb_advInavailabe.gameObject.activeSelf)
                {
                    lb_advInavailabe.gameObject.SetActive(false);
                    advGroup.SetActive(true);

                    lb_advTimesLeft.text = "" + ds.viewUser.timesLeftForAdv2Mana;
                }
            }
            else
            {
                
                lb_advInavailabe.text = "正在加载广告";
            }
        }
    }
}
