/*
 * Drives the top resource bar: calendar labels, cash, mana, stamina and three buy buttons. Start
 * snapshots cash and mana into lastCash and lastDiamond. Refresh compares the current values with
 * that snapshot and, on a change, sets a target and a signed per-second step. Update then moves
 * the shown number toward the target each frame until it arrives. Stamina is written directly in
 * Start and Refresh, without animation.
 */
using System;
using UnityEngine;
using Sandbox;

public class ResBar : MonoBehaviour
{
    public UIWidget wGroup;
    public UILabel dateTimeLabel;
    public UILabel yearMonthLabel;
    public UILabel dayLabel;
    public UILabel weekLabel;
    public UILabel playerCashLabel;
    public UILabel playerDiamondLabel;

    public UISprite sp_buyCoin;
    public BoxCollider collider_buyCoin;

    public UISprite sp_buyMana;
    public BoxCollider collider_buyMana;

    public UISprite sp_buyPower;
    public BoxCollider collider_buyPower;
    public UILabel lb_stemina;

    public GameObject accGroup1;

    public UILabel lb_season;

    public UISprite sp_bg;

    [HideInInspector]
    public bool bReturnBtnVisible = false;

    // for 数字渐变
    bool bCashChanged = false;
    bool bManaChanged = false;
    /// <summary>
    /// destCash and destMana are the animation targets; numberDeltaPerSec and
    /// numberDeltaPerSecForMana are the signed steps per second toward them.
    /// </summary>
    int destCash;
    int numberDeltaPerSec;

    int numberDeltaPerSecForMana;
    int destMana;
    /// <summary>
    /// These hold the values currently shown, as floats, so fractional per-frame steps accumulate
    /// instead of being lost.
    /// </summary>
    float lastCash;
    float lastDiamond;

    void Start()
    {
        yearMonthLabel.text = App.Game.World.GetYearString();
        dayLabel.text = App.Game.World.GetMonthDayString();
        weekLabel.text = App.Game.World.GetWeekHolidayString(false);
        lb_season.text = UIUtil.GetSeasonString(App.Game.World.GetCurrentSeason());

        DataSysUser dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        lastCash = (float)dsUser.viewUser.myCompany.cash;
        lastDiamond = dsUser.viewUser.mana;
        playerCashLabel.text = UIUtil.GetCashString((int)dsUser.viewUser.myCompany.cash);
        playerDiamondLabel.text = "" + dsUser.viewUser.mana;

        lb_stemina.text = "" + dsUser.viewUser.stemina + "/" + dsUser.GetMaxStemina();

        RefreshBuyBtn();

        // 适配iphoneX
        UIWidget widget = transform.parent.GetComponent<UIWidget>();
        // The background matches the parent widget's width and is made 50 taller on notched iOS
        // screens.
        sp_bg.width = widget.width;
        if (UIUtil.IsIOSBangScreen())
        {
            sp_bg.height += 50;
        }
       
    }



    public void RefreshBuyBtn()
    {
        bool bShow = false;
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame) ||
            App.Game.GUIFrameMgr.IsActive(GUIFrameID.MarketFrame) ||
              App.Game.GUIFrameMgr.IsActive(GUIFrameID.CityBlockFrame) ||
              App.Game.GUIFrameMgr.IsActive(GUIFrameID.LaborMarketFrame) ||
              App.Game.GUIFrameMgr.IsActive(GUIFrameID.PlayerCharacterFrame))
        {
            bShow = true;
        }

        // The guide check comes after the frame check, so the buy buttons stay off during the
        // newbie guide on every frame.
        if (App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            bShow = false;
        }
        // 除了 大厅、市场。其他界面不允许购买资源
        sp_buyCoin.enabled =bShow;
        collider_buyCoin.enabled = bShow;
        sp_buyMana.enabled = bShow;
        collider_buyMana.enabled = bShow;
        sp_buyPower.enabled = bShow;
        collider_buyPower.enabled = bShow;

    }

    public void Refresh()
    {
        DataSysUser dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        // The change test compares against the shown value, so a Refresh during an animation
        // retargets it from wherever the number currently is.
        if (dsUser.viewUser.myCompany.cash != lastCash)
        {
            bCashChanged = true;
            destCash = (int)dsUser.viewUser.myCompany.cash;
            Int32 delta = (int)(destCash - lastCash);
            int deltaAbs = Mathf.Abs(delta);
            // Step size depends on the distance: under 100 moves 50 per second, under 1000 moves
            // 500, otherwise 5000, signed by direction. Going from 200 to 950 (delta 750) climbs
            // at 500 per second and takes about 1.5 seconds.
            if (deltaAbs < 100)
            {
                numberDeltaPerSec = Mathf.FloorToInt(50f * Mathf.Sign((float)delta));
            }else if (deltaAbs < 1000)
            {
                numberDeltaPerSec = Mathf.FloorToInt(500f * Mathf.Sign((float)delta));
            }else
            {
                numberDeltaPerSec = Mathf.FloorToInt(5000f * Mathf.Sign((float)delta));
            }
        }

        if (dsUser.viewUser.mana != lastDiamond)
        {
            bManaChanged = true;
            destMana = (int)dsUser.viewUser.mana;
            Int32 delta = (int)(destMana - lastDiamond);
            int deltaAbs = Mathf.Abs(delta);
            if (deltaAbs < 100)
            {
                numberDeltaPerSecForMana = Mathf.FloorToInt(50f * Mathf.Sign((float)delta));
            }
            else if (deltaAbs < 1000)
            {
                numberDeltaPerSecForMana = Mathf.FloorToInt(500f * Mathf.Sign((float)delta));
            }
            else
            {
                numberDeltaPerSecForMana = Mathf.FloorToInt(5000f * Mathf.Sign((float)delta));
            }
        }

        lb_stemina.text = "" + dsUser.viewUser.stemina + "/" + dsUser.GetMaxStemina();


    }

    void Update()
    {
        if (bCashChanged)
        {
            float destCost = numberDeltaPerSec * Time.deltaTime;
            lastCash += destCost;
            // The sign of the step decides which side counts as arrival. On arrival the value
            // snaps exactly to the target before display, so a large frame step never shows an
            // overshoot.
            if (numberDeltaPerSec > 0)
            {
                if (lastCash >= destCash)
                {
                    lastCash = destCash;
                    bCashChanged = false;
                }
            }
            else
            {
                if (lastCash <= destCash)
                {
                    lastCash = destCash;
                    bCashChanged = false;
                }
            }

            // The cast truncates the fractional part before formatting.
            int number = (int)lastCash;
            playerCashLabel.text = UIUtil.GetCashString(number);
        }

        if (bManaChanged)
        {
            float destCost = numberDeltaPerSecForMana * Time.deltaTime;
            lastDiamond += destCost;
            if (numberDeltaPerSecForMana > 0)
            {

                if (lastDiamond >= destMana)
                {
                    lastDiamond = destMana;
                    bManaChanged = false;
                }
            }
            else
            {
                if (lastDiamond <= destMana)
                {
                    lastDiamond = destMana;
                    bManaChanged = false;
                }
            }
            // Same arrival and snap rule as cash, using the mana step and target.
            int number = (int)lastDiamond;
            playerDiamondLabel.text = "" + number;
        }
    }

    public void ShowCalander(bool bShow)
    {
        // Toggles the calendar group and logs the new visibility.
        accGroup1.SetActive(bShow);

        Logger.LogYellow("set clander " + bShow.ToString());
    }

}
