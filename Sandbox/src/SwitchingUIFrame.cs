/*
 * Transition frame that only forwards FadeIn and FadeOut, by name, to its wrapper; each
 * construction replaces the static Instance.
 */
using UnityEngine;

public class SwitchingUIFrame : GUIFrame 
{
    public static SwitchingUIFrame Instance;
	public SwitchingUIFrame(int id)
        : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = false;
        haveFXAfterShown = false;
        Instance = this;
    }

	public void FadeIn()
	{
		CallWapperFunction("FadeIn",null);
	}
	public void FadeOut()
	{
		CallWapperFunction("FadeOut",null);
	}
}
