/*
 * Shows the name of save slot 1, 2 or 3, marks the slot when it was the last one used, and on
 * click sends "StartGameSlotMsg" with the slot id. Refresh asks the active game state, as a
 * LoginState, for the slot's cloud info, so it expects the login state to be active.
 */
using UnityEngine;
using Sandbox;

public class SaveSlotItem : MonoBehaviour
{
   public UILabel slotName;
   public UISprite latest;

   public int slotID = 0;

   public void Refresh()
   {
       string strName = "";
       
       if (slotID == 1)
       {
           strName = SaveLoadMgr.slotName1;
       }
       else if (slotID == 2)
       {
           strName = SaveLoadMgr.slotName2;
       }
       else if (slotID == 3)
       {
           strName = SaveLoadMgr.slotName3;
       }

       LoginState ls = App.Game.GameStateMgr.ActiveState as LoginState;
       DataSysUser.SaveSlotInfo slotCloudInfo = ls.GetSlotInfo(slotID);

       // A name of two characters or fewer counts as empty, and the placeholder then says whether
       // a cloud save exists. Slot ids other than 1 to 3 start with an empty name, so they always
       // get a placeholder.
       if (strName.Length <= 2)
       {
           if (slotCloudInfo!=null &&  slotCloudInfo.bHasBin)
           {
               strName = App.StringResCtrl.GetMutiText("login_emptySaveWithCloudSave");
           }
           else
           {
               strName = App.StringResCtrl.GetMutiText("login_emptySave");
           }
       }

       slotName.text = strName;

      

       // The last-used slot is read from PlayerPrefs under a key suffixed with the current login
       // channel, so each channel has its own; it defaults to 0 when unset.
       int latestSlot = PlayerPrefs.GetInt("latestSaveSlot" + ThirdPartyLoginMgr.GetInstance().currentChannel, 0);
       if (latestSlot == slotID)
       {
           latest.enabled = true;
       }
       else
       {
           latest.enabled = false;
       }
       
   }

    void OnClick()
    {
        QuickParamMsg msg = new QuickParamMsg("StartGameSlotMsg");
        msg._int = slotID;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }
}
