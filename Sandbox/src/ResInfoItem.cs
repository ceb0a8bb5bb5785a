/*
 * Shows the company cash and mana in labels wrapped in "[i]…[-]" markup, reading the user data
 * once in Start. Update re-renders the cash label only when the integer cash differs from the last
 * shown value; mana is set only in Start.
 */
using UnityEngine;
using Sandbox;
public class ResInfoItem : MonoBehaviour
{
    public UILabel cashLabel;
    public UILabel repLabel;

    DataSysUser ds_user = null;
    int lastCash;
    void Start()
    {
        ds_user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;


        lastCash = (int)ds_user.viewUser.myCompany.cash;
        cashLabel.text = "[i]" + UIUtil.GetCashString((int)ds_user.viewUser.myCompany.cash) + "[-]";
        repLabel.text =  "[i]" + ds_user.viewUser.mana + "[-]";
        
    }
    void Update()
    {
        if (cashLabel != null)
        {
            int tmpCash = (int)ds_user.viewUser.myCompany.cash;
            // Comparing truncated integers means a change smaller than one unit does not refresh
            // the label.
            if (tmpCash != lastCash )
            {
                cashLabel.text = "[i]" + UIUtil.GetCashString((int)ds_user.viewUser.myCompany.cash) + "[-]";
                lastCash = tmpCash;
            }
        }
    }
}
