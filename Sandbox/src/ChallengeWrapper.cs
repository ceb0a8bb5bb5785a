/*
 * Fills a challenge panel from the config of the first challenge level in the current world
 * effect: its name, description, date and the user's ticket count. It then adds one grid entry for
 * each distinct dish that the level's customers want. Start sets the cfg field before InitDishList
 * reads it, so that order must hold.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeWrapper : MonoBehaviour 
{
	public UILabel lb_name;
    public UILabel lb_desc;
    public UILabel lb_date;
    public UILabel lb_ticket;

    public UIGrid dishGrid;
    public GameObject dishPrefab;

    /// <summary>
    /// Config of the challenge level that is shown. It is set once in Start, and InitDishList reads
    /// it afterwards.
    /// </summary>
    InstanceConfig cfg;

	// Use this for initialization
	void Start () 
	{
	    DataSysUser mine = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        cfg = App.Game.GDHolder.GetInstanceConfig(App.Game.World.currentWorldEffect.challengeLevels[0]);
        lb_name.text = "挑战！ " + cfg.name;
        lb_desc.text = cfg.description;
        lb_date.text = "比赛日期： " + cfg.date;

        lb_ticket.text = "" + mine.viewUser.challengeTickets;

        InitDishList();
	}

    /// <summary>
    /// Shows the tickets again after one is bought (ChallengeFrame).
    /// </summary>
    void RefreshUI()
    {
        DataSysUser mine = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        lb_ticket.text = "" + mine.viewUser.challengeTickets;
    }

    void InitDishList()
    {
        List<int> displayedDishIds = new List<int>();

        // Dish ids are gathered in order of first appearance with no repeats. For example,
        // customers wanting [2,5] and [5,7] give entries 2, 5, 7.
        foreach (InstanceConfig.CustomerOccurance occu in cfg.customers)
        {
            foreach (int dishId in occu.dishesWanted)
            {
                if (!displayedDishIds.Contains(dishId))
                {
                    displayedDishIds.Add(dishId);
                }
            }
        }

        foreach (int id in displayedDishIds)
        {
            // This local cfg hides the field. The field is only needed by the loop above, which
            // has already finished.
            DishConfig cfg = App.Game.GDHolder.GetDishConfig(id);
            AddItem(cfg.Name, cfg.id, 3);
        }
    }

    void AddItem(string name, int id, int type)
    {
        GameObject tempObj = null;
        tempObj = GameObject.Instantiate(dishPrefab) as GameObject;
        tempObj.transform.parent = dishGrid.transform;
        if (tempObj != null)
        {
            tempObj.transform.localScale = new Vector3(1, 1, 1);
            // Each entry is built with type 3, as passed in by InitDishList.
            tempObj.GetComponent<PediaItem>().Initialized(id, type);
        }
    }
}
