/*
 * Renders CheckSkillDetailFrame.skillCfg: its name and level, whether the skill is learnable, and
 * a grid with one item for each of the skill's dishes that has a dish config.
 */
using UnityEngine;
using Sandbox;

public class CheckSkillDetailWrapper : MonoBehaviour
{
    public UIGrid dishBySkillGrid;

    public UILabel selectedSkillName;
    public UILabel descLabel;
    public UISprite skillIcon;
    public UILabel noDishLabel;
    public UILabel canLearnLabel;

    void RefreshUI()
    {
        SkillConfig cfg = CheckSkillDetailFrame.skillCfg;
        selectedSkillName.text = cfg.Name + " LV." + cfg.level;


        // The placeholder text appears only when the skill lists no dishes.
        noDishLabel.text = cfg.dishes.Count > 0 ? "" : "无";

        canLearnLabel.text = cfg.bPlayerCanLearn ? "允许的菜品（可学习）" : "允许的菜品（暂未开放）";

        GameObject dishBySkillItem = Resources.Load("UI/DishBySkillItem") as GameObject;

        for (int i = 0; i < dishBySkillGrid.transform.childCount; i++)
        {
            Destroy(dishBySkillGrid.transform.GetChild(i).gameObject);
        }
        // Old items are destroyed and also detached, because Destroy is deferred and Reposition
        // would otherwise still see them.
        dishBySkillGrid.transform.DetachChildren();

        foreach (int dishId in cfg.dishes)
        {
            // Dish ids without a config are skipped silently.
            if (App.Game.GDHolder.GetDishConfig(dishId) != null)
            {
                GameObject dis = GameObject.Instantiate(dishBySkillItem) as GameObject;
                DishBySkillItem di = dis.GetComponent<DishBySkillItem>();
                di.Init(dishId);
                dis.transform.parent = dishBySkillGrid.transform;
                dis.transform.localScale = new Vector3(1f, 1f, 1f);
                dis.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
        }
        dishBySkillGrid.Reposition();
    }
}
