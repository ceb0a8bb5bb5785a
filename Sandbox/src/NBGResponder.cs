/*
 * On click, passes this object's name to the newbie guide manager while a guide is running.
 */
using UnityEngine;

public class NBGResponder : MonoBehaviour
{
	private void OnClick()
	{
		if (App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			App.Game.NewbieGuideMgr.CheckNewBieGuide(gameObject.name);
		}
	}
}
