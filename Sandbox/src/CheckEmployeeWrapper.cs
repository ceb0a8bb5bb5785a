/*
 * Draws the employee detail panel for CheckEmployeeFrame, reading the employee from
 * CheckEmployeeFrame.instance.currentEmployee rather than holding its own copy. Start localizes
 * the static labels and runs RefreshEmployeeDetail, which fills the text fields, caches the
 * PeopleConfig in people and rebuilds the skill grid. The frame later calls RefreshEmployeeDetail,
 * RefreshSkills, ShowCmdFilter, ShowModifyName and UpdateName by name. The skill, rename and name
 * methods read the cached people, so RefreshEmployeeDetail must have set it first. The rename
 * input writes back into the frame's newName.
 */
using UnityEngine;

public class CheckEmployeeWrapper : MonoBehaviour
{
    public UILabel fullName;
    public UILabel gender;
    public UILabel age;

    public UILabel charm;
    public UILabel strength;

    public roleImageNGUINew selfImg;
    public UILabel salary;
    public UILabel shopName;
    public UILabel daysInCompany;
    public UISprite sp_banner;

    public UILabel lb_bannerText;


    public UIGrid skillGrid;
    public GameObject skillDetailGroup;
    public UIGrid dishBySkillGrid;
    public GameObject noSkillHint;
    public GameObject selectedSkillInfoGroup;
    public UILabel selectedSkillName;
    public UILabel selectedManageSkillDesc;

    public UILabel trainHint;

    public UISprite sp_moodBar;
    public UISprite sp_moodBar1;
    public UISprite sp_moodIcon;
    public UILabel lb_mood;
    public UILabel lb_suspendBtn;

    //cmd相关
    public GameObject cmdFilterGroup;
    public UIGrid cmdFilterGrid;
    public GameObject cmdItemPrefab;
    /// <summary>
    /// Config of the shown character, or of the player's role when characterId is 0; set in
    /// RefreshEmployeeDetail.
    /// </summary>
    private PeopleConfig people;

    public GameObject modifyNameBtn;

    public GameObject modifyNameGroup;
    public UIInput modifyNameInput;

    public UILabel[] lb_localizations;

