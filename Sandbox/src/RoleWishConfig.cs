/*
 * Data record for one role wish: category, dayz, three parameters, two reward and count pairs, and
 * start, accept and finish dialogue ids.
 */
using UnityEngine;

public class RoleWishConfig 
{
    public int id;
    public int category;
    public int dayz;
    public int param1;
    public int param2;
    public int param3;
    public int reward1, rewardCount1;
    public int reward2, rewardCount2;
    public int startDlg;
    public int acceptDlg;
    public int finishDlg;
    public string name;
    public string desc;
}
