/*
 * Data record linking a help entry to a frame, tab, help type and guide content.
 */
using UnityEngine;

public class UIHelpConfig 
{
    public int id;
    public int frameId;
    public int frameTab;
    public int helpType;
    public string desc;
    public int guideContent;
}
