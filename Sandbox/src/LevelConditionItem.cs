/*
 * Shows one level condition row: a pass/fail checker, a text, an optional reward and an icon. The
 * first Init fills the text, checker and reward. The second Init picks and scales an icon from the
 * condition's type. UpdateChecker changes the checker and text later. Most checker accesses test
 * for null, so the label can be left unset.
 */
using UnityEngine;

public class LevelConditionItem : MonoBehaviour
{
    public UILabel checker;
    public UILabel content;
    public UILabel reward;
    public UISprite sp_icon;
    public bool bShowChecker = true;
    public bool bShowIcon;
    public int iconDimension = 80;

    void Start()
    {
        // Hides the checker when this row is set not to show it.
        if (!bShowChecker && this.checker != null)
        {
            checker.enabled = false;
        }
    }

    public void Init(bool bSuccess, string text, bool bShowPass = true, bool bShowReward = false)
    {
        content.text = text;

        // With bShowPass false, the checker is blanked and both success and reward are ignored.
        if (!bShowPass)
        {
            if (this.checker != null)
                checker.text = "";
            return;
        }

        if (bSuccess && this.checker != null)
        {
            checker.text = "√";
            checker.color = Color.green;
        }
        else if (this.checker != null)
        {
            checker.text = "X";
            checker.color = Color.red;
        }

        // The reward takes the checker's place: it shows "+" and mana4Instance, and hides the
        // checker label.
        if (bShowReward && this.reward != null)
        {
            reward.gameObject.SetActive(true);
            reward.text = "+" + GameConfig.mana4Instance;

            if (this.checker != null)
                checker.enabled = false;
        }
    }

    public void Init(bool bSuccess, string text, InstanceConfig.InstancePerformanceCheck c)
    {
        content.text = text;
        sp_icon.spriteName = UIUtil.GetLevelConditionIcon(c);

        // Parses the condition's standard through its string form into the performance type enum.
        InstanceConfig.InstancePerformanceType type = (InstanceConfig.InstancePerformanceType)System.Enum.Parse(typeof(InstanceConfig.InstancePerformanceType), c.standard.ToString());

        // Only dish and ingredient conditions swap the atlas. Other types keep the icon name on
        // the sprite's current atlas.
        if (type == InstanceConfig.InstancePerformanceType.IPT_DishCompleted)
        {
            NGUIAtlas atlas = UIUtil.GetAtlasForDish(c.value1);
            UISpriteData spriteData = atlas.GetSprite(sp_icon.spriteName);

            if (spriteData != null)
            {
                sp_icon.atlas = atlas;

                // Scales the longer side to iconDimension and keeps the aspect. For example, a
                // 160×100 sprite with a dimension of 80 gives a ratio of 0.5 and a size of 80×50.
                float ratio;

                if (spriteData.height > spriteData.width)
                {
                    ratio = (float)this.iconDimension / (float)spriteData.height;
                }
                else
                {
                    ratio = (float)this.iconDimension / (float)spriteData.width;
                }

                sp_icon.width = Mathf.FloorToInt(spriteData.width * ratio);
                sp_icon.height = Mathf.FloorToInt(spriteData.height * ratio);
            }
        }
        else if (type == InstanceConfig.InstancePerformanceType.IPT_IngedientUsed)
        {
            NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(c.value1);
            UISpriteData spriteData = atlas.GetSprite(sp_icon.spriteName);

            if (spriteData != null)
            {
                sp_icon.atlas = atlas;

                float ratio;

                if (spriteData.height > spriteData.width)
                {
                    ratio = (float)this.iconDimension / (float)spriteData.height;
                }
                else
                {
                    ratio = (float)this.iconDimension / (float)spriteData.width;
                }

                sp_icon.width = Mathf.FloorToInt(spriteData.width * ratio);
                sp_icon.height = Mathf.FloorToInt(spriteData.height * ratio);
            }
        }
    }

    public void UpdateChecker(bool bSuccess, string str)
    {
        if (bSuccess)
        {
            checker.text = "√";
            checker.color = Color.green;
        }
        else
        {
            checker.text = "X";
            checker.color = Color.red;
        }

        // An empty string leaves the current text unchanged.
        if (str.Length > 0)
        {
            content.text = str;
        }
    }

    /// <summary>
    /// Changes only the text; the checker is not touched.
    /// </summary>
    public void UpdateChecker(string str)
    {
        content.text = str;
    }
}
