/*
 * Fills one leaderboard row from a DailyInstanceRecord: rank, character image, income, shop
 * details, one visible star group and one grid child per dish served. Init first translates the
 * localisation labels by using their current text as lookup keys. A second Init on the same row
 * would therefore pass already translated text back in as keys.
 */
using UnityEngine;
using Sandbox;


public class RankDailyIncomeItem : MonoBehaviour
{

    public UILabel rankIdx;       // 排行榜
    public UILabel roleName;      // 角色名字
    public UILabel income;       // 营业额

    public roleImageNGUINew roleImg;
    public UILabel shopName;
    public UILabel shopReputation;
    public UILabel instanceDuration;
    public UILabel customerCount;
    public UILabel date;
    public UILabel popular;

    public UIGrid dishesGrid;
    public GameObject dishPrefab;
    public GameObject[] starsGroup;

    public UILabel[] lb_localizations;
    private void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; ++i )
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    public void Init( DailyInstanceRecord info, int idx)
    {
        InitLocalizationLabels();

        rankIdx.text = "#" + idx;
        roleName.text = info.charName;
        income.text = "" + info.income;

        roleImg.SetBodyParts(info.body, info.gender, "", 0);
 
        shopName.text = info.shopName;
        shopReputation.text = "" + info.reputation;
        instanceDuration.text = "" + info.duration;
        customerCount.text = "" + info.customerCount;
        date.text = info.date;
        popular.text = info.populars;

        // All star groups are hidden first, then the one indexed by the star count is shown. For
        // example, 2 stars activates starsGroup[2], and a count at or beyond the array length
        // shows none.
        for (int i = 0; i < starsGroup.Length; ++i)
        {
            starsGroup[i].SetActive(false);
        }

        if (info.stars < starsGroup.Length)
        {
            starsGroup[info.stars].SetActive(true);
        }

        foreach (var ds in info.dishesDone)
        {
            // Dishes whose type has no config are skipped. Each remaining dish gets a prefab
            // instance parented to the grid, with unit scale and zero local position.
            DishConfig dc = App.Game.GDHolder.GetDishConfig(ds.type);
            if (dc != null)
            {
                GameObject dish = GameObject.Instantiate(dishPrefab) as GameObject;
                dish.transform.parent = dishesGrid.transform;
                dish.transform.localScale = new Vector3(1.0f, 1.0f,1.0f);
                dish.transform.localPosition = Vector3.zero;
              
                dish.GetComponent<DishStaticItem>().Init(ds.type, ds.count);
            }
        }

        // A horizontal grid with a top-left pivot is moved left by a quarter of its panel's view
        // width; an 800-wide view puts it at x = -200.
        Vector2 gridSize = NGUITools.FindInParents<UIPanel>(dishesGrid.gameObject).GetViewSize();
        if (dishesGrid.arrangement == UIGrid.Arrangement.Horizontal)
        {
            if (dishesGrid.pivot == UIWidget.Pivot.TopLeft)
            {
                Vector3 pos = dishesGrid.transform.localPosition;

                float x = -gridSize.x * 0.25f;
                dishesGrid.transform.localPosition = new Vector3(x, pos.y, pos.z);
            }
       
        }
    }
}
