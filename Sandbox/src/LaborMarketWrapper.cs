using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The labor market's two tabs. Tab 0 lists the temporary applicants of LaborMarketFrame: a tap on
/// one selects it, its hire button asks to hire it. Tab 1 trains the company's people: a trainer
/// type is chosen, then a person from the list of employees, then the frame's confirm starts the
/// training; with trainer type 0 a tap on one of the person's skills trains that skill.
/// </summary>
public class LaborMarketWrapper : MonoBehaviour
{
    public List<UIToggle> tabToggles = new List<UIToggle>();
    public GameObject[] pages;

    public UIGrid applicantGrid;
    public GameObject applicantPrefab;
    public UILabel noApplicantLabel;

    public GameObject[] trainTypeSelected;
    public UILabel trainTypeDesc;
    public GameObject chooseEmployeeGroup;
    public UIGrid employeeGrid;
    public GameObject employeePrefab;
    public UILabel noEmployeeLabel;
    public GameObject selectedEmployeeGroup;
    public UILabel selectedEmployeeName;
    public UILabel selectedEmployeeStatus;
    public UIGrid selectedEmployeeSkillGrid;
    public GameObject skillPrefab;

    public UILabel[] lb_localizations;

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
        chooseEmployeeGroup.SetActive(false);
        ShowPage(LaborMarketFrame.Instance.currentTab);
        RefreshEmployees();
        RefreshCurrentTrainType(LaborMarketFrame.Instance.currentTrainType);
    }

    public void OnTabChanged()
    {
        if (UIToggle.current.value)
        {
            LaborMarketFrame.Instance.currentTab = tabToggles.IndexOf(UIToggle.current);
            ShowPage(LaborMarketFrame.Instance.currentTab);
        }
    }

    void ShowPage(int tab)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == tab);
        }
    }

    void ClearGrid(UIGrid grid)
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
        grid.transform.DetachChildren();
    }

    /// <summary>
    /// The applicants of tab 0, each with its wage and a hire button that carries its id.
    /// </summary>
    void RefreshEmployees()
    {
        ClearGrid(applicantGrid);
        foreach (Market.goodsItem item in LaborMarketFrame.Instance.TempLabors)
        {
            Sandbox.Character character = App.Game.World.GetCharacterByID(item.type);
            if (character == null)
            {
                continue;
            }
            GameObject go = Instantiate(applicantPrefab);
            go.name = "applicant_" + item.type;
            go.transform.parent = applicantGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.GetComponent<CityBlockNPCBasicInfoItem>().Init(character);
            go.transform.Find("wage").GetComponent<UILabel>().text = string.Format(App.StringResCtrl.GetMutiText("lm_wage"), item.price1);
            go.transform.Find("btn_hire").GetComponent<QuickIntMsgItem>().msgData = item.type;
        }
        applicantGrid.Reposition();
        noApplicantLabel.gameObject.SetActive(applicantGrid.transform.childCount == 0);
    }

    void OnSelectedTrainType(int trainType)
    {
        RefreshCurrentTrainType(trainType);
    }

    /// <summary>
    /// Marks the chosen trainer and says what it teaches; for the person chosen, says whether they
    /// are free to train.
    /// </summary>
    void RefreshCurrentTrainType(int trainType)
    {
        for (int i = 0; i < trainTypeSelected.Length; i++)
        {
            trainTypeSelected[i].SetActive(i == trainType);
        }
        trainTypeDesc.text = App.StringResCtrl.GetMutiText("lm_trainDesc_" + trainType);
        if (selectedEmployeeGroup.activeSelf)
        {
            RefreshSelectedEmployeeForAssignment(LaborMarketFrame.Instance.selectedEmployeeId);
        }
    }

    /// <summary>
    /// Opens the list of the company's people who live in the world, or closes it.
    /// </summary>
    void OnClickTrainBtn()
    {
        chooseEmployeeGroup.SetActive(!chooseEmployeeGroup.activeSelf);
        if (!chooseEmployeeGroup.activeSelf)
        {
            return;
        }
        selectedEmployeeGroup.SetActive(false);
        ClearGrid(employeeGrid);
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        foreach (PBViewEmployee employee in user.viewUser.myCompany.allEmployees)
        {
            Sandbox.Character character = App.Game.World.GetCharacterByID(employee.characterId);
            if (character == null)
            {
                continue;
            }
            GameObject go = Instantiate(employeePrefab);
            go.name = "employee_" + employee.characterId;
            go.transform.parent = employeeGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.GetComponent<CityBlockNPCBasicInfoItem>().Init(character);
        }
        employeeGrid.Reposition();
        noEmployeeLabel.gameObject.SetActive(employeeGrid.transform.childCount == 0);
    }

    void RefreshSelectedEmployeeForAssignment(int characterId)
    {
        Sandbox.Character character = App.Game.World.GetCharacterByID(characterId);
        if (character == null)
        {
            return;
        }
        selectedEmployeeGroup.SetActive(true);
        selectedEmployeeName.text = character.GetFullName();
        selectedEmployeeStatus.text = UIUtil.GetCharacterStatusString(character, true);

        ClearGrid(selectedEmployeeSkillGrid);
        foreach (int skillId in character.manageSkills)
        {
            SkillConfig cfg = App.Game.GDHolder.GetSkillConfig(skillId);
            if (cfg == null)
            {
                continue;
            }
            GameObject go = Instantiate(skillPrefab);
            go.transform.parent = selectedEmployeeSkillGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.GetComponent<SkillItem>().Initialize(skillId, cfg.level, false);
        }
        selectedEmployeeSkillGrid.Reposition();
    }
}