    /// <summary>
    /// Each label's initial text is used as a string key and overwritten with its translation, so
    /// this runs once, from Start.
    /// </summary>
    private void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }
    void Start()
    {
        InitLocalizationLabels();
        RefreshEmployeeDetail();
    }


    void RefreshEmployeeDetail()
    {
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Character id 0 means the player: the config comes from the player's role and the rename
        // button is hidden.
        int peopleid = CheckEmployeeFrame.instance.currentEmployee.characterId;
        people = App.Game.GDHolder.GetPeopleConfig(peopleid);
        if (peopleid == 0)
        {
            people = dataUser.viewUser.myRole;
            modifyNameBtn.SetActive(false);
        }
        if (people == null)
        {
            Logger.LogError("无法找到指定的角色信息");
            return;
        }
        fullName.text = people.Name;
        gender.text = UIUtil.GetGenderString(people.gender);
        age.text = "" + people.age;

        string levelColor;

        // The colour prefix comes from the charm level; for hired employees both attributes are
        // redrawn below with the mood adjustment.
        levelColor = UIUtil.GetAttributeLevelColor(UIUtil.GetCharmLevel(people.charm));

        charm.text = levelColor + people.charm + "(" + UIUtil.GetCharmString(people.charm) + ")";

        levelColor = UIUtil.GetAttributeLevelColor(UIUtil.GetStrengthLevel(people.strength));
        strength.text = levelColor + people.strength + "(" + UIUtil.GetStrengthString(people.strength) + ")";

        selfImg.SetBodyParts(people.bodyParam, people.gender, "", 0);

        // 显示工作地点
        string msg1 = "";
        PBViewShop shop;

        // Temporary staff show wage, days worked and working limit, and skip the mood display.
        if (CheckEmployeeFrame.instance.currentEmployee.temp)
        {
            msg1 = App.StringResCtrl.GetMutiText("tempEmployeeSalary");
            msg1 = string.Format(msg1, CheckEmployeeFrame.instance.currentEmployee.wage, CheckEmployeeFrame.instance.currentEmployee.workingDays, CheckEmployeeFrame.instance.currentEmployee.workingLimit);
            salary.text = msg1;
            lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_tempEmployee");
        }
        else
        {
            msg1 = App.StringResCtrl.GetMutiText("employeeSalary");
            msg1 = string.Format(msg1, CheckEmployeeFrame.instance.currentEmployee.current_salary);
            salary.text = msg1;
            // Positive ids are hired characters; any other id here is the player, shown with the
            // boss banner and no mood icon.
            if (people.id > 0)
            {
                if (CheckEmployeeFrame.instance.currentEmployee.bSuspend)
                {
                    lb_bannerText.text = App.StringResCtrl.GetMutiText("alreadySuspended");
                }
                else
                {
                    lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_employee");
                }
                int moodLevel = CheckEmployeeFrame.instance.currentEmployee.GetMoodLevel();

                sp_moodBar.color = UIUtil.GetMoodColor(moodLevel);
                sp_moodBar1.color = UIUtil.GetMoodColor(moodLevel);
                sp_moodIcon.spriteName = UIUtil.GetMoodIconName(moodLevel);
                lb_mood.text = CheckEmployeeFrame.instance.currentEmployee.curMood + " (" + UIUtil.GetMoodString(moodLevel) + ")";

                selfImg.SetEmotion(roleImageNGUINew.ConvertMood2Expression(moodLevel));


                //再显示一遍属性，因为有心情系数
                int basePoint = people.charm;
                int baseAddend = (int)(CheckEmployeeFrame.instance.currentEmployee.GetMoodEffectCoef() * basePoint);
                int resultPoint = basePoint + baseAddend;

                levelColor = UIUtil.GetAttributeLevelColor(UIUtil.GetCharmLevel(resultPoint));
                charm.text = levelColor + resultPoint + "(" + UIUtil.GetCharmString(resultPoint) + ")";

                basePoint = people.strength;
                baseAddend = (int)(CheckEmployeeFrame.instance.currentEmployee.GetMoodEffectCoef() * basePoint);
                resultPoint = basePoint + baseAddend;
                levelColor = UIUtil.GetAttributeLevelColor(UIUtil.GetStrengthLevel(resultPoint));
                strength.text = levelColor + resultPoint + "(" + UIUtil.GetStrengthString(resultPoint) + ")";
            }
            else
            {
                //自己
                lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_boss");
                sp_moodIcon.gameObject.SetActive(false);
            }
        }
        if (!CheckEmployeeFrame.instance.currentEmployee.bSuspend)
        {
            lb_suspendBtn.text = App.StringResCtrl.GetMutiText("ui_suspendJob");
        }
        else
        {
            lb_suspendBtn.text = App.StringResCtrl.GetMutiText("ui_recoverJob");
        }
        // When no shop is found, the workplace text reads suspended or no workplace depending on
        // bSuspend.
        shop = dataUser.GetShop(CheckEmployeeFrame.instance.currentEmployee.shopId);
        if (shop != null)
        {
            msg1 = App.StringResCtrl.GetMutiText("workPlace");
            msg1 = string.Format(msg1, shop.name);
            shopName.text = msg1;
        }
        else
        {
            if (CheckEmployeeFrame.instance.currentEmployee.bSuspend)
            {
                shopName.text = App.StringResCtrl.GetMutiText("alreadySuspended");
            }
            else
            {
                shopName.text = App.StringResCtrl.GetMutiText("noWorkPlace");
            }
        }

        msg1 = App.StringResCtrl.GetMutiText("workDays");
        msg1 = string.Format(msg1, CheckEmployeeFrame.instance.currentEmployee.workingDays);
        daysInCompany.text = msg1;
        InitSkills();
    }

    private void InitSkills()
    {
        // The grid is disabled while children are replaced and re-enabled once the new items are
        // parented.
        skillGrid.enabled = false;

        // 清理以前生成的技能道具，以初始化新的
        for (int i = 0; i < skillGrid.transform.childCount; i++)
        {
            // Destroy is deferred until the end of the frame, so DetachChildren empties the grid
            // at once and the old items are not counted with the new ones.
            Destroy(skillGrid.transform.GetChild(i).gameObject);
        }

        skillGrid.transform.DetachChildren();

        // 有技能
        GameObject skillItemPrefab = Resources.Load("UI/SkillItemUpgradable") as GameObject;

        if (people.skills != null)
        {
            for (int i = 0; i < people.skills.Count; i++)
            {
                int skillId = people.skills[i];
                // skillLevel is indexed in parallel with people.skills, so both need the same
                // order and skillLevel needs at least as many entries.
                int skillLevel = CheckEmployeeFrame.instance.currentEmployee.skillLevel[i];

                GameObject clone = Instantiate(skillItemPrefab);

                SkillItem item = clone.GetComponent<SkillItem>();

                // The add marker shows when mood level is above 0, and always for the player.
                bool showAdd = CheckEmployeeFrame.instance.currentEmployee.GetMoodLevel() > 0;

                if (CheckEmployeeFrame.instance.currentEmployee.characterId == 0)
                {
                    showAdd = true;
                }

                item.InitWithDetial(skillId, skillLevel, 0, i, showAdd);
                clone.transform.parent = skillGrid.transform;
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
            }

            // 若无技能
            noSkillHint.SetActive(people.skills.Count == 0);
        }

        trainHint.gameObject.SetActive(people.skills != null && people.skills.Count > 0);

        skillGrid.enabled = true;
    }

    /// <summary>
    /// Updates existing items in place after a skill upgrade, assuming child i still matches skill
    /// i as built by InitSkills.
    /// </summary>
    private void RefreshSkills()
    {
        for (int i = 0; i < skillGrid.transform.childCount; i++)
        {
            SkillItem item = skillGrid.transform.GetChild(i).GetComponent<SkillItem>();
            int skillId = people.skills[i];
            int skillLevel = CheckEmployeeFrame.instance.currentEmployee.skillLevel[i];
            bool showAdd = CheckEmployeeFrame.instance.currentEmployee.GetMoodLevel() > 0 || CheckEmployeeFrame.instance.currentEmployee.characterId == 0;
            item.InitWithDetial(skillId, skillLevel, 0, i, showAdd);
        }
    }

    /// <summary>
    /// Closes the command list without rebuilding it.
    /// </summary>
    private void HideCmdFilter()
    {
        cmdFilterGroup.SetActive(false);
    }

    private void ShowCmdFilter()
    {
        // Toggles the list; items are rebuilt only when it opens.
        bool newState = !cmdFilterGroup.activeSelf;
        cmdFilterGroup.SetActive(newState);

        if (newState)
        {
            cmdFilterGrid.enabled = false;
            for (int i = 0; i < cmdFilterGrid.transform.childCount; i++)
            {
                Destroy(cmdFilterGrid.transform.GetChild(i).gameObject);
            }

            cmdFilterGrid.transform.DetachChildren();

            int count = 4;
            for (int i = 1; i <= count; i++)
            {
                GameObject go = Instantiate(cmdItemPrefab);
                go.transform.parent = cmdFilterGrid.transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = new Vector3(0, 0, 0);

                CityMapBlockItem item = go.GetComponent<CityMapBlockItem>();
                item.SetNameText(App.StringResCtrl.GetMutiText("ui_ve_cmd_" + i));
                // msgData holds the command number 1 to 4, matching the cases DoCmd handles and
                // the ui_ve_cmd_ text key just set.
                item.msg.msgData = i;
            };

            cmdFilterGrid.enabled = true;
        }
    }

    private void ShowModifyName()
    {
        modifyNameGroup.SetActive(!modifyNameGroup.activeSelf);
        // Opening prefills the input with the cached config name.
        if (modifyNameGroup.activeSelf) { modifyNameInput.value = people.Name; }
    }

    private void UpdateName()
    {
        // Redraws from the cached config name.
        fullName.text = people.Name;
    }

    public void OnInputComplete()
    {
        // Names are capped at 4 characters: "ABCDEF" triggers the toast and becomes "ABCD", and
        // that truncated text is what the frame stores as newName.
        if (modifyNameInput.value.Length > 4)
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_tooManyLetters"), 4));
            modifyNameInput.value = modifyNameInput.value.Substring(0, 4);

            CheckEmployeeFrame.instance.newName = modifyNameInput.value;
            return;
        }
        CheckEmployeeFrame.instance.newName = modifyNameInput.value;
    }
}
