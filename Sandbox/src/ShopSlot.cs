/*
 * Click handler for a shop slot that opens the shop browser on a page chosen by slot type.
 */
using UnityEngine;

public class ShopSlot : MonoBehaviour {

	public int slotType;
	public int slotId;
	
	void OnMouseUpAsButton(){
		if(UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIRoot>() == null)
			return;
		// Ignored while a month report, star result or upgrade frame is open.
		if( App.Game.GUIFrameMgr.IsActive(GUIFrameID.MonthReportFrame) || 
			App.Game.GUIFrameMgr.IsActive(GUIFrameID.CafeStarResultFrame) ||
			App.Game.GUIFrameMgr.IsActive(GUIFrameID.CafeUpgradeFrame))
			return;
		// Acts only on main UI tab 2 with the user's bRecruit flag set; slot type 1 opens page 3,
		// type 2 page 1, other types do nothing.
		if(App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame) && MainUIFrame.Instance.CurrentTabIdx == 2){
			if(!(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.bRecruit)
				return;
			
			if(slotType == 1){
				ShopBrowserFrame.Instance.startPageIndex = 3;
				App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame, false);
				App.Game.GUIFrameMgr.Active(GUIFrameID.ShopBrowserFrame);
			}else if(slotType == 2){
				ShopBrowserFrame.Instance.startPageIndex = 1;
				App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame, false);
				App.Game.GUIFrameMgr.Active(GUIFrameID.ShopBrowserFrame);
			}
		}
		
		
	}
}
