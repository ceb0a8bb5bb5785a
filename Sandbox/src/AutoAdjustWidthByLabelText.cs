/*
 * Sets the background sprite's width to the label's width plus 30.
 */
using UnityEngine;

public class AutoAdjustWidthByLabelText : MonoBehaviour 
{
    public UILabel label;
    public UISprite bg;
    public void AutoAdjust()
    {
        int width = label.width + 30;
        bg.width = width;
    }

}
