/*
 * Draws the chef-contest opponent screen; JoinChefContestFrame calls InitPeoples and
 * OnSelectPeople by name. InitPeoples shows the player's total cook score and rebuilds one card
 * per opponent in the frame's others list. OnSelectPeople shows the chosen opponent's name,
 * difficulty, score and learned dishes. Both rebuild a grid the same way: disable it, destroy and
 * detach the old children, add new ones, then enable it again.
 */
using UnityEngine;
using Sandbox;

public class JoinChefContestWrapper : MonoBehaviour 
{

    public GameObject peoplePrefab;
    public UIGrid peopleGrid;

    public GameObject selectedPeopleGroup;
    public UILabel lb_selectedPeopleInfo;

    public GameObject dishPrefab;
    public UIGrid selectedPeopleDishesGrid;

    public UILabel lb_playerSkillScore;
	//=================== 文本内容本地化 ====================
    public UILabel[] lb_localizations;
    private void InitLocalizationLabels()
    {

        // Each label's scene text is used as a string key and replaced by its localized text, so
        // this must run only once, as it does from Start.
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }

    }


	// Use this for initialization
	void Start () 
    {
        InitLocalizationLabels();
	}
	
    void InitPeoples()
    {
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        lb_playerSkillScore.text = App.StringResCtrl.GetMutiText("joinCC_totalScores") + dataUser.GetTotalCookScore();

        selectedPeopleGroup.SetActive(false);
        peopleGrid.enabled = false;
        for (int i = 0; i < peopleGrid.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount and indexes stay stable
            // during the loop; DetachChildren then removes the dying items from the grid at once.
            Destroy(peopleGrid.transform.GetChild(i).gameObject);
        }
        peopleGrid.transform.DetachChildren();
        foreach (PeopleConfig config in JoinChefContestFrame.instance.others)
        {
            // Null entries, such as a failed lookup in the frame's Active, are skipped.
            if (config == null)
                continue;
            GameObject btnSceneGo = (GameObject)Instantiate(peoplePrefab);
			btnSceneGo.GetComponent<CityBlockNPCBasicInfoItem>().Init(config, false, true);
			btnSceneGo.transform.parent = peopleGrid.transform;
			btnSceneGo.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        UIPanel panel = NGUITools.FindInParents<UIPanel>(peopleGrid.gameObject);
        Vector2 viewSize = panel.GetViewSize();
        Vector4 b = panel.baseClipRegion;
        if (peopleGrid.arrangement == UIGrid.Arrangement.Horizontal && peopleGrid.pivot == UIWidget.Pivot.Top)
        {
            Vector3 pos = peopleGrid.transform.localPosition;
            // For a horizontal top-pivot grid, puts the first row's centre half a cell below the
            // panel's top edge: with view height 400, cell height 100 and clip offset 0, y is 200
            // - 50 + 0 = 150.
            float y = viewSize.y * 0.5f - peopleGrid.cellHeight * 0.5f + b.y;
            peopleGrid.transform.localPosition = new Vector3(pos.x, y, pos.z);
        }
        peopleGrid.enabled = true;
        
    }

    //选择对手
    void OnSelectPeople()
    {
        PeopleConfig config = App.Game.GDHolder.GetPeopleConfig(JoinChefContestFrame.instance.selectedPeopleId);
        if (config == null)
        {
            Logger.LogError("对手信息不存在！ " + JoinChefContestFrame.instance.selectedPeopleId);
            return;
        }

        // The colour code opened here is closed by the trailing "[-]" added below.
        lb_selectedPeopleInfo.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("mf_opponent") + config.Name;
        // Qualities 1 to 5 add a difficulty label; any other value adds none.
        if(config.quality == 1)
        {
            lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness1");
        }
        else if(config.quality == 2)
        {
            lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness2");
        }
        else if (config.quality == 3)
        {
            lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness3");
        }
        else if (config.quality == 4)
        {
            lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness4");
        }
        else if (config.quality == 5)
        {
            lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness5");
        }
        lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_totalScores") + config.GetTotalCookScore() + "[-]";
        selectedPeopleGroup.SetActive(true);
        selectedPeopleDishesGrid.enabled = false;
        for (int i = 0; i < selectedPeopleDishesGrid.transform.childCount; i++)
        {
            Destroy(selectedPeopleDishesGrid.transform.GetChild(i).gameObject);
        }
        selectedPeopleDishesGrid.transform.DetachChildren();
        foreach (DishLearned dishInfo in config.dishesLearned)
        {
            DishConfig dish = App.Game.GDHolder.GetDishConfig(dishInfo.dishId);
            GameObject go = (GameObject)Instantiate(dishPrefab);
            go.transform.parent = selectedPeopleDishesGrid.transform;
            // Local scale and position are reset after parenting so each dish starts at unit size
            // at the grid origin.
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = new Vector3(0f, 0f, 0f);
            go.GetComponent<DishBySkillItem>().Init(dish, dishInfo);
        }
        selectedPeopleDishesGrid.enabled = true;
    }
}
