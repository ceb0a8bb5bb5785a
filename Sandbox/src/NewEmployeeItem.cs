/*
 * Fills one employee card from a PeopleConfig, either for hiring or for firing as chosen by mode.
 * Init must run after mode is set. It localizes the labels, draws the avatar, shows charm and
 * strength with coloured level text, shows the salary, adds the skills and sets the star rating.
 * In hire mode a click sends a HireMsg carrying the person's id, and Refresh disables the card
 * once the user already employs that id.
 */
using UnityEngine;

public class NewEmployeeItem : MonoBehaviour
{
    /// <summary>
    /// Any value other than 0 takes the fire branch in Init and makes OnClick send nothing.
    /// </summary>
    public int mode; //0: 招聘 1：遣散
    public roleImageNGUINew avatar;
    public UILabel lb_name;
    public GameObject[] stars;
    public UILabel lb_strenght;
    public UILabel lb_charm;
    public UILabel lb_salary;
    public UILabel lb_cost;
    public UISprite sp_costIcon;
    public GameObject skillPrefab;
    public UIGrid skillGrid;
    public UILabel lb_skill;
    public UILabel lb_btn;
    public BoxCollider collider;


    private PeopleConfig people;

    public UILabel[] lb_localizations;
    /// <summary>
    /// Each label's current text is used as the key and then replaced by the localized string. A
    /// second call would therefore look up already translated text as a key, and Init calls this
    /// every time it runs.
    /// </summary>
    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; ++i)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    public void Init(PeopleConfig people)
    {
        InitLocalizationLabels();
        this.people = people;
        avatar.SetBodyParts(people.bodyParam, people.gender, "", 0);

        this.lb_name.text = people.Name;
        // The colour prefix comes from the charm level, followed by the number and the descriptive
        // string; colorLevelStr is reused below for strength.
        string colorLevelStr = UIUtil.GetAttributeLevelColor(UIUtil.GetCharmLevel(people.charm));
        this.lb_charm.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("mf_charm") + ":" + people.charm + " (" + colorLevelStr + UIUtil.GetCharmString(people.charm) + ")";
        colorLevelStr = UIUtil.GetAttributeLevelColor(UIUtil.GetStrengthLevel(people.strength));
        this.lb_strenght.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("mf_strength") + ":" + people.strength + " (" + colorLevelStr + UIUtil.GetStrengthString(people.strength) + ")";

        string salaryStr = "";
        // In hire mode the sign bonus is quality × 500, for example quality 2 gives 1000.
        if (this.mode == 0)
        {
            salaryStr = App.StringResCtrl.GetMutiText("employeeSalary");
            // The localized salary text is used as a format pattern and filled with baseSalary.
            salaryStr = string.Format(salaryStr, people.baseSalary);
            this.lb_salary.text = salaryStr;
            this.lb_cost.text = App.StringResCtrl.GetMutiText("signBonus") + (people.quality * 500);
            this.lb_btn.text = App.StringResCtrl.GetMutiText("ui_hire");
            // Refresh runs only in hire mode, to disable rows for people already hired.
            Refresh();
        }
        else
        {
            salaryStr = App.StringResCtrl.GetMutiText("employeeSalary");
            salaryStr = string.Format(salaryStr, people.baseSalary);
            this.lb_salary.text = salaryStr;
            this.lb_cost.text = "";
            this.lb_btn.text = App.StringResCtrl.GetMutiText("ui_fire");
        }

        InitSkills();

        if (people.id > 0)
        {
            // Only one star object is active, at index quality + 2, so quality must map into the
            // stars array. Ids of 0 or below leave the stars untouched.
            int starLv = people.quality + 2;
            for (int i = 0; i < stars.Length; ++i)
            {
                if (i == starLv)
                {
                    stars[i].SetActive(true);
                }
                else
                {
                    stars[i].SetActive(false);
                }
            }
        }
    }

    void InitSkills()
    {
        // A separately loaded prefab is used here instead of the skillPrefab field.
        GameObject skillPrefab = Resources.Load("UI/SkillItem") as GameObject;

        if (people.skills != null)
        {
            foreach (int id in people.skills)
            {
                // Each skill id creates a new SkillItem at level 1 under the grid.
                GameObject skill = (GameObject)Object.Instantiate(skillPrefab);
                SkillItem item = skill.GetComponent<SkillItem>();
                SkillConfig skillConfigData = App.Game.GDHolder.GetSkillConfig(id, 1);

                item.Initialize(id, 1, 0);

                // Scale and position are reset after parenting, so every skill starts from a
                // neutral transform before Reposition lays out all grid children.
                skill.transform.parent = skillGrid.transform;
                skill.transform.localScale = new Vector3(1, 1, 1);
                skill.transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        skillGrid.Reposition();
    }

    /// <summary>
    /// Clicks in fire mode send nothing.
    /// </summary>
    void OnClick()
    {
        if (this.mode == 0)
        {
            QuickParamMsg quickMsg = new QuickParamMsg("HireMsg");
            quickMsg._int = this.people.id;

            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickMsg);
        }
    }

    public void Refresh()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Disabling the collider stops further clicks on this card. In fire mode only the collider
        // changes. Refresh reads people, so Init must have run first.
        if (user.IsPlayerEmployee(this.people.id))
        {
            this.collider.enabled = false;
            if (this.mode == 0)
            {
                this.lb_btn.text = App.StringResCtrl.GetMutiText("alreadHire");
            }
        }
    }


}
