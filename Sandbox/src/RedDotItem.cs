/*
 * Shows a count badge for the source picked by dataSrc and hides itself when the count is zero.
 * RefreshNumber recomputes the count from the selected shop or the user data, on Start and
 * whenever it is called. OnRead, triggered through RedDotResponder, marks customer messages or
 * newly learned dishes as read and hides the badge. PhoneMsg has no branch in RefreshNumber, so it
 * always counts 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Sandbox;

/// <summary>
/// 红点计影响显示
/// </summary>
public class RedDotItem : MonoBehaviour
{
    public enum DataType
    {
        CustomerMsg,
        PhoneMsg,
        NewDish,
        Achieve1,
        Achieve2,
        Achieve3,
        NewDishLearned,
        AchieveAll,
        QuizContestOpen,
    };

    public UILabel lb_number;

    public DataType dataSrc = DataType.CustomerMsg;

    void Start()
    {
        RefreshNumber();
    }

    public void RefreshNumber()
    {
        int number = 0;
        DataSysUser dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        if (dataSrc == DataType.CustomerMsg)
        {
            // Counts the messages in the selected shop's list whose bRead is false.
            List<PBShopMessage> messages = ShopBrowserFrame.Instance.SelectedShop.customerMsgList;
            foreach ( var msg in messages)
            {
                if (msg.bRead == false)
                    ++number;
            }

        }
        else if (dataSrc == DataType.NewDish)
        {
            // New dishes are counted only when a shop is selected; with none, the count stays 0.
            if (ShopBrowserFrame.Instance.SelectedShop != null)
            {
                List<PBViewDish> dishes = ShopBrowserFrame.Instance.SelectedShop.dishesOnMenu;
                foreach (var dish in dishes)
                {
                    if (dish.bNew == true)
                        ++number;
                }
            }
        
        }
        else if (dataSrc == DataType.NewDishLearned)
        {
            number = dsUser.GetNewlyLearnedDishes().Count;
        }
        else if (dataSrc == DataType.Achieve1)
        {
        
            // Each achievement tab counts only while the user's bDailyTasks flag is set; otherwise
            // it stays 0.
            if (dsUser.viewUser.bDailyTasks == true)
            {
                number = dsUser.GetAchievementNumberReady2GetRewardByTab(1);
                    
            }
        }
        else if (dataSrc == DataType.Achieve2)
        {

            if (dsUser.viewUser.bDailyTasks == true)
            {
                number = dsUser.GetAchievementNumberReady2GetRewardByTab(2);

            }
        }
        else if (dataSrc == DataType.Achieve3)
        {

            if (dsUser.viewUser.bDailyTasks == true)
            {
                number = dsUser.GetAchievementNumberReady2GetRewardByTab(3);

            }
        }
        else if (dataSrc == DataType.AchieveAll)
        {

            if (dsUser.viewUser.bDailyTasks == true)
            {
                // AchieveAll sums the three achievement tabs, the ready daily tasks and the
                // available sign-in reward, all under the same flag.
                number += dsUser.GetAchievementNumberReady2GetRewardByTab(1);
                number += dsUser.GetAchievementNumberReady2GetRewardByTab(2);
                number += dsUser.GetAchievementNumberReady2GetRewardByTab(3);
                number += dsUser.GetDailyTaskNumberReady2GetReward();
                number += dsUser.GetAvailableSignInReward();

            }
        }
        else if (dataSrc == DataType.QuizContestOpen)
        {
            if (App.Game.World.currentWorldEffect.quizContest == true)
                number = 1;
        }

        // Counts of 10 or more show "!" so the badge keeps one character: 9 shows "9" and 12 shows
        // "!".
        if (number < 10)
            lb_number.text = "" + number;
        else
        {
            lb_number.text = "!";
        }


        // The badge toggles its own GameObject and Start runs only once, so a hidden dot reappears
        // only when RefreshNumber is called from elsewhere.
        if (number == 0)
            gameObject.SetActive(false);
        else
            gameObject.SetActive(true);
    }

    public void OnRead()
    {
        DataSysUser dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        if (dataSrc == DataType.CustomerMsg)
        {
            // Messages are marked read in place, in the same list the CustomerMsg count reads, so
            // the next refresh counts them as read.
            List<PBShopMessage> messages = ShopBrowserFrame.Instance.SelectedShop.customerMsgList;
            foreach (var msg in messages)
            {
                if (msg.bRead == false)
                    msg.bRead = true;
            }

        }
        else if (dataSrc == DataType.NewDishLearned)
        {
            dsUser.MarkNewlyLearnedDishes();
            MainUIFrame.Instance.RefreshRedDots();  //刷新主界面 建设和研发 红点
        }
        

        // For other sources the badge is hidden without changing any data, so their next
        // RefreshNumber can show it again.
        gameObject.SetActive(false);
    }
}
