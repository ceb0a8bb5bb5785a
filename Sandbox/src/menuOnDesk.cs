/*
 * Clicking the desk menu sends a BtnBattlePriceListMsg to the GUI message manager, unless a
 * non-root UI object is hovered, the battle is paused outside a guide, or an exclusive-click guide
 * is running.
 */
using UnityEngine;

public class menuOnDesk : MonoBehaviour {

	void OnMouseUpAsButton(){
		if(UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIRoot>() == null)
			return ;
		BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
		
		if(!App.Game.NewbieGuideMgr.IsDoingGuide){
			if(battleState.IsPause())
				return ;
		}
		if(App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick)
			return;
		QuickParamMsg msg = new QuickParamMsg("BtnBattlePriceListMsg");
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
	}
}
