/*
 * Labels a city block entry, wrapping the name in the shared text colour.
 */
using Sandbox;
using UnityEngine;

public class CityMapBlockItem : MonoBehaviour
{
    public UILabel name;
    public QuickIntMsgItem msg;
    
    public void SetNameText(string text)
    {
        this.name.text = GameConfig.commonTextColorCode + text + "[-]";
    }
}
