/*
 * Skill row with several setups: by type and level, InitWithDetial for the mana skill screen, by
 * config ID with an upgrade button, and by dish ID for dish rows. Each skill setup colors the
 * background by config type and stores skillID, which both the click and the tooltip rely on. A
 * click sends ClickSkillMsg with the skill ID and the diner index.
 */
using UnityEngine;

public class SkillItem : MonoBehaviour
{
    public UILabel lb_Name;
    public UILabel lb_level;
    public UILabel lb_exp;
    public int skillID;
    public UISprite sp_bg;

    public GameObject upgradeBtnGo;
    public Hold2SendMsg holdMsg;

    public UILabel lb_desc;
    public UIWidget wLevelGroup;
    public GameObject clickHintGo;


    //adding for new mana learning ui
    public GameObject skillDisabledGo;//used by mana ui, for skill which being used by diners
    /// <summary>
    /// Sent in the click message's _float slot; it stays 0 unless InitWithDetial sets it.
    /// </summary>
    int skillIdxOfPeople;//index of the diner which using the skill

    //this is for common skill  
    public UILabel[] lb_localizations;
    /// <summary>
    /// Treats each label's current text as a string key and replaces it with the localized text, so
    /// each label must hold its key before this runs.
    /// </summary>
    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }
    public void Initialize(int skillType, int level, int exp, bool bShowLevel = true)
    {
        InitLocalizationLabels();

        SkillConfig cfg = App.Game.GDHolder.GetSkillConfig(skillType, level);
        lb_Name.text = cfg.Name;
        if (bShowLevel)
        {
            lb_level.text = "LV." + level.ToString();
        }
        else
        {
            lb_level.enabled = false;
        }
        lb_exp.text = exp.ToString();
        // Types below 2000 get the cooking color; all others get the positive or negative color,
        // chosen by bPositive.
        if (cfg.type < 2000)
        {
            sp_bg.color = GameConfig.cookSkillColorCode;
        }
        else
        {
            sp_bg.color = cfg.bPositive ? GameConfig.positiveSkillColorCode : GameConfig.negativeSkillColorCode;
        }
        skillID = cfg.id;

        // The hold-to-send component, when there is one, carries the same ID as its message data.
        if (holdMsg != null)
        {
            holdMsg.msgData = skillID;
        }
    }

    //new interface for manage skill ui
    //int mana skill must init in this interface
    public void InitWithDetial(int skillType, int level, int exp, int idx, bool bEnable = true)
    {
        InitLocalizationLabels();

        SkillConfig cfg = App.Game.GDHolder.GetSkillConfig(skillType, level);
        lb_Name.text = cfg.Name;
        lb_level.text = "LV." + level.ToString();
        lb_exp.text = exp.ToString();

        //detail skill desc
        lb_desc.text = UIUtil.GetManageSkillEffect(cfg);


        if (cfg.type < 2000)
        {
            sp_bg.color = GameConfig.cookSkillColorCode;
        }
        else
        {
            sp_bg.color = cfg.bPositive ? GameConfig.positiveSkillColorCode : GameConfig.negativeSkillColorCode;
        }
        skillID = cfg.id;

        // Looking up the next level tells whether this is the top level. A null result hides the
        // level group and the click hint.
        SkillConfig cfgNext = App.Game.GDHolder.GetSkillConfig(cfg.type, cfg.level + 1);

        if (cfgNext == null)// max level
        {
            wLevelGroup.gameObject.SetActive(false);
            clickHintGo.SetActive(false);
        }

        if (holdMsg != null)
        {
            holdMsg.msgData = skillID;
        }

        // When bEnable is false, the overlay marking a skill already used by a diner is shown.
        skillDisabledGo.SetActive(!bEnable);
        skillIdxOfPeople = idx;
    }

    public void Initialize(int skillId, int level, bool showUpgradeBtn)
    {
        InitLocalizationLabels();

        // Looks the skill up by config ID rather than by type and level, and stores skillId
        // directly.
        SkillConfig cfg = App.Game.GDHolder.GetSkillConfig(skillId);
        lb_Name.text = cfg.Name + " LV." + level.ToString();
        if (cfg.type < 2000)
        {
            sp_bg.color = GameConfig.cookSkillColorCode;
        }
        else
        {
            sp_bg.color = cfg.bPositive ? GameConfig.positiveSkillColorCode : GameConfig.negativeSkillColorCode;
        }
        skillID = skillId;

        upgradeBtnGo.SetActive(showUpgradeBtn);

        if (holdMsg != null)
        {
            holdMsg.msgData = skillId;
        }


    }

    public void Initialize(int dishID)
    {
        // Dish rows leave skillID unchanged, so the click and the tooltip act on whatever skill ID
        // the item already had.
        DishConfig cfg = App.Game.GDHolder.GetDishConfig(dishID);
        lb_Name.text = cfg.Name;
        lb_level.text = string.Empty;
        lb_exp.text = string.Empty;
        sp_bg.color = GameConfig.cookSkillColorCode;
    }

    public void OnClick()
    {
		// An ID of zero or below means no skill is bound, so nothing is sent.
		if ( skillID <= 0)
		{
			return;
		}

		QuickParamMsg msg = new QuickParamMsg("ClickSkillMsg");
		msg._int = skillID;
        // The diner index travels as a float because the single int slot already holds the skill
        // ID.
        msg._float = skillIdxOfPeople;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);

    }

    void OnTooltip(bool show)
    {
        if (!show)
        {
            UITooltip.Hide();
            return;
        }
        if (skillID > 0)
        {
            SkillConfig cfg = App.Game.GDHolder.GetSkillConfig(skillID);
            if (cfg != null)
            {
                string title = "";
                string desc = "";
                // Cooking skills list the names of their allowed dishes and skip unknown dish IDs;
                // other skills show their effect text.
                if (cfg.type < 2000)
                {
                    title = "允许的菜品";

                    desc = GameConfig.commonTextColorCode;

                    foreach (int dishID in cfg.dishes)
                    {
                        DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(dishID);
                        if (dishCfg != null)
                        {
                            desc += dishCfg.Name + "\n";
                        }
                    }

                    desc += "[-]";
                }
                else
                {
                    title = "效果";
                    desc = GameConfig.commonTextColorCode + UIUtil.GetManageSkillEffect(cfg) + "[-]";
                }
                UITooltip.Show(title, desc);
            }
        }

    }
}
