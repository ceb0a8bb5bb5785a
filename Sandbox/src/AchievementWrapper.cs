/*
 * Drives a three-tab achievement list: a selected tab toggle shows one of three pages and rebuilds
 * that page's grid from the achievement configs whose tab field equals the tab number. Tab numbers
 * are 1-based in InitAchievementUI and currentTab. openType and the toggle, sprite, page, grid and
 * red-dot arrays are indexed from 0, so tab n uses index n - 1. Start localizes the labels and
 * selects the first toggle. RefreshTab rebuilds the current tab and marks its red dot as read.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementWrapper : MonoBehaviour
{
    public List<UIToggle> choosetoggles = new List<UIToggle>();
    public UISprite[] chooseSprite;
    public UILabel[] chooseLabel;
    /// <summary>
    /// Stays true while InitFrame sets the starting toggle values, so changeType ignores the events
    /// those assignments raise.
    /// </summary>
    private bool initializingToggle = true;
    public UIWidget[] tagPages;
    public RedDotItem[] redDots;
    private Color togglenormal = new Color(124.0f / 255, 159.0f / 255, 244.0f / 255, 255.0f / 255);
    private Color toggledark = new Color(128.0f / 255, 128.0f / 255, 128.0f / 255, 255.0f / 255);

    private int openType = 0;
    public UIGrid[] achievementItemsGrid;
    public GameObject achievementItemPrefab;
    private int currentTab = 0;

    public UILabel[] lb_localizations;

    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            // Each label's inspector text serves as the lookup key and is replaced by the
            // localized text.
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }
    // Use this for initialization
    void Start()
    {
        InitLocalizationLabels();
        InitFrame();
    }

    void InitFrame()
    {
        choosetoggles[0].value = true;
        choosetoggles[1].value = false;
        choosetoggles[2].value = false;
        initializingToggle = false;
    }

    public void changeType()
    {
        if (!initializingToggle)
        {
            if (UIToggle.current.value == true)
            {
                // The position of the toggle that fired becomes openType and selects which tab
                // sprite is marked current.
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
    }

    void RefreshPage()
    {
        switch (openType)
        {
            case 0:
                tagPages[0].gameObject.SetActive(true);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(false);

                InitAchievementUI(1);
                break;
            case 1:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(true);
                tagPages[2].gameObject.SetActive(false);

                InitAchievementUI(2);
                break;
            case 2:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(true);

                InitAchievementUI(3);
                break;
            default:
                break;
        }

    }

    void InitAchievementUI(int tab)
    {
        currentTab = tab;

        achievementItemsGrid[tab - 1].enabled = false;
        for (int i = 0; i < achievementItemsGrid[tab - 1].transform.childCount; ++i)
            GameObject.Destroy(achievementItemsGrid[tab - 1].transform.GetChild(i).gameObject);
        achievementItemsGrid[tab - 1].transform.DetachChildren();

        List<AchievementConfig> allAchievements = App.Game.GDHolder.GetAllAchievement();
        List<AchievementConfig> tabAchievements = new List<AchievementConfig>();
        foreach (AchievementConfig a in allAchievements)
        {
            if (a.tab == tab)
                tabAchievements.Add(a);
        }
        // Item order follows AchievementConfig.Compare rather than the order returned by
        // GetAllAchievement.
        tabAchievements.Sort(AchievementConfig.Compare);

        for (int i = 0; i < tabAchievements.Count; ++i)
        {
            AchievementConfig iter = tabAchievements[i];
            AddAchievementItem(iter, tab);
        }

        // A vertical grid pivoted at the top is moved so that it starts 117 units below the top of
        // the enclosing panel's view; for example, a view 800 high gives y = 400 - 117 = 283.
        Vector2 panelSize = NGUITools.FindInParents<UIPanel>(achievementItemsGrid[tab - 1].gameObject).GetViewSize();
        if (achievementItemsGrid[tab - 1].arrangement == UIGrid.Arrangement.Vertical && achievementItemsGrid[tab - 1].pivot == UIWidget.Pivot.Top)
        {
            Vector3 oldPos = achievementItemsGrid[tab - 1].transform.localPosition;
            float newY = panelSize.y * 0.5f - 117.0f;
            achievementItemsGrid[tab - 1].transform.localPosition = new Vector3(oldPos.x, newY, oldPos.z);
        }

        achievementItemsGrid[tab - 1].enabled = true;
    }

    void AddAchievementItem(AchievementConfig info, int tab)
    {
        // Each item is parented to the tab's grid with unit scale and zero local position, then
        // initialized with its config and this wrapper.
        GameObject item_go = Object.Instantiate(achievementItemPrefab);
        item_go.transform.parent = achievementItemsGrid[tab - 1].transform;
        item_go.transform.localScale = new Vector3(1, 1, 1);
        item_go.transform.localPosition = Vector3.zero;

        item_go.GetComponent<AchievementItem>().Init(info, this);
    }

    public void RefreshTab()
    {
        // Rebuilds whichever tab InitAchievementUI last built, then calls OnRead on that tab's red
        // dot.
        InitAchievementUI(currentTab);
        redDots[currentTab - 1].OnRead();
    }
}
