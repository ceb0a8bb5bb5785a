/*
 * Sets a label's text and, with the second Init, its background color as well.
 */
using UnityEngine;

public class LabelItem : MonoBehaviour
{
    public UILabel label;
    public UISprite bg;

    public void Init(string str)
    {
        label.text = str;
    }

    public void Init(string str, Color bgColor)
    {
        label.text = str;
        bg.color = bgColor;
    }
}
