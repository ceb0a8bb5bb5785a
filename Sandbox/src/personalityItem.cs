/*
 * Shows one character attribute as a slider that fills from 0 up to its value, plus a hover
 * tooltip describing the attribute's scale. Init stores the type and value and starts the fill.
 * OnEnable restarts the fill each time the object is shown again, and Update advances it until
 * destPercent is reached.
 */
using UnityEngine;
using Sandbox;
public class personalityItem : MonoBehaviour
{
    public int type;
    public UISlider slider;
    private float value;
    private bool bPlayPercentAnim;
    private float destPercent;
    // Use this for initialization
    public void Init(int type, float value = 0.0f)
    {
        this.type = type;
        this.value = value;
        // slider is written before the null check, so it must be assigned before Init is called.
        slider.value = 0.0f;

        // A zero or negative value leaves the slider at 0 with no animation.
        if (slider != null && this.value > 0.0f)
        {
            slider.value = 0.0f;
            destPercent = this.value;
            bPlayPercentAnim = true;
        }
    }

    void OnEnable()
    {
        if (slider != null && value > 0.0f)
        {
            slider.value = 0.0f;
            destPercent = value;
            bPlayPercentAnim = true;
        }

    }

    void Update()
    {
        if (!bPlayPercentAnim)
            return;

        // The fill advances one full slider per second, so a value of 0.6 takes about 0.6 seconds,
        // then snaps exactly to the target.
        slider.value += Time.deltaTime;
        if (slider.value >= destPercent)
        {
            slider.value = destPercent;
            bPlayPercentAnim = false;
        }
    }

    void OnTooltip(bool show)
    {
        // When show is false, the tooltip is hidden and nothing else happens.
        if (!show)
        {
            UITooltip.Hide();
            return;
        }
        string title = "";
        string text = "";
        if (type == 1)      // 基础性格
        {
            title = "性格";
            // Types 1 to 4 list five levels from lowest to highest, then a blank line and a
            // sentence on what the attribute affects, all inside the highlight colour code closed
            // by [-].
            text = GameConfig.highLightColorCode + "保守" + "\n" +
                    "矜持" + "\n" +
                    "沉稳" + "\n" +
                    "主动" + "\n" +
                    "冲动" + "\n" +
                    "\n" +
                    "性格越主动，推销能力越强" + "[-]";
        }
        else if (type == 2) // 魅力
        {
            title = "魅力";
            text = GameConfig.highLightColorCode + "尖酸刻薄" + "\n" +
                    "呆若木鸡" + "\n" +
                    "平平无奇" + "\n" +
                    "善解人意" + "\n" +
                    "如沐春风" + "\n" +
                    "\n" +
                    "魅力越高，越容易获得好感" + "[-]";
                    
        }
        else if (type == 3) // 立场
        {
            title = "立场";
            text = GameConfig.highLightColorCode + "自私" + "\n" +
                    "偏私" + "\n" +
                    "中庸" + "\n" +
                    "公允" + "\n" +
                    "无我" + "\n" +
                    "\n" +
                    "立场越公正，管理能力越强" + "[-]";
        }
        else if (type == 4) // 体力
        {
            title = "体力";
            text = GameConfig.highLightColorCode + "五劳七伤" + "\n" +
                    "软弱无力" + "\n" +
                    "普普通通" + "\n" +
                    "身强体健" + "\n" +
                    "精力过人" + "\n" +
                    "\n" +
                    "体力越强，营业时间越长" + "[-]";
        }
        else if (type == 5) // 关系
        {
            title = "关系";
            // Relationship lists seven stages, from enemy to married couple, with no summary line.
            text = GameConfig.highLightColorCode + "敌人" + "\n" +
                    "厌恶" + "\n" +
                    "陌生人" + "\n" +
                    "熟人" + "\n" +
                    "朋友" + "\n" +
                    "情侣" + "\n" +
                    "夫妻" + "[-]";
        }

        else if (type == 6) // 风味偏好
        {
            title = "食物偏好";
            // Food preference has a single explanatory line and no level list.
            text = GameConfig.highLightColorCode + "如果收到钟爱的风味或类型的食物，会额外获得更多好感" + "\n" +  "[-]";
        }


        // Any type other than 1 to 6 reaches here with an empty title and text.
        UITooltip.Show(title, text);
    }

}
